/*
 * Groups a role and a title with a list of label arcs. The constructor creates an empty LabArcs
 * list so arcs can be added at once, though the setter can replace it.
 */
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    public class LabelLink
    {
        private string _role;
        private string _title;
        private List<LabelArc> _labArcs;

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

        public List<LabelArc> LabArcs
        {
            get => _labArcs;
            set => _labArcs = value;
        }

        public LabelLink()
        {
            LabArcs = new List<LabelArc>();
        }

    }
}
