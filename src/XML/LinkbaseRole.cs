/*
 * Role URIs that tell which kind of linkbase a linkbaseRef points to: label, presentation,
 * calculation, definition or reference.
 */
namespace iFileCoreBase.XML
{
    public static class LinkbaseRole
    {
        public const string Label = "http://www.xbrl.org/2003/role/labelLinkbaseRef";
        public const string Presentation = "http://www.xbrl.org/2003/role/presentationLinkbaseRef";
        public const string Calculation = "http://www.xbrl.org/2003/role/calculationLinkbaseRef";
        public const string Definition = "http://www.xbrl.org/2003/role/definitionLinkbaseRef";
        public const string Reference = "http://www.xbrl.org/2003/role/referenceLinkbaseRef";
    }
}
