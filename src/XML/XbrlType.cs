/*
 * Maps XBRL item data types, written as a namespace URI plus ':' plus a local name, to short
 * names, prefixed names and known base types. It also checks fact values against the restrictions
 * of custom types. Restrictions are read from the shared TaxonomyManaging._DTS, which must already
 * hold the custom item types and parsed schemas before any lookup or validation runs.
 * GetSimpleRestrictionForType is the central search: ValidateData uses it, and GetKnownBaseType
 * follows base types through it until it reaches an entry of GetXbrlTypes. Prefixed output depends
 * on InstanceClass.NamespacesPrefix.
 */
using System;
using System.Collections.Generic;
using iFileCoreBase.Manage;
using iFileCoreBase.Objects;
using System.Text.RegularExpressions;

namespace iFileCoreBase.XML
{
    public static class XbrlType
    {
        /// <summary>
        /// Each constant is a namespace URI joined to a local name by ':'. Because the URI itself
        /// contains colons, the local name is what follows the last colon.
        /// </summary>
        public const string String = "http://www.xbrl.org/2003/instance:stringItemType";
        public const string Decimal = "http://www.xbrl.org/2003/instance:decimalItemType";
        public const string Pure = "http://www.xbrl.org/2003/instance:pureItemType";
        public const string Monetary = "http://www.xbrl.org/2003/instance:monetaryItemType";
        public const string Shares = "http://www.xbrl.org/2003/instance:sharesItemType";
        public const string PositiveInteger = "http://www.xbrl.org/2003/instance:positiveIntegerItemType";
        public const string Integer = "http://www.xbrl.org/2003/instance:integerItemType";
        public const string NonNegativeInteger = "http://www.xbrl.org/2003/instance:nonNegativeIntegerItemType";
        public const string Date = "http://www.xbrl.org/2003/instance:dateItemType";
        public const string DateTime = "http://www.xbrl.org/2003/instance:dateTimeItemType";
        public const string Boolean = "http://www.xbrl.org/2003/instance:booleanItemType";
        public const string TokenType = "http://www.xbrl.org/2003/instance:tokenItemType";

        public const string PerShare = "http://www.xbrl.org/dtr/type/numeric:perShareItemType";
        public const string Percent = "http://www.xbrl.org/dtr/type/numeric:percentItemType";
        public const string TextBlockItemType = "http://www.xbrl.org/dtr/type/non-numeric:textBlockItemType";
        public const string XmlItemType = "http://www.xbrl.org/dtr/type/non-numeric:xmlItemType";
        public const string XmlNodesItemType = "http://www.xbrl.org/dtr/type/non-numeric:xmlNodesItemType";
        public const string EscapedItemType = "http://www.xbrl.org/dtr/type/non-numeric:escapedItemType";
        public const string DomainItemType = "http://www.xbrl.org/dtr/type/non-numeric:domainItemType";

        /// <summary>
        /// Looks up a custom item type by local name alone: anything before the last ':' is
        /// stripped, so "x:fooType" and "fooType" find the same entry. The first matching entry
        /// wins, and the returned restriction copies its enumerations and three length limits.
        /// Returns null for null input or when nothing matches.
        /// </summary>
        public static SimpleRestriction GetSimpleRestrictionFromComplexType(string type)
        {
            if (type == null)
                return null;

            if (type.Contains(":"))
            {
                //remove prefix if any
                type = GetShortFromXbrlDataType(type);
            }

            foreach (CustomItemType i in TaxonomyManaging._DTS.CustType)
            {
                if (i.ItemTye == type)
                {
                    return new SimpleRestriction { Enumerations = i.Enumerations, Length = i.Length, MaxLength = i.MaxLength, MinLength = i.MinLength };
                }
            }
            return null;
        }

        /// <summary>
        /// Uses exact, case-sensitive comparison against the full namespace-qualified URIs, so a
        /// short name such as "stringItemType" gives false.
        /// </summary>
        public static bool IsStringType(string type)
        {
            if (type == XbrlType.String
                || type == XbrlType.TextBlockItemType
                || type == XbrlType.TokenType
                || type == XbrlType.DomainItemType
                || type == XbrlType.XmlItemType
                || type == XbrlType.XmlNodesItemType
                || type == XbrlType.EscapedItemType)
                return true;
            return false;
        }

        public static bool IsNumericType(string type)
        {
            // Anything that is not a string, boolean, date or dateTime type counts as numeric,
            // including types not listed in GetXbrlTypes.
            if (IsStringType(type) || type == XbrlType.Boolean || type == XbrlType.Date || type == XbrlType.DateTime)
                return false;
            return true;
        }

        public static List<string> GetShortXbrlDataTypes()
        {
            List<string> shortlist = new List<string>();
            for (int i = 0; i < GetXbrlTypes.Count; i++)
            {
                string[] lstdt = GetXbrlTypes[i].Split(':');
                shortlist.Add(lstdt[lstdt.Length - 1]);
            }
            return shortlist;
        }

