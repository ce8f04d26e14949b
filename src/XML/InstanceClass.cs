/*
 * Reads an XBRL instance document into an InstanceData object, helps choose and order contexts and
 * facts by their dimension members, and writes an InstanceData back out as an instance file.
 * ReadInstance streams the file once with XmlReader to collect contexts, units, footnote links,
 * schema references and flat facts. It then loads the file again with LINQ to XML to build nested
 * tuple trees from the root children that carry no attributes. SetElementHrefs fills taxonomy
 * hrefs through TaxonomyManaging, and the ordering step inside GetValidInstanceContexts compares
 * those hrefs. GetUniqueDates and GetValidElements work on the chosen contexts, and
 * GenerateInstance serialises the data in chunks of 500 items, flushing each chunk to disk.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Linq;
using System.Xml.Linq;
using iFileCoreBase.Objects;
using System.IO;
using iFileCoreBase.Manage;

namespace iFileCoreBase.XML
{
    /// <summary>
    /// Holds no instance fields; its methods share data only through the InstanceData objects and
    /// lists passed between them.
    /// </summary>
    public class InstanceClass
    {
        /// <summary>
        /// Namespace URIs compared with the reader's NamespaceURI, so that XBRL instance, dimension
        /// and linkbase elements are told apart from elements of the same local name in other
        /// namespaces.
        /// </summary>
        private const string XBRLNS = "http://www.xbrl.org/2003/instance";
        private const string XBRLDI = "http://xbrl.org/2006/xbrldi";
        private const string LINKNS = "http://www.xbrl.org/2003/linkbase";
        /// <summary>
        /// Passed as the namespace argument of GetAttribute to read the xlink href, label, from and
        /// to attributes.
        /// </summary>
        private const string XLINKSCHEMA = "http://www.w3.org/1999/xlink";

        public static Dictionary<string, string> NamespacesPrefix = null;

        /// <summary>
        /// Makes two passes over the same file: an XmlReader pass for contexts, units, footnotes,
        /// schema refs and flat facts, then an XDocument pass for tuples. A missing file or
        /// malformed XML throws from the reader, and nothing is returned.
        /// </summary>
        public InstanceData ReadInstance(string path)
        {
            InstanceData instData = new InstanceData();
            List<InstanceElement> lstInsEls = new List<InstanceElement>();
            List<InstanceFootNote> lstInsFns = new List<InstanceFootNote>();
            XmlReader rdr = XmlReader.Create(path);
            InstanceContext insCtx;
            ExplicitMember explcItm;
            string[] valArr;
            string measureVal;
            InstanceUnit insUn;
            List<Locator> lstLctrs;
            List<FootNote> lstFtNts;
            List<FootNoteArc> lstFtNtArcs;
            FootNote fn;
            Locator lctr;
            FootNoteArc fnArc;
            InstanceFootNote insFn;
            InstanceElement insEl;
            string[] prefixNs;

            // Every nested while loop below reads forward on this one reader. Each loop leaves
            // when it meets the closing tag of the element it entered, detected by the same
            // LocalName, so the outer loop resumes after that element.
            while (rdr.Read())
            {
                // Id comes from the id attribute; facts point to it through contextRef, which is
                // how GetValidElements joins facts to contexts.
                if (rdr.LocalName == "context" && rdr.NamespaceURI == XBRLNS)
                {
                    insCtx = new InstanceContext();
                    insCtx.Id = rdr.GetAttribute("id");

                    // Children of the context may come in any order. Entity, scenario and period
                    // each get their own inner loop, and the context's end tag stores the finished
                    // object.
                    while (rdr.Read())
                    {
                        if (rdr.LocalName == "entity" && rdr.NamespaceURI == XBRLNS) // entity part of InstanceContext
                        {
                            while (rdr.Read())
                            {
                                // first identifier
                                if (rdr.LocalName == "identifier" && rdr.NamespaceURI == XBRLNS)
                                {
                                    // The scheme attribute is read before ReadString, because
                                    // ReadString moves the reader off the start tag and away from
                                    // its attributes.
                                    insCtx.EntityScheme = rdr.GetAttribute("scheme");
                                    insCtx.EntityIdentifier = rdr.ReadString();
                                }// second - segment
                                else if (rdr.LocalName == "segment" && rdr.NamespaceURI == XBRLNS)
                                {
                                    explcItm = null;
                                    // Segment members are flagged isScenario = false. The scenario
                                    // branch below builds the same objects with isScenario = true,
                                    // and both kinds go into one explicitMembers list.
                                    while (rdr.Read())
                                    {
                                        if (rdr.LocalName == "explicitMember" && rdr.NamespaceURI == XBRLDI)
                                        {
                                            explcItm = new ExplicitMember();
                                            explcItm.isScenario = false;
                                            // dimension holds a qualified name. The part before
                                            // ':' is a prefix, resolved to its namespace URI
                                            // through the reader's in-scope bindings; the part
                                            // after is the local name. For p:SomeAxis, DimensionNs
                                            // is the URI bound to p and Dimension is SomeAxis. A
                                            // value with no ':' leaves valArr with one entry, and
                                            // valArr[1] throws.
                                            valArr = rdr.GetAttribute("dimension").Split(':');
                                            explcItm.DimensionNs = rdr.LookupNamespace(valArr[0]);
                                            explcItm.Dimension = valArr[1];
                                            // The member text is trimmed, and every run of two or
                                            // more whitespace characters is removed before
                                            // splitting, so "p:  Member" becomes p:Member; a
                                            // single space is kept. The domain is then split into
                                            // prefix and local name the same way as the dimension.
                                            measureVal = rdr.ReadString();
                                            measureVal = measureVal.Trim();
                                            var s = System.Text.RegularExpressions.Regex.Replace(measureVal, @"\s{2,}", "");
                                            valArr = s.Split(':');
                                            explcItm.DomainNs = rdr.LookupNamespace(valArr[0]);
                                            explcItm.Domain = valArr[1];
                                            insCtx.explicitMembers.Add(explcItm);
                                        }
                                        else if (rdr.LocalName == "typedMember" && rdr.NamespaceURI == XBRLDI)
                                        {
                                            explcItm = new ExplicitMember();
                                            explcItm.isScenario = false;
                                            valArr = rdr.GetAttribute("dimension").Split(':');
                                            explcItm.DimensionNs = rdr.LookupNamespace(valArr[0]);
                                            explcItm.Dimension = valArr[1];
                                            // The first Read moves to the node right after the
                                            // typedMember start tag. That node is taken as the
                                            // typed-domain element, and its name and namespace are
                                            // stored. The second Read moves inside it, so
                                            // ReadString returns its text.
                                            rdr.Read();
                                            explcItm.TypedDtName = rdr.LocalName;
                                            explcItm.TypedDtNs = rdr.NamespaceURI;
                                            rdr.Read();
                                            measureVal = rdr.ReadString();
                                            measureVal = measureVal.Trim();
                                            // Typed values get the same trim and whitespace-run
                                            // removal as explicit members, but they are not split
                                            // on ':'.
                                            explcItm.TypedDomian = System.Text.RegularExpressions.Regex.Replace(measureVal, @"\s{2,}", "");
                                            insCtx.explicitMembers.Add(explcItm);
                                            // Reads on to the typedMember end tag, so the segment
                                            // loop carries on with the next sibling member.
                                            while (rdr.Read())
                                            {
                                                if (rdr.LocalName == "typedMember" && rdr.NamespaceURI == XBRLDI)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        else if (rdr.LocalName == "segment")
                                        {
                                            break;
                                        }
                                    }
                                }
                                else if (rdr.LocalName == "entity" && rdr.NamespaceURI == XBRLNS)
                                {
                                    // Leaving on the entity end tag returns control to the context
                                    // loop, which then meets scenario, period or the context end
                                    // tag.
                                    break;
                                }
                            }
                        }
                        else if (rdr.LocalName == "scenario" && rdr.NamespaceURI == XBRLNS) // scenario part of InstanceContext
                        {
                            // Scenario handling mirrors segment handling. The only difference is
                            // isScenario = true, which lets later code tell where each member came
                            // from.
                            explcItm = null;
                            while (rdr.Read())
                            {
                                if (rdr.LocalName == "explicitMember" && rdr.NamespaceURI == XBRLDI)
                                {
                                    explcItm = new ExplicitMember();
                                    explcItm.isScenario = true;
                                    valArr = rdr.GetAttribute("dimension").Split(':');
                                    explcItm.DimensionNs = rdr.LookupNamespace(valArr[0]);
                                    explcItm.Dimension = valArr[1];
                                    measureVal = rdr.ReadString();
                                    measureVal = measureVal.Trim();
                                    var s = System.Text.RegularExpressions.Regex.Replace(measureVal, @"\s{2,}", "");
                                    valArr = s.Split(':');
                                    explcItm.DomainNs = rdr.LookupNamespace(valArr[0]);
                                    explcItm.Domain = valArr[1];
                                    insCtx.explicitMembers.Add(explcItm);
                                }
                                else if (rdr.LocalName == "typedMember" && rdr.NamespaceURI == XBRLDI)
                                {
                                    explcItm = new ExplicitMember();
                                    explcItm.isScenario = true;
                                    valArr = rdr.GetAttribute("dimension").Split(':');
                                    explcItm.DimensionNs = rdr.LookupNamespace(valArr[0]);
                                    explcItm.Dimension = valArr[1];
                                    rdr.Read();
                                    explcItm.TypedDtName = rdr.LocalName;
                                    explcItm.TypedDtNs = rdr.NamespaceURI;
                                    rdr.Read();
                                    // get typed domain value
                                    measureVal = rdr.ReadString();
                                    measureVal = measureVal.Trim();
                                    explcItm.TypedDomian = System.Text.RegularExpressions.Regex.Replace(measureVal, @"\s{2,}", "");
                                    insCtx.explicitMembers.Add(explcItm);
                                    while (rdr.Read())
                                    {
                                        if (rdr.LocalName == "typedMember" && rdr.NamespaceURI == XBRLDI)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else if (rdr.LocalName == "scenario")
                                {
                                    break;
                                }
                            }
                        }
                        else if (rdr.LocalName == "period" && rdr.NamespaceURI == XBRLNS) // period part of InstanceContext
                        {
                            // Dates are parsed with Convert.ToDateTime, which uses the current
                            // culture and throws on text it cannot parse. A duration sets
                            // PeriodStartDate and PeriodEndDate. An instant sets InstanceDate and
                            // IsInstant, and GetUniqueDates uses IsInstant to choose the key
                            // format.
                            while (rdr.Read())
                            {
                                if (rdr.LocalName == "startDate" && rdr.NamespaceURI == XBRLNS)
                                {
                                    insCtx.PeriodStartDate = Convert.ToDateTime(rdr.ReadString());
                                }
                                else if (rdr.LocalName == "endDate" && rdr.NamespaceURI == XBRLNS)
                                {
                                    insCtx.PeriodEndDate = Convert.ToDateTime(rdr.ReadString());
                                }
                                else if (rdr.LocalName == "instant" && rdr.NamespaceURI == XBRLNS)
                                {
                                    insCtx.InstanceDate = Convert.ToDateTime(rdr.ReadString());
                                    insCtx.IsInstant = true;
                                }
                                else if (rdr.LocalName == "period" && rdr.NamespaceURI == XBRLNS)
                                {
                                    break;
                                }
                            }
                        }
                        else if (rdr.LocalName == "context" && rdr.NamespaceURI == XBRLNS)
                        {
                            // The context is stored only here, on its closing tag, once entity,
                            // scenario and period have been filled.
                            instData.insCtxs.Add(insCtx);
                            break;
                        }
                    }
                }

                // Units
                if (rdr.LocalName == "unit" && rdr.NamespaceURI == XBRLNS)
                {
                    // A simple unit fills Measure. A divide unit fills UnitNumerator and
                    // UnitDenominator and leaves Measure unset, because the inner divide loops
                    // consume its measures before the outer measure test sees them. When several
                    // measures appear in one place, the last one read wins.
                    insUn = new InstanceUnit();
                    insUn.Id = rdr.GetAttribute("id");
                    while (rdr.Read())
                    {
                        if (rdr.LocalName == "measure" && rdr.NamespaceURI == XBRLNS)
                        {
                            insUn.Measure = rdr.ReadString();
                        }

                        if (rdr.LocalName == "unit" && rdr.NamespaceURI == XBRLNS)
                        {
                            instData.insUns.Add(insUn);
                            break;
                        }

                        // The numerator and denominator loops each end on their own end tag, and
                        // the divide loop ends on the divide end tag. The unit loop then continues
                        // until the unit end tag.
                        if (rdr.LocalName == "divide" && rdr.NamespaceURI == XBRLNS)
                        {
                            while (rdr.Read())
                            {
                                if (rdr.LocalName == "unitNumerator" && rdr.NamespaceURI == XBRLNS)
                                {
                                    while (rdr.Read())
                                    {
                                        if (rdr.LocalName == "measure" && rdr.NamespaceURI == XBRLNS)
                                        {
                                            insUn.UnitNumerator = rdr.ReadString();
                                        }
                                        if (rdr.LocalName == "unitNumerator" && rdr.NamespaceURI == XBRLNS)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (rdr.LocalName == "unitDenominator" && rdr.NamespaceURI == XBRLNS)
                                {
                                    while (rdr.Read())
                                    {
                                        if (rdr.LocalName == "measure" && rdr.NamespaceURI == XBRLNS)
                                        {
                                            insUn.UnitDenominator = rdr.ReadString();
                                        }
                                        if (rdr.LocalName == "unitDenominator" && rdr.NamespaceURI == XBRLNS)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (rdr.LocalName == "divide" && rdr.NamespaceURI == XBRLNS)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                // Get footnote links
                if (rdr.LocalName == "footnoteLink" && rdr.NamespaceURI == LINKNS)
                {
                    //containers to be filled with data
                    lstLctrs = new List<Locator>();
                    // Each footnoteLink gets fresh locator, footnote and arc lists, so arcs only
                    // join locators and footnotes from the same link.
                    lstFtNts = new List<FootNote>();
                    lstFtNtArcs = new List<FootNoteArc>();
                    fn = null;
                    lctr = null;
                    fnArc = null;

                    while (rdr.Read())
                    {
                        if (rdr.LocalName == "footnoteArc" && rdr.NamespaceURI == LINKNS)
                        {
                            fnArc = new FootNoteArc();
                            // from and to hold xlink labels, not ids. They are matched against
                            // locator and footnote labels only after the whole link is read, so
                            // the order of loc, footnote and footnoteArc inside the link does not
                            // matter.
                            fnArc.FromFootnote = rdr.GetAttribute("from", XLINKSCHEMA);
                            fnArc.ToFootnote = rdr.GetAttribute("to", XLINKSCHEMA);
                            lstFtNtArcs.Add(fnArc);
                        }

                        if (rdr.LocalName == "footnote" && rdr.NamespaceURI == LINKNS)
                        {
                            fn = new FootNote();
                            fn.label = rdr.GetAttribute("label", XLINKSCHEMA);
                            // A footnote without xml:lang is given the language en.
                            if (rdr.GetAttribute("xml:lang") != null)
                                fn.language = rdr.GetAttribute("xml:lang");
                            else
                                fn.language = "en";
                            fn.value = rdr.ReadString();
                            lstFtNts.Add(fn);
                        }

                        if (rdr.LocalName == "footnoteLink" && rdr.NamespaceURI == LINKNS)
                        {
                            break;
                        }

                        if (rdr.LocalName == "loc" && rdr.NamespaceURI == LINKNS)
                        {
                            lctr = new Locator();
                            // The href has the form document#fragment, and only the fragment after
                            // '#' is kept. That fragment is the fact id stored as footnoteId on
                            // facts: for file.xml#f1, Href is f1. An href with no '#' makes index
                            // 1 throw.
                            lctr.Href = rdr.GetAttribute("href", XLINKSCHEMA).Split(new char[] { '#' })[1];
                            lctr.Label = rdr.GetAttribute("label", XLINKSCHEMA);
                            lstLctrs.Add(lctr);
                        }
                    }

                    // Footnotes of every footnoteLink are gathered in the one list.
                    // One InstanceFootNote is made per locator and outgoing arc pair. Its Id is
                    // the fact id, its labels are the locator's and the arc's "to", and the text
                    // comes from the first footnote whose label matches the arc's "to". If no
                    // label matches, FootnoteText stays unset.
                    foreach (var itmLctr in lstLctrs)
                    {
                        foreach (var itmFtArc in lstFtNtArcs)
                        {
                            if (itmFtArc.FromFootnote == itmLctr.Label)
                            {
                                insFn = new InstanceFootNote();
                                insFn.Id = itmLctr.Href;
                                insFn.FromFootnoteId = itmLctr.Label;
                                insFn.ToFootnoteId = itmFtArc.ToFootnote;
                                foreach (var itmFt in lstFtNts)
                                {
                                    if (itmFtArc.ToFootnote == itmFt.label)
                                    {
                                        insFn.FootnoteText = itmFt.value;
                                        break;
                                    }
                                }
                                lstInsFns.Add(insFn);
                            }
                        }
                    }
                }

                // Identify Instance Elements with contexts (fact values).
                if (rdr.GetAttribute("contextRef") != null)
                {
                    // Any element that reaches this point with a contextRef attribute becomes a
                    // flat fact, whatever its name or namespace.
                    insEl = new InstanceElement();
                    // rdr.Name is the qualified name. For p:Revenue, the prefix p is resolved to
                    // ElementNs and Revenue becomes Element. A name with no prefix is resolved
                    // through the default namespace.
                    prefixNs = rdr.Name.Split(':');
                    insEl.ElementNs = rdr.LookupNamespace(prefixNs.Length > 1 ? prefixNs[0] : "");
                    insEl.Element = prefixNs[prefixNs.Length - 1];
                    insEl.contextRef = rdr.GetAttribute("contextRef");
                    if (rdr.GetAttribute("unitRef") != null)
                        insEl.unitRef = rdr.GetAttribute("unitRef");
                    if (rdr.GetAttribute("id") != null)
                        insEl.footnoteId = rdr.GetAttribute("id");
                    if (rdr.GetAttribute("decimals") != null)
                        insEl.decimals = rdr.GetAttribute("decimals");
                    if (rdr.GetAttribute("precision") != null)
                        insEl.precision = rdr.GetAttribute("precision");
                    // xsi:nil is parsed with Convert.ToBoolean, which accepts true and false in
                    // any letter case but throws on 1 or 0.
                    if (rdr.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") != null)
                        insEl.isNilabel = Convert.ToBoolean(rdr.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance"));

                    // ReadString returns the text content and moves the reader off the start tag,
                    // so every attribute has to be read before this call.
                    insEl.value = rdr.ReadString();
                    
                    lstInsEls.Add(insEl);
                }

                // Elements with no attributes are skipped whole, so tuple wrappers and their
                // nested facts are never read by this streaming pass. They are collected later by
                // the LINQ to XML pass. Closing the subtree leaves the reader on the element's end
                // tag, so the loop's Read moves on to the node that follows it.
                if (!rdr.HasAttributes && rdr.NodeType == XmlNodeType.Element)
                {
                    rdr.ReadSubtree().Close();
                }

                // schemaRef carries attributes, so the skip above does not remove it; each
                // schemaRef href is kept in document order.
                if (rdr.LocalName == "schemaRef" && rdr.NamespaceURI == LINKNS)
                {
                    instData.SchemaRef.Add(rdr.GetAttribute("href", XLINKSCHEMA));
                }
            }
            // The reader is closed before the same file is opened again with XDocument.Load.
            rdr.Close();

            List<TupleInstance> ltplnst = new List<TupleInstance>();
            // TUPLE Taxonomies check
            XDocument xdoc = XDocument.Load(path);
            // Only direct children of the root that have no attribute at all become tuples.
            // Contexts, units, facts, schemaRef and footnoteLink all carry attributes and are
            // passed over. Each tuple tree is built by the single-argument GetRecursiveTuple.
            foreach (XElement xele in xdoc.Root.Elements())
            {
                if (!xele.HasAttributes)
                {
                    TupleInstance ln = GetRecursiveTuple(xele);

                    ltplnst.Add(ln);
                }
            }

            // These assignments replace the fact, footnote and tuple lists of the new
            // InstanceData. Contexts, units and schema refs were added to it directly during the
            // streaming pass.
            instData.insEls = lstInsEls;
            instData.insFns = lstInsFns;
            instData.TplTnst = ltplnst;

            #region Get contexts and unit of each tuple instance members
            foreach (TupleInstance item in instData.TplTnst)
            {
                for (int i = 0; i < item.ChildElements.Count; i++)
                {
                    insEl = item.ChildElements[i];
                }

                // now go in layers to get the fact
                foreach (TupleInstance tpl in item.ChildTuples)
                {
                    ResolveTupleChild(tpl);
                }
            }
            #endregion

            return instData;
        }

        private void ResolveTupleChild(TupleInstance tins)
        {
            // now go to child elements and resolve tuple
            for (int i = 0; i < tins.ChildElements.Count; i++)
            {
                InstanceElement ew = tins.ChildElements[i];
            }

            // now go in layers to get the fact
            foreach (TupleInstance tpl in tins.ChildTuples)
            {
                ResolveTupleChild(tpl);
            }
        }

        /// <summary>
        /// Builds a tuple tree like the single-argument overload, but keeps only facts whose
        /// contextRef equals ctxref and sets no ElementHref values. A child that has attributes but
        /// no contextRef makes Attribute("contextRef").Value throw. Nested tuples are added even
        /// when they end up holding no matching fact.
        /// </summary>
        private TupleInstance GetRecursiveTuple(XElement xele, string ctxref)
        {
            TupleInstance lmain = new TupleInstance();
            lmain.Element = xele.Name.LocalName;
            lmain.ElementNs = xele.Name.NamespaceName;
            foreach (XElement e1 in xele.Elements())
            {
                // Level 2 Analysis
                if (e1.HasAttributes) // this layer is of fact members
                {
                    if (e1.Attribute("contextRef").Value == ctxref)
                    {
                        InstanceElement insframext = new InstanceElement();
                        insframext.Element = e1.Name.LocalName;
                        insframext.ElementNs = e1.Name.NamespaceName;
                        insframext.contextRef = e1.Attribute("contextRef").Value;
                        if (e1.Attribute("precision") != null)
                            insframext.precision = e1.Attribute("precision").Value;
                        if (e1.Attribute("unitRef") != null)
                            insframext.unitRef = e1.Attribute("unitRef").Value;
                        if (e1.Attribute("id") != null)
                            insframext.footnoteId = e1.Attribute("id").Value;
                        if (e1.Attribute("decimals") != null)
                            insframext.decimals = e1.Attribute("decimals").Value;
                        XAttribute isNillableAttr = e1.Attributes().FirstOrDefault(p => p.Name.Namespace == "http://www.w3.org/2001/XMLSchema-instance" && p.Name.LocalName == "nil");
                        if (isNillableAttr != null)
                            insframext.isNilabel = Convert.ToBoolean(isNillableAttr.Value);

                        insframext.value = e1.Value.ToString();

                        lmain.ChildElements.Add(insframext);
                    }
                }
                else // this layer is of tuple
                {
                    TupleInstance tplIns = new TupleInstance();
                    tplIns = GetRecursiveTuple(e1, ctxref);
                    lmain.ChildTuples.Add(tplIns);
                }
            }
            return lmain;
        }

        /// <summary>
        /// Follows the same rule as the root scan in ReadInstance: a child with any attribute is a
        /// fact, and a child with none is a nested tuple handled by recursion. Every fact child
        /// must have contextRef, since its Value is read without a null check.
        /// </summary>
        private TupleInstance GetRecursiveTuple(XElement xele)
        {
            TupleInstance lmain = new TupleInstance();
            // no need to go for href and look for tuple element, since Tuple element is of Tuple type.
            lmain.Element = xele.Name.LocalName;
            lmain.ElementNs = xele.Name.NamespaceName;
            // Each call, and so each nested tuple level, creates its own TaxonomyManaging. Hrefs
            // are looked up by namespace URI and local name.
            TaxonomyManaging tfmm = new TaxonomyManaging();
            lmain.ElementHref = tfmm.GetHrefByPrefixName(lmain.ElementNs, lmain.Element);
            foreach (XElement e1 in xele.Elements())
            {
                // Level 2 Analysis
                if (e1.HasAttributes) // this layer is of fact members
                {
                    InstanceElement insframext = new InstanceElement();
                    insframext.Element = e1.Name.LocalName;
                    insframext.ElementNs = e1.Name.NamespaceName;
                    insframext.ElementHref = tfmm.GetHrefByPrefixName(insframext.ElementNs, insframext.Element);
                    insframext.contextRef = e1.Attribute("contextRef").Value;
                    if (e1.Attribute("precision") != null)
                        insframext.precision = e1.Attribute("precision").Value;
                    if (e1.Attribute("unitRef") != null)
                        insframext.unitRef = e1.Attribute("unitRef").Value;
                    if (e1.Attribute("id") != null)
                        insframext.footnoteId = e1.Attribute("id").Value;
                    if (e1.Attribute("decimals") != null)
                        insframext.decimals = e1.Attribute("decimals").Value;
                    // xsi:nil is found by namespace and local name, so any prefix bound to the XML
                    // Schema instance namespace is accepted.
                    XAttribute isNillableAttr = e1.Attributes().FirstOrDefault(p => p.Name.Namespace == "http://www.w3.org/2001/XMLSchema-instance" && p.Name.LocalName == "nil");
                    if (isNillableAttr != null)
                        insframext.isNilabel = Convert.ToBoolean(isNillableAttr.Value);

                    // XElement.Value joins the text of all descendant nodes, so a fact with child
                    // markup gives its concatenated text.
                    insframext.value = e1.Value.ToString();

                    lmain.ChildElements.Add(insframext);
                }
                else // this layer is of tuple
                {
                    TupleInstance tplIns = new TupleInstance();
                    tplIns = GetRecursiveTuple(e1);
                    lmain.ChildTuples.Add(tplIns);
                }
            }
            return lmain;
        }

        /// <summary>
        /// Run after ReadInstance to fill DimensionHref and DomainHref on every context member, and
        /// ElementHref on every flat fact. Tuple facts already got ElementHref while their trees
        /// were built. Typed members have no Domain or DomainNs, so their DomainHref comes from a
        /// lookup made with those unset values.
        /// </summary>
        public static void SetElementHrefs(ref InstanceData insd)
        {
            TaxonomyManaging tfm = new TaxonomyManaging();

            foreach (var itmCtx in insd.insCtxs)
            {
                foreach (var itmExpMem in itmCtx.explicitMembers)
                {
                    itmExpMem.DimensionHref = tfm.GetHrefByPrefixName(itmExpMem.DimensionNs, itmExpMem.Dimension);
                    itmExpMem.DomainHref = tfm.GetHrefByPrefixName(itmExpMem.DomainNs, itmExpMem.Domain);
                }
            }

            foreach (var itmInsEl in insd.insEls)
            {
                itmInsEl.ElementHref = tfm.GetHrefByPrefixName(itmInsEl.ElementNs, itmInsEl.Element);
            }
        }

        /// <summary>
        /// only contexts valid will be checking across companies under different taxonomies by using prefix and name, not href.
        /// </summary>
        /// <param name="inpExplMems"></param>
        /// <param name="InstData"></param>
        /// <returns></returns>
        public List<InstanceContext> GetValidInstanceContexts(List<ExplicitMember> inpExplMems, InstanceData InstData)
        {
            // insted of checking href use namespace url and name to get filtered contexts
            List<InstanceContext> lstValidInsCtxs = new List<InstanceContext>();
            bool isValid;
            bool found;
            // A context passes when it has no explicit members, or when each of its members
            // matches some input member on both the Dimension and Domain local names; namespaces
            // and hrefs are ignored here. With input A:x and A:y, a context holding only A:x
            // passes. A context holding A:x and B:z fails, because B:z has no match. An empty
            // input list keeps only contexts that have no members.
            foreach (var itmInsCtx in InstData.insCtxs)
            {
                isValid = true;
                // explicit member inside contexts loop
                if (itmInsCtx.explicitMembers.Count > 0)
                {
                    foreach (ExplicitMember itmExpCustom in itmInsCtx.explicitMembers)
                    {
                        found = false;
                        foreach (ExplicitMember itmExpMem in inpExplMems)
                        {
                            if (itmExpMem.Dimension == itmExpCustom.Dimension)
                            {
                                if (itmExpMem.Domain == itmExpCustom.Domain)
                                {
                                    found = true;
                                }
                            }
                        }

                        // One unmatched member rejects the whole context, and its remaining
                        // members are not checked.
                        if (found == false)
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                if (isValid == true)
                    lstValidInsCtxs.Add(itmInsCtx);
            }

            // The kept contexts are reordered in place, so the returned list follows the order of
            // the input members rather than the order in the instance.
            SortContextsAccordingToPresentation(inpExplMems, ref lstValidInsCtxs);

            return lstValidInsCtxs;
        }

        /// <summary>
        /// Gives each context member an order taken from the position of its dimension and domain
        /// in explMems. It then sorts the members inside each context, and the contexts themselves,
        /// using the types' own default comparison. Matching uses DimensionHref and DomainHref, so
        /// these have to be set on explMems and on the contexts, the latter for example by
        /// SetElementHrefs.
        /// </summary>
        public void SortContextsAccordingToPresentation(List<ExplicitMember> explMems, ref List<InstanceContext>insCtxs)
        {
            List<string> domainHrefs;
            int i, j;
            
            ExplicitMember insExpMem;

            // Distinct keeps first-seen order. For explMems A/x, A/y, B/z, the dimensions are A
            // and B, and the domain list for A is x, y. A context member A/y therefore gets
            // DimensionOrder 0 and DomainOrder 1, and B/z gets DimensionOrder 1 and DomainOrder 0.
            var dimensions = explMems.Select(expl => expl.DimensionHref).Distinct().ToList();
            for (int dims = 0; dims < dimensions.Count; dims++)
            {
                domainHrefs = explMems.Where(expl => expl.DimensionHref == dimensions[dims]).Select(expl => expl.DomainHref).Distinct().ToList();

                for (i = 0; i < insCtxs.Count; i++)
                {
                    insExpMem = null;
                    
                    // A context member matches when its DimensionHref equals the dimension href.
                    // Members that match nothing keep whatever order values they already had.
                    if ((insExpMem = insCtxs[i].explicitMembers.Find(p => p.DimensionHref == dimensions[dims])) != null)
                    {
                        // Find returns only the first member with this dimension; any later member
                        // with the same dimension in that context keeps its old order values.
                        insExpMem.DimensionOrder = dims;
                        for (j = 0; j < domainHrefs.Count; j++)
                        {
                            // The domain list is distinct, so at most one entry matches. A domain
                            // href that is not in the list leaves DomainOrder as it was.
                            if (domainHrefs[j] == insExpMem.DomainHref)
                            {
                                insExpMem.DomainOrder = j;
                            }
                        }
                    }
                }
            }

            // sort iside context itself, according to Orders of ExplicitMembers
            foreach (var itmCtx in insCtxs)
            {
                // List.Sort with no comparer uses the default comparer of ExplicitMember, so it
                // depends on that type's own comparison. The sort is not stable, so members that
                // compare equal may swap places.
                itmCtx.explicitMembers.Sort();
            }

            // sort outside contexts allover
            insCtxs.Sort();
        }

        /// <summary>
        /// Builds one key per context and keeps each key once, in first-seen order. An instant
        /// gives day, abbreviated month name and year; a duration gives its start and end in that
        /// format, joined by @. Month names come from the current culture, so the keys differ
        /// between cultures.
        /// </summary>
        public List<string> GetUniqueDates(List<InstanceContext> InsCtxs)
        {
            List<string> LstDates = new List<string>();
            string dtStr;
            foreach (var itmCtx in InsCtxs)
            {
                if (itmCtx.IsInstant)
                    dtStr = itmCtx.InstanceDate.ToString("dd-MMM-yyyy");
                else
                    dtStr = itmCtx.PeriodStartDate.ToString("dd-MMM-yyyy") + "@" + itmCtx.PeriodEndDate.ToString("dd-MMM-yyyy");

                if (!LstDates.Contains(dtStr))
                    LstDates.Add(dtStr);
            }
            return LstDates;
        }

        /// <summary>
        /// Groups facts by context: for each valid context in list order, every flat fact with a
        /// matching contextRef is added in instance order. Tuple facts are not searched. A context
        /// id listed twice adds its facts twice.
        /// </summary>
        public List<InstanceElement> GetValidElements(List<InstanceContext> valInsCtxs, ref InstanceData InstData)
        {
            List<InstanceElement> valEls = new List<InstanceElement>();
            foreach (var itmCtx in valInsCtxs)
            {
                foreach(var itmEl in InstData.insEls)
                {
                    if (itmCtx.Id == itmEl.contextRef)
                    {
                        valEls.Add(itmEl);
                    }
                }
            }
            return valEls;
        }

        /// <summary>
        /// Writes insd to instFilePath as UTF-8, replacing any existing file. It sets isFileGen to
        /// true and returns an empty string once the closing tag is written. Text is built in
        /// sbInst and flushed after each chunk of at most 500 contexts, facts or footnotes, so the
        /// whole document is never held in the builder at once. schFilNam and additionalComments
        /// are inserted into the schemaRef href and a leading XML comment exactly as given.
        /// </summary>
        public string GenerateInstance(InstanceData insd, string schFilNam, Dictionary<string, string> allPrfNs, List<string>NamespacesUsed, string additionalComments, ref bool isFileGen, string instFilePath)
        {
            StringBuilder sbInst = new StringBuilder();

            StreamWriter sw = new StreamWriter(instFilePath, false, Encoding.UTF8);

            sbInst.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sbInst.Append(Environment.NewLine);
            sbInst.Append("<!-- Generated by Fabrikam iFile Tool " + additionalComments + "-->");
            sbInst.Append(Environment.NewLine);
            sbInst.Append("<xbrli:xbrl ");
            sbInst.Append("xmlns:xbrli=\"http://www.xbrl.org/2003/instance\" ");
            sbInst.Append("xmlns:link=\"http://www.xbrl.org/2003/linkbase\" ");
            sbInst.Append("xmlns:xlink=\"http://www.w3.org/1999/xlink\" ");

            // The iso4217 prefix is declared only when some unit's measure, numerator or
            // denominator text starts with iso4217; the loop stops at the first hit.
            bool hasIso4217 = false;

            foreach (var itmUn in insd.insUns)
            {
                if (itmUn.Measure != null && itmUn.Measure.StartsWith("iso4217"))
                {
                    hasIso4217 = true;
                    break;
                }

                if (itmUn.UnitNumerator != null && itmUn.UnitNumerator.StartsWith("iso4217"))
                {
                    hasIso4217 = true;
                    break;
                }

                if (itmUn.UnitDenominator != null && itmUn.UnitDenominator.StartsWith("iso4217"))
                {
                    hasIso4217 = true;
                    break;
                }
            }
            if (hasIso4217)
                sbInst.Append("xmlns:iso4217=\"http://www.xbrl.org/2003/iso4217\" ");

            // xbrldi is declared only when at least one context has explicit members.
            bool hasDimensions = false;
            foreach (var itmCtx in insd.insCtxs)
            {
                if (itmCtx.explicitMembers != null && itmCtx.explicitMembers.Count > 0)
                {
                    hasDimensions = true;
                    break;
                }
            }
            if (hasDimensions)
                sbInst.Append("xmlns:xbrldi=\"http://xbrl.org/2006/xbrldi\" ");

            sbInst.Append(Environment.NewLine);

            // Declares each namespace in NamespacesUsed once for every prefix that maps to it in
            // allPrfNs, in NamespacesUsed order. A namespace with no prefix in allPrfNs gets no
            // declaration, and one mapped by two prefixes gets two.
            for (int i = 0; i < NamespacesUsed.Count; i++)
            {
                foreach (var itm in allPrfNs.Keys)
                {
                    if (allPrfNs[itm] == NamespacesUsed[i])
                    {
                        sbInst.Append("xmlns:");
                        sbInst.Append(itm);
                        sbInst.Append("=\"");
                        sbInst.Append(NamespacesUsed[i]);
                        sbInst.Append("\"");
                        sbInst.Append(Environment.NewLine);
                    }
                }
            }

            sbInst.Append(">");
            sbInst.Append(Environment.NewLine);
            sbInst.Append("<link:schemaRef xlink:type=\"simple\" xlink:href=\"" + schFilNam + "\" />");
            sbInst.Append(Environment.NewLine);
            // Chunk size for contexts, facts and footnotes. The third GetXML argument is an end
            // position, not a count: with 1203 contexts the calls receive (0, 500), (500, 1000)
            // and (1000, 1203).
            int splitter = 500;
            for(int i = 0; i < insd.insCtxs.Count; i = i + splitter)
            {
                int len;
                if (insd.insCtxs.Count > (i + splitter)) len = i + splitter; else len = insd.insCtxs.Count;
                sbInst.Append(InstanceContext.GetXML(insd.insCtxs, i, len));
                // Each chunk is written to disk, and the builder is swapped for an empty one
                // through the ref parameter, which is why sbInst is passed by ref.
                WriteToFile(ref sbInst, ref sw);
            }
            // Units and tuples are not chunked. They stay in the builder and reach the file with
            // the next WriteToFile call.
            sbInst.Append(InstanceUnit.GetXML(insd.insUns));
            sbInst.Append(Environment.NewLine);
            for (int i = 0; i < insd.insEls.Count; i = i + splitter)
            {
                int len;
                if (insd.insEls.Count > (i + splitter)) len = i + splitter; else len = insd.insEls.Count;
                sbInst.Append(InstanceElement.GetXML(insd.insEls, i, len));
                WriteToFile(ref sbInst, ref sw);
            }
            sbInst.Append(TupleInstance.GetXmlForTupleInstance(insd.TplTnst));
            sbInst.Append(Environment.NewLine);
            // All footnotes go into a single footnoteLink with the standard link role, and the
            // element is left out when there are no footnotes.
            if (insd.insFns != null && insd.insFns.Count > 0)
            {
                sbInst.Append("<link:footnoteLink xlink:type=\"extended\" xlink:role=\"http://www.xbrl.org/2003/role/link\">");
                for (int i = 0; i < insd.insFns.Count; i = i + splitter)
                {
                    int len;
                    if (insd.insFns.Count > (i + splitter)) len = i + splitter; else len = insd.insFns.Count;
                    sbInst.Append(InstanceFootNote.GetXML(insd.insFns, i, len));
                    WriteToFile(ref sbInst, ref sw);
                }
                sbInst.Append("</link:footnoteLink>");
            }
            sbInst.Append("</xbrli:xbrl>");
            // This last write flushes the closing root tag together with anything appended since
            // the previous chunk.
            WriteToFile(ref sbInst, ref sw);
            sw.Close();

            isFileGen = true;
            return string.Empty;
        }

        /// <summary>
        /// Writes the buffered text plus a line break to the file, flushes, and hands back a new
        /// empty builder. On a write error, the writer is closed before the exception is rethrown,
        /// so the caller cannot go on writing with it. Each successful call ends with a forced
        /// collection.
        /// </summary>
        public void WriteToFile(ref StringBuilder sbInst, ref StreamWriter sw)
        {
            try
            {
                sw.Write(sbInst.ToString());
                sw.WriteLine();
                sw.Flush();
                sbInst = new StringBuilder();
            }
            catch(Exception ex)
            {
                if (sw != null)
                    sw.Close();
                throw ex;
            }
            GcCollect();
        }

        
        /// <summary>
        /// Adds 200 MB (209,715,200 bytes) of memory pressure to the runtime's accounting, forces
        /// several full collections and calls WaitForFullGCComplete; any exception is ignored. It
        /// runs after every chunk written, so its cost grows with the number of chunks.
        /// </summary>
        static void GcCollect()
        {
            try
            {
                GC.AddMemoryPressure(200L * 1024 * 1024);
                GC.Collect();
                GC.Collect();
                GC.Collect();
                GC.WaitForFullGCComplete();
                GC.Collect();
            }
            catch { }
        }
    }
}
