/*
 * Holds schema element declarations read from a taxonomy: name, type, substitution group, period
 * type, balance, namespace and, for tuples, their child references. TupleChild is one child
 * reference with optional occurrence bounds. TupleChildData links a child href to its parent
 * element and to nested children of its own type, so it forms a tree. XsdElement and TupleChild
 * are marked serializable because XsdElement is reached from GenNode when EntireObject is written
 * with BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace iFileCoreBase.Objects
{
    [Serializable]
    public class XsdElement
    {
        private string _TypedDomainRef;

        public string Name { get; set; }

        public string Id { get; set; }

        public string Type { get; set; }

        public bool IsAbstract { get; set; }

        public string SubstitutionGroup { get; set; }

        public bool Nillable { get; set; }

        public string PeriodType { get; set; }

        public string Balance { get; set; }

        public string TargetNamespace { get; set; }

        public string TypedDomainRef
        {
            get
            {
                return _TypedDomainRef;
            }
            set
            {
                _TypedDomainRef = ResolveTypedDomain(value);
            }
        }

        /// <summary>
        /// Keeps only the text after the last '/', so a setter value like "schema/dims/Domain" is
        /// stored as "Domain". A value with no slash is stored unchanged.
        /// </summary>
        private string ResolveTypedDomain(string href)
        {
            string[] arr = null;
            if (href.Contains('/'))
            {
                arr = href.Split('/');
                href = arr[arr.Length - 1];
            }
            return href;
        }

        /// <summary>
        /// Hidden from property grids but otherwise an ordinary public list.
        /// </summary>
        [Browsable(false)]
        public List<TupleChild> TupleChildren { get; set; }
    }

    [Serializable]
    public class TupleChild
    {
        public string ElementRef { get; set; }
        public int? MinOccurs { get; set; }
        public int? MaxOccurs { get; set; }
    }

    public class TupleChildData
    {
        public string Href { get; set; }
        public XsdElement ParentElement { get; set; }
        public List<TupleChildData> TupleChild { get; set; }
        public int? MinOccurs { get; set; }
        public int? MaxOccurs { get; set; }
    }
}
