/*
 * Debit and credit balance values, with a helper that builds a new list of both on each call, so
 * one caller's changes don't reach another.
 */
using System.Collections.Generic;

namespace iFileCoreBase.XML
{
    public static class XbrlBalanceType
    {
        public const string debit = "debit";
        public const string credit = "credit";

        public static List<string> GetXbrlBalanceTypes()
        {
            return new List<string>(new string[] { debit, credit });
        }
    }
}
