using System.Collections.Generic;
using System.Text;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// A locator of an extended link: the href of the concept it points at and its xlink label.
    /// </summary>
    public class Locator
    {
        private string _href;
        private string _label;

        public string Href
        {
            get => _href;
            set => _href = value;
        }

        public string Label
        {
            get => _label;
            set => _label = value;
        }

        /// <summary>
        /// Writes each locator as a loc element on its own line. The element has no prefix, so the
        /// linkbase namespace must be the default namespace where the text is used.
        /// </summary>
        public static string GetString(List<Locator> list)
        {
            StringBuilder sb = new StringBuilder();

            foreach (Locator loc in list)
            {
                sb.Append(@"<loc xlink:type=""locator"" xlink:href=""");
                sb.Append(loc.Href);
                sb.Append(@""" xlink:label=""");
                sb.Append(loc.Label);
                sb.Append(@""" />");
                sb.Append(System.Environment.NewLine);
            }
            return sb.ToString();
        }
    }
}
