/*
 * Reads a presentation linkbase into a tree of arcs, and writes presentation links back out as
 * linkbase XML text. Reading gathers each presentationLink's locators and arcs and resolves the
 * arcs' from and to labels to locator hrefs. It then picks root concepts with GetPresentationArcs
 * and grows each root's children depth-first through GetPresentationTreeRecursive, which keeps the
 * current path in the pathLabels field. The two WritePresentationLinkbase overloads build one
 * roleRef per distinct link role, add or update entries in the caller's role type list, prune each
 * link's arc list in place and emit locators derived from the arcs by
 * CreateLocatorFromPresentationArc. Reading also adds each preferredLabel role to the shared
 * LabelRole.AllLabelRoles list.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

using iFileCoreBase.Objects;

namespace iFileCoreBase.XML
{
    public class PresentationClasses
    {
        /// <summary>
        /// Labels of the nodes on the recursion path from the current root down. Each call of
        /// GetPresentationTreeRecursive that adds a label removes it before returning, so the list
        /// is empty again between top-level calls.
        /// </summary>
        private List<string> pathLabels = new List<string>();

        public PresentationLinkbase ReadPresentationLinkbase(string path)
        {
            PresentationLinkbase presentationLinkbase = new PresentationLinkbase();
            presentationLinkbase.PresentationLinks = new List<PresentationLink>();
            presentationLinkbase.Roles = new List<RoleRef>();

            XmlReader xmlReader = XmlReader.Create(path);

            while (xmlReader.Read())
            {
                // roleRef elements anywhere in the file are collected in document order, with href
                // and roleURI left unset when absent.
                if (xmlReader.LocalName == ("roleRef") &
                    (xmlReader.NamespaceURI ==
                     ("http://www.xbrl.org/2003/linkbase")))
                {
                    RoleRef roleRef = new RoleRef();

                    if (xmlReader.GetAttribute("href",
                                "http://www.w3.org/1999/xlink") != null)
                    {
                        roleRef.Href = xmlReader.GetAttribute("href",
                            "http://www.w3.org/1999/xlink");
                    }
                    if (xmlReader.GetAttribute("roleURI") != null)
                    {
                        roleRef.RoleUri = xmlReader.GetAttribute("roleURI");
                    }
                    presentationLinkbase.Roles.Add(roleRef);

                }
                else if (xmlReader.LocalName == ("presentationLink") &
                    (xmlReader.NamespaceURI ==
                     ("http://www.xbrl.org/2003/linkbase")))
                {
                    PresentationLink presLink = new PresentationLink();

                    if (xmlReader.GetAttribute("role",
                                "http://www.w3.org/1999/xlink") != null)
                    {
                        presLink.Role = xmlReader.GetAttribute("role",
                            "http://www.w3.org/1999/xlink");
                    }
                    if (xmlReader.GetAttribute("title",
                        "http://www.w3.org/1999/xlink") != null)
                    {
                        presLink.Title = xmlReader.GetAttribute("title",
                            "http://www.w3.org/1999/xlink");
                    }

                    // An empty presentationLink has no arcs to read; continue skips the add below,
                    // so such a link does not appear in PresentationLinks at all.
                    if (xmlReader.IsEmptyElement)
                    {
                        continue;
                    }

                    List<Locator> presLocators = new List<Locator>();
                    List<PresentationArc> presArcs = new List<PresentationArc>();

                    // Reads until the presentationLink end tag, passing over elements that are
                    // neither arcs nor locators.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.LocalName == ("presentationArc") &
                            (xmlReader.NamespaceURI ==
                             ("http://www.xbrl.org/2003/linkbase")))
                        {
                            PresentationArc presArc = new PresentationArc();

                            presArc.ArcRole = xmlReader.GetAttribute("arcrole",
                                "http://www.w3.org/1999/xlink");
                            presArc.FromLabel = xmlReader.GetAttribute("from",
                                "http://www.w3.org/1999/xlink");
                            presArc.ToLabel = xmlReader.GetAttribute("to",
                                "http://www.w3.org/1999/xlink");

                            // The order text is parsed with XmlConvert, so "1.5" gives 1.5
                            // whatever the culture, while text that is not an XML double throws
                            // FormatException out of the method.
                            if (xmlReader.GetAttribute("order") != null)
                            {
                                // A missing order leaves the property at its default.
                                presArc.Order = XmlConvert.ToDouble(xmlReader.GetAttribute("order"));
                            }
                            if (xmlReader.GetAttribute("preferredLabel") != null)
                            {
                                presArc.PreferredLabel =
                                    xmlReader.GetAttribute("preferredLabel");

                                // Preferred label roles join the shared role list once each, as
                                // label roles do when labels are read.
                                if (!LabelRole.AllLabelRoles.Contains(
                                      presArc.PreferredLabel))
                                {
                                    LabelRole.AllLabelRoles.Add(
                                        presArc.PreferredLabel);
                                }
                            }
                            if (xmlReader.GetAttribute("priority") != null)
                            {
                                presArc.Priority =
                                    XmlConvert.ToDouble(xmlReader.GetAttribute("priority"));
                            }
                            if (xmlReader.GetAttribute("show",
                                    "http://www.w3.org/1999/xlink") != null)
                            {
                                presArc.Show = xmlReader.GetAttribute("show",
                                    "http://www.w3.org/1999/xlink");
                            }
                            if (xmlReader.GetAttribute("title", "http://www.w3.org/1999/xlink") != null)
                            {
                                presArc.Title = xmlReader.GetAttribute("title",
                                    "http://www.w3.org/1999/xlink");
                            }
                            if (xmlReader.GetAttribute("use") != null)
                            {
                                presArc.Use = xmlReader.GetAttribute("use");
                            }

                            presArcs.Add(presArc);

                        }
                        else if (xmlReader.LocalName == ("loc")
                           & (xmlReader.NamespaceURI ==
                              ("http://www.xbrl.org/2003/linkbase")))
                        {
                            Locator presLocator = new Locator();
                            presLocator.Href = xmlReader.GetAttribute("href",
                                "http://www.w3.org/1999/xlink");
                            presLocator.Label = xmlReader.GetAttribute("label",
                                "http://www.w3.org/1999/xlink");
                            presLocators.Add(presLocator);
                        }
                        else if (xmlReader.LocalName == ("presentationLink") &
                                (xmlReader.NamespaceURI ==
                                 ("http://www.xbrl.org/2003/linkbase")))
                        {
                            break;
                        }
                    }

                    // Resolves each arc's from and to labels to locator hrefs, stopping the scan
                    // once both ends are found, so a later locator with the same label overwrites
                    // an earlier one only until then. Because of the else, an arc whose from and
                    // to labels are equal only gets FromHref, and an unmatched end keeps its href
                    // unset.
                    for (int i = 0; i < presArcs.Count; i++)
                    {
                        bool fromFound = false;
                        bool toFound = false;

                        foreach (Locator loc in presLocators)
                        {
                            if (loc.Label == presArcs[i].FromLabel)
                            {
                                presArcs[i].FromHref = loc.Href;
                                fromFound = true;
                            }
                            else if (loc.Label == presArcs[i].ToLabel)
                            {
                                presArcs[i].ToHref = loc.Href;
                                toFound = true;
                            }
                            if (fromFound && toFound)
                            {
                                break;
                            }
                        }
                    }

                    List<PresentationArc> prePresArcs = new List<PresentationArc>();
                    // Arcs whose from label is never the to label of any arc in this link start
                    // the tree. For example, with A→B, A→C and B→D, the first two are returned,
                    // because A is no arc's target.
                    List<PresentationArc> firstArcs = GetPresentationArcs(ref presArcs, "");

                    foreach (PresentationArc prArc in firstArcs)
                    {
                        // Each root arc stands for its source concept. The new node's to side is
                        // the arc's from side and its preferred label is the standard label role;
                        // its from fields are left unset.
                        PresentationArc firstPrArc = new PresentationArc();

                        firstPrArc.ToHref = prArc.FromHref;
                        firstPrArc.ArcRole = prArc.ArcRole;
                        firstPrArc.ToLabel = prArc.FromLabel;
                        firstPrArc.PreferredLabel = "http://www.xbrl.org/2003/role/label";

                        // Roots are deduplicated by label: in the example both A→B and A→C give
                        // node A, and only the first is kept and expanded, since the recursion
                        // already attaches every arc leaving A.
                        bool add = true;
                        foreach (PresentationArc pArc in prePresArcs)
                        {
                            if (pArc.ToLabel == firstPrArc.ToLabel)
                            {
                                add = false;
                                break;
                            }
                        }
                        if (add)
                        {
                            GetPresentationTreeRecursive(ref firstPrArc, ref presArcs);
                            prePresArcs.Add(firstPrArc);
                        }
                    }

                    // The link keeps only the root nodes; every other arc is reached through
                    // Children. Arcs not reachable from any root are left out; for example, A→B
                    // together with B→A alone gives no nodes.
                    presLink.PresArcs = prePresArcs;
                    presentationLinkbase.PresentationLinks.Add(presLink);
                }
            }
            xmlReader.Close();

            return presentationLinkbase;
        }


        /// <summary>
        /// Depth-first build of the tree. Every level receives fresh copies, so an arc reached
        /// through two parents appears as two separate objects. An arc back to an ancestor or to
        /// itself is kept as a leaf, so a cycle ends there.
        /// </summary>
        private void GetPresentationTreeRecursive(ref PresentationArc prArc, ref
                                                  List<PresentationArc> prArcs)
        {
            // Returning before the Add keeps pathLabels balanced, since only calls that added a
            // label remove one.
            if (pathLabels.Contains(prArc.ToLabel)) return;
            pathLabels.Add(prArc.ToLabel);
            // prArcTo holds new objects for the arcs leaving this node's label, sorted. pArc is
            // the same object as prArcTo[i], so the children filled in by the recursive call sit
            // on the object added below.
            List<PresentationArc> prArcTo = GetPresentationArcs(ref prArcs, prArc.ToLabel);
            for (int i = 0; i < prArcTo.Count; i++)
            {
                PresentationArc pArc = prArcTo[i];
                GetPresentationTreeRecursive(ref pArc, ref prArcs);
                prArc.Children.Add(prArcTo[i]);
            }
            pathLabels.RemoveAt(pathLabels.Count - 1);
        }

        /// <summary>
        /// Without a label, selects each arc whose FromLabel is no arc's ToLabel by checking every
        /// pair, so n arcs cost n² comparisons; with a label, selects the arcs leaving that label.
        /// Either way the result holds new PresentationArc objects built from the listed ones.
        /// </summary>
        private List<PresentationArc> GetPresentationArcs(ref List<PresentationArc> prArcs, string fromLabel)
        {
            List<PresentationArc> prArcFrom = new List<PresentationArc>();
            bool no_fromArc = true;
            PresentationArc prArc;

            foreach (PresentationArc prArcX in prArcs)
            {
                if (fromLabel == "")
                {
                    // no_fromArc is reset for each candidate, so one arc's result does not carry
                    // over to the next.
                    no_fromArc = true;
                    foreach (PresentationArc prArcFX in prArcs)
                    {
                        if (prArcFX.ToLabel == prArcX.FromLabel)
                        {
                            no_fromArc = false;
                            break;
                        }
                    }
                    if (no_fromArc)
                    {
                        prArc = new PresentationArc(prArcX);
                        prArcFrom.Add(prArc);
                    }
                }
                else if (prArcX.FromLabel == fromLabel)
                {
                    prArc = new PresentationArc(prArcX);
                    prArcFrom.Add(prArc);
                }
            }

            // Only child lists are sorted, using PresentationArc's own comparison; the list of
            // roots keeps file order.
            if (fromLabel != "") prArcFrom.Sort();

            return prArcFrom;
        }


        /// <summary>
        /// Builds the whole linkbase as one string. roleTyps is updated in place with role types
        /// for the links' roles, and each link's PresArcs list is pruned in place, so the caller's
        /// objects change. roleFixTyps, when non-null and non-empty, is written as further roleRefs
        /// after the ones built here.
        /// </summary>
        public static string WritePresentationLinkbase(ref List<RoleType> roleTyps,
            ref List<RoleRef> roleFixTyps, List<PresentationLink> PrLinks,
            string extSchFilNam)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
            sb.Append("<!--  Presentation Linkbase Generated by Contoso iFile Tool  -->");
            sb.Append("<linkbase xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.xbrl.org/2003/linkbase http://www.xbrl.org/2003/xbrl-linkbase-2003-12-31.xsd\" xmlns=\"http://www.xbrl.org/2003/linkbase\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:xbrli=\"http://www.xbrl.org/2003/instance\" xmlns:xbrldt=\"http://xbrl.org/2005/xbrldt\" >");

            // Link bodies are buffered because all roleRefs must precede the links in the output,
            // and the roleRefs are known only after every link has been seen.
            List<RoleRef> roleRefs = new List<RoleRef>();
            List<string> presLinkStrings = new List<string>();

            foreach (PresentationLink presLink in PrLinks)
            {
                RoleRef roleR = new RoleRef();
                roleR.RoleUri = presLink.Role;
                // The href is the schema file name, then "#", then the link title, the Id set on
                // new role types, or the Id of the role type that already has this role.
                roleR.Href = extSchFilNam + "#" + presLink.Title;
                // Only the first link with a given role adds a roleRef. Since roleR is then the
                // stored object, the href update below still reaches it, while a later duplicate's
                // roleR is discarded.
                if (!roleRefs.Exists(r => r.RoleUri == roleR.RoleUri)) roleRefs.Add(roleR);

                //check if roletype is in roletypes, if not then add it

                bool na = true;
                foreach (RoleType roleT in roleTyps)
                {
                    if (roleT.RoleUri == roleR.RoleUri)
                    {
                        // A matching role type keeps its id, and is marked as used on
                        // presentationLink once.
                        roleR.Href = extSchFilNam + "#" + roleT.Id;
                        if (!roleT.UsedOn.Contains("link:presentationLink")) roleT.UsedOn.Add("link:presentationLink");
                        na = false;
                        break;
                    }
                }
                // A role with no role type gets one whose Id and Definition are the link title. A
                // later link with the same role then finds it in roleTyps, so titles "T1" and "T2"
                // on one role both give a.xsd#T1.
                if (na)
                {
                    RoleType roleT = new RoleType();
                    roleT.Id = presLink.Title;
                    roleT.RoleUri = roleR.RoleUri;
                    roleT.Definition = presLink.Title;
                    roleT.UsedOn.Add("link:presentationLink");
                    roleTyps.Add(roleT);
                }

                StringBuilder sbSub = new StringBuilder();

                sbSub.Append("<presentationLink xlink:type=\"extended\" xlink:role=\"" + presLink.Role + "\">");
                sbSub.Append(System.Environment.NewLine);


                // Drops self arcs, matched by href or by label. For every kept arc, later arcs
                // with the same from and to labels are dropped, so the first copy wins.
                // Decrementing the index after RemoveAt rechecks the element that moved into that
                // slot.
                for (int i = 0; i < presLink.PresArcs.Count; i++)
                {
                    if (presLink.PresArcs[i].FromHref ==
                        presLink.PresArcs[i].ToHref
                        || presLink.PresArcs[i].FromLabel == presLink.PresArcs[i].ToLabel)
                    {
                        presLink.PresArcs.RemoveAt(i);
                        i--;
                    }

                    else
                    {
                        for (int j = i + 1; j < presLink.PresArcs.Count; j++)
                        {
                            if (presLink.PresArcs[i].FromLabel == presLink.PresArcs[j].FromLabel &&
                                presLink.PresArcs[i].ToLabel == presLink.PresArcs[j].ToLabel)
                            {
                                presLink.PresArcs.RemoveAt(j);
                                j--;
                            }
                        }
                    }
                }

                // Arcs whose to end never resolved to a locator href are dropped too; only this
                // overload does this, and the other keeps them.
                for (int h = 0; h < presLink.PresArcs.Count; h++)
                {
                    if (presLink.PresArcs[h].ToHref == null)
                    {
                        presLink.PresArcs.RemoveAt(h);
                        h--;
                    }
                }

                // Locators are derived from the pruned arcs, so each label used by a remaining arc
                // gets one locator and labels used only by removed arcs get none.
                List<Locator> prLocs = CreateLocatorFromPresentationArc(presLink.PresArcs);

                sbSub.Append(Locator.GetString(prLocs));
                sbSub.Append(PresentationArc.GetString(presLink.PresArcs));
                sbSub.Append("</presentationLink>");
                sbSub.Append(System.Environment.NewLine);

                presLinkStrings.Add(sbSub.ToString());
            }

            sb.Append(RoleRef.GetString(roleRefs));

            // roleFixTyps is appended as given, after the roleRefs built from the links, with no
            // comparison against them.
            if (roleFixTyps != null)
            {
                if (roleFixTyps.Count > 0)
                {
                    sb.Append(RoleRef.GetString(roleFixTyps));
                }
            }

            foreach (string str in presLinkStrings)
            {
                sb.Append(str);
            }

            sb.Append("</linkbase>");

            return sb.ToString();
        }

        /// <summary>
        /// Works like the overload above, except there are no extra roleRefs to append and arcs
        /// with an unset ToHref are kept.
        /// </summary>
        public static string WritePresentationLinkbase(ref List<RoleType> roleTyps, List<PresentationLink> PrLinks, string extSchFilNam)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
            sb.Append("<!--  Presentation Linkbase Generated by Contoso iFile Tool  -->");
            sb.Append("<linkbase xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.xbrl.org/2003/linkbase http://www.xbrl.org/2003/xbrl-linkbase-2003-12-31.xsd\" xmlns=\"http://www.xbrl.org/2003/linkbase\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:xbrli=\"http://www.xbrl.org/2003/instance\" xmlns:xbrldt=\"http://xbrl.org/2005/xbrldt\" >");

            List<RoleRef> roleRefs = new List<RoleRef>();
            List<string> presLinkStrings = new List<string>();

            foreach (PresentationLink presLink in PrLinks)
            {
                RoleRef roleR = new RoleRef();
                roleR.RoleUri = presLink.Role;
                roleR.Href = extSchFilNam + "#" + presLink.Title;
                if (!roleRefs.Exists(r => r.RoleUri == roleR.RoleUri)) roleRefs.Add(roleR);

                bool na = true;
                foreach (RoleType roleT in roleTyps)
                {
                    if (roleT.RoleUri == roleR.RoleUri)
                    {
                        roleR.Href = extSchFilNam + "#" + roleT.Id;
                        if (!roleT.UsedOn.Contains("link:presentationLink")) roleT.UsedOn.Add("link:presentationLink");
                        na = false;
                        break;
                    }
                }
                if (na)
                {
                    RoleType roleT = new RoleType();
                    roleT.Id = presLink.Title;
                    roleT.RoleUri = roleR.RoleUri;
                    roleT.Definition = presLink.Title;
                    roleT.UsedOn.Add("link:presentationLink");
                    roleTyps.Add(roleT);
                }

                StringBuilder sbSub = new StringBuilder();

                sbSub.Append("<presentationLink xlink:type=\"extended\" xlink:role=\"" + presLink.Role + "\">");
                sbSub.Append(System.Environment.NewLine);


                // The same pruning as in the other overload: self arcs go, and later duplicates of
                // a from and to label pair go.
                for (int i = 0; i < presLink.PresArcs.Count; i++)
                {
                    if (presLink.PresArcs[i].FromHref ==
                        presLink.PresArcs[i].ToHref
                        || presLink.PresArcs[i].FromLabel == presLink.PresArcs[i].ToLabel)
                    {
                        presLink.PresArcs.RemoveAt(i);
                        i--;
                    }

                    else
                    {
                        for (int j = i + 1; j < presLink.PresArcs.Count; j++)
                        {
                            if (presLink.PresArcs[i].FromLabel == presLink.PresArcs[j].FromLabel &&
                                presLink.PresArcs[i].ToLabel == presLink.PresArcs[j].ToLabel)
                            {
                                presLink.PresArcs.RemoveAt(j);
                                j--;
                            }
                        }
                    }
                }

                List<Locator> prLocs = CreateLocatorFromPresentationArc(presLink.PresArcs);

                sbSub.Append(Locator.GetString(prLocs));
                sbSub.Append(PresentationArc.GetString(presLink.PresArcs));
                sbSub.Append("</presentationLink>");
                sbSub.Append(System.Environment.NewLine);

                presLinkStrings.Add(sbSub.ToString());
            }

            sb.Append(RoleRef.GetString(roleRefs));

            foreach (string str in presLinkStrings)
            {
                sb.Append(str);
            }

            sb.Append("</linkbase>");

            return sb.ToString();
        }

        /// <summary>
        /// Returns one locator per distinct label in first-use order, taking the href of the first
        /// arc end that uses the label. For example, arcs A→B and A→C give locators A, B and C,
        /// with A's href from the first arc. A label used with two different hrefs still gets only
        /// one locator.
        /// </summary>
        private static List<Locator> CreateLocatorFromPresentationArc(List<PresentationArc> list)
        {
            List<Locator> Locs = new List<Locator>();

            for (int i = 0; i < list.Count; i++)
            {
                PresentationArc prArc = list[i];

                Locator fromLoc = new Locator() { Href = prArc.FromHref, Label = prArc.FromLabel };

                bool add = true;
                foreach (Locator loc in Locs)
                {
                    if (loc.Label == fromLoc.Label)
                    {
                        add = false;
                        break;
                    }
                }


                if (add) Locs.Add(fromLoc);

                Locator toLoc = new Locator() { Href = prArc.ToHref, Label = prArc.ToLabel };

                bool add2 = true;
                foreach (Locator loc in Locs)
                {
                    if (loc.Label == toLoc.Label)
                    {
                        add2 = false;
                        break;
                    }
                }

                if (add2) Locs.Add(toLoc);
            }
            return Locs;
        }
    }
}
