/*
 * Scenario and segment container names, with a helper that returns them as a new two-item list on
 * each call.
 */
using System.Collections.Generic;

namespace iFileCoreBase.XML
{
    public static  class XbrlContextType
    {
        public const string Scenario = "scenario";
        public const string Segment = "segment";

        public static List<string> GetXbrlContextTypes()
        {
            return new List<string>(new string[] { Scenario, Segment });
        }
    }
}
