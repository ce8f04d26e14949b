using System.Text;
using iFileCoreBase.XML;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// An arcroleRef of a linkbase: the arcrole URI it makes usable.
    /// </summary>
    public class ArcRoleRef
    {
        private string _arcroleURI;

        public string ArcroleURI
        {
            get => _arcroleURI;
            set => _arcroleURI = value;
        }

        /// <summary>
        /// Writes one arcroleRef line for each dimensional arcrole a definition linkbase uses. Each
        /// points at the arcroleType of the same name in the XBRL Dimensions schema.
        /// </summary>
        public static string GetDefinitionArcRoleString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (string arcRole in new string[] { ArcRoleType.Hyc_All, ArcRoleType.Hyc_NotAll, ArcRoleType.Hyc_Dim,
                ArcRoleType.Dim_Dom, ArcRoleType.Dom_Mem, ArcRoleType.Dim_Def })
            {
                sb.Append(@"<arcroleRef xlink:type=""simple"" xlink:href=""http://www.xbrl.org/2005/xbrldt-2005.xsd#");
                sb.Append(arcRole.Substring(arcRole.LastIndexOf('/') + 1));
                sb.Append(@""" arcroleURI=""");
                sb.Append(arcRole);
                sb.Append(@""" />");
                sb.Append(System.Environment.NewLine);
            }
            return sb.ToString();
        }
    }
}