        /// <summary>
        /// Reverse of GetShortXbrlDataTypes: returns the first full type whose part after the last
        /// ':' equals shortDt exactly, or null if none matches.
        /// </summary>
        public static string GetXbrlTypeFromShort(string shortDt)
        {
            for (int i = 0; i < GetXbrlTypes.Count; i++)
            {
                string[] lstdt = GetXbrlTypes[i].Split(':');
                if (lstdt[lstdt.Length - 1] == shortDt)
                    return GetXbrlTypes[i];
            }

            return null;
        }

        /// <summary>
        /// Input without ':' comes back unchanged, because Split then yields a single element.
        /// </summary>
        public static string GetShortFromXbrlDataType(string xbrlDtyp)
        {
            string[] lstdt = xbrlDtyp.Split(':');
            return lstdt[lstdt.Length - 1];
        }

        /// <summary>
        /// Exact membership test on the full URI form, so short names aren't matched.
        /// </summary>
        public static bool IsKnownXbrlType(string type)
        {
            if (GetXbrlTypes.Contains(type))
                return true;
            return false;
        }

        /// <summary>
        /// Searches custom item types first, matched by local name only with typeNs ignored. It
        /// then goes schema by schema, checking simple types and then complex types with simple
        /// content, matched by both name and target namespace. The first hit wins and writes its
        /// base type to BasTyp. With no hit, BasTyp keeps the value passed in and null is returned.
        /// </summary>
        public static SimpleRestriction GetSimpleRestrictionForType(string type, string typeNs, ref string BasTyp)
        {
            foreach (CustomItemType i in TaxonomyManaging._DTS.CustType)
            {
                if (i.ItemTye == type)
                {
                    BasTyp = i.BaseItemType;
                    // Unlike GetSimpleRestrictionFromComplexType, this copy also carries Pattern,
                    // which ValidateData checks.
                    return new SimpleRestriction { Enumerations = i.Enumerations, Length = i.Length, MaxLength = i.MaxLength, MinLength = i.MinLength, Pattern=i.Pattern };
                }
            }

            foreach (XsdSchema s in TaxonomyManaging._DTS.XsdSchemas)
            {
                foreach (SimpleType st in s.SimpleTypes)
                {
                    if (st.Name == type && s.TargetNamespace == typeNs)
                    {
                        BasTyp = st.BaseType;
                        return st.Restriction;                       
                    }
                }

                foreach (ComplexTypeSimpleContent ct in s.ComplexTypes)
                {
                    if (ct.Name == type && s.TargetNamespace == typeNs)
                    {
                        BasTyp = ct.BaseType;
                        return ct.Restriction;                        
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs every check that applies instead of stopping at the first failure: enumeration,
        /// length, minimum length, maximum length, then pattern. If several fail, stringError holds
        /// the message of the last failing check. A type with no restriction found counts as valid,
        /// and stringError is left untouched when every check passes.
        /// </summary>
        public static bool ValidateData(string type, string typeNs, string datavalue, ref string stringError)
        {
            // The base type is only needed as the ref argument of the lookup; it is not used
            // afterwards.
            string Bast = "";
            SimpleRestriction SiRest = GetSimpleRestrictionForType(type, typeNs, ref Bast);
            if (SiRest == null)
                return true;

            bool isvalid=true;
            bool found = false;

            // An empty enumeration list means no enumeration restriction. For example, allowed
            // values A and B produce the message " Data-Value must be one of the following
            // values:[A],[B]".
            if (SiRest.Enumerations != null && SiRest.Enumerations.Count > 0)
            {
                found = false;
                if (SiRest.Enumerations.Contains(datavalue))
                {
                    found = true;
                }

                if(!found)
                {
                    stringError = " Data-Value must be one of the following values:[" + string.Join("],[", SiRest.Enumerations.ToArray()) + "]";
                    isvalid = false;
                }
                                        
            }

            // Length, MinLength and MaxLength count the characters of the value as given. For
            // example, MinLength 3 and MaxLength 5 reject "ab" with the minimum-length message and
            // accept "abcd".
            if (SiRest.Length != null)
            {
                if (datavalue.Length != SiRest.Length)
                {
                    stringError = " Data-Value must be of length " + SiRest.Length;
                    isvalid = false;
                }
            }

            if (SiRest.MinLength != null)
            {
                if (datavalue.Length < SiRest.MinLength)
                {
                    stringError = " Data-Value must be of minimum length " + SiRest.MinLength;
                    isvalid = false;
                }
            }

            if (SiRest.MaxLength != null)
            {
                if (datavalue.Length > SiRest.MaxLength)
                {
                    stringError = " Data-Value must be of maximum length " + SiRest.MaxLength;
                    isvalid = false;
                }
            }

            if (SiRest.Pattern != null)
            {
                // As in a schema, the pattern has to match the whole value, e.g. pattern
                // "[0-9]{3}" refuses "ab1234".
                Match match = Regex.Match(datavalue, "^(?:" + SiRest.Pattern + ")$");
                if (!match.Success)
                {
                    stringError = " Data-Value must be of pattern " + SiRest.Pattern;
                    isvalid = false;
                }
            }

            return isvalid;            
        }

        /// <summary>
        /// Runs the same checks in the same order as the overload above, but builds no message. A
        /// change to the rules of one overload needs the same change in the other to keep them
        /// agreeing.
        /// </summary>
        public static bool ValidateData(string type, string typeNs, string datavalue)
        {
            string Bast = "";
            SimpleRestriction SiRest = GetSimpleRestrictionForType(type, typeNs, ref Bast);
            if (SiRest == null)
                return true;
            bool isvalid = true;
            bool found = false;
            if (SiRest.Enumerations != null && SiRest.Enumerations.Count > 0)
            {
                found = false;
                if (SiRest.Enumerations.Contains(datavalue))
                {
                    found = true;
                }

                if (!found)
                {
                    isvalid = false;
                }

            }

            if (SiRest.Length != null)
            {
                if (datavalue.Length != SiRest.Length)
                {
                    isvalid = false;
                }
            }

            if (SiRest.MinLength != null)
            {
                if (datavalue.Length < SiRest.MinLength)
                {
                    isvalid = false;
                }
            }

            if (SiRest.MaxLength != null)
            {
                if (datavalue.Length > SiRest.MaxLength)
                {
                    isvalid = false;
                }
            }

            if (SiRest.Pattern != null)
            {
                // Anchored the same way as in the overload with a message, so the pattern must
                // match the whole value.
                Match match = Regex.Match(datavalue, "^(?:" + SiRest.Pattern + ")$");
                if (!match.Success)
                {
                    isvalid = false;
                }
            }

            return isvalid;
        }

        /// <summary>
        /// Turns "namespace:local" into "prefix:local" using InstanceClass.NamespacesPrefix. With
        /// no prefix map the input is returned unchanged, and any exception during the split or the
        /// lookup yields an empty string.
        /// </summary>
        public static string GetPrefixType(string type)
        {
            if (InstanceClass.NamespacesPrefix == null)
                return type;
            try
            {
                string[] strty = type.Split(':');
                string ns = "";
                for (int i = 0; i < strty.Length - 1; i++)
                {
                    if (ns == "")
                        ns = strty[i];
                    else
                        ns = ns + ":" + strty[i];
                }

                return InstanceClass.NamespacesPrefix[ns] + ":" + strty[strty.Length - 1];
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Follows base types until it reaches a type in GetXbrlTypes. A custom type whose base is
        /// already known returns that base directly, while a base that is itself custom is resolved
        /// by a recursive call. Returns an empty string when GetSimpleRestrictionForType finds no
        /// entry for the type.
        /// </summary>
        public static string GetKnownBaseType(string datatype)
        {
            string type = "";

            if (IsKnownXbrlType(datatype))
                return datatype;

            //Custype
            string[] strty = datatype.Split(':');
            string ns = "";
            for (int i = 0; i < strty.Length - 1; i++)
            {
                if (ns == "")
                    ns = strty[i];
                else
                    ns = ns + ":" + strty[i];
            }
            // Only the local name and the namespace are passed on, and custom item types are
            // matched by this local name alone.
            string ty = strty[strty.Length - 1];


            SimpleRestriction ret = XbrlType.GetSimpleRestrictionForType(ty, ns, ref type);

            if (type != null && type != "")
            {
                if (!IsKnownXbrlType(type))
                {
                    type = GetKnownBaseType(type);
                    return type;
                }
                else
                    return type;
            }

            return type;
        }

        /// <summary>
        /// Public static field holding the 19 full type URIs treated as known. Its order sets the
        /// order of GetShortXbrlDataTypes and which entry GetXbrlTypeFromShort returns first.
        /// Because the list can be changed, adding or removing an entry changes IsKnownXbrlType,
        /// GetKnownBaseType and both name conversions.
        /// </summary>
        public static List<string> GetXbrlTypes = new List<string>(new string[]
            {
                XbrlType.String,
                XbrlType.Decimal,
                XbrlType.Pure,
                XbrlType.Monetary,
                XbrlType.Shares,
                XbrlType.Date,
                XbrlType.DateTime,
                XbrlType.Boolean,
                XbrlType.PerShare,
                XbrlType.Percent,
                XbrlType.TextBlockItemType,
                XbrlType.XmlItemType,
                XbrlType.XmlNodesItemType,
                XbrlType.EscapedItemType,
                XbrlType.DomainItemType,
                XbrlType.PositiveInteger,
                XbrlType.TokenType,
                XbrlType.Integer,
                XbrlType.NonNegativeInteger
            }
        );
    }
}
