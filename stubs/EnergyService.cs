// Stand-in for the energy service that ENERGY_API_URL points at: it keeps the hourly items posted to
// GenerationProduction/Add in memory, per source GUID, and answers GetLastProductionDate from them.
using System;
using System.Collections.Generic;
using System.Linq;
using InwerterApp;
using Newtonsoft.Json;

namespace Stubs
{
    public class EnergyService
    {
        /// <summary>
        /// Items per source GUID, keyed by Day * 100 + Hour so that the last key is the latest hour.
        /// </summary>
        public Dictionary<string, SortedDictionary<long, GenerationItem>> Items = new Dictionary<string, SortedDictionary<long, GenerationItem>>();

        public (int, string) Answer(string path, string sourceEnergyGuid, string body)
        {
            if (path.EndsWith("/GenerationProduction/GetLastProductionDate"))
            {
                if (!Items.TryGetValue(sourceEnergyGuid ?? "", out var held) || held.Count == 0)
                {
                    return (200, "0");
                }
                GenerationItem last = held.Values.Last();
                return (200, last.Day + last.Hour.ToString("00") + "00");
            }
            if (path.EndsWith("/GenerationProduction/Add"))
            {
                GenerationClass generation = JsonConvert.DeserializeObject<GenerationClass>(body);
                if (!Items.TryGetValue(generation.SourceEnergyGuid, out var held))
                {
                    held = Items[generation.SourceEnergyGuid] = new SortedDictionary<long, GenerationItem>();
                }
                foreach (GenerationItem item in generation.Items)
                {
                    held[item.Day * 100L + item.Hour] = item;
                    Console.WriteLine("Add " + generation.SourceEnergyGuid + " day " + item.Day + " hour " + item.Hour + ": " + item.Production);
                }
                return (200, "");
            }
            return (404, "");
        }
    }
}
