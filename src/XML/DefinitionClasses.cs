using iFileCoreBase.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace iFileCoreBase.XML
{
	public class DefinitionClasses
	{
		private List<string> pathLabels = new List<string>();
		public DefinitionLinkbase ReadDefinitionLinkbase(string path)
		{

			DefinitionLinkbase defLkBx = new DefinitionLinkbase();


			defLkBx.DefinitionLinks = new List<DefinitionLink>();
			defLkBx.Roles = new List<RoleRef>();
			defLkBx.ArcRoles = new List<ArcRoleRef>();
			XmlReader readr = XmlReader.Create(path);
			while (readr.Read())
			{
				if (readr.LocalName == "roleRef" && readr.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
				{
					//				<roleRef xlink:type="simple"
					//xlink:href="definition-element-relationship-roles.xsd#Segment-DEI"
					//roleURI="http://xbrl.org/int/dim/role/Definition-Segment-DEI"/>
					RoleRef xRR = new RoleRef();

					if (readr.GetAttribute("href", "http://www.w3.org/1999/xlink") != null)
						xRR.Href = readr.GetAttribute("href", "http://www.w3.org/1999/xlink");

					if (readr.GetAttribute("roleURI") != null)
						xRR.RoleUri = readr.GetAttribute("roleURI");

					defLkBx.Roles.Add(xRR);
				}
				else if (readr.LocalName == NodeName.arcroleRef && readr.NamespaceURI == NodeName.arcroleRefNs)
				{
					ArcRoleRef xARR = new ArcRoleRef();
					xARR.ArcroleURI = readr.GetAttribute("arcroleURI");
					defLkBx.ArcRoles.Add(xARR);
				}
				else if (readr.LocalName == "definitionLink" && readr.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
				{
					DefinitionLink dl = new DefinitionLink();

					if (readr.GetAttribute("role", "http://www.w3.org/1999/xlink") != null)
						dl.Role = readr.GetAttribute("role", "http://www.w3.org/1999/xlink");
					if (readr.GetAttribute("title", "http://www.w3.org/1999/xlink") != null)
						dl.Title = readr.GetAttribute("title", "http://www.w3.org/1999/xlink");
					if (readr.IsEmptyElement) continue;

					List<Locator> locs = new List<Locator>();
					List<DefinitionArc> arcs = new List<DefinitionArc>();

					while (readr.Read())
					{
						if (readr.LocalName == "definitionArc" && readr.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
						{
							DefinitionArc da = new DefinitionArc();
							da.ArcRole = readr.GetAttribute("arcrole", "http://www.w3.org/1999/xlink");
							da.FromLabel = readr.GetAttribute("from", "http://www.w3.org/1999/xlink");
							da.ToLabel = readr.GetAttribute("to", "http://www.w3.org/1999/xlink");


							if (readr.GetAttribute("closed", "http://xbrl.org/2005/xbrldt") != null)
								da.Closed = XmlConvert.ToBoolean(readr.GetAttribute("closed", "http://xbrl.org/2005/xbrldt"));
							if (readr.GetAttribute("usable", "http://xbrl.org/2005/xbrldt") != null)
								da.Usable = XmlConvert.ToBoolean(readr.GetAttribute("usable", "http://xbrl.org/2005/xbrldt"));
							else
								da.Usable = true;

							//if we are a dimension arc, see whats going on here and set the context element
							//it could be value, could be segment...
							if (da.ArcRole == "http://xbrl.org/int/dim/arcrole/all" || da.ArcRole == ArcRoleType.Hyc_NotAll)
								da.ContextElement = readr.GetAttribute("contextElement", "http://xbrl.org/2005/xbrldt");

							if (readr.GetAttribute("order") != null)
								da.Order = XmlConvert.ToDouble(readr.GetAttribute("order"));

							if (readr.GetAttribute("title", "http://www.w3.org/1999/xlink") != null)
								da.Title = readr.GetAttribute("title", "http://www.w3.org/1999/xlink");

							// Read the "use" value straight off the attribute; arcs without it
							// keep whatever default DefinitionArc has.
							if (readr.GetAttribute("use") != null)
								da.Use = readr.GetAttribute("use");

							arcs.Add(da);

						}
						else if (readr.LocalName == "loc" && readr.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
						{
							//<loc xlink:type="locator"
							//xlink:href="definition-requirements-001-d.xsd#_004_Dimension_Example3_Requirement-D_Table1000"
							//xlink:label="LC_004_Dimension_Example3_Requirement-D_Table1000"/>
							Locator lc = new Locator();
							lc.Href = readr.GetAttribute("href", "http://www.w3.org/1999/xlink");
							lc.Label = readr.GetAttribute("label", "http://www.w3.org/1999/xlink");

							locs.Add(lc);
						}
						else if (readr.LocalName == "definitionLink" && readr.NamespaceURI == "http://www.xbrl.org/2003/linkbase")
						{
							break;
						}
					}

					//we read in everything in the def link, now process out the relationships so they are encapsulated within every arc
					//so we can proper build the tree like structure
					for (int i = 0; i < arcs.Count; i++)
					{
						//find the from locator
						bool gotFrom = false, gotTo = false;
						// A locator whose label equals FromLabel fills only the from side in that
						// pass, because of the else-if. If FromLabel equals ToLabel, ToHref stays
						// unset and gotTo never turns true.
						foreach (Locator lc in locs)
						{
							if (lc.Label == arcs[i].FromLabel)
							{
								arcs[i].FromHref = lc.Href;
								gotFrom = true;
							}
							else if (lc.Label == arcs[i].ToLabel)
							{
								arcs[i].ToHref = lc.Href;
								gotTo = true;
							}
							if (gotFrom && gotTo)
							{
								break;
							}
						}
					}

					//now that we have all the discpatched definition arcs, we can build the structure and tidy up a bit
					List<DefinitionArc> rootArcs = new List<DefinitionArc>();
					// An empty label asks GetDefinitionArcs for roots, meaning arcs whose
					// FromLabel is never another arc's ToLabel. When every node sits on a cycle,
					// no arc qualifies and the role gets no tree.
					List<DefinitionArc> fArcs = GetDefinitionArcs(ref arcs, "");
					foreach (DefinitionArc arc in fArcs)
					{
						// A synthetic top node is built so the root concept itself becomes a tree
						// node. It takes the root's from side as its "to" side, so the recursion
						// below expands from that label.
						DefinitionArc xArc = new DefinitionArc();
						xArc.ToHref = arc.FromHref;
						xArc.ArcRole = arc.ArcRole;
						xArc.ToLabel = arc.FromLabel;
						xArc.Usable = true;

						//check to see we aren't reprocessing
						bool addme = true;
						// Several root arcs can share one FromLabel. Only the first makes a
						// synthetic node, since its recursion already gathers every arc from that
						// label.
						foreach (DefinitionArc dfA in rootArcs)
						{
							if (dfA.ToLabel == xArc.ToLabel)
							{
								addme = false;
								break;
							}
						}
						if (addme)
						{
							GetDefinitionTreeRecursive(ref xArc, ref arcs);
							rootArcs.Add(xArc);
						}
					}

					dl.DefArcs = rootArcs;
					defLkBx.DefinitionLinks.Add(dl);
				}
			}
			readr.Close();
			return defLkBx;
		}

		private void GetDefinitionTreeRecursive(ref DefinitionArc dfArc, ref List<DefinitionArc> dfArcs)
		{
			// The arcs returned are copies. The recursion fills each copy's Children before
			// attaching it, so a concept reached by two paths appears twice in the tree. An arc
			// back to an ancestor or to itself is kept as a leaf, so a cycle ends there.
			if (pathLabels.Contains(dfArc.ToLabel)) return;
			pathLabels.Add(dfArc.ToLabel);
			List<DefinitionArc> Arcs = GetDefinitionArcs(ref dfArcs, dfArc.ToLabel);
			for (int i = 0; i < Arcs.Count; i++)
			{
				DefinitionArc nDA = Arcs[i];
				GetDefinitionTreeRecursive(ref nDA, ref dfArcs);
				dfArc.Children.Add(Arcs[i]);
			}
			pathLabels.RemoveAt(pathLabels.Count - 1);
		}
		private List<DefinitionArc> GetDefinitionArcs(ref List<DefinitionArc> dfArcs, string fromLabel)
		{
			List<DefinitionArc> retArcs = new List<DefinitionArc>();
			foreach (DefinitionArc arc in dfArcs)
			{
				// An empty fromLabel works as the "find roots" request and never as a label to
				// match.
				if (fromLabel == "")
				{
					//we want to see if there are other arcs that are TO this item, and only return that roof...
					bool realroot = true;
					foreach (DefinitionArc fndArc in dfArcs)
					{
						if (fndArc.ToLabel == arc.FromLabel)
						{
							realroot = false;
							break;
						}
					}
					if (realroot)
					{
						DefinitionArc arcX = new DefinitionArc(arc);
						retArcs.Add(arcX);
					}
				}
				else
				{
					if (arc.FromLabel == fromLabel)
					{
						DefinitionArc arcX = new DefinitionArc(arc);
						retArcs.Add(arcX);
					}
				}
			}
			// Sort uses the ordering DefinitionArc defines for itself, so siblings come out in
			// that order.
			retArcs.Sort();
			return retArcs;
		}

		public static string WriteDefinitionLinkbase(ref List<RoleType> roleTyps, List<DefinitionLink> DfLinks, string extSchFilNam)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
			sb.Append("<!--  Definition Linkbase Generated by Examplesoft iFile Tool  -->");
			sb.Append("<linkbase xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.xbrl.org/2003/linkbase http://www.xbrl.org/2003/xbrl-linkbase-2003-12-31.xsd\" xmlns=\"http://www.xbrl.org/2003/linkbase\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:xbrli=\"http://www.xbrl.org/2003/instance\" xmlns:xbrldt=\"http://xbrl.org/2005/xbrldt\" >");


			List<RoleRef> roleRefsToBeIncluded = new List<RoleRef>();
			List<string> links = new List<string>();

			foreach (DefinitionLink link in DfLinks)
			{
				RoleRef xref = new RoleRef();
				xref.RoleUri = link.Role;
				// The roleRef href points into the extension schema using the id of the roleType
				// that has this role, or the link title for the roleType this method creates when
				// none exists.
				xref.Href = extSchFilNam + "#" + link.Title;
				if (!roleRefsToBeIncluded.Exists(r => r.RoleUri == xref.RoleUri)) roleRefsToBeIncluded.Add(xref);

				//we need to add in our roleType shiznik...
				//go find if its in the role ref list
				bool appendNewConcept = true;
				// Matching is by role URI only, and the first match wins. UsedOn gets
				// "link:definitionLink" once, even for a role shared by two links.
				foreach (RoleType rTt in roleTyps)
				{
					//note, we are taking the first ole finding... we should really be taking the best matching... later
					if (rTt.RoleUri == xref.RoleUri)
					{
						xref.Href = extSchFilNam + "#" + rTt.Id;
						if (!rTt.UsedOn.Contains("link:definitionLink")) rTt.UsedOn.Add("link:definitionLink");
						appendNewConcept = false;
						break;
					}
				}
				if (appendNewConcept)
				{
					RoleType xRt = new RoleType();
					// A new roleType takes the link title as both its id and its definition, which
					// keeps it in step with the href fragment above.
					xRt.Id = link.Title;
					xRt.RoleUri = xref.RoleUri;
					xRt.Definition = link.Title;
					xRt.UsedOn.Add("link:definitionLink");
					roleTyps.Add(xRt);
				}

				StringBuilder lsb = new StringBuilder();
				lsb.Append("<definitionLink xlink:type=\"extended\" xlink:role=\"" + link.Role + "\">");
				lsb.Append(System.Environment.NewLine);
				//first go through and find any crap, and fix it
				for (int i = 0; i < link.DefArcs.Count; i++)
				{
					// An arc counts as a self-link when either its hrefs or its labels match. Two
					// null hrefs compare equal, so an arc missing both hrefs is dropped here as
					// well.
					if (link.DefArcs[i].FromHref == link.DefArcs[i].ToHref || link.DefArcs[i].FromLabel == link.DefArcs[i].ToLabel)
					{
						//we have an arc pointing to itself, remove it
						link.DefArcs.RemoveAt(i);
						// Stepping the index back after RemoveAt means the element that shifted
						// into slot i still gets checked.
						i--;
						continue;
					}

					// Duplicates are keyed on the label pair alone, and the earliest arc is kept.
					// Arcs that differ only in arcrole or attributes collapse into one.
					for (int j = i + 1; j < link.DefArcs.Count; j++)
					{
						if (link.DefArcs[i].FromLabel == link.DefArcs[j].FromLabel && link.DefArcs[i].ToLabel == link.DefArcs[j].ToLabel)
						{
							//we have a duplicate definition definition, remove the one that is a duplicate since its the same
							link.DefArcs.RemoveAt(j);
							j--;
						}
					}
				}
				for (int i = 0; i < link.DefArcs.Count; i++)
				{
					// Arcs whose target never resolved to a locator are removed, so no locator is
					// written with an empty href. A null FromHref does not get the same check.
					if (link.DefArcs[i].ToHref == null)
					{
						link.DefArcs.RemoveAt(i);
						i--;
						continue;
					}
				}
				//next, construct locators
				List<Locator> locators = CreateLocatorFromDefinitionArc(link.DefArcs);
				lsb.Append(Locator.GetString(locators));
				lsb.Append(DefinitionArc.GetString(link.DefArcs));

				lsb.Append("</definitionLink>");
				lsb.Append(System.Environment.NewLine);
				links.Add(lsb.ToString());
			}

			// The roleRefs and arcroleRefs are written before any definitionLink, because they are
			// gathered while the links are buffered in "links".
			sb.Append(RoleRef.GetString(roleRefsToBeIncluded));
			sb.Append(ArcRoleRef.GetDefinitionArcRoleString());

			foreach (string s in links)
			{
				sb.Append(s);
			}
			sb.Append("</linkbase>");
			return sb.ToString();
		}

		private static List<Locator> CreateLocatorFromDefinitionArc(List<DefinitionArc> list)
		{
			List<Locator> retLocs = new List<Locator>();
			for (int i = 0; i < list.Count; i++)
			{
				DefinitionArc xArc = list[i];
				Locator FromLocator = new Locator() { Href = xArc.FromHref, Label = xArc.FromLabel };

				bool appendx = true;
				foreach (Locator Lct in retLocs)
				{
					// Locators are deduplicated by label. If one label is used with two different
					// hrefs, the first href seen is kept.
					if (Lct.Label == FromLocator.Label)
					{
						appendx = false;
						break;
					}
				}
				if (appendx) retLocs.Add(FromLocator);

				Locator ToLocator = new Locator() { Href = xArc.ToHref, Label = xArc.ToLabel };
				bool appendx2 = true;
				foreach (Locator Lct in retLocs)
				{
					if (Lct.Label == ToLocator.Label)
					{
						appendx2 = false;
						break;
					}
				}
				if (appendx2) retLocs.Add(ToLocator);
			}
			return retLocs;
		}
	}
}
