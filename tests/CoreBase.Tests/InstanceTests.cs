/*
 * Exercises InstanceClass on the sample XBRL instance. Read loads the sample taxonomy and parses
 * Sample.Instance into InstanceData, whose context, unit, fact, footnote and tuple lists the tests
 * check. Some tests edit the instance text into a temp file before reading it. Others query the
 * data for valid contexts, dates and facts, or write it back out with GenerateInstance and parse
 * the result with LINQ to XML. The static NamespacesPrefix is set for one test and reset to null
 * in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using iFileCoreBase.Manage;
using iFileCoreBase.Objects;
using iFileCoreBase.XML;
using Xunit;

namespace CoreBase.Tests
{
    public class InstanceTests
    {
        /// <summary>
        /// These namespaces locate elements and xlink attributes in the generated instance file.
        /// </summary>
        private static readonly XNamespace Xbrli = "http://www.xbrl.org/2003/instance";
        private static readonly XNamespace Link = "http://www.xbrl.org/2003/linkbase";
        private static readonly XNamespace Xlink = "http://www.w3.org/1999/xlink";
        private static readonly XNamespace Smp = Sample.Ns;

        /// <summary>
        /// Sample.Load runs before each parse, so every test built on Read starts from the sample
        /// taxonomy.
        /// </summary>
        private static InstanceData Read()
        {
            Sample.Load();
            return new InstanceClass().ReadInstance(Sample.Instance);
        }

        /// <summary>
        /// Builds a SegmentAxis member with both its namespace/name parts and its hrefs filled, for
        /// matching against the contexts read from the instance.
        /// </summary>
        private static ExplicitMember Member(string name) => new ExplicitMember()
        {
            DimensionNs = Sample.Ns, Dimension = "SegmentAxis", DomainNs = Sample.Ns, Domain = name,
            DimensionHref = Sample.Href("SegmentAxis"), DomainHref = Sample.Href(name)
        };

        [Fact]
        public void ReadInstanceReadsEveryPart()
        {
            InstanceData data = Read();

            // Contexts come back in this order; index 2 below relies on it being I2024_Retail.
            Assert.Equal(new[] { "D2024", "I2024", "I2024_Retail", "I2024_Wholesale" }, data.insCtxs.Select(c => c.Id));
            InstanceContext retail = data.insCtxs[2];
            Assert.True(retail.IsInstant);
            Assert.Equal("RetailMember", retail.explicitMembers.Single().Domain);
            Assert.Equal(new[] { "iso4217:EUR", "xbrli:shares", "xbrli:pure" }, data.insUns.Select(u => u.Measure));
            Assert.Equal(9, data.insEls.Count);
            Assert.Equal("sample.xsd", data.SchemaRef.Single());
            InstanceFootNote footnote = data.insFns.Single();
            Assert.Equal(new[] { "f1", "fact_f1", "fn1", "Includes deposits" },
                new[] { footnote.Id, footnote.FromFootnoteId, footnote.ToFootnoteId, footnote.FootnoteText });
            TupleInstance director = data.TplTnst.Single();
            Assert.Equal(Sample.Href("Director"), director.ElementHref);
            Assert.Equal(new[] { "Jane Doe", "5000" }, director.ChildElements.Select(e => e.value));

            // A second read of the same file gives an equal tuple. Changing one child value, and
            // then removing a child, each make Equals false.
            TupleInstance again = new InstanceClass().ReadInstance(Sample.Instance).TplTnst.Single();
            Assert.True(director.Equals(again));
            again.ChildElements[1].value = "6000";
            Assert.False(director.Equals(again));
            again.ChildElements.RemoveAt(1);
            Assert.False(director.Equals(again));
        }

        [Fact]
        public void ReadInstanceKeepsFactsAfterATupleAndEveryFootnoteLink()
        {
            // The edited copy goes into a temp folder so the shared sample instance stays
            // unchanged.
            string path = Sample.TempFolder() + "instance.xml";
            // An unprefixed fact follows the tuple with no white space between them, and has a
            // footnote link of its own.
            File.WriteAllText(path, File.ReadAllText(Sample.Instance)
                .Replace("</smp:Director>", "</smp:Director><Rating xmlns=\"" + Sample.Ns + "\" contextRef=\"I2024\" id=\"f2\">B</Rating>")
                .Replace("</xbrli:xbrl>", "<link:footnoteLink xlink:type=\"extended\" xlink:role=\"http://www.xbrl.org/2003/role/link\">"
                    + "<link:loc xlink:type=\"locator\" xlink:href=\"#f2\" xlink:label=\"fact_f2\"/>"
                    + "<link:footnote xlink:type=\"resource\" xlink:label=\"fn2\" xlink:role=\"http://www.xbrl.org/2003/role/footnote\" xml:lang=\"en\">Rated by us</link:footnote>"
                    + "<link:footnoteArc xlink:type=\"arc\" xlink:arcrole=\"http://www.xbrl.org/2003/arcrole/fact-footnote\" xlink:from=\"fact_f2\" xlink:to=\"fn2\"/>"
                    + "</link:footnoteLink></xbrli:xbrl>"));

            InstanceData data = new InstanceClass().ReadInstance(path);

            // The Rating fact is read last and takes its namespace from the default xmlns, since
            // it has no prefix.
            InstanceElement rating = data.insEls.Last();
            Assert.Equal(new[] { Sample.Ns, "Rating", "B" }, new[] { rating.ElementNs, rating.Element, rating.value });
            // Both footnote links are read, in document order.
            Assert.Equal(new[] { "Includes deposits", "Rated by us" }, data.insFns.Select(f => f.FootnoteText));
        }

        [Fact]
        public void AContextWritesItsTypedMemberAsTyped()
        {
            InstanceContext context = Read().insCtxs[0];
            // The typed value contains an ampersand, which GetXml must escape as &amp; inside the
            // typedMember element.
            context.explicitMembers.Add(new ExplicitMember() { prefixDimension = "smp:CodeAxis", prefixTypedDt = "smp:Code", TypedDomian = "A&B" });

            Assert.Contains("<xbrldi:typedMember dimension='smp:CodeAxis'><smp:Code>A&amp;B</smp:Code></xbrldi:typedMember>", context.GetXml());
        }

        [Fact]
        public void ValidContextsComeInTheOrderOfTheMembersAskedFor()
        {
            InstanceData data = Read();
            // Hrefs are set on the read data before its contexts are matched against members that
            // carry hrefs.
            InstanceClass.SetElementHrefs(ref data);
            InstanceClass instance = new InstanceClass();

            List<InstanceContext> contexts = instance.GetValidInstanceContexts(
                new List<ExplicitMember>() { Member("WholesaleMember"), Member("RetailMember") }, data);

            // The member contexts follow the order of the requested members, Wholesale before
            // Retail. The memberless contexts come after them, and their order is not fixed, hence
            // the OrderBy.
            Assert.Equal(new[] { "I2024_Wholesale", "I2024_Retail" }, contexts.Take(2).Select(c => c.Id));
            Assert.Equal(new[] { "D2024", "I2024" }, contexts.Skip(2).Select(c => c.Id).OrderBy(i => i));
            // An instant context yields a single date and a duration yields "start@end". Sorting
            // by length only makes the comparison independent of order.
            Assert.Equal(new[] { "31-Dec-2024", "01-Jan-2024@31-Dec-2024" }, instance.GetUniqueDates(contexts).OrderBy(d => d.Length));
            // Only facts in the two member contexts are returned: 40 for Wholesale and 60 for
            // Retail.
            Assert.Equal(new[] { "40", "60" }, instance.GetValidElements(contexts.Take(2).ToList(), ref data).Select(e => e.value));
            // Only contexts without members are valid when no member is asked for.
            Assert.DoesNotContain(instance.GetValidInstanceContexts(new List<ExplicitMember>(), data), c => c.explicitMembers.Count > 0);
        }

        [Fact]
        public void LoadInstanceDocumentsSetsHrefsFromTheLoadedSchemas()
        {
            // The schemaRef is relative, so the loader finds the schema in the download folder.
            new TaxonomyLoading(Sample.Folder, null, null).LoadInstanceDocuments(new List<string>() { Sample.Instance }, false, true);

            // The loaded instance is kept in the static _Instances list.
            InstanceData data = TaxonomyManaging._Instances.Single();
            Assert.Equal(Sample.Href("Cash"), data.insEls[0].ElementHref);
            ExplicitMember member = data.insCtxs.Single(c => c.Id == "I2024_Retail").explicitMembers.Single();
            Assert.Equal(Sample.Href("SegmentAxis"), member.DimensionHref);
            Assert.Equal(Sample.Href("RetailMember"), member.DomainHref);

            // The same call with the first flag true leaves one presentation linkbase in _DTS.
            new TaxonomyLoading(Sample.Folder, null, null).LoadInstanceDocuments(new List<string>() { Sample.Instance }, true, true);
            Assert.Single(TaxonomyManaging._DTS.PresentationLinkbases);
        }

        [Fact]
        public void GenerateInstanceWritesWhatWasRead()
        {
            string path = Sample.TempFolder() + "out.xml";
            // Maps the sample namespace to the "smp" prefix for writing; the finally block puts it
            // back to null for the other tests.
            InstanceClass.NamespacesPrefix = new Dictionary<string, string>() { { Sample.Ns, "smp" } };
            try
            {
                bool generated = false;
                // GenerateInstance reports success through the ref flag.
                new InstanceClass().GenerateInstance(Read(), "sample.xsd", new Dictionary<string, string>() { { "smp", Sample.Ns } },
                    new List<string>() { Sample.Ns }, "", ref generated, path);
                Assert.True(generated);
            }
            finally
            {
                InstanceClass.NamespacesPrefix = null;
            }

            XElement root = XDocument.Load(path).Root;
            Assert.Equal(4, root.Elements(Xbrli + "context").Count());
            // Units are written with these ids, in this order.
            Assert.Equal(new[] { "EUR", "Shares", "Pure" }, root.Elements(Xbrli + "unit").Select(u => (string)u.Attribute("id")));
            Assert.Equal("smp:RetailMember", root.Descendants("{http://xbrl.org/2006/xbrldi}explicitMember").First().Value);
            // The three Cash facts keep the order in which they were read.
            Assert.Equal(new[] { "100", "60", "40" }, root.Elements(Smp + "Cash").Select(e => e.Value));
            Assert.Equal("Jane Doe", root.Element(Smp + "Director").Element(Smp + "DirectorName").Value);
            XElement footnoteLink = root.Element(Link + "footnoteLink");
            XElement loc = footnoteLink.Element(Link + "loc"), footnote = footnoteLink.Element(Link + "footnote"), arc = footnoteLink.Element(Link + "footnoteArc");
            // The footnote link is written back with the loc pointing at fact id f1, and with the
            // labels that the arc joins.
            Assert.Equal("#f1", (string)loc.Attribute(Xlink + "href"));
            Assert.Equal("fact_f1", (string)loc.Attribute(Xlink + "label"));
            Assert.Equal("fn1", (string)footnote.Attribute(Xlink + "label"));
            Assert.Equal(new[] { "fact_f1", "fn1" }, new[] { (string)arc.Attribute(Xlink + "from"), (string)arc.Attribute(Xlink + "to") });
        }
    }
}
