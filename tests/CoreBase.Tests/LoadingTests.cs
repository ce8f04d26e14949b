/*
 * Runs TaxonomyLoading.LoadEntireTaxonomy on the sample taxonomy and checks what it leaves in the
 * static _DTS: both schemas of the import tree, one linkbase of each kind, labels, titles and
 * tuple data. Two tests first alter the presentation linkbase in a temp copy. They then read the
 * error report, hycerrors_sample.txt, which is written beside the entry schema rather than in the
 * download folder.
 */
using System.IO;
using System.Linq;
using iFileCoreBase.Manage;
using iFileCoreBase.Objects;
using Xunit;

namespace CoreBase.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void LoadEntireTaxonomyReadsTheWholeImportTree()
        {
            Sample.Load();
            DTS dts = TaxonomyManaging._DTS;
            TaxonomyManaging txm = new TaxonomyManaging();

            // Holds the entry schema and the types.xsd it imports; the names are sorted so load
            // order does not matter.
            Assert.Equal(new[] { "sample.xsd", "types.xsd" }, dts.XsdSchemas.Select(s => s.FileName).OrderBy(s => s));
            XsdSchema entry = dts.XsdSchemas.Single(s => s.FileName == "sample.xsd");
            Assert.Equal("smp", entry.Prefix);
            Assert.Contains(entry.Elements, e => e.Id == "smp_Cash");
            Assert.Contains(dts.XsdSchemas.Single(s => s.FileName == "types.xsd").Elements, e => e.Id == "typ_Code");
            Assert.Single(dts.PresentationLinkbases);
            Assert.Single(dts.CalculationLinkbases);
            Assert.Single(dts.DefinitionLinkbases);
            Assert.Single(dts.LabelLinkbases);
            Assert.Single(dts.ReferenceLinkbases);

            Assert.Equal("Cash and cash equivalents", txm.GetLabelValue(Sample.Href("Cash"), "http://www.xbrl.org/2003/role/label"));
            // An empty used-on filter returns the links of every kind, each titled from its role
            // type.
            Assert.Equal("Balance Sheet", txm.GetExtendedLinks("").Single(l => l.RoleUri == Sample.BalanceSheet).Title);
            // Director is the only tuple, and its children are listed in schema order.
            TupleChildData director = dts.TplData.Single();
            Assert.Equal("Director", director.ParentElement.Name);
            Assert.Equal(new[] { "DirectorName", "DirectorFee" }, director.TupleChild.Select(c => c.ParentElement.Name));
        }

        [Fact]
        public void ATotalWithoutATotalLabelIsReportedBesideTheEntry()
        {
            string folder = Sample.TempFolder();
            Sample.CopyTo(folder);
            // Removing every totalLabel preferredLabel attribute leaves the Assets total without
            // its total label.
            File.WriteAllText(folder + "sample-pre.xml",
                File.ReadAllText(folder + "sample-pre.xml").Replace(" preferredLabel=\"http://www.xbrl.org/2003/role/totalLabel\"", ""));

            new TaxonomyLoading(Sample.TempFolder(), null, null).LoadEntireTaxonomy(folder + "sample.xsd", true, true);

            // Comparing the whole file text means the report holds this single message and nothing
            // else.
            Assert.Equal("CALCULATION ERROR>> TOTAL LABEL NOT FOUND, SHEET: " + Sample.BalanceSheet + " ELEMENT :" + Sample.Href("Assets"),
                File.ReadAllText(folder + "hycerrors_sample.txt"));
        }

        [Fact]
        public void ATopLevelHypercubeIsCheckedAndTheCheckGoesOn()
        {
            string folder = Sample.TempFolder();
            Sample.CopyTo(folder);
            // The opening tag of the balance sheet link serves as the anchor, so the Replace below
            // inserts the Tables link just before it.
            string balanceSheet = " <link:presentationLink xlink:type=\"extended\" xlink:role=\"" + Sample.BalanceSheet + "\">";
            string Loc(string name, string label) => "<link:loc xlink:type=\"locator\" xlink:href=\"" + Sample.Href(name) + "\" xlink:label=\"" + label + "\"/>";
            string Arc(string from, string to, int order) =>
                "<link:presentationArc xlink:type=\"arc\" xlink:arcrole=\"http://www.xbrl.org/2003/arcrole/parent-child\" xlink:from=\"" + from + "\" xlink:to=\"" + to + "\" order=\"" + order + "\"/>";
            // The first root of this link is the hypercube itself; the second holds it at order 2.
            string tables = "<link:presentationLink xlink:type=\"extended\" xlink:role=\"http://example.com/role/Tables\">" +
                Loc("SegmentTable", "T") + Loc("SegmentAxis", "X") + Loc("SegmentAbstract", "S") + Loc("SegmentTable", "T2") +
                Arc("T", "X", 1) + Arc("S", "T2", 2) + "</link:presentationLink>";
            File.WriteAllText(folder + "sample-pre.xml", File.ReadAllText(folder + "sample-pre.xml").Replace(balanceSheet, tables + balanceSheet));

            new TaxonomyLoading(Sample.TempFolder(), null, null).LoadEntireTaxonomy(folder + "sample.xsd", true, true);

            // Other lines may precede this one; the check reports the hypercube found at order 2
            // instead of stopping after the first root.
            Assert.Contains(Sample.Href("SegmentTable") + " has order 2 in presentation linkbase", File.ReadAllLines(folder + "hycerrors_sample.txt"));
        }
    }
}
