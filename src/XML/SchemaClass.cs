/*
 * Reads one schema file in a single forward pass of an XmlReader, testing each start tag with
 * IsNode and handing roleType, global element and global type declarations to helper methods. Each
 * helper reads to the end of the element it was given and leaves the reader on that element's end
 * tag, so the outer loop's next Read continues with whatever follows and no sibling is lost. Depth
 * checks keep nested declarations from being taken as global ones. ExpandQName and ReadOccurs turn
 * attribute text into the stored forms.
 */
using System.Collections.Generic;
using System.Xml;

using iFileCoreBase.Objects;

namespace iFileCoreBase.XML
{
    /// <summary>
    /// Reads a taxonomy schema into an XsdSchema: its imports, linkbaseRefs, roleTypes, global
    /// element declarations and global named types. QName values (type, substitutionGroup, base
    /// and ref) are stored expanded, as namespace URI + ":" + local name.
    /// </summary>
    public class SchemaClass
    {
        /// <summary>
        /// The expanded form of xbrli:tuple; ExpandQName output is compared with it, so any prefix
        /// bound to the instance namespace matches.
        /// </summary>
        private const string TupleGroup = "http://www.xbrl.org/2003/instance:tuple";

        public XsdSchema ReadSchema(string path)
        {
            XsdSchema xsdSchema = new XsdSchema();

            // path may be a file path or a URI; XmlReader.Create resolves either.
            XmlReader xmlReader = XmlReader.Create(path);

            while (xmlReader.Read())
            {
                // Only start tags are dispatched; text, whitespace, comments and end tags are
                // passed over.
                if (xmlReader.NodeType != XmlNodeType.Element)
                    continue;

                if (IsNode(xmlReader, NodeName.schema, NodeName.schemaNs))
                {
                    xsdSchema.TargetNamespace = xmlReader.GetAttribute("targetNamespace");
                    // The prefix is the one declared on the schema element for the target
                    // namespace, or "" when the schema declares none.
                    xsdSchema.Prefix = "";
                    while (xmlReader.MoveToNextAttribute())
                    {
                        // A default declaration (xmlns="...") has no xmlns prefix, so it leaves
                        // Prefix empty; if two prefixes name the target namespace, the later one
                        // wins.
                        if (xmlReader.Prefix == "xmlns" && xmlReader.Value == xsdSchema.TargetNamespace)
                            xsdSchema.Prefix = xmlReader.LocalName;
                    }
                    xmlReader.MoveToElement();
                }
                else if (IsNode(xmlReader, NodeName.documentation, NodeName.documentationNs) && xmlReader.Depth == 2)
                {
                    // Only schema/annotation/documentation sits at this depth.
                    xsdSchema.Documentation = xmlReader.ReadString();
                }
                else if (IsNode(xmlReader, NodeName.import, NodeName.importNs))
                {
                    // An import without a location names a namespace only, so there is nothing
                    // to load for it.
                    if (xmlReader.GetAttribute("schemaLocation") != null)
                    {
                        Import import = new Import();
                        import.ImpNs = xmlReader.GetAttribute("namespace");
                        import.ImpSchLoc = xmlReader.GetAttribute("schemaLocation");
                        xsdSchema.Imports.Add(import);
                    }
                }
                else if (IsNode(xmlReader, NodeName.linkbaseRef, NodeName.linkbaseRefNs))
                {
                    LinkbaseRef linkbaseRef = new LinkbaseRef();
                    linkbaseRef.Href = xmlReader.GetAttribute(AttributeName.href, AttributeName.hrefNs);
                    linkbaseRef.Role = xmlReader.GetAttribute(AttributeName.role, AttributeName.roleNs);
                    linkbaseRef.ArcRole = xmlReader.GetAttribute(AttributeName.arcrole, AttributeName.arcroleNs);
                    linkbaseRef.Title = xmlReader.GetAttribute(AttributeName.title, AttributeName.titleNs);
                    xsdSchema.LinkbaseRefs.Add(linkbaseRef);
                }
                else if (IsNode(xmlReader, NodeName.roleType, NodeName.roleTypeNs))
                {
                    xsdSchema.RoleTypes.Add(ReadRoleType(xmlReader));
                }
                else if (IsNode(xmlReader, NodeName.element, NodeName.elementNs) && xmlReader.Depth == 1)
                {
                    // Depth 1 means a direct child of schema, which is a global declaration;
                    // element declarations nested deeper, as in a named group, are skipped.
                    xsdSchema.Elements.Add(ReadElement(xmlReader));
                }
                else if (IsNode(xmlReader, NodeName.simpleType, NodeName.simpleTypeNs) && xmlReader.Depth == 1)
                {
                    // ReadType requires the flag, but it is unused for simple types.
                    bool simpleContent = false;
                    xsdSchema.SimpleTypes.Add(ReadType(xmlReader, ref simpleContent));
                }
                else if (IsNode(xmlReader, NodeName.complexType, NodeName.complexTypeNs) && xmlReader.Depth == 1)
                {
                    // Only complex types with simple content carry a value restriction.
                    bool simpleContent = false;
                    SimpleType type = ReadType(xmlReader, ref simpleContent);
                    if (simpleContent)
                    {
                        // A complex type without simple content is still read, so its subtree is
                        // consumed, but nothing is kept from it.
                        xsdSchema.ComplexTypes.Add(new ComplexTypeSimpleContent() { Name = type.Name, Id = type.Id,
                            Documentation = type.Documentation, BaseType = type.BaseType, Restriction = type.Restriction });
                    }
                }
            }
            xmlReader.Close();

            return xsdSchema;
        }

