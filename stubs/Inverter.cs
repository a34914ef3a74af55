// Stand-in for the inverter (a device) that INVERTER_URL points at: GetArchiveData.cgi answers one day's
// readings from READINGS_FOLDER/yyyy-MM-dd.txt, one "secondsSinceMidnight value" a line, laid out as the
// device's archive JSON that Parser reads. A day with no file, or no reading yet, answers 404.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace Stubs
{
    public class Inverter
    {
        private readonly string _folder;

        public Inverter(string folder)
        {
            _folder = folder;
        }

        public (int, string) Answer(HttpListenerRequest request)
        {
            DateTime day = DateTime.ParseExact(request.QueryString["StartDate"], "d.M.yyyy", CultureInfo.InvariantCulture);
            string file = Path.Combine(_folder, day.ToString("yyyy-MM-dd") + ".txt");
            // The device has no reading later than the current time.
            string[] values = File.Exists(file)
                ? File.ReadAllLines(file).Select(line => line.Split(' '))
                    .Where(reading => day.AddSeconds(int.Parse(reading[0])) <= DateTime.Now)
                    .Select(reading => "                     \"" + reading[0] + "\" : " + reading[1]).ToArray()
                : new string[0];
            if (values.Length == 0)
            {
                return (404, "");
            }
            return (200, "{\n   \"inverter/1\" : {\n      \"EnergyReal_WAC_Sum_Produced\" : {\n         \"Values\" : {\n"
                + string.Join(",\n", values) + "\n     }\n      }\n   }\n}\n");
        }
    }
}
