/*
 * Turns an inverter archive response into a list of per-hour energy sums by cutting the "Values"
 * block out as text and reading it line by line.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace InwerterApp
{
    public class Parser
    {
        /// <summary>
        /// Only startGodzina affects the result. Year, month and day are not read here, and the
        /// returned list holds one entry per rise in the hour number.
        /// </summary>
        public List<GodzinyEnergia> ParseEnergy(string jsonString,int year, int month, int day, int startGodzina)
        {
            List<GodzinyEnergia> energyList = new List<GodzinyEnergia>();
            jsonString = jsonString.Replace("\"inverter/1\"", "\"Inverter\"");
            jsonString = jsonString.Replace("\"EnergyReal_WAC_Sum_Produced\"", "\"EnergyReal\"");
            // The values lie between the brace after the "Values" key and the first closing brace;
            // an archive with no "Values" key has no hours.
            int startIndex = jsonString.IndexOf("\"Values\"");
            if (startIndex < 0)
            {
                return energyList;
            }
            jsonString = jsonString.Substring(jsonString.IndexOf("{", startIndex) + 1);
            int endIndex = jsonString.IndexOf("}");
            // Trimming drops the line breaks and indentation around the values, so only
            // "seconds" : value lines remain.
            jsonString = jsonString.Substring(0, endIndex).Trim();

            string line;

            System.IO.StringReader sr = new StringReader(jsonString);

            GodzinyEnergia godzinyEnergia = new GodzinyEnergia();
            while ((line = sr.ReadLine()) != null)
            {
                // This drops the trailing separator and anything after it. A comma at position 0
                // is left in place, because the check is only for greater than zero.
                int lastIndex = line.IndexOf(",");
                if (lastIndex > 0)
                {
                    line = line.Substring(0, lastIndex);
                }

                var godzinaSekunda = line.Split(':');
                // The key is seconds since midnight, and integer division gives its hour, e.g.
                // "3900" / 3600 = 1; a line without a colon throws here.
                var godzina = int.Parse(godzinaSekunda[0].Trim().Replace("\"", ""))/3600;
                var energiaTmp = godzinaSekunda[1].Trim().Replace("\"", "");
                // en-US with AllowDecimalPoint reads "12.5" as 12.5 whatever the machine culture
                // is, but a sign or exponent throws. The value is added before any new entry is
                // made, so the first reading of a new hour lands in the previous entry.
                godzinyEnergia.Energia = godzinyEnergia.Energia + Decimal.Parse(energiaTmp, System.Globalization.NumberStyles.AllowDecimalPoint, new System.Globalization.CultureInfo("en-US"));

                // Trace with hourly keys and startGodzina 0: key 3600 adds to a starting object
                // that is never listed, then opens entry hour 1. Key 7200 adds to hour 1, then
                // opens hour 2, so hour h sums readings up to key 3600(h+1).
                if (godzina > startGodzina)
                {
                    godzinyEnergia = new GodzinyEnergia();
                    energyList.Add(godzinyEnergia);
                    godzinyEnergia.Godzina = godzina;
                }
                // Tracking the last hour means only an increase opens an entry; a repeated or
                // falling hour keeps adding to the current one.
                startGodzina = godzina;
            
            } 
            
            return energyList;
        }

    }
}