        private RoleType ReadRoleType(XmlReader xmlReader)
        {
            RoleType roleType = new RoleType();
            roleType.RoleUri = xmlReader.GetAttribute("roleURI");
            roleType.Id = xmlReader.GetAttribute("id");

            // A self-closing element has no children or end tag. Without this return, the loop's
            // first Read would land on the following node and stop there because its depth is not
            // greater; if that node is a sibling element, the outer loop's next Read would pass it
            // unseen.
            if (xmlReader.IsEmptyElement)
                return roleType;

            // The loop stops on the first node back at this depth, which is the roleType end tag,
            // so the caller resumes just after it.
            int depth = xmlReader.Depth;
            while (xmlReader.Read() && xmlReader.Depth > depth)
            {
                if (IsNode(xmlReader, NodeName.definition, NodeName.definitionNs))
                    roleType.Definition = xmlReader.ReadString();
                else if (IsNode(xmlReader, NodeName.usedOn, NodeName.usedOnNs))
                    roleType.UsedOn.Add(xmlReader.ReadString());
            }
            return roleType;
        }

        /// <summary>
        /// TupleChildren is created only for tuples, and holds one entry per element reference
        /// inside the tuple's content model.
        /// </summary>
        private XsdElement ReadElement(XmlReader xmlReader)
        {
            XsdElement xsdElement = new XsdElement();
            xsdElement.Name = xmlReader.GetAttribute("name");
            xsdElement.Id = xmlReader.GetAttribute("id");
            xsdElement.Type = ExpandQName(xmlReader, xmlReader.GetAttribute("type"));
            xsdElement.SubstitutionGroup = ExpandQName(xmlReader, xmlReader.GetAttribute("substitutionGroup"));
            // An absent attribute gives false; XmlConvert.ToBoolean accepts true, false, 1 and 0
            // and throws FormatException on anything else.
            xsdElement.IsAbstract = xmlReader.GetAttribute("abstract") != null && XmlConvert.ToBoolean(xmlReader.GetAttribute("abstract"));
            xsdElement.Nillable = xmlReader.GetAttribute("nillable") != null && XmlConvert.ToBoolean(xmlReader.GetAttribute("nillable"));
            xsdElement.PeriodType = xmlReader.GetAttribute(AttributeName.periodType, AttributeName.periodTypeNs);
            xsdElement.Balance = xmlReader.GetAttribute(AttributeName.balance, AttributeName.balanceNs);
            // When the attribute is absent, TypedDomainRef keeps the value XsdElement gives it.
            if (xmlReader.GetAttribute(AttributeName.typedDomainRef, AttributeName.typedDomainRefNs) != null)
                xsdElement.TypedDomainRef = xmlReader.GetAttribute(AttributeName.typedDomainRef, AttributeName.typedDomainRefNs);

            // Only an exact match makes a tuple, e.g. substitutionGroup="xbrli:tuple" with xbrli
            // bound to the instance namespace; an element whose group is itself derived from tuple
            // does not count.
            if (xsdElement.SubstitutionGroup == TupleGroup)
                xsdElement.TupleChildren = new List<TupleChild>();

            // Same reason as in ReadRoleType: a self-closing element must not let the loop read
            // its next sibling.
            if (xmlReader.IsEmptyElement)
                return xsdElement;

            int depth = xmlReader.Depth;
            while (xmlReader.Read() && xmlReader.Depth > depth)
            {
                // Refs are taken at any depth inside the tuple, so refs in nested sequence or
                // choice groups land in one flat list in document order. For a non-tuple, the loop
                // only moves past the subtree.
                if (xsdElement.TupleChildren != null && IsNode(xmlReader, NodeName.element, NodeName.elementNs)
                    && xmlReader.GetAttribute("ref") != null)
                {
                    TupleChild tupleChild = new TupleChild();
                    tupleChild.ElementRef = ExpandQName(xmlReader, xmlReader.GetAttribute("ref"));
                    // A missing minOccurs or maxOccurs is stored as null, the same as unbounded.
                    tupleChild.MinOccurs = ReadOccurs(xmlReader.GetAttribute("minOccurs"));
                    tupleChild.MaxOccurs = ReadOccurs(xmlReader.GetAttribute("maxOccurs"));
                    xsdElement.TupleChildren.Add(tupleChild);
                }
            }
            return xsdElement;
        }

