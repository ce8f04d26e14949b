/*
 * Groups a role and a title with the presentation arcs of one link. The constructor sets PresArcs
 * to an empty list so arcs can be added at once, while Role and Title start null.
 */
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    public class PresentationLink
    {
        private string _role;
        private string _title;
        private List<PresentationArc> _presArcs;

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

        public List<PresentationArc> PresArcs
        {
            get => _presArcs;
            set => _presArcs = value;
        }

        public PresentationLink()
        {
            PresArcs = new List<PresentationArc>();
        }

    }
}
