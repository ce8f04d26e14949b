using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// One definition arc, with the XBRL Dimensions attributes it may carry. Through Children it
    /// can also act as a node in a tree built from these arcs.
    /// </summary>
    public class DefinitionArc : IComparable<DefinitionArc>
    {
        private string _arcRole;
        private string _title;
        private string _use;
        private string _contextElement;
        private double _order;
        private bool _closed;
        private bool _usable;
        private string _fromHref;
        private string _toHref;
        private string _fromLabel;
        private string _toLabel;
        private string _displayLabel;
        private List<DefinitionArc> _children;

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

        public string Use
        {
            get => _use;
            set => _use = value;
        }

        public string ContextElement
        {
            get => _contextElement;
            set => _contextElement = value;
        }

        public double Order
        {
            get => _order;
            set => _order = value;
        }

        public bool Closed
        {
            get => _closed;
            set => _closed = value;
        }

        public bool Usable
        {
            get => _usable;
            set => _usable = value;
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

        public string DisplayLabel
        {
            get => _displayLabel;
            set => _displayLabel = value;
        }

        public List<DefinitionArc> Children
        {
            get => _children;
            set => _children = value;
        }

        /// <summary>
        /// An arc is usable unless it says otherwise, as for an arc with no usable attribute.
        /// </summary>
        public DefinitionArc()
        {
            Usable = true;
            Children = new List<DefinitionArc>();
        }

        /// <summary>
        /// Copies every scalar field of the given arc. Children is a new empty list, so the copy
        /// holds none of the source's subtree.
        /// </summary>
        public DefinitionArc(DefinitionArc dfArc)
        {
            ArcRole = dfArc.ArcRole; Title = dfArc.Title; Use = dfArc.Use; ContextElement = dfArc.ContextElement;
            Order = dfArc.Order; Closed = dfArc.Closed; Usable = dfArc.Usable; DisplayLabel = dfArc.DisplayLabel;
            FromHref = dfArc.FromHref; ToHref = dfArc.ToHref; FromLabel = dfArc.FromLabel; ToLabel = dfArc.ToLabel;
            Children = new List<DefinitionArc>();
        }

        /// <summary>
        /// Sorts by Order, ascending. Equal orders compare equal, and a null argument sorts after
        /// this arc.
        /// </summary>
        public int CompareTo(DefinitionArc other)
        {
            if (other == null) return -1;
            return Order.CompareTo(other.Order);
        }

        /// <summary>
        /// Writes each arc as a definitionArc element, one per line. contextElement is written when
        /// set, closed only when true and usable only when false, the values that differ from what
        /// the reader assumes for a missing attribute. An arc whose from and to labels match is
        /// not written.
        /// </summary>
        public static string GetString(List<DefinitionArc> list)
        {
            StringBuilder sb = new StringBuilder();

            foreach (DefinitionArc dac in list)
            {
                if (dac.FromLabel == dac.ToLabel) continue;

                sb.Append(@"<definitionArc xlink:type=""arc"" xlink:arcrole=""");
                sb.Append(dac.ArcRole);
                sb.Append(@""" xlink:from=""");
                sb.Append(dac.FromLabel);
                sb.Append(@""" xlink:to=""");
                sb.Append(dac.ToLabel);
                sb.Append(@""" use=""optional"" order=""");
                sb.Append(XmlConvert.ToString(dac.Order));
                sb.Append(@"""");
                if (dac.ContextElement != null)
                    sb.Append(@" xbrldt:contextElement=""" + dac.ContextElement + @"""");
                if (dac.Closed)
                    sb.Append(@" xbrldt:closed=""true""");
                if (!dac.Usable)
                    sb.Append(@" xbrldt:usable=""false""");
                sb.Append(@" />");
                sb.Append(System.Environment.NewLine);
            }
            return sb.ToString();
        }
    }
}
