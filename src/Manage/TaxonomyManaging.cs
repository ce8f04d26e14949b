/*
 * Answers lookup queries over a loaded XBRL taxonomy held in the static _DTS, which covers schemas
 * and their elements plus the label, reference, presentation, calculation and definition
 * linkbases. Most methods scan _DTS collections in order and match on hrefs of the form
 * "file.xsd#id": the part before '#' is compared with schema or linkbase file names, and the part
 * after it with element or role ids. Arc trees are walked depth-first by private recursive
 * helpers, most of which stop at the first match. Some walks keep state in instance fields
 * (m_carcs, m_parcs, tempIndex, parentDomainsHref) that their public entry points reset, so
 * overlapping calls on one instance would mix their results. Label text depends on the static
 * language field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using iFileCoreBase.Objects;
using System.Text.RegularExpressions;
namespace iFileCoreBase.Manage
{
    public class TaxonomyManaging
    {
        /// <summary>
        /// Language code compared with LabelArc.Language in every label lookup. Because the field
        /// is static, changing it affects all instances at once.
        /// </summary>
        public static string language = "en";
        /// <summary>
        /// Depth of the last href appended to parentDomainsHref during FillDomainsRec. A value of
        /// -1 means the chain is empty, and FillDomains resets it to -1 before each dimension walk.
        /// </summary>
        private int tempIndex = -1;
        /// <summary>
        /// Accumulator for GetFlatCalculationArcsRecursive. GetFlatCalculationArcs assigns a new
        /// list on each call and returns it, so a list returned earlier is not changed by the next
        /// call.
        /// </summary>
        private List<CalculationArc> m_carcs = null;
        /// <summary>
        /// Accumulator for GetFlatPresentationArcsRecursive. GetFlatPresentationArcs replaces it
        /// with a new list on each call before returning it.
        /// </summary>
        private List<PresentationArc> m_parcs = null;
        /// <summary>
        /// Static taxonomy model shared by every instance. All lookups read it, and
        /// GetPrefixElNameFromNsElName also adds entries to its NamespacesPrefix cache.
        /// </summary>
        public static DTS _DTS = new DTS();
        public static List<InstanceData> _Instances;
        /// <summary>
        /// Ancestor chain of the arc FillDomainsRec is about to descend into: ToHref values joined
        /// with "::", such as "a.xsd#A::a.xsd#B". It is copied into parentDomainsHrfs for each
        /// member added.
        /// </summary>
        private string parentDomainsHref;

        /// <summary>
        /// One extended-link role as built by GetExtendedLinks, which merges presentation,
        /// calculation and definition links that share a RoleUri into one entry. UsedOn gets one
        /// linkbase-ref role URI per link seen with that RoleUri, so a kind can repeat when several
        /// linkbases carry the same role.
        /// </summary>
        public class ExtendedLink
        {
            public string RoleUri { get; set; }
            public string Title { get; set; }
            /// <summary>
            /// Set only when the link had no title of its own and a roleRef for its role was found.
            /// Id is the part of this href after '#'.
            /// </summary>
            public string Href { get; set; }
            public string Id { get; set; }
            public List<string> UsedOn { get; set; }

            /// <summary>
            /// Keeps the last '/'-separated segment of each UsedOn URI, so a URI ending in
            /// "/role/calculationLinkbaseRef" gives "calculationLinkbaseRef". A null or empty
            /// UsedOn gives an empty list, never null.
            /// </summary>
            public List<string> GetShortUsedOn()
            {
                List<string> retLst = new List<string>();
                if (UsedOn != null && UsedOn.Count > 0)
                {
                    foreach (string usedOn in UsedOn)
                    {
                        string[] spl = usedOn.Split('/');
                        retLst.Add(spl[spl.Length - 1]);
                    }
                }
                return retLst;
            }
        }

        #region Extended Link Methods
         /// <summary>
         /// Returns the file names of all loaded schemas, sorted. With hasElementsOnly, schemas
         /// whose Elements is null or empty are skipped. Two schemas with the same file name give
         /// two entries.
         /// </summary>
         public List<string> GetSchemaFileNames(bool hasElementsOnly)
         {
             List<string> lst = new List<string>();
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (hasElementsOnly == true)
                 {
                     if (xSch.Elements == null || xSch.Elements.Count <= 0)
                         continue;
                 }
                 lst.Add(xSch.FileName);
             }
             lst.Sort();
             return lst;
        }

         /// <summary>
         /// An empty schemaName gathers the elements of every schema. Otherwise only the first
         /// schema with that file name contributes, and the loop stops there. An unknown name gives
         /// an empty list.
         /// </summary>
         public List<XsdElement> GetSchemaElements(string schemaName)
         {
             List<XsdElement> tempLst = new List<XsdElement>();
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (schemaName != "")
                 {
                     if (xSch.FileName == schemaName)
                     {
                         tempLst.AddRange(xSch.Elements);
                         break;
                     }
                 }
                 if (schemaName == "")
                     tempLst.AddRange(xSch.Elements);
             }
             // OrderBy is a stable sort, so elements with equal names stay in schema order.
             List<XsdElement> retLst = tempLst.OrderBy(xsdel => xsdel.Name).ToList<XsdElement>();
             return retLst;
         }

         /// <summary>
         /// Returns the XsdElement object itself, not an href string. It is the first element named
         /// name in any schema whose target namespace equals trgtNs, or null when there is none.
         /// </summary>
         public XsdElement GetHrefByPrefixNameForTuple(String trgtNs, String name)
         {
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (trgtNs == xSch.TargetNamespace)
                 {
                     foreach (XsdElement xEl in xSch.Elements)
                     {
                         if (xEl.Name == name)
                             return xEl;
                     }
                 }
             }
             return null;
         }

         /// <summary>
         /// Splits "file.xsd#id" at '#'. It returns the element whose Id equals the part after '#',
         /// taken from the schema whose FileName equals the part before it, so the file part must
         /// be the bare file name stored on the schema. Returns null when nothing matches.
         /// </summary>
         public XsdElement GetElementDetailByHref(string elHref)
         {
             string[] spltHref = elHref.Split('#');
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (xSch.FileName == spltHref[0])
                 {
                     foreach (XsdElement xEl in xSch.Elements)
                     {
                         if (xEl.Id == spltHref[1])
                             return xEl;

                     }
                 }
             }
            return null;
         }

         /// <summary>
         /// Same lookup as the one-argument overload. On a match it also writes the owning schema's
         /// TargetNamespace into ns. When null is returned, ns is left as it was.
         /// </summary>
         public XsdElement GetElementDetailByHref(string elHref, ref string ns)
         {
             string[] spltHref = elHref.Split('#');
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (xSch.FileName == spltHref[0])
                 {
                     foreach (XsdElement xEl in xSch.Elements)
                     {
                         if (xEl.Id == spltHref[1])
                         {
                             ns = xSch.TargetNamespace;
                            return xEl;
                         }
                     }
                 }
             }
            return null;
         }
        
         /// <summary>
         /// Reverse of GetElementDetailByHref: builds "FileName#Id" for the first element with this
         /// namespace and name. For example, element Cash with Id a_Cash in schema a.xsd gives
         /// "a.xsd#a_Cash". Returns an empty string, not null, when nothing matches.
         /// </summary>
         public string GetHrefByPrefixName(String trgtNs, String name)
         {
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (trgtNs == xSch.TargetNamespace)
                 {
                     foreach (XsdElement xEl in xSch.Elements)
                     {
                         if (xEl.Name == name)
                             return xSch.FileName + "#" + xEl.Id;
                     }
                 }
             }
             return "";
         }

        /// <summary>
        /// Collects the RfNode of every Reference whose Hrefs equals the whole href. Only reference
        /// data whose xsdFile equals the href's file part is searched. Returns an empty list when
        /// nothing matches.
        /// </summary>
        public List<ReferenceNode> GetReferenceDetailByHref(string elHref)
        {
            string[] splithref=elHref.Split('#');
            List<ReferenceNode> retLst = new List<ReferenceNode>();
            foreach (ReferenceLinkbaseData rfLnkData in _DTS.ReferenceLinkbaseData)
            {
                if (rfLnkData.xsdFile == splithref[0])
                {
                    foreach (Reference rLnk in rfLnkData.References)
                    {
                        if(rLnk.Hrefs == elHref)
                            retLst.Add(rLnk.RfNode);
                    }
                }
            }
            return retLst;
        }
        #endregion

        #region Label Methods
        /// <summary>
        /// File names of all label linkbases, sorted.
        /// </summary>
        public List<string> GetLabelFileNames()
        {
            List<string> lst = new List<string>();
            foreach (LabelLinkbase lnbase in _DTS.LabelLinkbases)
            {
                lst.Add(lnbase .FileName);
            }
            lst.Sort();
            return lst;
        }

        /// <summary>
        /// Each filter is ignored when empty: flnm limits the linkbase file, href the arc's
        /// FromHref, and labelRole its Role. Only arcs in the current static language are returned,
        /// in linkbase, link and arc order. For example, ("", "a.xsd#x", "") returns every label of
        /// x in the current language across all label files.
        /// </summary>
        public List<LabelArc> GetLabelArcs(string flnm, string href, string labelRole)
        {
            List<LabelArc> retLst = new List<LabelArc>();
            bool is_flnm = (flnm != "");
            bool is_href = (href != "");
            bool is_labelRole = (labelRole != "");
            foreach (LabelLinkbase lnbase in _DTS.LabelLinkbases)
            {
                if (!is_flnm || (is_flnm && lnbase.FileName == flnm))
                {
                    foreach (LabelLink lnk in lnbase .LabelLinks)
                    {
                        foreach (LabelArc larc in lnk.LabArcs)
                        {

                            if (larc.Language == language)
                            {
                                if (!is_href || (is_href && larc.FromHref == href))
                                {
                                    if (!is_labelRole || (is_labelRole && larc.Role == labelRole))
                                    {
                                        retLst .Add(larc);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retLst;
        }

        /// <summary>
        /// Uses the per-schema LabelLinkbaseData index, so only entries whose xsdFileName equals
        /// the href's file part are scanned. The first arc matching language, FromHref and Role
        /// wins. When none matches, the href itself is returned, so callers always get a string
        /// they can display.
        /// </summary>
        public string GetLabelValue(string href, string labelRole)
        {
            string fileName = href.Split('#')[0].ToString();
            foreach (LabelLinkbaseData labLbD in _DTS.LabelLinkbaseData)
            {
                if (fileName == labLbD.xsdFileName)
                {
                    foreach (LabelArc larc in labLbD.LabelArcs)
                    {
                        if (larc.Language == language)
                        {
                            if (larc.FromHref == href)
                            {
                                if (larc.Role == labelRole)
                                {
                                    return larc.LabelValue;
                                }
                            }
                        }
                    }
                }
            }
            return href;
        }

        /// <summary>
        /// Same matching and href fallback as GetLabelValue, but scans every arc of every label
        /// link in every label linkbase. Its cost therefore grows with the total number of label
        /// arcs.
        /// </summary>
        public string GetLabelValue_old(string href, string labelRole)
        {
            foreach (LabelLinkbase lnbase in _DTS.LabelLinkbases)
            {
                foreach (LabelLink lnk in lnbase.LabelLinks)
                {
                    foreach (LabelArc larc in lnk.LabArcs)
                    {
                        if (larc.Language == language)
                        {
                            if (larc.FromHref == href)
                            {
                                if (larc.Role == labelRole)
                                {
                                    return larc.LabelValue;
                                }
                            }
                        }
                    }
                }
            }
            return href;
        }
        #endregion

       #region presentation linkbase
        
        /// <summary>
        /// Rebuilds the full merged list of all three linkbase kinds on each call. Returns the
        /// first entry with the given RoleUri, or null.
        /// </summary>
        public ExtendedLink GetExtendedLinkDefinitionByRoleUri(String RoleUri)
        {
            List<ExtendedLink> allRoles = GetExtendedLinks("");
            return allRoles.FirstOrDefault<ExtendedLink>(p => p.RoleUri == RoleUri);
        }

        /// <summary>
        /// An empty type includes presentation, calculation and definition links. One of the three
        /// linkbase-ref role URIs limits the result to that kind, and any other value gives an
        /// empty list. The result has one entry per RoleUri and is ordered by Title.
        /// </summary>
        public List<ExtendedLink> GetExtendedLinks(String type)
        {
            List<ExtendedLink> retLst = new List<ExtendedLink>();
            if (type == "http://www.xbrl.org/2003/role/presentationLinkbaseRef" || type == "")
            {
                foreach (PresentationLinkbase prInkBase in _DTS.PresentationLinkbases)
                {
                    foreach (PresentationLink pln in prInkBase.PresentationLinks)
                    {
                        ExtendedLink tmp = new ExtendedLink();
                        tmp.RoleUri = pln.Role;
                        // Title choice: the link's own title wins. Otherwise the roleRef for this
                        // role is found and the roleType definition it points to is used. When
                        // that lookup returns null, the last segment of the role URI is used.
                        if (pln.Title == null)
                        {
                            RoleRef rf = prInkBase.Roles.Find(p => p.RoleUri == pln.Role);
                            // Starts as an empty string, so a missing roleRef leaves Title empty.
                            // Only a roleRef whose definition lookup returns null reaches the
                            // last-segment fallback.
                            String title = "";
                            if (rf != null)
                            {
                                tmp.Href = rf.Href;
                                // The fragment after '#' of the roleRef href.
                                tmp.Id = tmp.Href.Split('#')[1];
                                title = GetExtendedLinkDefinitionByHref(rf.Href);
                            }
                            if (title == null)
                            {
                                // A role ending in "/role/BalanceSheet" gets the title
                                // "BalanceSheet".
                                tmp.Title = pln.Role.Substring(pln.Role.LastIndexOf('/') + 1);
                            }
                            else
                                tmp.Title = title;
                        }
                        else
                            tmp.Title = pln.Title;
                        // Merge step: the first link seen for a RoleUri creates the entry and its
                        // UsedOn list. Later links with the same RoleUri only add their kind to
                        // that entry's UsedOn, and the first entry's Title, Href and Id are kept.
                        ExtendedLink tmp2 = retLst.Find(p => p.RoleUri == tmp.RoleUri);
                        if (tmp2 == null)
                        {
                            tmp.UsedOn = new List<string>();
                            tmp.UsedOn.Add("http://www.xbrl.org/2003/role/presentationLinkbaseRef");
                            retLst.Add(tmp);
                        }
                        else
                        {
                            retLst.Find(p => p.RoleUri == tmp.RoleUri).UsedOn.Add("http://www.xbrl.org/2003/role/presentationLinkbaseRef");
                        }
                    }
                }

            }
            // Calculation links follow the same title and merge rules as the presentation links
            // above. A role already added from a presentation link only gains a UsedOn entry.
            if (type == "http://www.xbrl.org/2003/role/calculationLinkbaseRef" || type == "")
            {
                foreach (CalculationLinkbase calInkBase in _DTS.CalculationLinkbases)
                {
                    foreach (CalculationLink pln in calInkBase.CalculationLinks)
                    {
                        ExtendedLink tmp = new ExtendedLink();
                        tmp.RoleUri = pln.Role;
                        if (pln.Title == null)
                        {
                            RoleRef rf = calInkBase.Roles.Find(p => p.RoleUri == pln.Role);
                            String title = "";
                            if (rf != null)
                            {
                                tmp.Href = rf.Href;
                                tmp.Id = tmp.Href.Split('#')[1];
                                title = GetExtendedLinkDefinitionByHref(rf.Href);
                            }
                            if (title == null)
                            {
                                tmp.Title = pln.Role.Substring(pln.Role.LastIndexOf('/') + 1);
                            }
                            else
                                tmp.Title = title;
                        }
                        else
                            tmp.Title = pln.Title;
                        ExtendedLink tmp2 = retLst.Find(p => p.RoleUri == tmp.RoleUri);
                        if (tmp2 == null)
                        {
                            tmp.UsedOn = new List<string>();
                            tmp.UsedOn.Add("http://www.xbrl.org/2003/role/calculationLinkbaseRef");
                            retLst.Add(tmp);
                        }
                        else
                        {
                            retLst.Find(p => p.RoleUri == tmp.RoleUri).UsedOn.Add("http://www.xbrl.org/2003/role/calculationLinkbaseRef");
                        }
                    }
                }

            }
            // Definition links follow the same title and merge rules, merging into entries created
            // by presentation or calculation links.
            if (type == "http://www.xbrl.org/2003/role/definitionLinkbaseRef" || type == "")
            {
                foreach (DefinitionLinkbase defInkBase in _DTS.DefinitionLinkbases)
                {
                    foreach (DefinitionLink pln in defInkBase.DefinitionLinks)
                    {
                        ExtendedLink tmp = new ExtendedLink();
                        tmp.RoleUri = pln.Role;
                        if (pln.Title == null)
                        {
                            RoleRef rf = defInkBase.Roles.Find(p => p.RoleUri == pln.Role);
                            String title = "";
                            if (rf != null)
                            {
                                tmp.Href = rf.Href;
                                tmp.Id = tmp.Href.Split('#')[1];
                                title = GetExtendedLinkDefinitionByHref(rf.Href);
                            }
                            if (title == null)
                            {
                                tmp.Title = pln.Role.Substring(pln.Role.LastIndexOf('/') + 1);
                            }
                              
                            else
                                tmp.Title = title;
                        }
                        else
                            tmp.Title = pln.Title;
                        ExtendedLink tmp2 = retLst.Find(p => p.RoleUri == tmp.RoleUri);
                        if (tmp2 == null)
                        {
                            tmp.UsedOn = new List<string>();
                            tmp.UsedOn.Add("http://www.xbrl.org/2003/role/definitionLinkbaseRef");
                            retLst.Add(tmp);
                        }
                        else
                        {
                            retLst.Find(p => p.RoleUri == tmp.RoleUri).UsedOn.Add("http://www.xbrl.org/2003/role/definitionLinkbaseRef");
                        }
                    }
                }
            }
            // Titles are compared with the default string comparer. Entries with equal titles keep
            // insertion order: presentation first, then calculation, then definition.
            List<ExtendedLink> lst = retLst.OrderBy(extlink => extlink.Title).ToList<ExtendedLink>();
            return lst;
        }
        /// <summary>
        /// Turns a roleRef href "file.xsd#id" into the Definition of the roleType with that id in
        /// the schema with that file name. Returns null when not found, which GetExtendedLinks
        /// turns into the last-segment title.
        /// </summary>
        private String GetExtendedLinkDefinitionByHref(string href)
        {
            string[] splhref = href.Split('#');
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                if (xSch.FileName == splhref[0])
                {
                    foreach (RoleType rltyp in xSch.RoleTypes)
                    {
                        if (rltyp.Id == splhref[1])
                        {
                            return rltyp.Definition;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Keyed by schema file name and role URI instead of roleType id. Returns the first
        /// matching Definition, or null.
        /// </summary>
        private String GetExtendedLinkDefinition(String schFilNam, String extLinkRole)
        {
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                if (xSch.FileName == schFilNam)
                {
                    foreach (RoleType rltyp in xSch.RoleTypes)
                    {
                        if (rltyp.RoleUri == extLinkRole)
                        {
                            return rltyp.Definition;
                        }
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Distinct arcrole URIs declared by arcroleRefs across all definition linkbases, in
        /// first-seen order and not sorted.
        /// </summary>
        public List<String> GetDefArcRoles()
        {
            List<string> lst = new List<string>();
            foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
            {
                foreach (ArcRoleRef arRef in defBase.ArcRoles)
                {
                    if (!lst.Contains(arRef.ArcroleURI))
                    lst.Add(arRef.ArcroleURI);
                }
            }
            return lst;
        }

        /// <summary>
        /// Top-level arc list of the first presentation link whose Role equals prsLink, with
        /// linkbases searched in load order. Links with the same role in later linkbases are never
        /// reached. Returns null when no link matches.
        /// </summary>
        public List<PresentationArc> GetPresentationArcs(string prsLink)
        {
            foreach (PresentationLinkbase prebase in _DTS.PresentationLinkbases)
            {
                foreach (PresentationLink preln in prebase.PresentationLinks)
                {
                    if (preln.Role == prsLink)
                    {
                        return preln.PresArcs;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Top-level arcs of the first calculation link with this role, or null when there is none.
        /// </summary>
        public List<CalculationArc> GetCalculationArcs(string calLink)
        {
            foreach (CalculationLinkbase calbase in _DTS.CalculationLinkbases )
            {
                foreach (CalculationLink calln in calbase.CalculationLinks )
                {
                    if (calln.Role == calLink)
                    {
                        return calln.CalcArcs;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Top-level arcs of the first definition link with this role, or null when there is none.
        /// </summary>
        public List<DefinitionArc> GetDefinitionArcs(string dfLink)
        {
            foreach (DefinitionLinkbase defbase in _DTS.DefinitionLinkbases)
            {
                foreach (DefinitionLink dfln in defbase.DefinitionLinks )
                {
                    if (dfln.Role == dfLink)
                    {
                        return dfln.DefArcs;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches depth-first across the link's top-level arcs for the first arc whose ToHref is
        /// fromel and whose PreferredLabel is labelRole, and returns its children. Matching both
        /// values tells apart two placements of one element that use different preferred labels.
        /// Returns null when nothing is found.
        /// </summary>
        public List<PresentationArc> GetPresentationArcs(string prslink, string fromel, string labelRole)
        {
            List<PresentationArc> lst = GetPresentationArcs(prslink);
            List<PresentationArc> retLst = null;
            foreach (PresentationArc prAc in lst)
            {
                retLst = FindPrsArcsRecursive(prAc, fromel, labelRole);
                if (retLst != null)
                    return retLst;
            }
            return null;
        }

        /// <summary>
        /// Pre-order search: the arc is tested before its children, and the first subtree that
        /// yields a non-null list ends the search. A matching arc with no children returns its
        /// empty list, which still counts as found.
        /// </summary>
        private List<PresentationArc> FindPrsArcsRecursive(PresentationArc prac, string fromel, string labelRole)
        {
            if (prac.ToHref == fromel && prac.PreferredLabel == labelRole)
            {
                return prac.Children;
            }
            else
            {
                List<PresentationArc> retLst=null;
                foreach (PresentationArc prc in prac.Children)
                {
                     retLst = FindPrsArcsRecursive(prc, fromel, labelRole);
                     if (retLst != null)
                         return retLst;
                }
                return null;
            }
        }
        #endregion

        #region Calculation Linkbase
        /// <summary>
        /// True only when a top-level arc of the calculation link has ToHref equal to fromHref and
        /// a null FromHref, meaning that placement has no parent. Nested arcs are not checked.
        /// Returns false when the link does not exist.
        /// </summary>
        public bool IsRootCalculationElement(string extLink, string fromHref)
        {
            List<CalculationArc> calLst = GetCalculationArcs(extLink);
            if (calLst == null)
                return false;
            foreach (CalculationArc calArc in calLst)
            {
                if (calArc.ToHref == fromHref)
                {
                    if (calArc.FromHref == null) 
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the children (the summation items) of the first arc in pre-order whose ToHref is
        /// fromHref. Returns null when the link or the element is missing. There is no label
        /// filter, so only the first placement of an element counts.
        /// </summary>
        public List<CalculationArc> GetCalculationArcs(string extLink, string fromHref)
        {
            List<CalculationArc> calLst = GetCalculationArcs(extLink);
            if (calLst == null)
                return null;
            List<CalculationArc> retLst = null;
            foreach (CalculationArc calArc in calLst)
            {
                retLst = FindCalArcsRecursive(calArc, fromHref);
                if (retLst != null)
                    return retLst;
            }
            return null;
        }

        /// <summary>
        /// The arc is tested before its children. A match without children returns an empty list,
        /// which stops the search just as a non-empty one does.
        /// </summary>
        private List<CalculationArc> FindCalArcsRecursive(CalculationArc cac, string fromel)
        {
            if (cac.ToHref == fromel)
            {
                return cac.Children;
            }
            else
            {
                List<CalculationArc> retLst = null;
                foreach (CalculationArc clc in cac.Children )
                {
                    retLst = FindCalArcsRecursive(clc, fromel);
                    if (retLst != null)
                        return retLst;
                }
                return null;
            }
        }
        #endregion

        #region PresentationLink Methods
        /// <summary>
        /// Maps schema prefixes to target namespaces in two passes: schemas with elements first,
        /// then schemas without. A prefix clash in the first pass gets '_' plus the current
        /// dictionary size, so with 3 entries present a second "abc" becomes "abc_3". In the second
        /// pass, a clash with the same namespace adds nothing.
        /// </summary>
        public Dictionary<string, string> GetAllPrefixNamespaces()
        {
            Dictionary<string, string> retLst = new Dictionary<string, string>();
            foreach(XsdSchema xSch in _DTS.XsdSchemas)
            {
                if ( xSch.Elements.Count>0)
                {
                    if (retLst.ContainsKey(xSch.Prefix))
                        retLst.Add(xSch.Prefix+"_"+retLst.Count, xSch.TargetNamespace);
                    else
                        retLst.Add(xSch.Prefix, xSch.TargetNamespace);
                }
            }
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                if (xSch.Elements.Count > 0) continue;
                if(retLst.ContainsKey(xSch.Prefix))
                {
                    if (retLst[xSch.Prefix] != xSch.TargetNamespace )
                        retLst.Add(xSch.Prefix + "_" + retLst.Count, xSch.TargetNamespace);
                }
                else
                    retLst.Add(xSch.Prefix, xSch.TargetNamespace);
            }
            return retLst;
        }

        /// <summary>
        /// Hrefs "FileName#Id" of abstract elements in the item substitution group, sorted.
        /// SubstitutionGroup is compared in its namespace-plus-local-name form.
        /// </summary>
        public List<string> GetAllAbstractPrimaryElements()
        {
            List<string> retLst = new List<string>();
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                foreach (XsdElement xEl in xSch.Elements)
                {
                    if (xEl.IsAbstract == true && xEl.SubstitutionGroup == "http://www.xbrl.org/2003/instance:item")
                        retLst.Add(xSch.FileName + "#" + xEl.Id);
                }
            }
            retLst.Sort();
            return retLst;
        }

        /// <summary>
        /// Hrefs of every element whose substitution group is the XBRL Dimensions hypercubeItem,
        /// sorted as strings.
        /// </summary>
        public List<string> GetAllHypercubeElements()
        {
            List<string> retLst = new List<string>();
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                foreach (XsdElement xEl in xSch.Elements)
                {
                    if (xEl.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:hypercubeItem")
                        retLst.Add(xSch.FileName + "#" + xEl.Id);
                }
            }
            retLst.Sort();
            return retLst;
        }

        /// <summary>
        /// Hrefs of every element whose substitution group is dimensionItem, sorted as strings.
        /// </summary>
        public List<string> GetAllDimensionElements()
        {
            List<string> retLst = new List<string>();
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                foreach (XsdElement xEl in xSch.Elements)
                {
                    if (xEl.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:dimensionItem")
                        retLst.Add(xSch.FileName + "#" + xEl.Id);
                }
            }
            retLst.Sort();
            return retLst;
        }

        /// <summary>
        /// Collects the members of dimension dimHref as used under hypercube hycHref, across every
        /// definition link. The three lists run in parallel: for each href, indents holds its depth
        /// and parentDomainsHrfs its "::"-joined ancestors. For domain D → A → B, the result is A
        /// (depth 0, chain "") and B (depth 1, chain "A"). The ref lists are replaced with new
        /// ones, and an href reached twice is kept only once.
        /// </summary>
        public List<string> GetAllDomainHrefForDimHref(string dimHref, string hycHref, ref List<int> indents, ref List<String> parentDomainsHrfs)
        {
            List<string> retLst = new List<string>();
            indents = new List<int>();
            parentDomainsHrfs = new List<string>();
            foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
            {
                foreach (DefinitionLink defLn in defBase.DefinitionLinks)
                {
                    foreach (DefinitionArc defAc in defLn.DefArcs)
                    {
                        FillDomains(dimHref, hycHref, defAc, ref retLst, ref indents, ref parentDomainsHrfs);
                    }
                }
            }
            return retLst;
        }
        
        /// <summary>
        /// Looks for the hypercube-to-dimension arc (FromHref hycHref, ToHref dimHref). On each
        /// match it resets the shared chain and walks that subtree from depth -2, which places the
        /// domain arcs at -1 and the members directly under a domain at 0. The subtree below a
        /// match is not searched for further matches.
        /// </summary>
        private void FillDomains(string dimHref, string hycHref, DefinitionArc dfArc, ref List<string> allDomHref, ref List<int> indents, ref List<String> parentDomainsHrfs)
        {
            if (dfArc.FromHref == hycHref && dfArc.ToHref == dimHref)
            {
                parentDomainsHref = "";
                tempIndex = -1;
                FillDomainsRec(dfArc, ref allDomHref, ref indents, -2, ref parentDomainsHrfs);
            }
            else
            {
                foreach (DefinitionArc dfa in dfArc.Children)
                    FillDomains(dimHref, hycHref, dfa, ref allDomHref, ref indents, ref parentDomainsHrfs);
            }
        }

        /// <summary>
        /// Pre-order walk that records each arc's ToHref with its depth and ancestor chain. Arcs
        /// with the dimension-domain, dimension-default or hypercube-dimension role are walked but
        /// not recorded. The chain is kept in fields, not parameters, so before each child is
        /// visited it is set to exactly the ancestors at currIndnt: extended when going deeper and
        /// trimmed when a deeper sibling subtree left it too long.
        /// </summary>
        private void FillDomainsRec(DefinitionArc dfArc, ref List<string> allDomHref, ref List<int> indents, int currIndnt, ref List<String> parentDomainsHrfs)
        {
            bool toAdd = true;
            if (dfArc.ArcRole == "http://xbrl.org/int/dim/arcrole/dimension-domain" ||
                    dfArc.ArcRole == "http://xbrl.org/int/dim/arcrole/dimension-default" ||
                    dfArc.ArcRole == "http://xbrl.org/int/dim/arcrole/hypercube-dimension")
            {
                toAdd = false;
            }

            if (toAdd)
            {
                // The check is on the href only, so the first occurrence fixes the depth and chain
                // reported for that member.
                if (!allDomHref.Contains(dfArc.ToHref))
                {
                    allDomHref.Add(dfArc.ToHref);
                    indents.Add(currIndnt);
                    parentDomainsHrfs.Add(parentDomainsHref);
                }
            }

            foreach (DefinitionArc dfChilAc in dfArc.Children)
            {
                // Negative depths are the dimension and domain levels. Clearing the chain here
                // gives top-level members an empty chain and each new domain a fresh start.
                if (currIndnt < 0)
                {
                    parentDomainsHref = "";
                    tempIndex = -1;
                }
                // Going one level deeper adds this arc to the chain. For D → A → B, visiting A at
                // depth 0 with tempIndex -1 sets the chain to "A" and tempIndex to 0, so B is
                // recorded with "A".
                if (currIndnt > tempIndex)
                {
                    if (parentDomainsHref != "")
                        parentDomainsHref += "::";
                    parentDomainsHref += dfArc.ToHref;
                    tempIndex = tempIndex + 1;
                }
                // A sibling at a shallower depth than the chain needs one "::" segment removed for
                // each level it climbs. For example, "a::b::c" becomes "a::b".
                while (currIndnt < tempIndex)
                {
                    if (parentDomainsHref != "")
                    {
                        // Regex.Split with the pattern "::" splits at each separator. Rejoining
                        // every part except the last drops the deepest segment.
                        String[] spl = Regex.Split(parentDomainsHref, "::");
                        parentDomainsHref = "";
                        for (int i = 0; i < spl.Length - 1; i++)
                        {
                            if (parentDomainsHref == "")
                                parentDomainsHref = spl[i];
                            else
                                parentDomainsHref = parentDomainsHref + "::" + spl[i];
                        }

                    }
                    // tempIndex drops by one for each level climbed, even when the chain is
                    // already empty, so it keeps matching the chain's intended depth.
                    tempIndex = tempIndex - 1;
                }
                FillDomainsRec(dfChilAc, ref allDomHref, ref indents, currIndnt + 1, ref parentDomainsHrfs);
            }
        }

        /// <summary>
        /// Returns the ContextElement stored on the first 'all' arc that targets the hypercube,
        /// searching each definition link depth-first. Returns null when no such arc exists.
        /// </summary>
        public string GetContextElementForHypercubeByHref(string hypercube_ref)
        {
            foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
            {
                foreach (DefinitionLink defLn in defBase.DefinitionLinks)
                {
                    foreach (DefinitionArc defAc in defLn.DefArcs)
                    {
                        string conEl = GetContextElementForHypercubeByHrefRecursive(defAc, hypercube_ref);
                        if (conEl != null)
                            return conEl;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Pre-order search. Unlike most walkers in this class, it accepts a null Children list.
        /// </summary>
        private string GetContextElementForHypercubeByHrefRecursive(DefinitionArc dfArc, string hypercube_ref)
        {
            if(dfArc.ArcRole == "http://xbrl.org/int/dim/arcrole/all" && dfArc.ToHref==hypercube_ref)
            {
                return dfArc.ContextElement;
            }
            else
            {
                if (dfArc.Children != null)
                {
                    foreach (DefinitionArc dfChilAc in dfArc.Children)
                    {
                        string conEl = GetContextElementForHypercubeByHrefRecursive(dfChilAc, hypercube_ref);
                        if (conEl != null)
                            return conEl;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Non-abstract elements in the item substitution group, as sorted hrefs. Within that group
        /// this is the complement of GetAllAbstractPrimaryElements.
        /// </summary>
        public List<string> GetAllPrimaryElements()
        {
            List<string> retLst = new List<string>();
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                foreach (XsdElement xEl in xSch.Elements)
                {
                    if (xEl.IsAbstract == false && xEl.SubstitutionGroup == "http://www.xbrl.org/2003/instance:item")
                        retLst.Add(xSch.FileName + "#" + xEl.Id);
                }
            }
            retLst.Sort();
            return retLst;
        }
        #endregion

        #region Definition LinkBase
        /// <summary>
        /// Returns the ToHref of the first dimension-domain or dimension-default arc whose FromHref
        /// is the dimension. Whichever role is met first in pre-order wins, so a default member can
        /// come back instead of the domain. Returns null when neither is found.
        /// </summary>
        public string GetAbstractDomainForDimension(string DimHref)
        {
            foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
            {
                foreach (DefinitionLink defLn in defBase.DefinitionLinks)
                {
                    foreach (DefinitionArc defAc in defLn.DefArcs)
                    {
                        string absDomHref = GetAbstractDomainForDimensionRecursive(defAc, DimHref);
                        if (absDomHref != null)
                            return absDomHref;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tests the arc itself before its children and returns the first hit from the subtrees in
        /// child order.
        /// </summary>
        private string GetAbstractDomainForDimensionRecursive(DefinitionArc dfArc, string DimHref)
        {
            if ((dfArc.ArcRole == "http://xbrl.org/int/dim/arcrole/dimension-domain" ||
                    dfArc.ArcRole == "http://xbrl.org/int/dim/arcrole/dimension-default")
                    && dfArc.FromHref == DimHref)
            {
                return dfArc.ToHref;
            }
            else
            {
                foreach (DefinitionArc dfChilAc in dfArc.Children)
                {
                    string absDomHref = GetAbstractDomainForDimensionRecursive(dfChilAc, DimHref);
                    if (absDomHref != null)
                        return absDomHref;
                }
            }
            return null;
        }
        #endregion

        #region DTS methods
        /// <summary>
        /// Cuts the entry path down to a bare file name by splitting on '/' and then '\', so
        /// "dir/sub\entry.xsd" gives "entry.xsd". Returns the imports of the schema with that file
        /// name, or null when it is not among the loaded schemas.
        /// </summary>
        public List<Import> GetImportsForEntryPoint()
        {
            string[] ss = _DTS.EntryPath.Split('/');
            string fName = ss[ss.Length - 1];
            ss = fName.Split('\\');
            fName = ss[ss.Length - 1];
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                if (fName == xSch.FileName)
                {
                   return xSch.Imports ;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the entry schema's linkbase refs for the label, reference and calculation roles
        /// only. Each Href is prefixed with the entry schema's relative folder taken from
        /// TaxonomyLoading.SchemaNameRelPaths. Returns null when the entry schema is not loaded.
        /// </summary>
        public List<LinkbaseRef> GetLinkBaseRefForEntryPoint()
        {
            string[] ss = _DTS.EntryPath.Split('/');
            string fName = ss[ss.Length - 1];
            ss = fName.Split('\\');
            fName = ss[ss.Length - 1];
            // The folder is the stored relative path with the file name removed, so
            // "tax/entry.xsd" gives "tax/". Replace removes every occurrence of the name, not only
            // the last one.
            string rootPath = "";
            if (TaxonomyLoading.SchemaNameRelPaths.ContainsKey(fName))
            {
                rootPath = TaxonomyLoading.SchemaNameRelPaths[fName];
                rootPath = rootPath.Replace(fName, "");
            }
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                if (fName == xSch.FileName)
                {
                    List<LinkbaseRef> retLst = new List<LinkbaseRef>();
                    // The refs are copied into a new array and list, so the removals below change
                    // only the returned list and not xSch.LinkbaseRefs.
                    LinkbaseRef[] arr = new LinkbaseRef[xSch.LinkbaseRefs.Count];
                    xSch.LinkbaseRefs.CopyTo(arr);
                    retLst = arr.ToList<LinkbaseRef>();
                    for (int i = 0; i < retLst.Count; i++)
                    {
                        LinkbaseRef imp = retLst[i];
                        string href = imp.Href;
                        // When no folder is known, rootPath is empty and Contains("") is true, so
                        // the href is left as it is. An href that already contains the folder is
                        // not prefixed again.
                        if(!imp.Href.Contains (rootPath))
                            imp.Href = rootPath + href;
                        if (imp.Role != "http://www.xbrl.org/2003/role/labelLinkbaseRef" &&
                            imp.Role != "http://www.xbrl.org/2003/role/referenceLinkbaseRef" &&
                            imp.Role != "http://www.xbrl.org/2003/role/calculationLinkbaseRef")
                        {
                            // Stepping i back after RemoveAt makes the next element, which has
                            // moved into slot i, get checked too.
                            retLst.RemoveAt(i);
                            i--;
                        }
                    }
                    return retLst;
                }
            }
            return null;
        }

        /// <summary>
        /// Same entry-schema lookup as GetImportsForEntryPoint. It then drops every import whose
        /// schema-location file name contains "roles" anywhere (case-sensitive), such as
        /// "abc-roles.xsd". The removals apply to a copied list, not to xSch.Imports.
        /// </summary>
        public List<Import> GetImportsForEntryPointWithoutRoles()
        {
            string[] ss = _DTS.EntryPath.Split('/');
            string fName = ss[ss.Length - 1];
            ss = fName.Split('\\');
            fName = ss[ss.Length - 1];
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                if (fName == xSch.FileName)
                {
                    Import[] arr = new Import[xSch.Imports.Count];
                    xSch.Imports.CopyTo(arr);
                    List<Import> retLst = new List<Import>();
                    retLst = arr.ToList<Import>();
                    for (int i = 0; i < retLst.Count; i++)
                    {
                        Import imp = retLst[i];
                        string href = imp.ImpSchLoc;
                        ss = href.Split('/');
                        href = ss[ss.Length - 1];
                        ss = href.Split('\\');
                        href = ss[ss.Length - 1];
                        if (href.Contains("roles"))
                        {
                            retLst.RemoveAt(i);
                            i--;
                        }
                    }
                    return retLst;
                }
            }
            return null;
        }
        #endregion

        #region Tuple Methods
        /// <summary>
        /// Only the id part of the href is compared, against each tuple's ParentElement.Id, and the
        /// file part is ignored. An id used in two schemas therefore returns the first tuple found.
        /// Returns null when nothing matches.
        /// </summary>
        public TupleChildData GetTupleChildDataByHref(string href)
             {
                 String[] spl = href.Split('#');
                 String elName = spl[1];
                 foreach (TupleChildData tuplData in _DTS.TplData)
                 {
                    if (tuplData.ParentElement.Id == elName)
                     {
                         return tuplData;
                     }

                 }
               return null;
             }

        /// <summary>
        /// File name of the first schema with that target namespace, or an empty string when none
        /// has it.
        /// </summary>
        public string GetSchemaFileNameByNamespace(string eleNs)
        {
            foreach (XsdSchema xsdsch in _DTS.XsdSchemas)
            {
                if (xsdsch.TargetNamespace == eleNs)
                    return xsdsch.FileName;
            }
            return "";
        }


        /// <summary>
        /// Gives a tuple tree dotted ids and fills in element hrefs. A top-level tuple passes an
        /// empty parentTupleId, so the third child tuple of tuple "2" becomes "2.3". ElementHref
        /// values come from GetHrefByPrefixName and are empty when the namespace and name pair is
        /// not found.
        /// </summary>
        public void SetIdAndHrefForTupleInstance(TupleInstance ti, int tupleNo, String parentTupleId)
        {
            if (parentTupleId == "")
                ti.TupleId = tupleNo + "";
            else
                ti.TupleId = parentTupleId + "." + tupleNo;
            ti.ElementHref = GetHrefByPrefixName(ti.ElementNs, ti.Element);
            foreach (InstanceElement temp in ti.ChildElements)
            {
                temp.ElementHref = GetHrefByPrefixName(temp.ElementNs, temp.Element);
            }
            // Child numbering starts at 1 and follows list order, giving "1.1", "1.2" and so on.
            int ctr = 1;
            foreach (TupleInstance tc in ti.ChildTuples)
            {
                SetIdAndHrefForTupleInstance(tc, ctr, ti.TupleId);
                ctr++;
            }
        }

        /// <summary>
        /// Collects the role types of every loaded schema, in schema order, with no filter on the
        /// entry schema.
        /// </summary>
        public List<RoleType> GetRoleTypesFromEntryPoint()
        {
            List<RoleType> retLst = new List<RoleType>();
            foreach(XsdSchema xSch in _DTS.XsdSchemas )
            {
                foreach (RoleType rType in xSch.RoleTypes)
                {
                    retLst.Add(rType);
                }
            }
            return retLst;
        }

        /// <summary>
        /// Matches on Id alone across all schemas. When two schemas use the same id, the earlier
        /// schema wins.
        /// </summary>
        public XsdElement GetXsdElementById(string elId)
        {
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                foreach (XsdElement xEl in xSch.Elements)
                {
                    if (xEl.Id == elId)
                        return xEl;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds "FileName#Id" for the first element with that id. Returns null when there is
        /// none, unlike GetHrefByPrefixName, which returns an empty string.
        /// </summary>
        public String GetHrefById(string elId)
        {
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                foreach (XsdElement xEl in xSch.Elements)
                {
                    if (xEl.Id == elId)
                        return xSch.FileName + "#" + xEl.Id;
                }
            }
            return null;
        }
        #endregion
        #region Extension
        /// <summary>
        /// Role URIs of calculation links that start with extLinkName, sorted. Because this is a
        /// prefix match, ".../Sales" also picks ".../Sales2". A role is listed once for each
        /// linkbase that contains it.
        /// </summary>
        public List<string> GetCalculationLinksForExtendedLink(string extLinkName)
        {
            List<string> retLst = new List<string>();
            foreach (CalculationLinkbase calBase in _DTS.CalculationLinkbases )
            {
                foreach (CalculationLink calInk in calBase.CalculationLinks )
                {
                    if(calInk.Role.StartsWith (extLinkName))
                        retLst.Add(calInk.Role);
                }
            }
            retLst.Sort();
            return retLst;
        }

        /// <summary>
        /// Flattens one calculation link into m_carcs in pre-order, keeping only arcs with children
        /// (summation parents). With getDistinct, a parent whose ToHref is already listed is not
        /// added again, but its subtree is still walked. Returns null when the link does not exist.
        /// </summary>
        public List<CalculationArc> GetFlatCalculationArcs(String calclink, bool getDistinct)
        {
            m_carcs = new List<CalculationArc>();
            List<CalculationArc> calarc = GetCalculationArcs(calclink);
            if (calarc == null) return null;
            foreach (CalculationArc camAr in calarc)
            {
                GetFlatCalculationArcsRecursive(camAr, getDistinct);
            } return m_carcs;
        }

         /// <summary>
         /// Leaf arcs are neither added nor walked; only arcs with at least one child enter the
         /// block below.
         /// </summary>
         private  void GetFlatCalculationArcsRecursive(CalculationArc carc, bool getDistinct)
         {
             if (carc.Children != null && carc.Children.Count>0 )
             {
                 bool toAdd = true;
                 if (getDistinct)
                 {
                     foreach (CalculationArc clAc in m_carcs)
                     {
                         if (clAc.ToHref == carc.ToHref)
                         {
                             toAdd = false;
                             break;
                         }
                     }
                 }
                if (toAdd)
                    m_carcs.Add(carc);
                foreach (CalculationArc camAr in carc.Children)
                {
                    GetFlatCalculationArcsRecursive(camAr, getDistinct);
                }
             }
         }

         /// <summary>
         /// Flattens every arc of one presentation link in pre-order, leaves included. getDistinct
         /// treats two arcs as the same only when both ToHref and PreferredLabel match. Returns
         /// null when the link does not exist.
         /// </summary>
         public List<PresentationArc> GetFlatPresentationArcs(String prlink, Boolean toFillDisplLabl, bool getDistinct)
         {
             m_parcs = new List<PresentationArc>();
             List<PresentationArc> parc = GetPresentationArcs(prlink);
             if (parc == null) return null;
             foreach (PresentationArc prAc in parc)
             {
                 GetFlatPresentationArcsRecursive(prAc, toFillDisplLabl, getDistinct);
             } return m_parcs;
         }

         private void GetFlatPresentationArcsRecursive(PresentationArc parc, Boolean toFillDisplLabl, bool getDistinct)
         {
             // The label is set before the duplicate check, so arcs left out by getDistinct are
             // still labelled.
             if (toFillDisplLabl) parc.DisplayLabel = GetLabelValue(parc.ToHref, parc.PreferredLabel);
             bool toAdd = true;
             if (getDistinct)
             {
                 foreach (PresentationArc prAc in m_parcs)
                 {
                     if(prAc.ToHref == parc.ToHref && prAc.PreferredLabel ==parc.PreferredLabel)
                     {
                         toAdd=false;
                         break;
                     }
                 }
             }
             if(toAdd)
             m_parcs.Add(parc);
             if (parc.Children != null &&  parc.Children.Count > 0)
             {
                 foreach (PresentationArc prAc in parc.Children)
                 {
                     GetFlatPresentationArcsRecursive(prAc,toFillDisplLabl, getDistinct);
                 }
             }
         }

         /// <summary>
         /// Turns an href into "namespace:name" and also writes the two parts into ns and name. An
         /// href with an empty file part, such as "#a_Cash", is completed through GetHrefById. When
         /// no element matches, the href is looked up as a custom item type instead. When that
         /// type's schema is not loaded, ns and name stay as they were and an empty string is
         /// returned.
         /// </summary>
         public String GetNamespaceNameForHref(string href, ref string ns, ref string name)
         {
             String[] spl = href.Split('#');
             String fName = spl[0];
             String elId = spl[1];
             if (fName == "")
             {
                 String fullHref = GetHrefById(elId);
                 spl = fullHref.Split('#');
                 fName = spl[0];
                 elId = spl[1];
             }
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (xSch.FileName == fName)
                 {
                     foreach (XsdElement xEl in xSch.Elements)
                     {
                         if (xEl.Id == elId)
                         {
                             ns = xSch.TargetNamespace;
                             name = xEl.Name;
                             return ns + ":" + name;
                         }
                     }
                 }
             }

             // Second attempt: the href names a custom item type, so name becomes its ItemTye and
             // ns the namespace of the schema that declares it.
             CustomItemType cust = GetCustItemTypeByHref(href);
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (xSch.FileName == cust.SchemaFileName)
                 {
                     ns = xSch.TargetNamespace;
                     name = cust.ItemTye;
                     return ns + ":" + name;
                 }

             }
             return "";
         }

         /// <summary>
         /// Takes out of the presentation tree every arc that has a hypercube among its direct
         /// children and returns them in the order found. For each arc taken, absPrEls gets its
         /// "::"-joined ToHref path from the top level and hypercubeHrefs gets the href of its
         /// first hypercube child. The top level is copied into an array first, so prln.PresArcs
         /// itself keeps its top-level arcs.
         /// </summary>
         public List<PresentationArc> SplitPresenatationLinkByHypercubeTuple(PresentationLink prln, ref List<String> absPrEls, ref List<string> hypercubeHrefs)
         {
             List<PresentationArc> retLst = new List<PresentationArc>();

             absPrEls = new List<String>();
             String parentList = "";
             hypercubeHrefs = new List<string>();
             PresentationArc[] prArry = new PresentationArc[prln.PresArcs.Count];
             prln.PresArcs.CopyTo(prArry);
             SplitPresenatationLinkByHypercubeTupleRecursive(prArry.ToList(), ref retLst, ref absPrEls, ref parentList, ref hypercubeHrefs);
             return retLst;
         }
         /// <summary>
         /// parentList holds the path to the arc being examined: its href is added on entry and cut
         /// off after the arc is handled, so siblings share the same prefix. For a top-level T and
         /// its child S, the path is "T::S" while S is handled and "T" again afterwards.
         /// </summary>
         private void SplitPresenatationLinkByHypercubeTupleRecursive(List<PresentationArc> list, ref List<PresentationArc> m_ListPrsArcs, ref List<String> absPrEls, ref string parentList, ref List<string> HyperCubeHrefs)
         {
             for (int i = 0; i < list.Count; i++)
             {
                 PresentationArc prAc = list[i];
                 if (parentList == "")
                     parentList = prAc.ToHref;
                 else
                     parentList = parentList + "::" + prAc.ToHref;
                 if (prAc.Children != null)
                 {
                     String htref = "";
                     // An arc that matches is removed together with its whole subtree and is not
                     // descended into. Deeper levels are passed as each arc's Children list, which
                     // is what RemoveAt works on.
                     if (HasHypercubeChild(prAc.Children, ref htref))
                     {
                         m_ListPrsArcs.Add(list[i]);
                         absPrEls.Add(parentList);
                         HyperCubeHrefs.Add(htref);
                         list.RemoveAt(i);
                         // Stepping i back makes the sibling that has moved into slot i get
                         // examined too.
                         i--;
                     }
                     else
                         SplitPresenatationLinkByHypercubeTupleRecursive(prAc.Children, ref m_ListPrsArcs, ref absPrEls, ref parentList, ref HyperCubeHrefs);

                 }
                 // The last segment is cut even after a removal, which restores the parent's path
                 // for the next sibling.
                 int sepIndex = parentList.LastIndexOf("::");
                 parentList = sepIndex >= 0 ? parentList.Substring(0, sepIndex) : "";

             }
         }

         /// <summary>
         /// Looks up each child's schema element and reports the first one in the hypercubeItem
         /// group, writing its href to hycHref. hycHref is not touched when the result is false.
         /// </summary>
         private bool HasHypercubeChild(List<PresentationArc> list, ref string hycHref)
         {

             foreach (PresentationArc temp in list)
             {
                 XsdElement elDet = GetElementDetailByHref(temp.ToHref);
                 if (elDet.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:hypercubeItem")
                 {
                     hycHref = temp.ToHref;
                     return true;
                 }
             }
             return false;
         }
         
         /// <summary>
         /// First presentation link with that role across all linkbases, or null.
         /// </summary>
         public PresentationLink GetPresentationLink(string linkName)
         {
             foreach (PresentationLinkbase rLBase in _DTS.PresentationLinkbases)
             {
                 foreach (PresentationLink rLink in rLBase.PresentationLinks)
                 {
                     if (rLink.Role == linkName)
                     {
                         return rLink;
                     }
                 }
             }
             return null;
         }

         /// <summary>
         /// For the first presentation link whose role is roleUri, maps each hypercube href to the
         /// hrefs of its direct children. Top-level arcs are checked in order, and the method
         /// returns as soon as one of them yields a hypercube. Returns null, not an empty
         /// dictionary, when no hypercube is found.
         /// </summary>
         public Dictionary<string, List<string>> GetHypercubeDimensionDetails(string roleUri)
         {
             Dictionary<string, List<string>> details = new Dictionary<string, List<string>>();
             foreach (PresentationLinkbase rLBase in _DTS.PresentationLinkbases)
             {
                 foreach (PresentationLink rLink in rLBase.PresentationLinks)
                 {
                     if (rLink.Role == roleUri)
                     {
                         foreach (PresentationArc prAc in rLink.PresArcs)
                         {

                             CheckForHypercube(prAc, ref details);
                             if (details != null && details.Count > 0)
                                 return details;
                         }
                     }
                 }
             }
             return null;
         }

         /// <summary>
         /// Descends until it reaches a hypercube element and stops there, recording the
         /// hypercube's direct children. When a hypercube is seen again, its new child hrefs are
         /// merged into the existing list without duplicates.
         /// </summary>
         private void CheckForHypercube(PresentationArc pac, ref Dictionary<string, List<string>> details)
         {
             XsdElement dDet = GetElementDetailByHref(pac.ToHref);
             if (dDet.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:hypercubeItem")
             {
                 List<string> dims = new List<string>();
                 foreach (PresentationArc pra in pac.Children)
                 {
                     dims.Add(pra.ToHref);
                 }
                 if (details.ContainsKey(pac.ToHref))
                 {
                     foreach (string st in dims)
                     {
                         
                         if (!details[pac.ToHref].Contains(st))
                         {
                             details[pac.ToHref].Add(st);
                         }
                     }
                     
                 }
                 else
                 {
                     details.Add(pac.ToHref, dims); 
                 }
             }
             else
             {
                 foreach (PresentationArc pra in pac.Children)
                 {
                     CheckForHypercube(pra, ref details);
                 }
             }
         }

         /// <summary>
         /// Matches the id part against ItemId and the file part against SchemaFileName. Returns
         /// null when no custom item type matches both.
         /// </summary>
         public CustomItemType GetCustItemTypeByHref(string Href)
         {
             string[] spl = Href.Split('#');
             foreach (CustomItemType cit in _DTS.CustType)
             {
                 if (cit.ItemId == spl[1] && cit.SchemaFileName == spl[0])
                 {
                     return cit;
                 }
             }
             return null;
         }

         /// <summary>
         /// Every top-level arc of the matching link is searched for the hypercube.
         /// </summary>
         public Dictionary<string, List<string>> GetDimensionDomainList(string hycHref, string extLink)
         {
             // Only the first presentation link whose role is extLink is read. Each dimension,
             // meaning a hypercube child whose FromHref is hycHref, is mapped to the item-type
             // members below it. Returns an empty dictionary when the link does not exist.
             foreach (PresentationLinkbase rLBase in _DTS.PresentationLinkbases)
             {
                 foreach (PresentationLink rLink in rLBase.PresentationLinks)
                 {
                     if (rLink.Role == extLink)
                     {
                         Dictionary<string, List<string>> details = new Dictionary<string, List<string>>();
                         foreach (PresentationArc prAc in rLink.PresArcs)
                         {
                             CheckForHypercube(prAc, ref details, hycHref);
                         }
                         return details;
                     }
                 }
             }
             return new Dictionary<string, List<string>>();
         }

         /// <summary>
         /// Stops at the first hypercube element on each path. For each of its children whose
         /// FromHref equals FromHref, it collects that dimension's members; children of other
         /// hypercubes add nothing.
         /// </summary>
         private void CheckForHypercube(PresentationArc pac, ref Dictionary<string, List<string>> details, string FromHref)
         {
             XsdElement dDet = GetElementDetailByHref(pac.ToHref);
             if (dDet.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:hypercubeItem")
             {
                     foreach (PresentationArc pra in pac.Children)
                     {
                         if (pra.FromHref == FromHref)
                         {
                         List<string> dims = new List<string>();
                         // The dimension's own href is passed on, so arcs hanging directly from
                         // the dimension are left out of its list.
                         GetDomainList(pra, ref dims, pra.ToHref);
                         details.Add(pra.ToHref, dims);
                         }
                     }

             }
             else
             {
                 foreach (PresentationArc pra in pac.Children)
                 {
                     CheckForHypercube(pra, ref details, FromHref);
                 }
             }
         }

         /// <summary>
         /// Collects every item-type element below the dimension except the ones hung directly from
         /// it. Dimension X → domain D → members A and B gives [A, B], because D's arc starts at X.
         /// </summary>
         private void GetDomainList(PresentationArc pac, ref List<string> domHrefs, string FromHref)
         {
             XsdElement xel = GetElementDetailByHref(pac.ToHref);
             if (xel.SubstitutionGroup == "http://www.xbrl.org/2003/instance:item")
             {
                 if (pac.FromHref != FromHref)
                 {
                     domHrefs.Add(pac.ToHref);
                 }
             }
             foreach (PresentationArc pra in pac.Children)
             {
                 GetDomainList(pra, ref domHrefs, FromHref);
             }


         }

         /// <summary>
         /// Drops any prefix by keeping the part after the last ':', so "abc:fooItemType" gives
         /// "fooItemType". Returns the first complex type with that name in a schema of namespace
         /// tarNs, or null.
         /// </summary>
         public ComplexTypeSimpleContent GetComplexTypeForElementByDataType(string tarNs, string eleCustDataType)
         {
             string[] spl = eleCustDataType.Split(':');
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 if (tarNs == xSch.TargetNamespace)
                 {
                     foreach (ComplexTypeSimpleContent cts in xSch.ComplexTypes)
                     {
                         if (cts.Name == spl[spl.Length - 1])
                             return cts;
                     }
                 }
             }
             return null;
         }

         /// <summary>
         /// Returns null for null input; otherwise returns the complex type's BaseType.
         /// </summary>
         public string GetDataTypeOfComplexType(ComplexTypeSimpleContent complexType)
         {
             if (complexType != null)
             {
                 return complexType.BaseType;
             }
             else
                 return null;
         }

         /// <summary>
         /// Picks the (Occurance+1)-th calculation link, among the sorted roles starting with
         /// extLinkName, that contains eleHref, and writes its role to CalExtLinkByOccurance.
         /// Returns the product of the weights on the path from a root down to the element,
         /// skipping zeros, so path weights 1 and -1 give -1. Returns 1 when no link qualifies. If
         /// chldFound is passed as false, it ends true only when a link was picked.
         /// </summary>
         public double GetElementFromCalculationLinkbase(string extLinkName, string eleHref, int Occurance, ref bool chldFound, ref string CalExtLinkByOccurance)
         {
             List<string> extLinks = GetCalculationLinksForExtendedLink(extLinkName);
             double calcValue = 1;
             if (extLinks.Count > 0)
             {
                 int numOcc = 0;
                 // Links are visited in the sorted order of GetCalculationLinksForExtendedLink, so
                 // Occurance counts along that order.
                 for (int i = 0; i < extLinks.Count; i++)
                 {
                     // A new weight list for each link keeps a path found in an earlier link out
                     // of the next one.
                     List<double> lstCalcArcs = new List<double>();
                     List<CalculationArc> calArc = GetCalculationArcs(extLinks[i]);
                     if (calArc.Count > 0 && calArc != null)
                     {
                         GetCalculationElementrecursively(calArc, ref lstCalcArcs, eleHref, ref chldFound);
                         if (chldFound)
                         {
                             numOcc++;
                             if (numOcc > Occurance)
                             {
                                 CalExtLinkByOccurance = extLinks[i];
                                 for (int j = 0; j < lstCalcArcs.Count; j++)
                                 {
                                     if (lstCalcArcs[j] != 0.0)
                                     {
                                         calcValue = calcValue * lstCalcArcs[j];
                                     }
                                 }
                                 break;
                             }
                             // Reset before the next link; while chldFound is true, the recursive
                             // helper would not descend into any subtree.
                             chldFound = false;
                         }
                     }
                 }
             }
             return calcValue;
         }

         /// <summary>
         /// Depth-first path search that uses lstCalcArcs as a stack of weights from the root: a
         /// weight is pushed before descending and popped when that subtree did not contain
         /// eleHref. On a hit, the element's own weight is pushed and chldFound is set, so the
         /// stack holds the full root-to-element path. Leaf arcs other than the target are skipped
         /// and the stack is left alone.
         /// </summary>
         private void GetCalculationElementrecursively(List<CalculationArc> calArc, ref List<double> lstCalcArcs, string eleHref, ref bool chldFound)
         {
             foreach (CalculationArc calArcs in calArc)
             {
                 if (calArcs.ToHref != eleHref)
                 {
                     // Once chldFound is set, later sibling subtrees are not descended into.
                     if (calArcs.Children.Count > 0 && !chldFound)
                     {
                         lstCalcArcs.Add(calArcs.Weight);
                         GetCalculationElementrecursively(calArcs.Children, ref lstCalcArcs, eleHref, ref chldFound);
                         if (!chldFound)
                             lstCalcArcs.RemoveAt(lstCalcArcs.Count - 1);
                     }
                     else
                     {
                         continue;
                     }
                 }
                 else
                 {
                     lstCalcArcs.Add(calArcs.Weight);
                     chldFound = true;
                     return;
                 }

             }


         }

         /// <summary>
         /// Turns "namespace:name" into "prefix:name". The namespace is expected to hold one ':'
         /// itself, as an http URI does after its scheme, so the input splits into scheme, rest of
         /// namespace and local name. Each namespace found in a schema is cached in
         /// _DTS.NamespacesPrefix. An unknown namespace is returned unchanged, and null gives an
         /// empty string.
         /// </summary>
         public string GetPrefixElNameFromNsElName(String nselName)
         {
             if (nselName == null)
                 return "";
             string[] spl = nselName.Split(':');
             String ns = spl[0] + ":" + spl[1];
             if (!_DTS.NamespacesPrefix.ContainsKey(ns))
             {
                 foreach (XsdSchema xSch in _DTS.XsdSchemas)
                 {
                     if (xSch.TargetNamespace == ns)
                     {
                         _DTS.NamespacesPrefix.Add(ns, xSch.Prefix);
                         break;
                     }
                 }
             }
             if (_DTS.NamespacesPrefix.ContainsKey(ns))
             {
                 return _DTS.NamespacesPrefix[ns] + ":" + spl[2];
             }
             else
                 return nselName;
         }

         /// <summary>
         /// First calculation link with that role across all linkbases, or null.
         /// </summary>
         public CalculationLink GetCalculationLink(string linkName)
         {
             foreach (CalculationLinkbase calBase in _DTS.CalculationLinkbases)
             {
                 foreach (CalculationLink calLn in calBase.CalculationLinks)
                 {
                     if (calLn.Role == linkName)
                     {
                         return calLn;
                     }
                 }
             }
             return null;
         }

         /// <summary>
         /// First definition link with that role across all linkbases, or null.
         /// </summary>
         public DefinitionLink GetDefinitionLink(string linkName)
         {
             foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
             {
                 foreach (DefinitionLink defLn in defBase.DefinitionLinks)
                 {
                     if (defLn.Role == linkName)
                     {
                         return defLn;
                     }
                 }
             }
             return null;
         }

         /// <summary>
         /// Uses the first definition link that contains hycHref: takes the arc whose child points
         /// at it, then every arc in that subtree that has a notAll child. Each non-abstract
         /// element below such an arc becomes a key "href:n" mapped to the href of that arc's first
         /// hypercube child. n counts the earlier keys for the same href, so one element can appear
         /// as "x:0" and "x:1". Returns an empty dictionary when no link contains the hypercube.
         /// </summary>
         public Dictionary<string, string> GetNotAllElementHycHref(string hycHref)
         {
             Dictionary<string, string> retDict = new Dictionary<string, string>();
             foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
             {
                 foreach (DefinitionLink defLn in defBase.DefinitionLinks)
                 {
                     DefinitionArc hycDefArc = null;
                     foreach (DefinitionArc defAc in defLn.DefArcs)
                     {
                         hycDefArc = GetDefinitionArcForHypercubeParentRec(defAc, hycHref);
                         if (hycDefArc != null)
                         {
                             break;
                         }
                     }
                     if (hycDefArc == null)
                         continue;
                     List<DefinitionArc> notAllDefArc = new List<DefinitionArc>();
                     GetAllHypercubeNotAllDefArcs(hycDefArc, ref notAllDefArc);
                     foreach (DefinitionArc defNotAll in notAllDefArc)
                     {

                         String dimHref = "";
                         foreach (DefinitionArc dInAc in defNotAll.Children)
                         {

                             XsdElement dDet = GetElementDetailByHref(dInAc.ToHref);
                             if (dDet.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:hypercubeItem")
                             {
                                 dimHref = dInAc.ToHref;
                                 break;
                             }
                         }
                         // tempKeys lists the keys of retDict in the same order and is refreshed
                         // after each Add, so the href part of a key can be read by index.
                         List<string> tempKeys = retDict.Keys.ToList<string>();
                         List<string> notAllElHrefs = new List<string>();
                         GetAllChildLineitemsNotAbstract(defNotAll, ref notAllElHrefs);
                         if (notAllElHrefs.Count == 0)
                             continue;
                         foreach (string st in notAllElHrefs)
                         {
                             bool containsKey = false;
                             // An href already mapped to this same hypercube href is skipped. This
                             // also makes a repeated notAll parent add nothing the second time.
                             for (int i = 0; i < retDict.Keys.Count; i++)
                             {
                                 if (tempKeys[i].Split(':')[0] == st &&
                                     retDict[retDict.Keys.ElementAt(i)] == dimHref)
                                 {
                                     containsKey = true;
                                     break;
                                 }

                             }
                             if (containsKey)
                                 continue;
                             // One key is added for each child arc of the notAll parent. With two
                             // children, element x gets both "x:0" and "x:1", mapped to the same
                             // hypercube href.
                             foreach (DefinitionArc defAc in defNotAll.Children)
                             {
                                 int j = 0;
                                 for (int i = 0; i < retDict.Keys.Count; i++)
                                 {
                                     if (tempKeys[i].Split(':')[0] == st)
                                         j++;
                                 }
                                 retDict.Add(st + ":" + j, dimHref);
                                 tempKeys = retDict.Keys.ToList<string>();
                             }
                         }
                     }
                     // Only the first link that contains the hypercube is processed.
                     return retDict;
                 }
             }
             return retDict;
         }

         /// <summary>
         /// Pre-order collection of the arc's own target and every descendant whose schema element
         /// is not abstract.
         /// </summary>
         private void GetAllChildLineitemsNotAbstract(DefinitionArc dfNotAll, ref List<string> defElHrefList)
         {
             XsdElement xelDet = GetElementDetailByHref(dfNotAll.ToHref);
             if (!xelDet.IsAbstract)
                 defElHrefList.Add(dfNotAll.ToHref);
             foreach (DefinitionArc defAc in dfNotAll.Children)
             {
                 GetAllChildLineitemsNotAbstract(defAc, ref defElHrefList);
             }
         }

         /// <summary>
         /// Adds dfAc once for each of its direct children with the notAll arcrole, so a parent
         /// with two such children is added twice. It then recurses into every child, including the
         /// notAll arcs.
         /// </summary>
         private void GetAllHypercubeNotAllDefArcs(DefinitionArc dfAc, ref List<DefinitionArc> dfAcNotAll)
         {
             foreach (DefinitionArc dInAc in dfAc.Children)
             {
                 if ((dInAc.ArcRole == "http://xbrl.org/int/dim/arcrole/notAll"))
                 {
                     dfAcNotAll.Add(dfAc);
                 }
             }
             foreach (DefinitionArc dInAc in dfAc.Children)
             {
                 GetAllHypercubeNotAllDefArcs(dInAc, ref dfAcNotAll);
             }
         }

         /// <summary>
         /// Pre-order search, starting with dfc itself, for the first arc whose ToHref is elHref.
         /// Returns null when there is none.
         /// </summary>
         public DefinitionArc GetDefinitionArcByHref(DefinitionArc dfc, string elHref)
         {
             if (dfc.ToHref == elHref)
             {
                 return dfc;
             }
             else
             {
                 foreach (DefinitionArc defAc in dfc.Children)
                 {
                     DefinitionArc dAc = GetDefinitionArcByHref(defAc, elHref);
                     if (dAc != null)
                         return dAc;
                 }
             }
             return null;
         }

         /// <summary>
         /// Returns the first arc targeting hycHref in definition links whose role does not end in
         /// "/total". Top-level arcs are never matched themselves, only their descendants.
         /// </summary>
         public DefinitionArc GetDefinitionArcForHypercube(string hycHref)
         {
             foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
             {
                 foreach (DefinitionLink defLn in defBase.DefinitionLinks)
                 {
                     if (defLn.Role.EndsWith("/total"))
                         continue;
                     DefinitionArc tempDfAc = null;
                     foreach (DefinitionArc defAc in defLn.DefArcs)
                     {
                         tempDfAc = GetDefinitionArcForHypercubeRec(defAc, hycHref);
                         if (tempDfAc != null)
                             return tempDfAc;
                     }
                 }
             }
             return null;
         }

         /// <summary>
         /// All children of an arc are checked before any child is descended into, so within one
         /// subtree a shallower match wins.
         /// </summary>
         private DefinitionArc GetDefinitionArcForHypercubeRec(DefinitionArc dfAc, string hycHref)
         {
             foreach (DefinitionArc dInAc in dfAc.Children)
             {
                 if (dInAc.ToHref == hycHref)
                 {
                     return dInAc;
                 }
             }
             foreach (DefinitionArc dInAc in dfAc.Children)
             {
                 DefinitionArc chldDfn = GetDefinitionArcForHypercubeRec(dInAc, hycHref);
                 if (chldDfn != null)
                     return chldDfn;
             }
             return null;
         }

         /// <summary>
         /// Returns the parent arc, whose child targets the hypercube. Only links whose role starts
         /// with roleUri and ends in neither "/total" nor "/not-all" are searched. The prefix test
         /// lets one roleUri select a base role together with its suffixed variants.
         /// </summary>
         public DefinitionArc GetDefinitionArcForHypercubeParent(string hycHref, string roleUri)
         {
             foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
             {
                 foreach (DefinitionLink defLn in defBase.DefinitionLinks)
                 {
                     if (defLn.Role.EndsWith("/total"))
                         continue;
                     if (defLn.Role.EndsWith("/not-all"))
                         continue;
                     if (defLn.Role.StartsWith(roleUri))
                     {
                         DefinitionArc tempDfAc = null;
                         foreach (DefinitionArc defAc in defLn.DefArcs)
                         {
                             tempDfAc = GetDefinitionArcForHypercubeParentRec(defAc, hycHref);
                             if (tempDfAc != null)
                                 return tempDfAc;
                         }
                     }
                 }
             }
             return null;
         }

         /// <summary>
         /// Same order as GetDefinitionArcForHypercubeRec, one level first and then deeper, but
         /// returns dfAc, the arc whose child matched.
         /// </summary>
         private DefinitionArc GetDefinitionArcForHypercubeParentRec(DefinitionArc dfAc, string hycHref)
         {
             foreach (DefinitionArc dInAc in dfAc.Children)
             {
                 if (dInAc.ToHref == hycHref)
                 {
                     return dfAc;
                 }
             }
             foreach (DefinitionArc dInAc in dfAc.Children)
             {
                 DefinitionArc chldDfn = GetDefinitionArcForHypercubeParentRec(dInAc, hycHref);
                 if (chldDfn != null)
                     return chldDfn;
             }
             return null;
         }

         /// <summary>
         /// Maps each dimension of hypercube hycHref to its domain members. It uses the first
         /// top-level definition arc, across all links, whose subtree contains arcs starting at the
         /// hypercube, and stops as soon as anything is found. Returns an empty dictionary
         /// otherwise.
         /// </summary>
         public Dictionary<string, List<string>> GetDimensionDomainListDefinition(string hycHref, bool readAbstractDomains)
         {
             Dictionary<string, List<string>> details = new Dictionary<string, List<string>>();
             foreach (DefinitionLinkbase pBase in _DTS.DefinitionLinkbases)
             {
                 foreach (DefinitionLink pLink in pBase.DefinitionLinks)
                 {
                     foreach (DefinitionArc pac in pLink.DefArcs)
                     {
                         CheckForHypercubeDefinition(pac, ref details, hycHref, readAbstractDomains);
                         if (details.Count > 0)
                             return details;
                     }
                 }
             }
             return details;
         }

         /// <summary>
         /// Records every child whose FromHref is the hypercube. Once a level has any such child,
         /// deeper levels of that subtree are not searched.
         /// </summary>
         private void CheckForHypercubeDefinition(DefinitionArc dfac, ref Dictionary<string, List<string>> details, string FromHref, bool readAbstractDomains)
         {
             bool childTo = false;
             foreach (DefinitionArc pra in dfac.Children)
             {
                 if (pra.FromHref == FromHref)
                 {
                     childTo = true;
                     List<string> dims = new List<string>();
                     GetDomainListDefinition(pra, ref dims, pra.ToHref, readAbstractDomains);
                     details.Add(pra.ToHref, dims);
                 }
             }
             if (childTo)
                 return;
             foreach (DefinitionArc pra in dfac.Children)
             {
                 CheckForHypercubeDefinition(pra, ref details, FromHref, readAbstractDomains);
             }
         }

         /// <summary>
         /// Called with the dimension arc and the dimension's href, and collects the item-type
         /// elements below it. For dimension X → domain D → A, B it gives [A, B], or [D, A, B] when
         /// readAbstractDomains is true and D is item-typed, because D's arc starts at X.
         /// </summary>
         private void GetDomainListDefinition(DefinitionArc dfac, ref List<string> domHrefs, string FromHref, bool readAbstractDomains)
         {
             XsdElement xel = GetElementDetailByHref(dfac.ToHref);
             if (xel.SubstitutionGroup == "http://www.xbrl.org/2003/instance:item")
             {
                 if (readAbstractDomains)
                     domHrefs.Add(dfac.ToHref);
                 else
                 {
                     if (dfac.FromHref != FromHref)
                     {
                         domHrefs.Add(dfac.ToHref);
                     }
                 }
             }
             foreach (DefinitionArc pra in dfac.Children)
             {
                 GetDomainListDefinition(pra, ref domHrefs, FromHref, readAbstractDomains);
             }
         }

         /// <summary>
         /// Goes from the parent arc for roleUri to the hypercube and then to the dimension, and
         /// returns true if any arc under the dimension is Usable. Each arc checked that is not
         /// Usable sets firstDomHref to its first child, so a false result leaves the first member
         /// of the last arc checked. Returns false when the hypercube or dimension is not found
         /// under that parent.
         /// </summary>
         public bool IsTotalDomainUsable(string hycHref, string dimHref, string roleUri, ref string firstDomHref)
         {
             DefinitionArc dfAc = GetDefinitionArcForHypercubeParent(hycHref, roleUri);
             foreach (DefinitionArc dfa in dfAc.Children)
             {
                 if (dfa.ToHref == hycHref)
                 {
                     foreach (DefinitionArc dfhc in dfa.Children)
                     {
                         if (dfhc.ToHref == dimHref)
                         {
                             foreach (DefinitionArc dfd in dfhc.Children)
                             {
                                 if (dfd.Usable)
                                     return true;
                                 foreach (DefinitionArc dc in dfd.Children)
                                 {
                                     firstDomHref = dc.ToHref;
                                     break;
                                 }
                             }
                             return false;
                         }
                     }
                 }
             }
             return false;
         }
        #endregion
         #region Typeddimension
         /// <summary>
         /// Id of the first element with that name in any schema, whatever its namespace. Returns
         /// null when there is none.
         /// </summary>
         public string GetElementIdByName(string elementName)
         {
             foreach (XsdSchema xSch in _DTS.XsdSchemas)
             {
                 foreach (XsdElement xEl in xSch.Elements)
                 {
                     if (xEl.Name == elementName)
                     {
                         return xEl.Id;
                     }
                 }
             }
             return null;
         }

        /// <summary>
        /// A dimension element counts as typed only when GetAllDomainsForDimension finds no arcs
        /// for it anywhere and its schema element has a TypedDomainRef.
        /// </summary>
        public List<string> GetTypedDimensions()
        {
            List<String> retLst = new List<string>();
            List<string> alldims = GetAllDimensionElements();
            foreach (string st in alldims)
            {
                List<DefinitionArc> retLstDef = new List<DefinitionArc>();
                // Side effect: every arc this collects gets its DisplayLabel set.
                GetAllDomainsForDimension(st, ref retLstDef);
                String ns="";
                XsdElement xsdEl = GetElementDetailByHref(st,ref ns);
                if (retLstDef.Count < 1 && xsdEl.TypedDomainRef!=null)
                {
                    retLst.Add(st);
                }
            }
            return retLst;
        }

        /// <summary>
        /// Appends to retLst without clearing it. Each arc that starts at DimHref, is not a
        /// concept-label arc and has children is added together with its whole subtree. An arc from
        /// the dimension with no children, such as a lone default arc, is not collected.
        /// </summary>
        public void GetAllDomainsForDimension(string DimHref,ref List<DefinitionArc> retLst)
        {
            foreach (DefinitionLinkbase defBase in _DTS.DefinitionLinkbases)
            {
                foreach (DefinitionLink defLn in defBase.DefinitionLinks)
                {
                    foreach (DefinitionArc defAc in defLn.DefArcs)
                    {
                        GetAllDomainsForDimensionRecursive(defAc, DimHref, ref retLst);
                    }
                }
            }
        }

        private void GetAllDomainsForDimensionRecursive(DefinitionArc dfArc, string DimHref,ref List<DefinitionArc> recLst)
        {
            if ( (dfArc.ArcRole != "http://www.xbrl.org/2003/arcrole/concept-label")
                    && dfArc.FromHref == DimHref)
            {
                if (dfArc.Children.Count > 0)
                {
                    GetDefinationArcChildrenRecursively(dfArc, ref recLst);
                }
            }
                foreach (DefinitionArc dfChilAc in dfArc.Children)
                {
                    GetAllDomainsForDimensionRecursive(dfChilAc, DimHref, ref recLst);
                }
        }

        /// <summary>
        /// Pre-order. Each arc gets its standard label in the current language before it is added.
        /// </summary>
        private void GetDefinationArcChildrenRecursively(DefinitionArc dfArc, ref List<DefinitionArc> arcLst)
        {
            dfArc.DisplayLabel = GetLabelValue(dfArc.ToHref, "http://www.xbrl.org/2003/role/label");
            arcLst.Add(dfArc);
            foreach (DefinitionArc dfDomain in dfArc.Children)
            {
                GetDefinationArcChildrenRecursively(dfDomain,ref arcLst);
            }
        }

        /// <summary>
        /// Finds an arc targeting dimHref in any definition link, then searches that arc's subtree,
        /// itself included, for the arc targeting domToHref. The first hit is returned with its
        /// DisplayLabel set to the standard label. Placements of the dimension without that domain
        /// are passed over and the search goes on.
        /// </summary>
        public DefinitionArc GetDefArcForDomain(string dimHref, string domToHref)
        {
            DefinitionArc domInfo = null;
            foreach (DefinitionLinkbase relBase in _DTS.DefinitionLinkbases)
            {
                foreach (DefinitionLink relLink in relBase.DefinitionLinks)
                {
                    foreach (DefinitionArc relAc in relLink.DefArcs)
                    {
                        domInfo = GetDefArcForDomainRecursive(relAc, domToHref, dimHref);
                        if (domInfo != null)
                        {
                            return domInfo;
                        }
                    }
                }
            }
            return null;
        }
        private DefinitionArc GetDefArcForDomainRecursive(DefinitionArc dfArc, string domToHref, string dimHref)
        {
            DefinitionArc domInfo;
            if (dfArc.ToHref == dimHref)
            {
                domInfo = DomainForDimensionRecursive(dfArc,domToHref);
                if (domInfo != null)
                {
                    return domInfo;
                }
            }
            foreach (DefinitionArc chldFn in dfArc.Children)
            {
                domInfo = GetDefArcForDomainRecursive(chldFn, domToHref, dimHref);
                if (domInfo != null)
                    return domInfo;
            }
            return null;
        }

        /// <summary>
        /// Pre-order search for the first arc whose ToHref is toHref. Only the arc that is returned
        /// gets its label set.
        /// </summary>
        private DefinitionArc DomainForDimensionRecursive(DefinitionArc dfArc, string toHref)
        {
            if (dfArc.ToHref == toHref)
            {
                dfArc.DisplayLabel = GetLabelValue(dfArc.ToHref, "http://www.xbrl.org/2003/role/label");
                return dfArc;
            }
            else
            {

                foreach (DefinitionArc chldFn in dfArc.Children)
                {
                    DefinitionArc domInfo = DomainForDimensionRecursive(chldFn, toHref);
                    if (domInfo != null)
                        return domInfo;
                }
                return null;
            }
        }

        /// <summary>
        /// Checks each schema's elements, then its simple types, then its complex types for the id,
        /// and returns that schema's target namespace. Any exception during the scan is caught and
        /// gives the same empty string as not found.
        /// </summary>
        public String GetNameSpaceByhrefId(string Id)
        {
            try
            {
                foreach (XsdSchema xSch in _DTS.XsdSchemas)
                {
                    foreach (XsdElement xEl in xSch.Elements)
                    {
                        if (xEl.Id == Id)
                        {
                            return xSch.TargetNamespace;
                        }
                    }
                    foreach (SimpleType stType in xSch.SimpleTypes)
                    {
                        if (stType.Id == Id)
                        {
                            return xSch.TargetNamespace;
                        }
                    }
                    foreach (ComplexTypeSimpleContent cxType in xSch.ComplexTypes)
                    {
                        if (cxType.Id == Id)
                        {
                            return xSch.TargetNamespace;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }
        #endregion
        /// <summary>
        /// Selects the same elements as GetAllDimensionElements, but returns the XsdElement objects
        /// ordered by Name instead of hrefs.
        /// </summary>
        public List<XsdElement> GetAllDimensionXSDElements()
        {
            List<XsdElement> retLst = new List<XsdElement>();
            foreach (XsdSchema xSch in _DTS.XsdSchemas)
            {
                foreach (XsdElement xEl in xSch.Elements)
                {
                    if (xEl.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:dimensionItem")
                    retLst.Add(xEl);
                }
            }
            retLst = retLst.OrderBy(p=>p.Name).ToList<XsdElement>();
            return retLst;
        }

        /// <summary>
        /// Same search as GetReferenceDetailByHref, returning only the first node found in
        /// reference-data order, or null when there is none.
        /// </summary>
        public ReferenceNode GetSingleReferenceDetailByHref(string elHref)
        {
            string[] splithref = elHref.Split('#');
            List<ReferenceNode> retLst = new List<ReferenceNode>();
            foreach (ReferenceLinkbaseData rfLnkData in _DTS.ReferenceLinkbaseData)
            {
                if (rfLnkData.xsdFile == splithref[0])
                {
                    foreach (Reference rLnk in rfLnkData.References)
                    {
                        if (rLnk.Hrefs == elHref)
                            retLst.Add(rLnk.RfNode);
                    }
                }
            }
            if (retLst != null && retLst.Count > 0)
            {
                return retLst[0];
            }
            else
                return null;
        }
    }
}
