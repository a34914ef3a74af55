/*
 * Defines the payload that Program serializes and posts: a source identifier plus one item per
 * hour with its day, hour and production.
 */
using System.Collections.Generic;

namespace InwerterApp
{
    public class GenerationClass
    {
        public string SourceEnergyGuid { get; set; }
        public List<GenerationItem> Items { get; set; }

 
    }
    public class GenerationItem
    {
        /// <summary>
        /// Holds the date packed as yyyymmdd, e.g. 20200701.
        /// </summary>
        public int Day { get; set; }
        public int Hour { get; set; }
        public int Production { get; set; }
    }
}
