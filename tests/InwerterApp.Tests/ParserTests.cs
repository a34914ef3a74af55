/*
 * Checks Parser.ParseEnergy against hand-built archive JSON in the inverter's layout. Each test
 * asserts which hours come back as GodzinyEnergia and what Energia each totals, and the tests
 * share no state.
 */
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
            // Builds 48 readings, twelve per hour, from 0 to 14100 seconds. The integer division
            // gives each reading its hour's value, so 3900 seconds is written as 1.5.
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
            // Hour 1 takes eleven readings of 1.5 (3900 to 6900) plus the 2.5 at 7200, giving 19.
            Assert.Equal(new[] { 11 * 1.5m + 2.5m, 11 * 2.5m + 3.5m, 11 * 3.5m }, hours.Select(h => h.Energia));
        }

        [Fact]
        public void ParseEnergy_FindsTheValuesWhateverTheIndentation_AndNoHoursOnADayWithNoValues()
        {
            // This layout indents by two spaces instead of the first test's three, so the test
            // fails if parsing depends on fixed indentation.
            string head = "{\n  \"inverter/1\" : {\n    \"EnergyReal_WAC_Sum_Produced\" : {\n      \"Values\" : {";
            string tail = "\n      }\n    }\n  }\n}\n";
            Parser parser = new Parser();

            // Hour 1 totals 2 + 3 = 5. Hour 2 is still returned, with 0, and the 1.5 at 3600
            // counts toward no returned hour.
            List<GodzinyEnergia> hours = parser.ParseEnergy(head + "\n        \"3600\" : 1.5,\n        \"3900\" : 2,\n        \"7200\" : 3" + tail, 2026, 12, 1, 0);

            Assert.Equal(new[] { 1, 2 }, hours.Select(h => h.Godzina));
            Assert.Equal(new[] { 5m, 0m }, hours.Select(h => h.Energia));
            // An empty Values object and an archive without the inverter key both give an empty
            // list rather than an error.
            Assert.Empty(parser.ParseEnergy(head + tail, 2026, 12, 1, 0));
            Assert.Empty(parser.ParseEnergy("{\n  \"Body\" : {\n    \"Data\" : {}\n  }\n}\n", 2026, 12, 1, 0));
        }
    }
}
