/*
 * Attribute local names, each paired with an Ns constant giving its namespace: xlink for link
 * attributes, the instance namespace for periodType and balance, xbrldt for dimensional
 * attributes, and XML Schema instance for nil. A local name has to be matched together with its
 * namespace, because several attributes share one namespace and some local names also appear as
 * element names in NodeName.
 */
namespace iFileCoreBase.XML
{
    public static class AttributeName
    {
        public const string hrefNs = "http://www.w3.org/1999/xlink";
        public const string href = "href";

        public const string labelNs = "http://www.w3.org/1999/xlink";
        public const string label = "label";

        public const string periodTypeNs = "http://www.xbrl.org/2003/instance";
        public const string periodType = "periodType";

        public const string balanceNs = "http://www.xbrl.org/2003/instance";
        public const string balance = "balance";


        public const string typedDomainRefNs = "http://xbrl.org/2005/xbrldt";
        public const string typedDomainRef = "typedDomainRef";

        public const string arcroleNs = "http://www.w3.org/1999/xlink";
        public const string arcrole = "arcrole";

        public const string fromNs = "http://www.w3.org/1999/xlink";
        public const string from = "from";

        public const string toNs = "http://www.w3.org/1999/xlink";
        public const string to = "to";

        public const string titleNs = "http://www.w3.org/1999/xlink";
        public const string title = "title";

        public const string showNs = "http://www.w3.org/1999/xlink";
        public const string show = "show";

        public const string contextElementNs = "http://xbrl.org/2005/xbrldt";
        public const string contextElement = "contextElement";

        public const string closedNs = "http://xbrl.org/2005/xbrldt";
        public const string closed = "closed";

        public const string usableNs = "http://xbrl.org/2005/xbrldt";
        public const string usable = "usable";

        public const string roleNs = "http://www.w3.org/1999/xlink";
        public const string role = "role";

        public const string nilNs = "http://www.w3.org/2001/XMLSchema-instance";
        public const string nil = "nil";

        /// <summary>
        /// contextId, identifierschema and expdimension have no namespace partner, so they stand
        /// alone as bare local names.
        /// </summary>
        public const string contextId = "id";

        public const string identifierschema = "scheme";

        public const string expdimension = "dimension";

        /// <summary>
        /// Holds a prefixed name rather than a local name plus namespace, unlike the pairs above.
        /// </summary>
        public const string schemahref = "xlink:href";
    }
}
