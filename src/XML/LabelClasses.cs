/*
 * Reads a label linkbase file with a forward-only XmlReader and returns one LabelLink per
 * labelLink element, each holding only its arcs. Within a link, the loc, labelArc and label
 * elements are first gathered into three lists. Each arc is then joined to them: its from label
 * becomes the matching locator's href, and the text, language, role and id of the label it points
 * to are copied onto it. Every label role seen is also added to the shared LabelRole.AllLabelRoles
 * list, which grows across calls.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using iFileCoreBase.Objects;

namespace iFileCoreBase.XML
{
    public class LabelClasses
    {

        public LabelLinkbase ReadLabelLinkbase(string path)
        {
            LabelLinkbase labelLinkbase = new LabelLinkbase();
            labelLinkbase.LabelLinks = new List<LabelLink>();

            // XmlReader.Create throws if the path cannot be opened, so nothing is returned in that
            // case.
            XmlReader xmlReader = XmlReader.Create(path);

            while (xmlReader.Read())
            {
                if (xmlReader.LocalName == ("labelLink") &
                     (xmlReader.NamespaceURI ==
                      ("http://www.xbrl.org/2003/linkbase")))
                {
                    LabelLink labelLink = new LabelLink();
                    // The three lists are fresh for each link, so xlink labels are matched only
                    // within the link that declares them.
                    List<Locator> labLocators = new List<Locator>();
                    List<LabelArc> labArcs = new List<LabelArc>();
                    List<LabelNode> labLabels = new List<LabelNode>();

                    // Reads on from the labelLink start tag until a node named labelLink in the
                    // linkbase namespace, which in a well-formed file is its end tag; elements of
                    // any other name are passed over.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.LocalName == ("labelArc") &
                            (xmlReader.NamespaceURI ==
                             ("http://www.xbrl.org/2003/linkbase")))
                        {
                            LabelArc labelArc = new LabelArc();
                            labelArc.ArcRole = xmlReader.GetAttribute("arcrole",
                                "http://www.w3.org/1999/xlink");
                            labelArc.FromHref = xmlReader.GetAttribute("from",
                                "http://www.w3.org/1999/xlink");
                            labelArc.To = xmlReader.GetAttribute("to",
                                "http://www.w3.org/1999/xlink");
                            labArcs.Add(labelArc);


                        }
                        else if (xmlReader.LocalName == ("loc")
                           & (xmlReader.NamespaceURI ==
                              ("http://www.xbrl.org/2003/linkbase")))
                        {
                            Locator labLocator = new Locator();
                            labLocator.Href = xmlReader.GetAttribute("href",
                                "http://www.w3.org/1999/xlink");
                            labLocator.Label = xmlReader.GetAttribute("label",
                                "http://www.w3.org/1999/xlink");
                            labLocators.Add(labLocator);


                        }
                        else if (xmlReader.LocalName == ("label")
                               & (xmlReader.NamespaceURI ==
                                  ("http://www.xbrl.org/2003/linkbase")))
                        {
                            LabelNode labLabel = new LabelNode();


                            labLabel.Label = xmlReader.GetAttribute("label",
                              "http://www.w3.org/1999/xlink");

                            if (xmlReader.GetAttribute("id") != null)
                            {
                                labLabel.Id = xmlReader.GetAttribute("id");
                            }

                            // A label without xml:lang is treated as English, "en".
                            if (xmlReader.GetAttribute("xml:lang") != null)
                            {
                                labLabel.Language = xmlReader.GetAttribute("xml:lang");
                            }
                            else
                            {
                                labLabel.Language = "en";
                            }

                            // Without an xlink:role the label takes the standard label role, so
                            // every label ends up with a non-null role.
                            if (xmlReader.GetAttribute("role",
                                     "http://www.w3.org/1999/xlink") != null)
                            {
                                labLabel.Role = xmlReader.GetAttribute("role",
                                    "http://www.w3.org/1999/xlink");
                            }
                            else
                            {
                                labLabel.Role = "http://www.xbrl.org/2003/role/label";
                            }

                            // Each role is added once to the shared list, so a role found in
                            // several files or links still appears a single time.
                            if (!LabelRole.AllLabelRoles.Contains(labLabel.Role))
                            {
                                LabelRole.AllLabelRoles.Add(labLabel.Role);
                            }

                            // ReadString returns the element's text content; a label with no text
                            // gives an empty string.
                            labLabel.LabelValue = xmlReader.ReadString();
                            labLabels.Add(labLabel);

                        }
                        else if (xmlReader.LocalName == ("labelLink") &
                                (xmlReader.NamespaceURI ==
                                 ("http://www.xbrl.org/2003/linkbase")))
                        {
                            break;
                        }
                    }

                    // Extra arcs for labels beyond the first are held here and appended only after
                    // the loop, so the loop over labArcs never visits them.
                    List<LabelArc> newArcs = new List<LabelArc>();

                    for (int i = 0; i < labArcs.Count; i++)
                    {
                        // The first locator whose label equals the arc's from value wins; with no
                        // match, FromHref keeps the raw xlink:from label.
                        foreach (Locator loc in labLocators)
                        {
                            if (loc.Label == labArcs[i].FromHref)
                            {
                                labArcs[i].FromHref = loc.Href;
                                break;
                            }
                        }

                        // An arc whose to value matches several labels fills itself from the first
                        // label in file order and gets one extra arc for each further label. For
                        // example, one en and one de label under the same xlink:label give two
                        // arcs with the same from and to. An arc with no matching label keeps its
                        // label fields unset.
                        bool first = true;
                        foreach (LabelNode lab in labLabels)
                        {
                            if (lab.Label == labArcs[i].To)
                            {
                                if (first)
                                {
                                    labArcs[i].Id = lab.Id;
                                    labArcs[i].LabelValue = lab.LabelValue;
                                    labArcs[i].Language = lab.Language;
                                    labArcs[i].Role = lab.Role;
                                    first = false;

                                }
                                else
                                {
                                    LabelArc newLabelArc = new LabelArc();

                                    newLabelArc.ArcRole = labArcs[i].ArcRole;
                                    newLabelArc.FromHref = labArcs[i].FromHref;
                                    newLabelArc.To = labArcs[i].To;

                                    newLabelArc.Id = lab.Id;
                                    newLabelArc.LabelValue = lab.LabelValue;
                                    newLabelArc.Language = lab.Language;
                                    newLabelArc.Role = lab.Role;

                                    newArcs.Add(newLabelArc);
                                }
                            }
                        }
                    }

                    labArcs.AddRange(newArcs);
                    // Only the arcs are kept on the link; the locator and label lists are dropped
                    // here.
                    labelLink.LabArcs = labArcs;
                    labelLinkbase.LabelLinks.Add(labelLink);
                }
            }
            xmlReader.Close();

            return labelLinkbase;
        }
    }
}
