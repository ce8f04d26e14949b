/*
 * Serves as the container that one taxonomy load fills: each kind of parsed file goes into its own
 * list, beside lists of LabelLinkbaseData, ReferenceLinkbaseData, TupleChildData, CustomItemType
 * and ComplexItemType and a namespace-to-prefix map. Every member is a plain get/set pair with no
 * checks, so a caller may swap any list, null included, and every holder of this DTS sees the same
 * list instances.
 */
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// The discoverable taxonomy set: every schema and linkbase loaded from one entry point,
    /// together with the data the loader derives from them.
    /// </summary>
    public class DTS
    {
        /// <summary>
        /// Starts as "" instead of null, so string calls on it do not throw before a path is set.
        /// </summary>
        private string _entryPath;
        private List<XsdSchema> _xsdSchemas;
        private List<PresentationLinkbase> _presentationLinkbases;
        private List<CalculationLinkbase> _calculationLinkbases;
        private List<DefinitionLinkbase> _definitionLinkbases;
        private List<LabelLinkbase> _labelLinkbases;
        private List<ReferenceLinkbase> _referenceLinkbases;
        /// <summary>
        /// This field and the four after it are the ones the constructor leaves null; readers must
        /// check for null before a load has assigned them.
        /// </summary>
        private List<LabelLinkbaseData> _labelLinkbaseData;
        private List<ReferenceLinkbaseData> _referenceLinkbaseData;
        private List<TupleChildData> _tplData;
        private List<CustomItemType> _custType;
        private List<ComplexItemType> _complexTypes;
        /// <summary>
        /// Keys are namespace URIs, and Dictionary keys are unique, so each URI holds at most one
        /// prefix; calling Add twice for one URI throws ArgumentException, while the indexer
        /// replaces the value.
        /// </summary>
        private Dictionary<string, string> _namespacesPrefix;

        public string EntryPath
        {
            get => _entryPath;
            set => _entryPath = value;
        }

        /// <summary>
        /// Entries are XsdSchema objects, such as those SchemaClass.ReadSchema returns.
        /// </summary>
        public List<XsdSchema> XsdSchemas
        {
            get => _xsdSchemas;
            set => _xsdSchemas = value;
        }

        public List<PresentationLinkbase> PresentationLinkbases
        {
            get => _presentationLinkbases;
            set => _presentationLinkbases = value;
        }

        public List<CalculationLinkbase> CalculationLinkbases
        {
            get => _calculationLinkbases;
            set => _calculationLinkbases = value;
        }

        public List<DefinitionLinkbase> DefinitionLinkbases
        {
            get => _definitionLinkbases;
            set => _definitionLinkbases = value;
        }

        public List<LabelLinkbase> LabelLinkbases
        {
            get => _labelLinkbases;
            set => _labelLinkbases = value;
        }

        public List<ReferenceLinkbase> ReferenceLinkbases
        {
            get => _referenceLinkbases;
            set => _referenceLinkbases = value;
        }

        public List<LabelLinkbaseData> LabelLinkbaseData
        {
            get => _labelLinkbaseData;
            set => _labelLinkbaseData = value;
        }

        public List<ReferenceLinkbaseData> ReferenceLinkbaseData
        {
            get => _referenceLinkbaseData;
            set => _referenceLinkbaseData = value;
        }

        public List<TupleChildData> TplData
        {
            get => _tplData;
            set => _tplData = value;
        }

        public List<CustomItemType> CustType
        {
            get => _custType;
            set => _custType = value;
        }

        public List<ComplexItemType> ComplexTypes
        {
            get => _complexTypes;
            set => _complexTypes = value;
        }

        /// <summary>
        /// Namespace URI to prefix, filled as names are looked up.
        /// </summary>
        public Dictionary<string, string> NamespacesPrefix
        {
            get => _namespacesPrefix;
            set => _namespacesPrefix = value;
        }

        /// <summary>
        /// The schema and linkbase lists start empty, so loader threads can add to them straight
        /// away. The derived lists stay null until the loader assigns them.
        /// </summary>
        public DTS()
        {
            EntryPath = "";
            XsdSchemas = new List<XsdSchema>();
            PresentationLinkbases = new List<PresentationLinkbase>();
            CalculationLinkbases = new List<CalculationLinkbase>();
            DefinitionLinkbases = new List<DefinitionLinkbase>();
            LabelLinkbases = new List<LabelLinkbase>();
            ReferenceLinkbases = new List<ReferenceLinkbase>();
            // The prefix map is created along with the source lists, so lookups can record
            // prefixes without a null check.
            NamespacesPrefix = new Dictionary<string, string>();
        }
    }
}
