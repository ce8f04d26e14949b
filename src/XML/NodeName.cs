/*
 * Element local names used when reading and writing linkbases, schemas and instance documents.
 * Most are paired with an Ns constant holding the element's namespace URI, and a lookup needs both
 * halves because the local name alone doesn't identify an element. Constants without an Ns partner
 * are either parts inside a reference resource or instance and footnote elements. For the instance
 * and footnote elements, the namespace comes from a general constant such as instanceprefix,
 * linkNs or xlinkNs. Values are compared case-sensitively, as XML names are.
 */
namespace iFileCoreBase.XML
{
    public static class NodeName
    {
        /// <summary>
        /// The locator, roleRef and arcroleRef elements sit in the linkbase namespace, the same as
        /// the extended links and arcs below.
        /// </summary>
        public const string locatorNs = "http://www.xbrl.org/2003/linkbase";
        public const string locator = "loc";

        public const string roleRefNs = "http://www.xbrl.org/2003/linkbase";
        public const string roleRef = "roleRef";


        public const string arcroleRefNs = "http://www.xbrl.org/2003/linkbase";
        public const string arcroleRef = "arcroleRef";

        public const string linkbaseNs = "http://www.xbrl.org/2003/linkbase";
        public const string linkbase = "linkbase";


        /// <summary>
        /// Extended links come in pairs of a link element and its arc element: definition,
        /// presentation, calculation, label and reference.
        /// </summary>
        public const string definitionLinkNs = "http://www.xbrl.org/2003/linkbase";
        public const string definitionLink = "definitionLink";

        public const string definitionArcNs = "http://www.xbrl.org/2003/linkbase";
        public const string definitionArc = "definitionArc";

        public const string presentationLinkNs = "http://www.xbrl.org/2003/linkbase";
        public const string presentationLink = "presentationLink";

        public const string presentationArcNs = "http://www.xbrl.org/2003/linkbase";
        public const string presentationArc = "presentationArc";

        public const string calculationLinkNs = "http://www.xbrl.org/2003/linkbase";
        public const string calculationLink = "calculationLink";

        public const string calculationArcNs = "http://www.xbrl.org/2003/linkbase";
        public const string calculationArc = "calculationArc";

        /// <summary>
        /// This label is the resource element inside a labelLink. AttributeName.label is the xlink
        /// attribute with the same local name, so only the namespace tells the two apart.
        /// </summary>
        public const string labelNs = "http://www.xbrl.org/2003/linkbase";
        public const string label = "label";

        public const string labelLinkNs = "http://www.xbrl.org/2003/linkbase";
        public const string labelLink = "labelLink";

        public const string labelArcNs = "http://www.xbrl.org/2003/linkbase";
        public const string labelArc = "labelArc";


        public const string referenceLink = "referenceLink";
        public const string referenceLinkNs = "http://www.xbrl.org/2003/linkbase";

        public const string referenceArcNs = "http://www.xbrl.org/2003/linkbase";
        public const string referenceArc = "referenceArc";

        public const string referenceNs = "http://www.xbrl.org/2003/linkbase";
        public const string reference = "reference";

        /// <summary>
        /// Local names of the parts of a reference resource; no namespace is given for them here.
        /// The values follow the part names as written, so SubSection is "Subsection", and
        /// SubParagraph and SubClause likewise lower-case their second word.
        /// </summary>
        public const string Publisher = "Publisher";

        public const string Name = "Name";

        public const string Number = "Number";

        public const string IssueDate = "IssueDate";

        public const string Chapter = "Chapter";

        public const string Article = "Article";

        public const string Note = "Note";

        public const string Section = "Section";

        public const string SubSection = "Subsection";

        public const string Paragraph = "Paragraph";

        public const string SubParagraph = "Subparagraph";

        public const string Clause = "Clause";

        public const string SubClause = "Subclause";

        public const string Appendix = "Appendix";

        public const string Example = "Example";

        public const string Page = "Page";

        public const string Exhibit = "Exhibit";

        public const string Footnote = "Footnote";

        public const string Sentence = "Sentence";

        public const string URI = "URI";

        public const string URIDate = "URIDate";

        public const string EffectiveDate = "EffectiveDate";

        public const string ExpiryDate = "ExpiryDate";

