/*
 * Nested property classes model a JSON response with a Head that carries the request status and
 * timestamp, and a Body whose Data holds one inverter's readings beside site-wide totals.
 * RootObject is the entry point, so a deserializer given such a response fills the Head and Body
 * trees under it.
 */
using System;

namespace InwerterApp
{
    class FroniusJsonClass
    { public class RootObject
        {
            public Body Body { get; set; }
            public Head Head { get; set; }
        }

        public class Body
        {
            public Data Data { get; set; }
        }

        public class Data
        {
            public Inverters Inverters { get; set; }
            public Site Site { get; set; }
            public string Version { get; set; }
        }

        public class Inverters
        {
            /// <summary>
            /// Only a member named One is modelled, so readings under any other inverter key have
            /// nowhere to land.
            /// </summary>
            public One One { get; set; }
        }

        public class One
        {
            public int DT { get; set; }
            public int E_Day { get; set; }
            public int E_Total { get; set; }
            /// <summary>
            /// Yearly energy is a float while the day and total counts are int, so only the yearly
            /// figure keeps a fraction.
            /// </summary>
            public float E_Year { get; set; }
            public int P { get; set; }
        }

        public class Site
        {
            public int E_Day { get; set; }
            public int E_Total { get; set; }
            public float E_Year { get; set; }
            public string Meter_Location { get; set; }
            public string Mode { get; set; }
            /// <summary>
            /// These power and ratio fields are typed as object, so a number, a null or any other
            /// JSON value can be held without a fixed type.
            /// </summary>
            public object P_Akku { get; set; }
            public object P_Grid { get; set; }
            public object P_Load { get; set; }
            public int P_PV { get; set; }
            public object rel_Autonomy { get; set; }
            public object rel_SelfConsumption { get; set; }
        }

        public class Head
        {
            public Requestarguments RequestArguments { get; set; }
            public Status Status { get; set; }
            public DateTime Timestamp { get; set; }
        }

        /// <summary>
        /// Having no members, this keeps nothing of whatever arguments the response echoes back.
        /// </summary>
        public class Requestarguments
        {
        }

        public class Status
        {
            public int Code { get; set; }
            public string Reason { get; set; }
            public string UserMessage { get; set; }
        }
    }
}
