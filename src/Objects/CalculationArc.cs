/*
 * Stores a calculation arc's attributes as plain get/set properties with no checks, and supports
 * three uses: the copy constructor clones an arc as a leaf for placing into a new tree, CompareTo
 * lets List<CalculationArc>.Sort order siblings by Order, and GetString turns a flat list back
 * into linkbase markup. Children is the only member that either constructor sets up itself; every
 * other field keeps its default until assigned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// One calculation summation-item arc with its weight. Through Children it can also act as a
    /// node in a tree built from these arcs.
    /// </summary>
    public class CalculationArc : IComparable<CalculationArc>
    {
        private string _arcRole;
        private string _title;
        private string _show;
        private double _order;
        /// <summary>
        /// Kept as read, but GetString always writes use="optional" instead of this value.
        /// </summary>
        private string _use;
        /// <summary>
        /// Carried over by the copy constructor; GetString does not write it.
        /// </summary>
        private double _priority;
        /// <summary>
        /// A double, so negative and fractional weights such as -1 or 0.5 are kept.
        /// </summary>
        private double _weight;
        private string _fromHref;
        private string _toHref;
        private string _fromLabel;
        private string _toLabel;
        private List<CalculationArc> _children;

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

        public string Use
        {
            get => _use;
            set => _use = value;
        }

        public double Priority
        {
            get => _priority;
            set => _priority = value;
        }

        public double Weight
        {
            get => _weight;
            set => _weight = value;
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

        public List<CalculationArc> Children
        {
            get => _children;
            set => _children = value;
        }

        public CalculationArc()
        {
            Children = new List<CalculationArc>();
        }

        /// <summary>
        /// Copies every scalar field but not the subtree: the copy gets its own empty Children, so
        /// adding children to it never changes the source arc's tree.
        /// </summary>
        public CalculationArc(CalculationArc caArc)
        {
            ArcRole = caArc.ArcRole; Title = caArc.Title; Show = caArc.Show; Order = caArc.Order;
            Use = caArc.Use; Priority = caArc.Priority; Weight = caArc.Weight;
            FromHref = caArc.FromHref; ToHref = caArc.ToHref; FromLabel = caArc.FromLabel; ToLabel = caArc.ToLabel;
            Children = new List<CalculationArc>();
        }

        /// <summary>
        /// Sorts by Order, ascending. Equal orders compare equal, and a null argument sorts after
        /// this arc.
        /// </summary>
        public int CompareTo(CalculationArc other)
        {
            if (other == null) return -1;
            // List.Sort is not stable, so siblings with equal Order may end up in either relative
            // order.
            return Order.CompareTo(other.Order);
        }

        /// <summary>
        /// Writes each arc as a calculationArc element with its weight, one per line. An arc whose
        /// from and to labels match is not written.
        /// </summary>
        public static string GetString(List<CalculationArc> list)
        {
            StringBuilder sb = new StringBuilder();

            foreach (CalculationArc cac in list)
            {
                // Equal labels, two nulls included, mean an arc from a node to itself.
                if (cac.FromLabel == cac.ToLabel) continue;

                sb.Append(@"<calculationArc xlink:type=""arc"" xlink:arcrole=""");
                sb.Append(cac.ArcRole);
                sb.Append(@""" xlink:from=""");
                sb.Append(cac.FromLabel);
                sb.Append(@""" xlink:to=""");
                sb.Append(cac.ToLabel);
                sb.Append(@""" use=""optional"" order=""");
                // XmlConvert writes culture-independent text, so an order of 1.5 comes out as
                // "1.5" even where the current culture uses a decimal comma, and a weight of -1
                // comes out as "-1".
                sb.Append(XmlConvert.ToString(cac.Order));
                sb.Append(@""" weight=""");
                sb.Append(XmlConvert.ToString(cac.Weight));
                sb.Append(@""" />");
                sb.Append(System.Environment.NewLine);
            }
            return sb.ToString();
        }
    }
}
