/*
 * Groups the arcs of one extended definition link under its role and title. The constructor
 * creates the arc list, so arcs can be added at once; Role and Title stay null until assigned.
 */
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    /// <summary>
    /// An extended definition link: a role, a title and its arcs.
    /// </summary>
    public class DefinitionLink
    {
        private string _role;
        private string _title;
        private List<DefinitionArc> _defArcs;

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

        public List<DefinitionArc> DefArcs
        {
            get => _defArcs;
            set => _defArcs = value;
        }

        public DefinitionLink()
        {
            DefArcs = new List<DefinitionArc>();
        }

    }
}
