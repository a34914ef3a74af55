using System;
using System.Collections.Generic;
using System.IO;

namespace InwerterApp
{
    public class Parser
    {
        /// <summary>
        /// Returns one item per hour seen in the archive; year, month and day are not used.
        /// </summary>
        public List<GodzinyEnergia> ParseEnergy(string jsonString,int year, int month, int day, int startGodzina)
        {
            List<GodzinyEnergia> energyList = new List<GodzinyEnergia>();
            jsonString = jsonString.Replace("\"inverter/1\"", "\"Inverter\"");
            jsonString = jsonString.Replace("\"EnergyReal_WAC_Sum_Produced\"", "\"EnergyReal\"");
            // The offset skips the "Values" key and the text between it and the first value line;
            // it depends on the inverter's exact formatting and whitespace.
            int startIndex = jsonString.IndexOf("\"Values\"") + 27;
            jsonString = jsonString.Substring(startIndex);
            int endIndex = jsonString.IndexOf("}");
            // Cutting six characters before the first closing brace drops the line break and
            // indentation before it, so only "seconds" : value lines remain.
            jsonString = jsonString.Substring(0, endIndex - 6);

            string line;

            System.IO.StringReader sr = new StringReader(jsonString);

            GodzinyEnergia godzinyEnergia = new GodzinyEnergia();
            while ((line = sr.ReadLine()) != null)
            {
                // Strips the trailing comma so only the key and value are left to split on the
                // colon.
                int lastIndex = line.IndexOf(",");
                if (lastIndex > 0)
                {
                    line = line.Substring(0, lastIndex);
                }

                var godzinaSekunda = line.Split(':');
                // Keys are seconds since midnight, so integer division gives the hour: 3600 and
                // 7199 both map to hour 1.
                var godzina = int.Parse(godzinaSekunda[0].Trim().Replace("\"", ""))/3600;
                var energiaTmp = godzinaSekunda[1].Trim().Replace("\"", "");
                // Each reading is added to the current item before the hour check, so an item's
                // total includes the first reading of the next hour, and readings before the first
                // new hour are never returned.
                godzinyEnergia.Energia = godzinyEnergia.Energia + Decimal.Parse(energiaTmp, System.Globalization.NumberStyles.AllowDecimalPoint, new System.Globalization.CultureInfo("en-US"));

                // A new item starts only when the hour rises above the previous one; an hour equal
                // to startGodzina or lower is merged into the current item.
                if (godzina > startGodzina)
                {
                    godzinyEnergia = new GodzinyEnergia();
                    energyList.Add(godzinyEnergia);
                    godzinyEnergia.Godzina = godzina;
                }
                startGodzina = godzina;
            
            } 
            
            return energyList;
        }

    }
}
