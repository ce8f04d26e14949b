/*
 * Models one presentation arc: its from and to labels, its order, its preferred label role, and a
 * list of child arcs that lets arcs be held as a tree with a depth and display text. CompareTo
 * sorts arcs by Order. The copy constructor duplicates an arc's fields but not its children.
 * GetString writes a list of arcs as presentationArc XML elements. Several properties are hidden
 * from property-grid browsing by Browsable(false).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.ComponentModel;

namespace iFileCoreBase.Objects
{
    [Serializable]
    public class PresentationArc : IComparable<PresentationArc>
    {
        private string _arcRole;
        private string _title;
        private string _show;
        private double _order;
        private string _use;
        private double _priority;
        private string _preferredLabel;
        private string _fromHref;
        private string _toHref;
        private string _fromLabel;
        private string _toLabel;
        private int _depth;
        private string _displayLabel;
        private List<PresentationArc> _children;

        public string ArcRole
        {
            get => _arcRole;
            set => _arcRole = value;
        }

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        [Browsable(false)]
        public string Show
        {
            get => _show;
            set => _show = value;
        }

        public double Order
        {
            get => _order;
            set => _order = value;
        }

        [Browsable(false)]
        public string Use
        {
            get => _use;
            set => _use = value;
        }

        [Browsable(false)]
        public double Priority
        {
            get => _priority;
            set => _priority = value;
        }

        public string PreferredLabel
        {
            get => _preferredLabel;
            set => _preferredLabel = value;
        }

        public string FromHref
        {
            get => _fromHref;
            set => _fromHref = value;
        }

        public string ToHref
        {
            get => _toHref;
            set => _toHref = value;
        }

        public string FromLabel
        {
            get => _fromLabel;
            set => _fromLabel = value;
        }

        public string ToLabel
        {
            get => _toLabel;
            set => _toLabel = value;
        }

        [Browsable(false)]
        public int Depth
        {
            get => _depth;
            set => _depth = value;
        }

        [Browsable(false)]
        public string DisplayLabel
        {
            get => _displayLabel;
            set => _displayLabel = value;
        }

        [Browsable(false)]
        public List<PresentationArc> Children
        {
            get => _children;
            set => _children = value;
        }

        /// <summary>
        /// New arcs start with the standard label role, which GetString treats as the value it need
        /// not write, and with an empty child list.
        /// </summary>
        public PresentationArc()
        {
            PreferredLabel = "http://www.xbrl.org/2003/role/label";
            Children = new List<PresentationArc>();
        }

        /// <summary>
        /// Copies every scalar property but gives the copy its own empty Children list, so adding
        /// children to the copy leaves the source untouched. prac must not be null.
        /// </summary>
        public PresentationArc(PresentationArc prac)
        {
            ArcRole = prac.ArcRole; Depth = prac.Depth; DisplayLabel = prac.DisplayLabel;
            FromHref = prac.FromHref; FromLabel = prac.FromLabel; Order = prac.Order;
            PreferredLabel = prac.PreferredLabel; Priority = prac.Priority; Show = prac.Show;
            Title = prac.Title; ToHref = prac.ToHref; ToLabel = prac.ToLabel; Use = prac.Use;
            Children = new List<PresentationArc>();
        }

        /// <summary>
        /// Sorts by Order, ascending. Equal orders compare equal, and a null argument sorts after
        /// this arc.
        /// </summary>
        public int CompareTo(PresentationArc prsArc)
        {
            if (this == prsArc) return 0;
            else if (prsArc == null) return -1;
            else return Order.CompareTo(prsArc.Order);
        }

        /// <summary>
        /// Writes one self-closing element per arc, in list order, each followed by a newline. The
        /// elements have no namespace prefix, and no surrounding link element is written. ArcRole,
        /// labels and the preferred label are appended unescaped.
        /// </summary>
        public static string GetString(List<PresentationArc> list)
        {
            StringBuilder sb = new StringBuilder();

            foreach (PresentationArc pac in list)
            {
                // An arc whose from and to labels are equal is skipped, so an arc pointing at
                // itself never reaches the output.
                if (pac.FromLabel == pac.ToLabel) continue;

                sb.Append(@"<presentationArc xlink:type=""arc"" xlink:arcrole=""");
                sb.Append(pac.ArcRole);
                sb.Append(@""" xlink:from=""");
                sb.Append(pac.FromLabel);
                sb.Append(@""" xlink:to=""");
                sb.Append(pac.ToLabel);
                // use is always written as optional, whatever the arc's Use and Priority hold.
                sb.Append(@""" use=""optional"" order=""");
                // XmlConvert writes the double without regard to the current culture: 1.5 becomes
                // "1.5" even where the culture would write "1,5".
                sb.Append(XmlConvert.ToString(pac.Order));

                // preferredLabel is written only when it differs, by exact string comparison, from
                // the standard label role set in the constructor.
                if (pac.PreferredLabel != @"http://www.xbrl.org/2003/role/label")
                {
                    sb.Append(@""" preferredLabel=""");
                    sb.Append(pac.PreferredLabel);
                }

                // This quote closes whichever attribute came last, order or preferredLabel.
                sb.Append(@""" />");
                sb.Append(System.Environment.NewLine);

            }
            return sb.ToString();
        }

    }
}
