/*
 * Holds the parts of one XBRL instance document (contexts, units, facts, footnotes and tuples) and
 * turns facts, footnotes and tuples into XML text. Setting either Element or ElementNs on a fact
 * or tuple recomputes its qualified name prefixElement, using the static namespace-to-prefix map
 * in InstanceClass when that map exists, and every fact serializer writes that name as the tag.
 * Tuple output walks nested tuples recursively and looks each child up in the taxonomy by href to
 * decide whether to write it as a nested tuple or as an item fact. The static footnote and fact
 * serializers write only the slice of their list from index start up to, but not including, index
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using iFileCoreBase.Manage;
using System.Text.RegularExpressions;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// The constructor creates every list, so a new instance never has null collections; FileName
    /// and FilingDetailId stay at their defaults until a caller sets them.
    /// </summary>
    public class InstanceData
    {
        public List<InstanceContext> insCtxs { get; set; }
        public List<InstanceUnit> insUns { get; set; }
        public List<InstanceElement> insEls { get; set; } 
        public string FileName { get; set; }
        public int FilingDetailId { get; set; }
        public List<string> SchemaRef { get; set; }
        public List<PrefNs> Namespaces { get; set; }
        public List<InstanceFootNote> insFns { get; set; }
        public List<TupleInstance> TplTnst { get; set; }
     

        public InstanceData()
        {
            SchemaRef = new List<string>();
            insCtxs = new List<InstanceContext>();
            insUns = new List<InstanceUnit>();
            insEls = new List<InstanceElement>();
            insFns = new List<InstanceFootNote>();
            Namespaces = new List<PrefNs>();
            TplTnst = new List<TupleInstance>();           

        }

        
      
    }

    /// <summary>
    /// One tuple: its direct item facts sit in ChildElements and its nested tuples in ChildTuples,
    /// and both lists are positional.
    /// </summary>
    public class TupleInstance
    {
        private string _elementNs;
        
        public string StrCol { get; set; }

        public int StrRow { get; set; }

        private string  _element;
        public string  ElementNs { 
            get { return _elementNs; }
            set {
                _elementNs = value;
                if (_elementNs != null && _elementNs != "" && _element != null && _element != "")
                {
                    if (iFileCoreBase.XML.InstanceClass.NamespacesPrefix == null)
                        prefixElement =_elementNs + ":" + _element;
                    else
                     prefixElement = iFileCoreBase.XML.InstanceClass.NamespacesPrefix[_elementNs] + ":" + _element;
                }
            }
        }
        /// <summary>
        /// Mirrors the ElementNs setter, so the two properties can be assigned in either order.
        /// </summary>
        public string Element { 
            get { return _element; }
            set
            {
                _element = value;
                if (_elementNs != null && _elementNs != "" && _element != null && _element != "")
                {
                    if (iFileCoreBase.XML.InstanceClass.NamespacesPrefix == null)
                        prefixElement = _elementNs + ":" + _element;
                    else
                        prefixElement = iFileCoreBase.XML.InstanceClass.NamespacesPrefix[_elementNs] + ":" + _element;
                }
            }
        }
        public string prefixElement { get; set; }
        public string ElementHref { get; set; }

        public List<InstanceElement> ChildElements { get; set; }
        public List<TupleInstance> ChildTuples { get; set; }
        
        /// <summary>
        /// Child facts must match position by position, using InstanceElement.Equals (name, context
        /// and unit) plus an exact value match, because InstanceElement.Equals ignores value. Child
        /// tuples are then compared recursively, and the comparison stops at the first mismatch.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isEqual = false;
            TupleInstance inT = obj as TupleInstance;
            if (inT == null) return false;
            else
            {

                // Two tuples are equal when their child elements match by position, and so do their
                // child tuples.
                if (inT.ChildElements.Count != ChildElements.Count || inT.ChildTuples.Count != ChildTuples.Count) return false;
                isEqual = true;
                int i = 0;
                for ( i = 0; i < ChildElements.Count; i++)
                {

                    if (!(inT.ChildElements[i].Equals(ChildElements[i]) && inT.ChildElements[i].value == ChildElements[i].value))
                    {
                        isEqual = false;
                        break;
                    }
                }
                // This loop runs only when every child element matched, because isEqual is part of
                // its condition.
                for (i = 0; isEqual && i < ChildTuples.Count; i++)
                {
                    isEqual = ChildTuples[i].Equals(inT.ChildTuples[i]);
                }
                return isEqual;
            }
        }
       


        public TupleInstance()
        {
            ChildElements = new List<InstanceElement>();
            ChildTuples = new List<TupleInstance>();
        
        }

        public string TupleId { get; set; }
        public int TupleGroupId { get; set; }

        /// <summary>
        /// Concatenates the XML of every tuple that has at least one child fact, then replaces
        /// characters outside printable ASCII (space through tilde) with spaces.
        /// </summary>
        public static string GetXmlForTupleInstance(List<TupleInstance> tupInsEleLst)
        {
            StringBuilder sb = new StringBuilder();
            // The throwaway instance is only a way to call the private instance method; GetXml
            // reads nothing from it.
            TupleInstance tt = new TupleInstance();
            foreach (var tpIns in tupInsEleLst)
            {
                if (tpIns.ChildElements.Count > 0)
                {
                    tt.GetXml(tpIns, ref sb);
                }
            }
            string strTupleXwl = sb.ToString();

            for (int xr = 0; xr < strTupleXwl.Length; xr++)
            {
                if (strTupleXwl[xr] < ' ' || strTupleXwl[xr] > '~')
                {
                    strTupleXwl = strTupleXwl.Replace(sb.ToString()[xr], ' ');
                }
            }
            return strTupleXwl;
        }


        /// <summary>
        /// Writes the opening tag, then each child in ChildElements order, then the closing tag and
        /// a newline. The tag name comes from the href, so ElementHref has to be non-empty here.
        /// </summary>
        private void GetXml(TupleInstance tpIns, ref StringBuilder sb)
        {

            TaxonomyManaging tax = new TaxonomyManaging();
            XsdElement xsd = null;
            if (tpIns.ElementHref != null)
            {
                xsd = tax.GetElementDetailByHref(tpIns.ElementHref);
            }
            string[] tplpref = null;
            if (tpIns.ElementHref != null && tpIns.ElementHref != "")
            {


                string[] sp2 = Regex.Split(tpIns.ElementHref, ":");

                string splnm = sp2[(sp2.Length - 1)];
                tplpref = Regex.Split(Regex.Split(splnm, "#")[1], "_");
            }


            sb.Append("<" + tplpref[0] + ":" + tplpref[1] + ">");
            for (int i = 0; i < tpIns.ChildElements.Count; i++)
            {
                // The child's substitution group in the taxonomy picks the branch; children that
                // are neither tuple nor item are left out of the output.
                XsdElement x = tax.GetElementDetailByHref(tpIns.ChildElements[i].ElementHref);

                if (x.SubstitutionGroup == "http://www.xbrl.org/2003/instance:tuple")
                {
                    // A nested tuple is written at this position when the text after the last ':'
                    // in its href equals this child's href. The nested tuple is built in its own
                    // builder and then appended.
                    foreach (var t in tpIns.ChildTuples)
                    {
                        string[] sp = Regex.Split(t.ElementHref, ":");

                        string spn = sp[(sp.Length - 1)];
                        if (spn == tpIns.ChildElements[i].ElementHref)
                        {
                            StringBuilder sbi = new StringBuilder();
                            GetXml(t, ref sbi);
                            sb.Append(sbi.ToString());
                        }
                    }
                }
                else if (x.SubstitutionGroup == "http://www.xbrl.org/2003/instance:item")
                {
                    // Item children use the single-fact serializer, which uses single quotes and
                    // adds no newline.
                    sb.Append(tpIns.ChildElements[i].GetXml());
                }
                

            }
            sb.Append("</" + tplpref[0] + ":" + tplpref[1] + ">" );
            sb.Append(System.Environment.NewLine);
        }
    }
    /// <summary>
    /// Plain holder for a footnote's language, label and text.
    /// </summary>
    public class FootNote
    {
        public string language { get; set; }
        public string label { get; set; }
        public string value { get; set; }    
    }
    /// <summary>
    /// Plain holder for the labels at the two ends of a footnote arc.
    /// </summary>
    public class FootNoteArc
    {
        public string FromFootnote { get; set; }
        public string ToFootnote { get; set; }
    }
    /// <summary>
    /// Plain holder pairing a footnote id with its text.
    /// </summary>
    public class ResolveFootNote
    {
        public string FootnoteId { get; set; }
        public string  FootnoteText { get; set; }
    }

    /// <summary>
    /// A footnote attached to one fact. Id is the fact's id attribute, and the From and To ids are
    /// the xlink labels that the arc connects.
    /// </summary>
    public class InstanceFootNote
    {
        public string Id { get; set; }
        public string FromFootnoteId { get; set; }
        public string ToFootnoteId { get; set; }
        public string FootnoteText { get; set; }
        /// <summary>
        /// Emits three pieces: a locator pointing at "#" plus Id, the footnote resource, and an arc
        /// from the locator label to the resource label. It uses single quotes, fixes the language
        /// to 'en' and adds no trailing newline.
        /// </summary>
        public string GetXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<link:loc xlink:href='#" + Id + "' xlink:label='" + FromFootnoteId + "' xlink:type='locator'/>");
            sb.Append(System.Environment.NewLine);
            sb.Append("<link:footnote xlink:label='" + ToFootnoteId + "' xlink:role='http://www.xbrl.org/2003/role/footnote' xlink:type='resource' xml:lang='en'>");
            sb.Append(FootnoteText);
            sb.Append("</link:footnote>");
            sb.Append(System.Environment.NewLine);
            sb.Append("<link:footnoteArc order='1.0' xlink:arcrole='http://www.xbrl.org/2003/arcrole/fact-footnote' xlink:from='" + FromFootnoteId + "' xlink:to='" + ToFootnoteId + "' xlink:type='arc'/>");
            return sb.ToString();
        }
        /// <summary>
        /// Same output as GetXml, but with double quotes, the language taken from
        /// TaxonomyManaging.language and a newline after each piece.
        /// </summary>
        public static string GetXML(List<InstanceFootNote> instFootnotes, int start,int end)
        {
            StringBuilder sb = new StringBuilder();
            // Only indices in [start, end) are written. For example, start 2 and end 5 emit items
            // 2, 3 and 4; an end past Count simply stops at the last item, and start >= end writes
            // nothing.
            for(int i=0;i<instFootnotes.Count;i++)
            {
                if (i < start)
                    continue;
                else if (i >= end)
                    break;
                InstanceFootNote inFoNl = instFootnotes[i];
                sb.Append("<link:loc xlink:href=\"#" + inFoNl.Id + "\" xlink:label=\"" + inFoNl.FromFootnoteId + "\" xlink:type=\"locator\"/>");
                sb.Append(System.Environment.NewLine);
                sb.Append("<link:footnote xlink:label=\"" + inFoNl.ToFootnoteId + "\" xlink:role=\"http://www.xbrl.org/2003/role/footnote\" xlink:type=\"resource\" xml:lang=\"" + TaxonomyManaging.language + "\">");
                sb.Append(inFoNl.FootnoteText);
                sb.Append("</link:footnote>");
                sb.Append(System.Environment.NewLine);
                sb.Append ("<link:footnoteArc order=\"1.0\" xlink:arcrole=\"http://www.xbrl.org/2003/arcrole/fact-footnote\" xlink:from=\"" + inFoNl.FromFootnoteId + "\" xlink:to=\"" + inFoNl.ToFootnoteId + "\" xlink:type=\"arc\"/>");
                sb.Append(System.Environment.NewLine);
            }
            return sb.ToString();
        }
    }
    /// <summary>
    /// One fact. Setting ElementNs and Element fills prefixElement, which is the tag name used by
    /// both serializers.
    /// </summary>
    public class InstanceElement
    {
        private string _elementNs;
        /// <summary>
        /// Same rule as on TupleInstance: the qualified name is recomputed only when both parts are
        /// non-empty, and the prefix comes from the static map when one exists.
        /// </summary>
        public string ElementNs { 
            get { return _elementNs; } 
            set {
                _elementNs = value;
                if (_elementNs != null && _elementNs !="" && _element!=null && _element !="" )
                {
                    if (iFileCoreBase.XML.InstanceClass.NamespacesPrefix == null)
                        prefixElement = _elementNs + ":" + _element;
                    else
                   prefixElement = iFileCoreBase.XML.InstanceClass.NamespacesPrefix[_elementNs] + ":" + _element;
                }
            }
        }


        private string _element;
        /// <summary>
        /// Mirrors the ElementNs setter, so the two can be assigned in either order.
        /// </summary>
        public string Element 
        { 
            get { return _element; } 
            set {
                _element = value;
                if (_elementNs != null && _elementNs != "" && _element != null && _element != "")
                {
                    if (iFileCoreBase.XML.InstanceClass.NamespacesPrefix == null)
                        prefixElement = _elementNs + ":" + _element;
                    else
                    prefixElement = iFileCoreBase.XML.InstanceClass.NamespacesPrefix[_elementNs] + ":" + _element;
                }
            } 
        }

        public string prefixElement { get; set; }
        public string ElementHref { get; set; }
        public int ElementDatabaseId { get; set; }
        public int ContextDatabaseId { get; set; }
        public int TypedContextDatabaseId { get; set; }
        public int FormSheetId { get; set; }
        public List<string> FormSheetTableNames { get; set; }
        public List<string> FormSheetTypedTableNames { get; set; }
        public int FormSheetDataPointId { get; set; }
        public bool IsContextPres { get; set; }
        public bool IsTypedContextPres { get; set; }
        public DateTime ReportStartDate { get; set; }
        public DateTime ReportEndDate { get; set; }
        public int UnitDatabaseId { get; set; }
        public string contextRef { get; set; }
        public string unitRef { get; set; }
        public string decimals { get; set; }
        public string precision { get; set; }
        /// <summary>
        /// When set, this is written as the fact's id attribute, which a footnote locator href of
        /// "#" plus the id can point at.
        /// </summary>
        public string footnoteId { get; set; }
        public string value { get; set; }
        public List<string> FootNotes { get; set; }
        public string ExcelAddress { get; set; }
        public bool mtchValWithTemplate { get; set; }
        public string typedDimensionIds { get; set; }
        public bool isNilabel { get; set; }
        /// <summary>
        /// unitRef, decimals and footnoteId attributes appear only when they are non-empty;
        /// contextRef is always written, even when null. value is placed between the tags exactly
        /// as stored.
        /// </summary>
        public string GetXml()
        {
            string XBrLDoc = "";
            XBrLDoc = "<" + prefixElement + " contextRef='" + contextRef + "' ";
            if (unitRef != null && unitRef != "")
            {
                XBrLDoc = XBrLDoc + "unitRef='" + unitRef + "' ";
            }
            if (decimals != null && decimals != "")
            {
                XBrLDoc = XBrLDoc + "decimals='" + decimals + "' ";
            }
            if (footnoteId != null && footnoteId != "")
            {
                XBrLDoc = XBrLDoc + "id='" + footnoteId + "' ";
            }
            XBrLDoc = XBrLDoc + ">" + value + "</" + prefixElement + ">";
            return XBrLDoc;
        }
        /// <summary>
        /// Batch form of GetXml over the slice [start, end), with double-quoted attributes and one
        /// fact per line; the slice rules match InstanceFootNote.GetXML.
        /// </summary>
        public static string GetXML(List<InstanceElement> instEls, int start, int end)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < instEls.Count; i++)
            {
                if (i < start)
                    continue;
                else if (i >= end)
                    break;
                InstanceElement inEl = instEls[i];
                sb.Append("<" + inEl.prefixElement + " contextRef=\"" + inEl.contextRef + "\" ");
                if (inEl.unitRef != null && inEl.unitRef != "")
                {
                    sb.Append("unitRef=\"" + inEl.unitRef + "\" ");
                }
                if (inEl.decimals != null && inEl.decimals != "")
                {
                    sb.Append("decimals=\"" + inEl.decimals + "\" ");
                }
                if (inEl.footnoteId != null && inEl.footnoteId != "")
                {
                    sb.Append("id=\"" + inEl.footnoteId + "\" ");
                }
                sb.Append(">" + inEl.value + "</" + inEl.prefixElement + ">");
                sb.Append(System.Environment.NewLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Two facts are equal when their qualified name, context and unit match; value does not
        /// take part, so callers that need value equality compare it separately, as
        /// TupleInstance.Equals does.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isEqual = false;
            InstanceElement inE = obj as InstanceElement;
            if (inE == null) return false;
            else
            {
                if (prefixElement == inE.prefixElement && contextRef == inE.contextRef && unitRef == inE.unitRef)
                {
                    isEqual = true;
                    
                }

                return isEqual;
            }
        }
    }
    
}
