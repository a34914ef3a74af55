using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Stubs;
using Xunit;

namespace InwerterApp.Tests
{
    /// <summary>
    /// Runs the program through its entry point against the stand-ins. It reads its settings once per
    /// process, so all its runs stay in this class, on one port.
    /// </summary>
    public class RunTests
    {
        private const string Guid = "test-source";

        [Fact]
        public void Main_SendsTheNewCompleteHoursOfEachDayToTheService()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string folder = Directory.CreateTempSubdirectory().FullName;
            EnergyService service = Stubs.Program.Start(port, folder);
            Environment.SetEnvironmentVariable("ENERGY_API_URL", "http://127.0.0.1:" + port + "/api/");
            Environment.SetEnvironmentVariable("INVERTER_URL", "http://127.0.0.1:" + port + "/solar_api/v1/");
            Environment.SetEnvironmentVariable("ENERGY_API_TOKEN", "test-token");
            Environment.SetEnvironmentVariable("SOURCE_ENERGY_GUID", Guid);

            // An empty service: the walk starts at 2020-07-01.
            WriteReadings(folder, new DateTime(2020, 6, 30));
            WriteReadings(folder, new DateTime(2020, 7, 1));
            RunProgram();
            Assert.Equal(new[] { "20200701 8: 17", "20200701 9: 19", "20200701 10: 21", "20200701 11: 11" }, Held(service));

            // The service holds day D at hour 10: only D's later hours are sent, D + 1 has no file and
            // is skipped, and all of D + 2 is sent.
            DateTime d = DateTime.Today.AddDays(-4);
            string day = d.ToString("yyyyMMdd");
            service.Items[Guid].Clear();
            service.Items[Guid][long.Parse(day) * 100 + 10] = new GenerationItem { Day = int.Parse(day), Hour = 10, Production = 1 };
            WriteReadings(folder, d);
            WriteReadings(folder, d.AddDays(2));
            RunProgram();
            string later = d.AddDays(2).ToString("yyyyMMdd");
            Assert.Equal(new[] { day + " 10: 1", day + " 11: 11", later + " 8: 17", later + " 9: 19", later + " 10: 21", later + " 11: 11" }, Held(service));
        }

        /// <summary>
        /// Readings at every full and half hour from 8:00 to 11:30, each worth its hour.
        /// </summary>
        private static void WriteReadings(string folder, DateTime day)
        {
            File.WriteAllLines(Path.Combine(folder, day.ToString("yyyy-MM-dd") + ".txt"),
                Enumerable.Range(16, 8).Select(half => half * 1800 + " " + half / 2));
        }

        private static void RunProgram()
        {
            typeof(Parser).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        private static string[] Held(EnergyService service)
        {
            return service.Items[Guid].Values.Select(item => item.Day + " " + item.Hour + ": " + item.Production).ToArray();
        }
    }
}
