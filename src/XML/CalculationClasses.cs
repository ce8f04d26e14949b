/*
 * Reads and writes XBRL calculation linkbases. ReadCalculationLinkbase streams a file with
 * XmlReader and collects its roleRef entries. For each non-empty calculationLink it gathers arcs
 * and locators, resolves the arcs' labels to hrefs, and rebuilds the arcs as a tree: the top level
 * holds one arc per root concept, with the concept in ToHref and ToLabel and the arcs from it as
 * Children. WriteCalculationLinkbase goes the other way from flat arc lists, registering each link
 * role in the caller's role types, pruning self and duplicate arcs, and emitting roleRefs,
 * locators and arcs as an XML string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using iFileCoreBase.Objects;
using System.Xml;
using iFileCoreBase.Manage;
using System.Windows.Forms;
using System.IO;

namespace iFileCoreBase.XML
{
    public class CalculationClasses
    {
        /// <summary>
        /// Roles holds every roleRef met, in document order, with RoleUri and Href set only when
        /// those attributes exist. CalculationLinks holds one entry per calculationLink that has
        /// content.
        /// </summary>
        public CalculationLinkbase ReadCalculationLinkbase(string path)
        {
            CalculationLinkbase caLi = new CalculationLinkbase();
            caLi.CalculationLinks = new List<CalculationLink>();

            caLi.Roles = new List<RoleRef>();

            XmlReader reader = XmlReader.Create(path);
            while (reader.Read())
            {
                if (reader.LocalName == "roleRef" && reader.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
                {
                    RoleRef roleRef = new RoleRef();
                    if (reader.GetAttribute("href", "http://www.w3.org/1999/xlink") != null)
                        roleRef.Href = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                    if (reader.GetAttribute("roleURI") != null)
                        roleRef.RoleUri = reader.GetAttribute("roleURI");
                    caLi.Roles.Add(roleRef);
                }
                else if (reader.LocalName == "calculationLink" && reader.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
                {
                    CalculationLink caLk = new CalculationLink();
                    if (reader.GetAttribute("role", "http://www.w3.org/1999/xlink") != null)
                        caLk.Role = reader.GetAttribute("role", "http://www.w3.org/1999/xlink");
                    if (reader.GetAttribute("title", "http://www.w3.org/1999/xlink") != null)
                        caLk.Title = reader.GetAttribute("title", "http://www.w3.org/1999/xlink");
                    // A self-closed calculationLink has no end tag for the inner loop to stop at,
                    // so it is skipped and never added to CalculationLinks.
                    if (reader.IsEmptyElement)
                    {
                        continue;
                    }

                    List<Locator> locs = new List<Locator>();
                    List<CalculationArc> calArcs = new List<CalculationArc>();
                    // Reads forward inside the link. The start tag is already consumed, so the
                    // next calculationLink node met is its end tag, which ends the scan.
                    while (reader.Read())
                    {
                        if (reader.LocalName == "calculationArc" && reader.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
                        {
                            CalculationArc calArc = new CalculationArc();
                            // Arc role, from and to are read without a presence check, so a
                            // missing attribute leaves null.
                            calArc.ArcRole = reader.GetAttribute("arcrole", "http://www.w3.org/1999/xlink");
                            calArc.FromLabel = reader.GetAttribute("from", "http://www.w3.org/1999/xlink");
                            calArc.ToLabel = reader.GetAttribute("to", "http://www.w3.org/1999/xlink");
                            // Weight is required here. A missing weight attribute makes the
                            // conversion throw.
                            calArc.Weight = XmlConvert.ToDouble(reader.GetAttribute("weight"));
                            if (reader.GetAttribute("order") != null)
                                calArc.Order = XmlConvert.ToDouble(reader.GetAttribute("order"));
                            if (reader.GetAttribute("priority") != null)
                                calArc.Priority = XmlConvert.ToDouble(reader.GetAttribute("priority"));
                            if (reader.GetAttribute("show", "http://www.w3.org/1999/xlink") != null)
                                calArc.Show = reader.GetAttribute("show", "http://www.w3.org/1999/xlink");
                            if (reader.GetAttribute("title", "http://www.w3.org/1999/xlink") != null)
                                calArc.Title = reader.GetAttribute("title", "http://www.w3.org/1999/xlink");
                            if (reader.GetAttribute("use") != null)
                                calArc.Use = reader.GetAttribute("use");
                            calArcs.Add(calArc);
                        }
                        else if (reader.LocalName == "loc" && reader.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
                        {
                            Locator loc = new Locator();
                            loc.Href = reader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                            loc.Label = reader.GetAttribute("label", "http://www.w3.org/1999/xlink");
                            locs.Add(loc);
                        }
                        else if (reader.LocalName == "calculationLink" && reader.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
                        {
                            break;
                        }
                    }
                    // Resolves each arc's labels to hrefs by scanning the locators, stopping once
                    // both ends are found. A label with no matching locator leaves that href
                    // unset. Because the checks are else-if, a locator matching both labels sets
                    // only FromHref.
                    for (int i = 0; i < calArcs.Count; i++)
                    {
                        Boolean found1 = false, found2 = false;
                        foreach (Locator loc in locs)
                        {
                            if (calArcs[i].FromLabel == loc.Label)
                            {
                                calArcs[i].FromHref = loc.Href;
                                found1 = true;
                            }
                            else if (calArcs[i].ToLabel == loc.Label)
                            {
                                calArcs[i].ToHref = loc.Href;
                                found2 = true;
                            }
                            if (found1 == true && found2 == true)
                            {
                                break;
                            }
                        }
                    }

                    List<CalculationArc> caArcs = new List<CalculationArc>();
                    // Arcs whose FromLabel is never any arc's ToLabel start at a root concept.
                    // Example: arcs A->B, A->C, B->D give A->B and A->C here.
                    List<CalculationArc> caArcs1 = GetCalculationArcs(ref calArcs, "");

                    foreach (CalculationArc calarc in caArcs1)
                    {//adding only elements with no parent
                        // Each root concept becomes a synthetic arc pointing at it, with FromHref
                        // and FromLabel left as the constructor sets them. Its subtree comes from
                        // the arcs whose FromLabel is the root's label.
                        CalculationArc calArc = new CalculationArc();
                        calArc.ToHref = calarc.FromHref;
                        calArc.ArcRole = calarc.ArcRole;
                        calArc.ToLabel = calarc.FromLabel;
                        // Several root arcs can share one root label, so only the first makes a
                        // node. In the example, A->B builds node A with children B (holding D) and
                        // C, and A->C is then skipped.
                        bool add = true;
                        foreach (CalculationArc caArc in caArcs)
                        {
                            if (caArc.ToLabel == calArc.ToLabel)
                            {
                                add = false;
                                break;
                            }
                        }
                        if (add)
                        {
                            GetCalculationTreeRecursive(ref calArc, ref calArcs);
                            caArcs.Add(calArc);
                        }
                    }
                    caLk.CalcArcs = caArcs;
                    // CalcArcs holds only the synthetic root arcs; the read arcs are reachable
                    // through their Children.
                    caLi.CalculationLinks.Add(caLk);
                }
            }
            reader.Close();
            return caLi;
        }

        /// <summary>
        /// Fills caArc.Children depth-first. Each arc leaving caArc's ToLabel gets its own children
        /// first and is then appended, so every level is a sorted set of arc objects built from the
        /// flat list.
        /// </summary>
        private void GetCalculationTreeRecursive(ref CalculationArc caArc, ref List<CalculationArc> calArcs)
        {
            List<CalculationArc> caArcs = GetCalculationArcs(ref calArcs, caArc.ToLabel);
            for (int i = 0; i < caArcs.Count; i++)
            {
                CalculationArc temp = caArcs[i];
                GetCalculationTreeRecursive(ref temp, ref calArcs);
                caArc.Children.Add(caArcs[i]);
            }
        }
        /// <summary>
        /// With an empty fromLabel, returns the arcs whose FromLabel has no incoming arc;
        /// otherwise, the arcs leaving fromLabel. Each result is a new CalculationArc built from a
        /// flat arc, the flat list is only read, and the result is sorted by CalculationArc's own
        /// comparison.
        /// </summary>
        private List<CalculationArc> GetCalculationArcs(ref List<CalculationArc> caArcs, string fromLabel)
        {
            List<CalculationArc> calArcs = new List<CalculationArc>();
            foreach (CalculationArc caArc in caArcs)
            {
                if (fromLabel == "")
                {
                    bool noparent = true;
                    foreach (CalculationArc c in caArcs)
                    {
                        if (c.ToLabel == caArc.FromLabel)
                        {
                            noparent = false;
                            break;
                        }
                    }
                    if (noparent)
                    {
                        CalculationArc calArc = new CalculationArc(caArc);
                        calArcs.Add(calArc);
                    }
                }
                else if (caArc.FromLabel == fromLabel)
                {
                    CalculationArc calArc = new CalculationArc(caArc);
                    calArcs.Add(calArc);
                }
            }
            calArcs.Sort();
            return calArcs;
        }
       /// <summary>
       /// Every role used is added to roleTyps, or an existing entry is marked as used on
       /// calculationLink. New role ids, and the role Href for them, take the link title, so titles
       /// should be unique and usable as ids.
       /// </summary>
       public static string WriteCalculationLinkbase(ref List<RoleType> roleTyps, List<CalculationLink> CaLinks, string extSchFilNam)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");

            sb.Append("<!--  Calculation Linkbase Generated by BRAROZO iFile Tool  -->");

            sb.Append("<linkbase xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.xbrl.org/2003/linkbase http://www.xbrl.org/2003/xbrl-linkbase-2003-12-31.xsd\" xmlns=\"http://www.xbrl.org/2003/linkbase\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:xbrli=\"http://www.xbrl.org/2003/instance\" xmlns:xbrldt=\"http://xbrl.org/2005/xbrldt\" >");

            // RoleList keeps one roleRef per distinct RoleUri, the first seen. calInfoList buffers
            // each link's XML so the roleRefs, known only after every link is visited, can be
            // written before the first calculationLink.
            List<RoleRef> RoleList = new List<RoleRef>();
            List<string> calInfoList = new List<string>();

            foreach (CalculationLink caLi in CaLinks)
            {
                RoleRef roleRef = new RoleRef();
                roleRef.RoleUri = caLi.Role;
                roleRef.Href = extSchFilNam + "#" + caLi.Title;
                if (!RoleList.Exists(r => r.RoleUri == roleRef.RoleUri)) RoleList.Add(roleRef);

                bool add = true;
                // Role types are matched by RoleUri, and the first match wins.
                foreach (RoleType rtype in roleTyps)
                {
                    if (rtype.RoleUri == roleRef.RoleUri)
                    {
                        // An existing role type keeps its id and gets the usage once.
                        roleRef.Href = extSchFilNam + "#" + rtype.Id;
                        if (!rtype.UsedOn.Contains("link:calculationLink")) rtype.UsedOn.Add("link:calculationLink");
                        add = false;
                        break;
                    }
                }
                if (add)
                {
                    // A new role type uses the link title as both id and definition, matching the
                    // default Href built from the title.
                    RoleType rtype = new RoleType();
                    rtype.Id = caLi.Title;
                    rtype.RoleUri = roleRef.RoleUri;
                    rtype.Definition = caLi.Title;
                    rtype.UsedOn.Add("link:calculationLink");
                    roleTyps.Add(rtype);
                }

                StringBuilder s = new StringBuilder();
                // The link element carries only the role; the title is not written.
                s.Append("<calculationLink xlink:type=\"extended\" xlink:role=\"" + caLi.Role + "\">");
                s.Append(Environment.NewLine);
                // Cleans CalcArcs in place, so the caller's list is changed. An arc is dropped if
                // it points to itself by href or by label. For each kept arc, every later arc with
                // the same from and to labels is dropped, whatever its weight. Example: [A->B,
                // A->A, A->B, A->C] becomes [A->B, A->C].
                for (int i = 0; i < caLi.CalcArcs.Count; i++)
                {
                    if (caLi.CalcArcs[i].FromHref == caLi.CalcArcs[i].ToHref || caLi.CalcArcs[i].FromLabel == caLi.CalcArcs[i].ToLabel)
                    {
                        caLi.CalcArcs.RemoveAt(i);
                        // Steps back so the arc shifted into slot i is checked too.
                        i--;
                    }
                    else
                    {
                        for (int j = i + 1; j < caLi.CalcArcs.Count; j++)
                        {
                            if (caLi.CalcArcs[i].FromLabel == caLi.CalcArcs[j].FromLabel && caLi.CalcArcs[i].ToLabel == caLi.CalcArcs[j].ToLabel)
                            {//to remove duplicate arcs
                                caLi.CalcArcs.RemoveAt(j);
                                j--;
                            }
                        }
                    }
                }
                // Locators are derived after pruning, so a label used only by removed arcs gets
                // none.
                List<Locator> locs = CreateLocatorFromCalculationArc(caLi.CalcArcs);
                s.Append(Locator.GetString(locs));
                s.Append(CalculationArc.GetString(caLi.CalcArcs));
                s.Append("</calculationLink>");
                s.Append(Environment.NewLine);
                calInfoList.Add(s.ToString());
            }

            sb.Append(RoleRef.GetString(RoleList));

            foreach (string s in calInfoList)
            {
                sb.Append(s);
            }

            sb.Append("</linkbase>");

            return sb.ToString();
        }
       /// <summary>
       /// Builds one locator per distinct label over both ends of every arc, in first-seen order.
       /// When two arcs give one label different hrefs, the first href is kept. Example: A-&gt;B,
       /// B-&gt;C yields locators A, B, C.
       /// </summary>
       private static List<Locator> CreateLocatorFromCalculationArc(List<CalculationArc> list)
       {
           List<Locator> Locs = new List<Locator>();
           for (int i = 0; i < list.Count; i++)
           {
               CalculationArc calArc = list[i];
               Locator loc1 = new Locator() { Href = calArc.FromHref, Label = calArc.FromLabel };
               bool add = true;
               foreach (Locator loc in Locs)
               {
                   if (loc.Label == loc1.Label)
                   {
                       add = false;
                       break;
                   }
               }
               if (add)
                   Locs.Add(loc1);

               Locator loc2 = new Locator() { Href = calArc.ToHref, Label = calArc.ToLabel };
               bool add2 = true;
               foreach (Locator loc in Locs)
               {
                   if (loc.Label == loc2.Label)
                   {
                       add2 = false;
                       break;
                   }
               }
               if (add2)
                   Locs.Add(loc2);
           }
           return Locs;
       }
    }
}
