/*
 * String helpers that turn XBRL references into short keys: the last segment of a role or link
 * URI, and an element id from an href.
 */
using System;
using System.Linq;
using iFileCoreBase.Objects;

namespace iFileCoreBase.Utils
{
    public static class ExtensionMethods
    {
        public const char FwSlash = '/';
        public const char Hash = '#';
        public const char Colon = ':';
        public const char UnderScore = '_';
      
        public static string ElrPart(this string extLink)
        {
            string[] tmp = extLink.Split(FwSlash);
            extLink = tmp[tmp.Length - 1];
            return extLink;
        }
        /// <summary>
        /// With a '#', returns the text after the first '#' up to any next '#'. Without one, every
        /// ':' becomes '_', so "ns:Cash" gives "ns_Cash". Null is returned as null.
        /// </summary>
        public static string ElementId(this string href)
        {
            string elId = href;
            if (href != null)
                if( href.Contains(Hash))
                   elId = href.Split(Hash)[1];
                else
                    elId = href.Replace(Colon,UnderScore );
            return elId;
        }
       
        public static string RoleUriPart(this string extLink)
        {
            string[] tmp = extLink.Split(FwSlash);
            extLink = tmp[tmp.Length - 1];
            return extLink;
        }
    }
}
