/*
 * Holds the label links of a linkbase with its file and schema names, and writes a label linkbase
 * as XML text from separate lists of locators, arcs and label resources. GetLabelLinkbaseString
 * emits one extended labelLink in list order: every locator first, then every arc, then every
 * label. It does not read LabelLinks, FileName or SchemaFileName.
 */
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    public class LabelLinkbase
    {
        private List<LabelLink> _labelLinks;
        public string FileName;
        private string _schemaFileName;

        public List<LabelLink> LabelLinks
        {
            get => _labelLinks;
            set => _labelLinks = value;
        }

        public string SchemaFileName
        {
            get => _schemaFileName;
            set => _schemaFileName = value;
        }

        #region Get String

        /// <summary>
        /// The xlink:from and xlink:to values of the arcs link up only if they match the labels
        /// written for the locators and resources; nothing here checks that. Href, label, role,
        /// language and id are appended as given, without escaping, so quotes or ampersands in them
        /// end up raw in the XML. Empty lists give a labelLink with no children, and a null list
        /// throws in its foreach.
        /// </summary>
        public static string GetLabelLinkbaseString(List<Locator> lbLocs, List<LabelArc> lbArcs, List<LabelNode> lbNodes)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            sb.Append(System.Environment.NewLine);
            sb.Append(@"<link:linkbase xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:schemaLocation=""http://www.xbrl.org/2003/linkbase http://www.xbrl.org/2003/xbrl-linkbase-2003-12-31.xsd"" xmlns:link=""http://www.xbrl.org/2003/linkbase"" xmlns:xlink=""http://www.w3.org/1999/xlink"" xmlns:xbrli=""http://www.xbrl.org/2003/instance"">");
            sb.Append(System.Environment.NewLine);

            sb.Append(@"<link:labelLink xlink:type=""extended"" xlink:role=""http://www.xbrl.org/2003/role/link"">");
            sb.Append(System.Environment.NewLine);

            foreach (Locator loc in lbLocs)
            {
                sb.Append(@"<link:loc xlink:type=""locator"" xlink:href=""");
                sb.Append(loc.Href);
                sb.Append(@""" xlink:label=""");
                sb.Append(loc.Label);
                sb.Append(@""" />");
                sb.Append(System.Environment.NewLine);
            }

            foreach (LabelArc arc in lbArcs)
            {
                // Every arc gets the fixed concept-label arcrole. The arc's own ArcRole, Order,
                // Title and label text are not written.
                sb.Append(@"<link:labelArc xlink:type=""arc"" xlink:arcrole=""http://www.xbrl.org/2003/arcrole/concept-label"" xlink:from=""");
                sb.Append(arc.FromLabel);
                sb.Append(@""" xlink:to=""");
                sb.Append(arc.To);
                sb.Append(@""" />");
                sb.Append(System.Environment.NewLine);
            }

            // Label values are escaped, so markup characters in them stay text.
            foreach (LabelNode node in lbNodes)
            {
                sb.Append(@"<link:label xlink:type=""resource"" xlink:label=""");
                sb.Append(node.Label);
                sb.Append(@""" xlink:role=""");
                sb.Append(node.Role);
                sb.Append(@""" xml:lang=""");
                sb.Append(node.Language);
                sb.Append(@""" id=""");
                sb.Append(node.Id);
                sb.Append(@""">");
                sb.Append(System.Security.SecurityElement.Escape(node.LabelValue));
                sb.Append(@"</link:label>");
                sb.Append(System.Environment.NewLine);
            }

            // The two closing tags are written with no line break between them and none after
            // them.
            sb.Append(@"</link:labelLink>");
            sb.Append(@"</link:linkbase>");

            return sb.ToString();

        }

        #endregion

    }



}
