/*
 * Models an XML schema and writes parts of it back out as XML text. XsdSchema gathers imports,
 * linkbase references, role types, elements and type lists, and its constructor creates all six
 * lists so callers can add to them at once. Import.GetImportString, LinkbaseRef.GetLinkBaseString
 * and the two RoleType.GetAppInfoString overloads each turn a list into markup lines ended by
 * Environment.NewLine, and the first GetAppInfoString overload calls GetLinkBaseString for extra
 * linkbase references. Import path rewriting reads the TaxonomyLoading.SchemaNameRelPaths lookup,
 * so its output depends on what that lookup holds at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using iFileCoreBase.Manage;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// A Pref and Namesp string pair; nothing here checks that either is set.
    /// </summary>
    public class PrefNs
    {
        private string pref;
        private string namesp;

        public string Pref
        {
            get { return pref; }
            set { pref = value; }
        }
        public string Namesp
        {
            get { return namesp; }
            set { namesp = value; }
        }
    }

    public class XsdSchema
    {
        private List<Import> imports;
        private List<LinkbaseRef> linkbaseRefs;
        private List<RoleType> roleTypes;
        private List<XsdElement> elements;
        private string targetNamespace;
        private string prefix;
        private string documentation;
        private List<ComplexTypeSimpleContent> complexTypes;
        private List<SimpleType> simpleTypes;
        private string fileName;

        public List<Import> Imports
        {
            get { return imports; }
            set { imports = value; }
        }
        public List<LinkbaseRef> LinkbaseRefs
        {
            get { return linkbaseRefs; }
            set { linkbaseRefs = value; }
        }
        public List<RoleType> RoleTypes
        {
            get { return roleTypes; }
            set { roleTypes = value; }
        }
        public List<XsdElement> Elements
        {
            get { return elements; }
            set { elements = value; }
        }
        public string TargetNamespace
        {
            get { return targetNamespace; }
            set { targetNamespace = value; }
        }
        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }
        public string Documentation
        {
            get { return documentation; }
            set { documentation = value; }
        }
        public List<ComplexTypeSimpleContent> ComplexTypes
        {
            get { return complexTypes; }
            set { complexTypes = value; }
        }
        public List<SimpleType> SimpleTypes
        {
            get { return simpleTypes; }
            set { simpleTypes = value; }
        }
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        /// <summary>
        /// Creates the six lists so Add works right away; the four strings (TargetNamespace,
        /// Prefix, Documentation, FileName) stay null.
        /// </summary>
        public XsdSchema()
        {
            Imports = new List<Import>();
            LinkbaseRefs = new List<LinkbaseRef>();
            RoleTypes = new List<RoleType>();
            Elements = new List<XsdElement>();
            ComplexTypes = new List<ComplexTypeSimpleContent>();
            SimpleTypes = new List<SimpleType>();
        }
    }

    /// <summary>
    /// One import entry: ImpNs is written as the namespace and ImpSchLoc as the schemaLocation by
    /// GetImportString.
    /// </summary>
    public class Import
    {
        private string impNs;
        private string impSchLoc;

        public string ImpNs
        {
            get { return impNs; }
            set { impNs = value; }
        }
        public string ImpSchLoc
        {
            get { return impSchLoc; }
            set { impSchLoc = value; }
        }

        /// <summary>
        /// Builds one xsd:import element per entry in list order, then appends three fixed imports
        /// for the xbrldt, numeric and non-numeric namespaces when their exact line is not already
        /// in the text. An empty list returns just those three lines; a null list or a null
        /// ImpSchLoc throws NullReferenceException.
        /// </summary>
        public static string GetImportString(List<Import> imports)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Import imp in imports)
            {
                sb.Append("<xsd:import namespace=\"");
                sb.Append(imp.ImpNs);
                sb.Append("\" schemaLocation=\"");
                // Locations starting with "http", which includes "https" and is case-sensitive,
                // are written unchanged.
                if (imp.ImpSchLoc.StartsWith("http"))
                sb.Append(imp.ImpSchLoc);
                else
                {
                    // Other locations are reduced to their last '/' segment and looked up by that
                    // file name: for "../base/items.xsd" the key is "items.xsd", and a hit writes
                    // the mapped path while a miss writes the original string; a location with no
                    // '/' is its own key.
                    string[] s = imp.ImpSchLoc.Split('/');
                    string s1 = s[s.Length -1];
                    if (TaxonomyLoading.SchemaNameRelPaths.ContainsKey(s1))
                    sb.Append(TaxonomyLoading.SchemaNameRelPaths[s1]);
                    else
                    sb.Append(imp.ImpSchLoc);

                }
                sb.Append("\"/>");
                sb.Append(Environment.NewLine);
            }
            // The fixed lines are compared as whole strings, newline included, so an import of the
            // same namespace with a different schemaLocation or spacing does not match and the
            // fixed line is still appended.
            string rv = sb.ToString();
            string strDT = "<xsd:import namespace=\"http://xbrl.org/2005/xbrldt\" schemaLocation=\"http://www.xbrl.org/2005/xbrldt-2005.xsd\"/>"
                + Environment.NewLine;
            string strDNML = "<xsd:import namespace=\"http://www.xbrl.org/dtr/type/numeric\" schemaLocation=\"http://www.xbrl.org/dtr/type/numeric-2009-12-16.xsd\"/>"
                + Environment.NewLine;
            string strDNN = "<xsd:import namespace=\"http://www.xbrl.org/dtr/type/non-numeric\" schemaLocation=\"http://www.xbrl.org/dtr/type/nonNumeric-2009-12-16.xsd\"/>"
                + Environment.NewLine;
            // Each check runs against rv as it grows, but the three lines differ, so each is added
            // at most once per call.
            if (!rv.Contains(strDT))
                rv += strDT;
            if (!rv.Contains(strDNML))
                rv += strDNML;
            if (!rv.Contains(strDNN))
                rv += strDNN;
            return rv;
        }
    }

    /// <summary>
    /// One linkbase reference; Href, Role and ArcRole are written by GetLinkBaseString, while Title
    /// is kept but not written.
    /// </summary>
    public class LinkbaseRef
    {
        private string href;
        private string role;
        private string arcRole;
        private string title;

        public string Href
        {
            get { return href; }
            set { href = value; }
        }
        public string Role
        {
            get { return role; }
            set { role = value; }
        }
        public string ArcRole
        {
            get { return arcRole; }
            set { arcRole = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Writes one self-closing link:linkbaseRef per entry with xlink:type fixed to simple, in
        /// list order, and returns the builder itself rather than a string so the caller can append
        /// it directly. Values are inserted without XML escaping, so they must already be valid
        /// inside a double-quoted attribute; a null value writes an empty attribute. An empty list
        /// yields an empty builder.
        /// </summary>
        public static StringBuilder GetLinkBaseString(List<LinkbaseRef> linkrfs)
        {
            StringBuilder sb = new StringBuilder();
            foreach (LinkbaseRef linkrf in linkrfs)
            {
                sb.Append("<link:linkbaseRef ");
                sb.Append("xlink:type=\"simple");
                sb.Append("\" xlink:href=\"" + linkrf.Href);
                sb.Append("\" xlink:role=\"" + linkrf.Role);
                sb.Append("\" xlink:arcrole=\"" + linkrf.ArcRole);
                sb.Append("\" />");
                sb.Append(Environment.NewLine);
            }
            return sb;
        }
    }

    /// <summary>
    /// One role type; the constructor creates UsedOn so entries can be added at once, while
    /// RoleUri, Id and Definition stay null.
    /// </summary>
    public class RoleType
    {
        private string roleUri;
        private string id;
        private string definition;
        private List<string> usedOn;

        public string RoleUri
        {
            get { return roleUri; }
            set { roleUri = value; }
        }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Definition
        {
            get { return definition; }
            set { definition = value; }
        }
        public List<string> UsedOn
        {
            get { return usedOn; }
            set { usedOn = value; }
        }

        public RoleType()
        {
            UsedOn = new List<string>();
        }

        /// <summary>
        /// Writes the xsd:annotation/xsd:appinfo block: up to four linkbaseRef lines for
        /// presentation, calculation, definition and label files in that fixed order, then the
        /// extra lnkbaseref entries via GetLinkBaseString, then one link:roleType per role type
        /// with its definition and usedOn children. For example, with only prsFilNam="p.xml" set,
        /// an empty lnkbaseref and one role type with two UsedOn values, the block holds one
        /// linkbaseRef, one roleType and two usedOn lines.
        /// </summary>
        public static string GetAppInfoString(List<RoleType> roleTyps, List<LinkbaseRef> lnkbaseref,string prsFilNam, string calFilNam, string defFilNam, string labFilNam)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<xsd:annotation>");
            sb.Append(Environment.NewLine);
            sb.Append("<xsd:appinfo>");
            sb.Append(Environment.NewLine);
            // Only the empty string skips a file reference; a null name passes the != check and
            // writes a linkbaseRef with an empty href, since appending null adds nothing.
            if (prsFilNam != "")
            {
                sb.Append("<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"");
                sb.Append(prsFilNam);
                sb.Append("\" xlink:role=\"http://www.xbrl.org/2003/role/presentationLinkbaseRef\" xlink:arcrole=\"http://www.w3.org/1999/xlink/properties/linkbase\"/>");
                sb.Append(Environment.NewLine);
            }
            if (calFilNam != "")
            {
                sb.Append("<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"");
                sb.Append(calFilNam);
                sb.Append("\" xlink:role=\"http://www.xbrl.org/2003/role/calculationLinkbaseRef\" xlink:arcrole=\"http://www.w3.org/1999/xlink/properties/linkbase\"/>");
                sb.Append(Environment.NewLine);
            }
            if (defFilNam != "")
            {
                sb.Append("<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"");
                sb.Append(defFilNam);
                sb.Append("\" xlink:role=\"http://www.xbrl.org/2003/role/definitionLinkbaseRef\" xlink:arcrole=\"http://www.w3.org/1999/xlink/properties/linkbase\"/>");
                sb.Append(Environment.NewLine);
            }
            if (labFilNam != "")
            {
                sb.Append("<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"");
                sb.Append(labFilNam);
                sb.Append("\" xlink:role=\"http://www.xbrl.org/2003/role/labelLinkbaseRef\" xlink:arcrole=\"http://www.w3.org/1999/xlink/properties/linkbase\"/>");
                sb.Append(Environment.NewLine);
            }
            // A null lnkbaseref is allowed and skips this step, unlike roleTyps, which must be
            // non-null for the loop below.
            if (lnkbaseref != null)
            {
                if (lnkbaseref.Count > 0)
                {
                    StringBuilder lnkref = LinkbaseRef.GetLinkBaseString(lnkbaseref);
                    sb.Append(lnkref);
                }
            }
            foreach (RoleType roleTyp in roleTyps)
            {
                sb.Append("<link:roleType roleURI=\"");
                sb.Append(roleTyp.RoleUri);
                sb.Append("\" id=\"");
                sb.Append(roleTyp.Id);
                sb.Append("\">");
                sb.Append(Environment.NewLine);
                sb.Append("<link:definition>");
                // Definition text is inserted as is, with no XML escaping, so characters like < or
                // & must already be escaped.
                sb.Append(roleTyp.Definition);
                sb.Append("</link:definition>");
                sb.Append(Environment.NewLine);
                // Each UsedOn value becomes its own usedOn element in list order; an empty list
                // writes a roleType with only its definition.
                foreach (string s in roleTyp.UsedOn)
                {
                    sb.Append("<link:usedOn>");
                    sb.Append(s);
                    sb.Append("</link:usedOn>");
                    sb.Append(Environment.NewLine);
                }
                sb.Append("</link:roleType>");
                sb.Append(Environment.NewLine);
            }
            sb.Append("</xsd:appinfo>");
            sb.Append(Environment.NewLine);
            sb.Append("</xsd:annotation>");
            sb.Append(Environment.NewLine);
            return sb.ToString();
        }

        /// <summary>
        /// Same output as the overload above minus the extra linkbase references: the four file
        /// references, then the role types, inside the same annotation wrappers. Changes to the
        /// shared markup must be made in both overloads to keep them alike.
        /// </summary>
        public static string GetAppInfoString(List<RoleType> roleTyps, string prsFilNam, string calFilNam,string defFilNam,string labFilNam)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<xsd:annotation>");
            sb.Append(Environment.NewLine);
            sb.Append("<xsd:appinfo>");
            sb.Append(Environment.NewLine);
            if (prsFilNam != "")
            {
                sb.Append("<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"");
                sb.Append(prsFilNam);
                sb.Append("\" xlink:role=\"http://www.xbrl.org/2003/role/presentationLinkbaseRef\" xlink:arcrole=\"http://www.w3.org/1999/xlink/properties/linkbase\"/>");
                sb.Append(Environment.NewLine);
            }
            if (calFilNam != "")
            {
                sb.Append("<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"");
                sb.Append(calFilNam);
                sb.Append("\" xlink:role=\"http://www.xbrl.org/2003/role/calculationLinkbaseRef\" xlink:arcrole=\"http://www.w3.org/1999/xlink/properties/linkbase\"/>");
                sb.Append(Environment.NewLine);
            }
            if (defFilNam != "")
            {
                sb.Append("<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"");
                sb.Append(defFilNam);
                sb.Append("\" xlink:role=\"http://www.xbrl.org/2003/role/definitionLinkbaseRef\" xlink:arcrole=\"http://www.w3.org/1999/xlink/properties/linkbase\"/>");
                sb.Append(Environment.NewLine);
            }
            if (labFilNam != "")
            {
                sb.Append("<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"");
                sb.Append(labFilNam);
                sb.Append("\" xlink:role=\"http://www.xbrl.org/2003/role/labelLinkbaseRef\" xlink:arcrole=\"http://www.w3.org/1999/xlink/properties/linkbase\"/>");
                sb.Append(Environment.NewLine);
            }
            foreach (RoleType roleTyp in roleTyps)
            {
                sb.Append("<link:roleType roleURI=\"");
                sb.Append(roleTyp.RoleUri);
                sb.Append("\" id=\"");
                sb.Append(roleTyp.Id);
                sb.Append("\">");
                sb.Append(Environment.NewLine);
                sb.Append("<link:definition>");
                sb.Append(roleTyp.Definition);
                sb.Append("</link:definition>");
                sb.Append(Environment.NewLine);
                foreach (string s in roleTyp.UsedOn)
                {
                    sb.Append("<link:usedOn>");
                    sb.Append(s);
                    sb.Append("</link:usedOn>");
                    sb.Append(Environment.NewLine);
                }
                sb.Append("</link:roleType>");
                sb.Append(Environment.NewLine);
            }
            sb.Append("</xsd:appinfo>");
            sb.Append(Environment.NewLine);
            sb.Append("</xsd:annotation>");
            sb.Append(Environment.NewLine);
            return sb.ToString();
        }
    }
}
