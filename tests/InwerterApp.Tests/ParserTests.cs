using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace InwerterApp.Tests
{
    public class ParserTests
    {
        [Fact]
        public void ParseEnergy_SumsReadingsPerHour_FirstReadingOfAnHourCountingToThePreviousOne()
        {
            // Readings every 300 seconds from midnight to 3:55, each worth its hour plus 0.5.
            List<string> readings = new List<string>();
            for (int seconds = 0; seconds < 4 * 3600; seconds += 300)
            {
                readings.Add("                     \"" + seconds + "\" : " + (seconds / 3600) + ".5");
            }
            string archive = "{\n   \"inverter/1\" : {\n      \"EnergyReal_WAC_Sum_Produced\" : {\n         \"Values\" : {\n"
                + string.Join(",\n", readings) + "\n     }\n      }\n   }\n}\n";

            List<GodzinyEnergia> hours = new Parser().ParseEnergy(archive, 2026, 12, 1, 0);

            // Hour 0 is not returned; hours 1 and 2 hold eleven of their own readings and the first of
            // the next hour; hour 3 holds its last eleven.
            Assert.Equal(new[] { 1, 2, 3 }, hours.Select(h => h.Godzina));
            Assert.Equal(new[] { 11 * 1.5m + 2.5m, 11 * 2.5m + 3.5m, 11 * 3.5m }, hours.Select(h => h.Energia));
        }
    }
}
