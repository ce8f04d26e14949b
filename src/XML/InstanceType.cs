/*
 * Holds the schemaRef element name in {namespace}localname form.
 */
namespace iFileCoreBase.XML
{
    public static class InstanceType
    {
        public const string schemaRefbase = "{http://www.xbrl.org/2003/linkbase}schemaRef";
    }
}