        /// <summary>
        /// Reads a named simple or complex type. simpleContent is set when the type holds a
        /// simpleContent element. BaseType comes from the restriction or extension, and Restriction
        /// stays null when the type has no restriction.
        /// </summary>
        private SimpleType ReadType(XmlReader xmlReader, ref bool simpleContent)
        {
            SimpleType type = new SimpleType();
            type.Name = xmlReader.GetAttribute("name");
            type.Id = xmlReader.GetAttribute("id");

            if (xmlReader.IsEmptyElement)
                return type;

            int depth = xmlReader.Depth;
            while (xmlReader.Read() && xmlReader.Depth > depth)
            {
                // Only XML Schema elements count, so appinfo content in other namespaces and all
                // end tags are passed over.
                if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.NamespaceURI != NodeName.schemaNs)
                    continue;

                switch (xmlReader.LocalName)
                {
                    case NodeName.documentation:
                        type.Documentation = xmlReader.ReadString();
                        break;
                    case NodeName.simpleContent:
                        // Only ever set to true; callers start it at false for each type.
                        simpleContent = true;
                        break;
                    // Covers simpleContent extensions: BaseType is set and Restriction stays null.
                    case "extension":
                        type.BaseType = ExpandQName(xmlReader, xmlReader.GetAttribute("base"));
                        break;
                    case NodeName.restriction:
                        type.BaseType = ExpandQName(xmlReader, xmlReader.GetAttribute("base"));
                        // Facet elements come inside their restriction, after its start tag, so
                        // the cases below find Restriction already created.
                        type.Restriction = new SimpleRestriction() { Enumerations = new List<string>() };
                        break;
                    case "enumeration":
                        // Each enumeration appends one value: values A then B give [A, B].
                        type.Restriction.Enumerations.Add(xmlReader.GetAttribute("value"));
                        break;
                    case "length":
                        type.Restriction.Length = XmlConvert.ToDouble(xmlReader.GetAttribute("value"));
                        break;
                    case "minLength":
                        type.Restriction.MinLength = XmlConvert.ToDouble(xmlReader.GetAttribute("value"));
                        break;
                    case "maxLength":
                        type.Restriction.MaxLength = XmlConvert.ToDouble(xmlReader.GetAttribute("value"));
                        break;
                    case "pattern":
                        // A later pattern facet replaces an earlier one.
                        type.Restriction.Pattern = xmlReader.GetAttribute("value");
                        break;
                }
            }
            return type;
        }

        private static bool IsNode(XmlReader xmlReader, string localName, string ns)
        {
            // Both the local name and the namespace must match, so a same-named element from
            // another namespace is not taken.
            return xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == localName && xmlReader.NamespaceURI == ns;
        }

        /// <summary>
        /// "xbrli:item" gives "http://www.xbrl.org/2003/instance:item", resolved against the
        /// namespaces in scope. A name without a prefix takes the default namespace. Null stays
        /// null.
        /// </summary>
        private static string ExpandQName(XmlReader xmlReader, string qName)
        {
            if (qName == null)
                return null;
            // Namespace URIs contain ':' themselves, so a consumer splitting the result must take
            // the local name after the last ':'.
            int colon = qName.IndexOf(':');
            string prefix = colon < 0 ? "" : qName.Substring(0, colon);
            // With no colon, colon is -1 and Substring(0) keeps the whole name. An unbound prefix
            // makes LookupNamespace return null, which concatenates as empty, so "xx:item" gives
            // ":item".
            return xmlReader.LookupNamespace(prefix) + ":" + qName.Substring(colon + 1);
        }

        /// <summary>
        /// An absent bound and "unbounded" both give null.
        /// </summary>
        private static int? ReadOccurs(string occurs)
        {
            if (occurs == null || occurs == "unbounded")
                return null;
            // For example, "0" gives 0; non-integer text throws FormatException.
            return XmlConvert.ToInt32(occurs);
        }
    }
}
