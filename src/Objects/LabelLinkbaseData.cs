/*
 * Pairs a list of label arcs with a schema file name; the list starts null until a caller assigns
 * one.
 */
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    public class LabelLinkbaseData
    {
        private List<LabelArc> _labelArcs;
        private string _xsdFileName;

        public List<LabelArc> LabelArcs
        {
            get => _labelArcs;
            set => _labelArcs = value;
        }

        public string xsdFileName
        {
            get => _xsdFileName;
            set => _xsdFileName = value;
        }


    }

}