        /// <summary>
        /// Taxonomy schema elements. schema, annotation, documentation, appinfo, import, element
        /// and the type elements use the XML Schema namespace, while schemaRef, linkbaseRef,
        /// roleType, definition and usedOn use the linkbase namespace.
        /// </summary>
        public const string schemaNs = "http://www.w3.org/2001/XMLSchema";
        public const string schema = "schema";

        public const string schemaRefNs = "http://www.xbrl.org/2003/linkbase";
        public const string schemaRef = "schemaRef";

        public const string annotationNs = "http://www.w3.org/2001/XMLSchema";
        public const string annotation = "annotation";

        public const string documentationNs = "http://www.w3.org/2001/XMLSchema";
        public const string documentation = "documentation";

        public const string appinfoNs = "http://www.w3.org/2001/XMLSchema";
        public const string appinfo = "appinfo";

        public const string importNs = "http://www.w3.org/2001/XMLSchema";
        public const string import = "import";

        public const string linkbaseRefNs = "http://www.xbrl.org/2003/linkbase";
        public const string linkbaseRef = "linkbaseRef";

        public const string roleTypeNs = "http://www.xbrl.org/2003/linkbase";
        public const string roleType = "roleType";

        public const string elementNs = "http://www.w3.org/2001/XMLSchema";
        public const string element = "element";

        public const string definitionNs = "http://www.xbrl.org/2003/linkbase";
        public const string definition = "definition";

        public const string usedOnNs = "http://www.xbrl.org/2003/linkbase";
        public const string usedOn = "usedOn";

        public const string complexTypeNs = "http://www.w3.org/2001/XMLSchema";
        public const string complexType = "complexType";


        public const string restrictionNs = "http://www.w3.org/2001/XMLSchema";
        public const string restriction = "restriction";

        public const string simpleContentNs = "http://www.w3.org/2001/XMLSchema";
        public const string simpleContent = "simpleContent";

        public const string simpleTypeNs = "http://www.w3.org/2001/XMLSchema";
        public const string simpleType = "simpleType";

        public const string sequenceNs = "http://www.w3.org/2001/XMLSchema";
        public const string sequence = "sequence";

        /// <summary>
        /// Namespace URI for instance elements such as context, identifier, period, entity and
        /// unit, which have no Ns constant of their own.
        /// </summary>
        public const string instanceprefix = "http://www.xbrl.org/2003/instance";

        /// <summary>
        /// The value "context" differs from AttributeName.contextElement, which is
        /// "contextElement"; the two only share a member name.
        /// </summary>
        public const string contextElement = "context";

        public const string identifier = "identifier";

        public const string scenario = "scenario";

        public const string segment = "segment";

        /// <summary>
        /// Dimension members written inside a segment or scenario; both explicitMember and
        /// typedMember use the xbrldi namespace.
        /// </summary>
        public const string explicitmemeberNs = "http://xbrl.org/2006/xbrldi";
        public const string explicitmemeber = "explicitMember";

        public const string typedmember = "typedMember";
        public const string typedmemberNs = "http://xbrl.org/2006/xbrldi";


        public const string instantdate = "instant";

        public const string startdate = "startDate";

        public const string enddate = "endDate";

        /// <summary>
        /// Same value as schemaRef above, and schemarefprefix equals schemaRefNs, so either pair
        /// names the same element.
        /// </summary>
        public const string schemaref = "schemaRef";

        public const string schemarefprefix = "http://www.xbrl.org/2003/linkbase";

        public const string period = "period";

        public const string entity = "entity";

        public const string unit = "unit";

        public const string measure = "measure";

        /// <summary>
        /// unitdevide, unitnumerator and unitdenumerator name a divide unit and its two sides, each
        /// of which holds measure elements.
        /// </summary>
        public const string unitdevide = "divide";

        public const string unitnumerator = "unitNumerator";

        public const string unitdenumerator = "unitDenominator";


        /// <summary>
        /// General namespace URIs for the xlink attributes and linkbase elements, needed with the
        /// footnote names that have no Ns partner.
        /// </summary>
        public const string xlinkNs = "http://www.w3.org/1999/xlink";

        public const string linkNs = "http://www.xbrl.org/2003/linkbase";

        public const string footnotelink = "footnoteLink";

        public const string footnote = "footnote";

        public const string footnotearc = "footnoteArc";

        /// <summary>
        /// The same "from" and "to" local names as the xlink attributes in AttributeName, as read
        /// from a footnoteArc.
        /// </summary>
        public const string footnotefrom = "from";

        public const string footnoteto = "to";
    }
}
