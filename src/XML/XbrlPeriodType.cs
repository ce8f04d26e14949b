/*
 * Instant and duration period types, with a helper that returns a fresh list of both on each call,
 * in that order.
 */
using System.Collections.Generic;

namespace iFileCoreBase.XML
{
    public static class XbrlPeriodType
    {
        public const string Instant = "instant";
        public const string Duration = "duration";

        public static List<string> GetXbrlPeriodTypes()
        {
            return new List<string>(new string[] {Instant, Duration});
        }
    }
}
