/*
 * Plain data holders: ReferenceLinkbase and ReferenceLinkbaseData each carry a list of Reference
 * entries, the first tagged with a file name and a schema file name, the second with one xsd file
 * name, while ReferenceArc holds a From/To pair with an ArcRole and an Order. Every property reads
 * and writes its backing field directly, and no list is created here, so each starts null until a
 * caller assigns it.
 */
using System.Collections.Generic;
using System.Linq;

namespace iFileCoreBase.Objects
{
    public class Reference
    {
        private ReferenceNode rfNode;
        private string hrefs;

        public ReferenceNode RfNode
        {
            get { return rfNode; }
            set { rfNode = value; }
        }
        public string Hrefs
        {
            get { return hrefs; }
            set { hrefs = value; }
        }
    }

    public class ReferenceArc
    {
        private string arcRole;
        private string from;
        private string to;
        /// <summary>
        /// Order is a double, so arcs sort numerically: 1.5 falls between 1 and 2.
        /// </summary>
        private double order;

        public string ArcRole
        {
            get { return arcRole; }
            set { arcRole = value; }
        }
        public string From
        {
            get { return from; }
            set { from = value; }
        }
        public string To
        {
            get { return to; }
            set { to = value; }
        }
        public double Order
        {
            get { return order; }
            set { order = value; }
        }
    }

    public class ReferenceLinkbase
    {
        private string fileName;
        private string schemaFileName;
        private List<Reference> references;
        
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        public string SchemaFileName
        {
            get { return schemaFileName; }
            set { schemaFileName = value; }
        }
        public List<Reference> References
        {
            get { return references; }
            set { references = value; }
        }
    }

    public class ReferenceLinkbaseData
    {
        private string xsdFileName;
        private List<Reference> references;

        /// <summary>
        /// Lower-case property name over xsdFileName; code reading it must use this exact spelling.
        /// </summary>
        public string xsdFile
        {
            get { return xsdFileName; }
            set { xsdFileName = value; }
        }
        public List<Reference> References
        {
            get { return references; }
            set { references = value; }
        }
    }
}
