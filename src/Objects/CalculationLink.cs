/*
 * Groups the arcs of one extended calculation link under its role and title. The constructor
 * creates the arc list, so callers can add arcs straight away, while Role and Title stay null
 * until assigned.
 */
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    /// <summary>
    /// An extended calculation link: a role, a title and its arcs.
    /// </summary>
    public class CalculationLink
    {
        private string _role;
        private string _title;
        private List<CalculationArc> _calcArcs;

        public string Role
        {
            get => _role;
            set => _role = value;
        }

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public List<CalculationArc> CalcArcs
        {
            get => _calcArcs;
            set => _calcArcs = value;
        }

        public CalculationLink()
        {
            CalcArcs = new List<CalculationArc>();
        }

    }
}
