/*
 * Reads a reference linkbase and returns a flat list that pairs each locator's href with a
 * reference node. Locators, referenceArcs and reference elements from every referenceLink are
 * collected into three lists while reading, each item tagged with the number of its link. After
 * the reader closes, a triple loop joins each locator's label to an arc's from and the arc's to to
 * a reference's label, matching only items of the same link.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using iFileCoreBase.Objects;

namespace iFileCoreBase.XML
{
    /// <summary>
    /// With no access modifier, the class is internal to its assembly.
    /// </summary>
    class ReferenceClasses
    {
        public ReferenceLinkbase ReadReferenceLinkbase(string path)
        {
            ReferenceLinkbase referenceLinkbase = new ReferenceLinkbase();
            referenceLinkbase.References = new List<Reference>();

            XmlReader xmlReader = XmlReader.Create(path);

            // These lists cover every referenceLink in the file. linkOf holds the link each item
            // came from, so the join below pairs labels only within one link.
            List<ReferenceArc> refArcs = new List<ReferenceArc>();
            List<ReferenceNode> refLinks = new List<ReferenceNode>();
            List<Locator> refLocators = new List<Locator>();
            Dictionary<object, int> linkOf = new Dictionary<object, int>();
            // linkNo counts referenceLink start tags and is incremented before a link's children
            // are read, so items of the first link get 1, those of the second 2, and so on.
            int linkNo = 0;

            while (xmlReader.Read())
            {
                // Anything outside referenceLink elements is skipped by this outer loop.
                if (xmlReader.LocalName == ("referenceLink") &
                    (xmlReader.NamespaceURI ==
                     ("http://www.xbrl.org/2003/linkbase")))
                {
                    linkNo++;
                    // Reads until the referenceLink end tag, tagging each item with linkNo as soon
                    // as it is added.
                    while (xmlReader.Read())
                    {
                        if ((xmlReader.LocalName == ("referenceArc")) &
                            (xmlReader.NamespaceURI ==
                             ("http://www.xbrl.org/2003/linkbase")))
                        {
                            ReferenceArc refArc = new ReferenceArc();

                            refArc.ArcRole = xmlReader.GetAttribute("arcrole",
                                "http://www.w3.org/1999/xlink");
                            refArc.From = xmlReader.GetAttribute("from",
                                "http://www.w3.org/1999/xlink");
                            refArc.To = xmlReader.GetAttribute("to",
                                "http://www.w3.org/1999/xlink");

                            refArcs.Add(refArc);
                            linkOf[refArc] = linkNo;
                        }
                        else if ((xmlReader.LocalName == ("loc")) &
                                (xmlReader.NamespaceURI ==
                                 ("http://www.xbrl.org/2003/linkbase")))
                        {
                            Locator refLocator = new Locator();

                            refLocator.Href = xmlReader.GetAttribute("href",
                                "http://www.w3.org/1999/xlink");
                            refLocator.Label = xmlReader.GetAttribute("label",
                                "http://www.w3.org/1999/xlink");

                            refLocators.Add(refLocator);
                            linkOf[refLocator] = linkNo;
                        }
                        else if ((xmlReader.LocalName == ("reference")) &
                        (xmlReader.NamespaceURI ==
                         ("http://www.xbrl.org/2003/linkbase")))
                        {
                            // Role and label are read before the reader moves into the element's
                            // children, since GetAttribute works on the element the reader is
                            // positioned on.
                            ReferenceNode refLink = new ReferenceNode();

                            refLink.Role = xmlReader.GetAttribute("role",
                                "http://www.w3.org/1999/xlink");
                            refLink.Label = xmlReader.GetAttribute("label",
                                "http://www.w3.org/1999/xlink");

                            // Reads the reference's parts until its end tag. Parts are matched by
                            // local name only, in any namespace, and a part that occurs twice
                            // keeps the last value.
                            while (xmlReader.Read())
                            {
                                if ((xmlReader.LocalName == ("Publisher")))
                                {
                                    refLink.Publisher = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Name")))
                                {
                                    refLink.Name = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Number")))
                                {
                                    refLink.Number = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("IssueDate")))
                                {
                                    refLink.IssueDate = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Chapter")))
                                {
                                    refLink.Chapter = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Article")))
                                {
                                    refLink.Article = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Note")))
                                {
                                    refLink.Note = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Section")))
                                {
                                    refLink.Section = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Subsection")))
                                {
                                    refLink.SubSection = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Paragraph")))
                                {
                                    refLink.Paragraph = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Subparagraph")))
                                {
                                    refLink.SubParagraph = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Clause")))
                                {
                                    refLink.Clause = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Subclause")))
                                {
                                    refLink.SubClause = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Appendix")))
                                {
                                    refLink.Appendix = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Example")))
                                {
                                    refLink.Example = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Page")))
                                {
                                    refLink.Page = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Exhibit")))
                                {
                                    refLink.Exhibit = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Footnote")))
                                {
                                    refLink.Footnote = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("Sentence")))
                                {
                                    refLink.Sentence = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("URI")))
                                {
                                    refLink.URI = xmlReader.ReadString();
                                }
                                else if ((xmlReader.LocalName == ("URIDate")))
                                {
                                    // The three date parts go through Convert.ToDateTime, which
                                    // parses with the current culture and throws FormatException
                                    // on text it cannot read.
                                    refLink.URIDate =
                                        Convert.ToDateTime(xmlReader.ReadString());
                                }
                                else if ((xmlReader.LocalName == ("EffectiveDate")))
                                {
                                    refLink.EffectiveDate =
                                        Convert.ToDateTime(xmlReader.ReadString());
                                }
                                else if ((xmlReader.LocalName == ("ExpiryDate")))
                                {
                                    refLink.ExpiryDate =
                                        Convert.ToDateTime(xmlReader.ReadString());
                                }
                                else if ((xmlReader.LocalName == ("reference")) &
                                (xmlReader.NamespaceURI ==
                                 ("http://www.xbrl.org/2003/linkbase")))
                                {
                                    break;
                                }
                            }

                            // The node is stored even when none of its parts were recognised.
                            refLinks.Add(refLink);
                            linkOf[refLink] = linkNo;
                        }
                        else if ((xmlReader.LocalName == ("referenceLink")) &
                            (xmlReader.NamespaceURI ==
                             ("http://www.xbrl.org/2003/linkbase")))
                        {
                            break;
                        }
                    }
                }
            }
            // The reader is closed before the join; all later work uses only the three lists and
            // linkOf.
            xmlReader.Close();

            // For each locator, every arc leaving its label in the same link is followed to every
            // reference node with the arc's to label in that link, and each such triple adds one
            // Reference. For example, locator c1 with href s.xsd#X, arc c1→r1 and node r1 give one
            // Reference with Hrefs s.xsd#X. A second arc c1→r1 would add a second, equal entry,
            // and a locator with no arc adds nothing.
            foreach (Locator loc in refLocators)
            {
                foreach (ReferenceArc arc in refArcs)
                {
                    if (arc.From == loc.Label && linkOf[arc] == linkOf[loc])
                    {
                        foreach (ReferenceNode refLink in refLinks)
                        {
                            if (arc.To == refLink.Label && linkOf[refLink] == linkOf[arc])
                            {
                                Reference reference = new Reference();
                                reference.Hrefs = loc.Href;
                                // RfNode is the node object itself, so several References can
                                // share one node.
                                reference.RfNode = refLink;

                                referenceLinkbase.References.Add(reference);
                            }
                        }
                    }
                }
            }

            return referenceLinkbase;
        }
    }
}
