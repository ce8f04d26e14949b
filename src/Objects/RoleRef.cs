using System.Collections.Generic;
using System.Text;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// A roleRef of a linkbase: the role URI and the href of the roleType that declares it.
    /// </summary>
    public class RoleRef
    {
        private string _href;
        private string _roleUri;

        public string Href
        {
            get => _href;
            set => _href = value;
        }

        public string RoleUri
        {
            get => _roleUri;
            set => _roleUri = value;
        }

        /// <summary>
        /// Writes each entry as an unprefixed roleRef element on its own line.
        /// </summary>
        public static string GetString(List<RoleRef> list)
        {
            StringBuilder sb = new StringBuilder();

            foreach (RoleRef roleRef in list)
            {
                sb.Append(@"<roleRef xlink:type=""simple"" xlink:href=""");
                sb.Append(roleRef.Href);
                sb.Append(@""" roleURI=""");
                sb.Append(roleRef.RoleUri);
                sb.Append(@""" />");
                sb.Append(System.Environment.NewLine);
            }
            return sb.ToString();
        }
    }
}
