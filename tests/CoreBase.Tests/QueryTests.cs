/*
 * Tests the TaxonomyManaging queries over the sample taxonomy that Load puts in the static _DTS.
 * These cover elements and hrefs, labels and references, extended links, calculation arcs,
 * dimensions and domains, entry-point imports, custom types and tuple data. Some tests set static
 * fields such as language or SchemaNameRelPaths. Others graft arcs into the trees that the queries
 * return, since those trees are the shared DTS objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iFileCoreBase.Manage;
using iFileCoreBase.Objects;
using iFileCoreBase.XML;
using Xunit;

namespace CoreBase.Tests
{
    public class QueryTests
    {
        private const string Label = "http://www.xbrl.org/2003/role/label";
        private const string TypesNs = "http://example.com/types";

        private static TaxonomyManaging Load()
        {
            Sample.Load();
            return new TaxonomyManaging();
        }

        [Fact]
        public void ElementsHrefsLabelsAndReferences()
        {
            TaxonomyManaging txm = Load();

            // A schema file name narrows the elements to that schema; an empty name yields a list
            // whose first element is Allowance.
            Assert.Equal(new[] { "Code" }, txm.GetSchemaElements("types.xsd").Select(e => e.Name));
            Assert.Equal("Allowance", txm.GetSchemaElements("").First().Name);
            Assert.Equal("Cash", txm.GetElementDetailByHref(Sample.Href("Cash")).Name);
            Assert.Equal(Sample.Href("Cash"), txm.GetHrefByPrefixName(Sample.Ns, "Cash"));
            // Looking up a name under a namespace that lacks it gives an empty string, not null.
            Assert.Equal("", txm.GetHrefByPrefixName(TypesNs, "Cash"));
            // The "namespace:name" form becomes "prefix:name", using the smp prefix of the sample
            // schema.
            Assert.Equal("smp:Cash", txm.GetPrefixElNameFromNsElName(Sample.Ns + ":Cash"));

            Assert.Equal("Total assets", txm.GetLabelValue(Sample.Href("Assets"), "http://www.xbrl.org/2003/role/totalLabel"));
            // When no label has the requested role, the href itself is returned.
            Assert.Equal(Sample.Href("Assets"), txm.GetLabelValue(Sample.Href("Assets"), "http://www.xbrl.org/2003/role/terseLabel"));
            // The language is static; the finally block restores "en" so the other tests get
            // English labels.
            TaxonomyManaging.language = "de";
            try
            {
                Assert.Equal("Zahlungsmittel", txm.GetLabelValue(Sample.Href("Cash"), Label));
            }
            finally
            {
                TaxonomyManaging.language = "en";
            }

            ReferenceNode reference = txm.GetReferenceDetailByHref(Sample.Href("Cash")).Single();
            Assert.Equal(new[] { "IAS", "7", "6" }, new[] { reference.Name, reference.Number, reference.Paragraph });
            // The second reference link reuses the first one's labels for another concept.
            Assert.Equal("1", txm.GetReferenceDetailByHref(Sample.Href("Assets")).Single().Number);
            // A concept with no reference gives an empty list.
            Assert.Empty(txm.GetReferenceDetailByHref(Sample.Href("Receivables")));
        }

        [Fact]
        public void ExtendedLinksAreMergedByRoleAndTitledFromTheirRoleTypes()
        {
            List<TaxonomyManaging.ExtendedLink> links = Load().GetExtendedLinks("");

            // One link is returned per role, so the two titles stand for the merged links.
            Assert.Equal(new[] { "Balance Sheet", "Share Capital" }, links.Select(l => l.Title));
            // GetShortUsedOn drops the role URI prefix, so the full calculationLinkbaseRef URI
            // becomes "calculationLinkbaseRef".
            Assert.Equal(new[] { "presentationLinkbaseRef", "calculationLinkbaseRef", "definitionLinkbaseRef" }, links[0].GetShortUsedOn());
            // Href combines the schema file name, "#" and the role type id.
            Assert.Equal("sample.xsd#BalanceSheet", links[0].Href);
            Assert.Equal(new[] { Sample.BalanceSheet },
                new TaxonomyManaging().GetExtendedLinks("http://www.xbrl.org/2003/role/calculationLinkbaseRef").Select(l => l.RoleUri));
        }

        [Fact]
        public void CalculationArcsRootsAndWeightProducts()
        {
            TaxonomyManaging txm = Load();

            // The children of Assets have weights 1, 1 and -1, in that order.
            Assert.Equal(new double[] { 1, 1, -1 }, txm.GetCalculationArcs(Sample.BalanceSheet, Sample.Href("Assets")).Select(a => a.Weight));
            Assert.True(txm.IsRootCalculationElement(Sample.BalanceSheet, Sample.Href("Assets")));
            Assert.False(txm.IsRootCalculationElement(Sample.BalanceSheet, Sample.Href("Cash")));

            bool found = false;
            string link = null;
            // For Allowance, the call returns its weight of -1, sets found, and puts the balance
            // sheet role into link.
            Assert.Equal(-1, txm.GetElementFromCalculationLinkbase("http://example.com/role/Balance", Sample.Href("Allowance"), 0, ref found, ref link));
            Assert.True(found);
            Assert.Equal(Sample.BalanceSheet, link);

            found = false;
            // For SharesIssued, the call returns 1 and leaves found false.
            Assert.Equal(1, txm.GetElementFromCalculationLinkbase("http://example.com/role/Balance", Sample.Href("SharesIssued"), 0, ref found, ref link));
            Assert.False(found);
            // A link without calculation arcs gives null, not an empty list.
            Assert.Null(txm.GetFlatCalculationArcs(Sample.Shares, false));
        }

        [Fact]
        public void DimensionsHypercubesDomainsAndArcroles()
        {
            TaxonomyManaging txm = Load();
            string table = Sample.Href("SegmentTable"), axis = Sample.Href("SegmentAxis");

            Assert.Equal(new[] { table }, txm.GetAllHypercubeElements());
            Assert.Equal(new[] { axis }, txm.GetAllDimensionElements());
            // The result maps each hypercube href to its dimension hrefs.
            Assert.Equal(new[] { axis }, txm.GetHypercubeDimensionDetails(Sample.BalanceSheet)[table]);
            // A role with no hypercube gives null.
            Assert.Null(txm.GetHypercubeDimensionDetails(Sample.Shares));
            Assert.Equal(new[] { Sample.Href("RetailMember"), Sample.Href("WholesaleMember") }, txm.GetDimensionDomainListDefinition(table, false)[axis]);
            // With true the domain itself comes first; with false only the members are listed.
            Assert.Equal(Sample.Href("SegmentDomain"), txm.GetDimensionDomainListDefinition(table, true)[axis].First());
            Assert.Equal(new[] { ArcRoleType.Hyc_All, ArcRoleType.Hyc_Dim, ArcRoleType.Dim_Dom, ArcRoleType.Dom_Mem }, txm.GetDefArcRoles());

            // The hypercube stands under the second top-level arc of the link.
            txm.GetPresentationArcs(Sample.BalanceSheet).Insert(0, txm.GetPresentationArcs(Sample.Shares).Single());
            // Inserting the Shares arc at index 0 makes the balance sheet's own arc the second
            // top-level arc, and the members are still found.
            Assert.Equal(new[] { Sample.Href("RetailMember"), Sample.Href("WholesaleMember") }, txm.GetDimensionDomainList(table, Sample.BalanceSheet)[axis]);
        }

        /// <summary>
        /// Builds a domain-member arc between two sample concepts, named as Sample.Href takes them.
        /// </summary>
        private static DefinitionArc Member(string from, string to) =>
            new DefinitionArc() { ArcRole = ArcRoleType.Dom_Mem, FromHref = Sample.Href(from), ToHref = Sample.Href(to) };

        [Fact]
        public void DomainChainsClimbBackToTheParentOfAShallowerSibling()
        {
            TaxonomyManaging txm = Load();
            string table = Sample.Href("SegmentTable"), axis = Sample.Href("SegmentAxis");
            // Walks down the single definition arc tree, from the table arc through the axis and
            // the domain, to the first member arc, RetailMember.
            DefinitionArc retail = TaxonomyManaging._DTS.DefinitionLinkbases.Single().DefinitionLinks.Single().DefArcs.Single()
                .Children.Single(a => a.ToHref == table).Children.Single().Children.Single().Children.First();
            // Grafts a chain Cash > Receivables > Allowance under RetailMember, then Assets as a
            // shallower sibling of Cash.
            DefinitionArc cash = Member("RetailMember", "Cash"), receivables = Member("Cash", "Receivables");
            receivables.Children.Add(Member("Receivables", "Allowance"));
            cash.Children.Add(receivables);
            retail.Children.Add(cash);
            retail.Children.Add(Member("RetailMember", "Assets"));
            List<int> indents = null;
            List<string> parents = null;

            // The traversal is depth-first. After Allowance at depth 3, Assets at depth 1 climbs
            // back to RetailMember as its parent, and WholesaleMember at depth 0 has no parent.
            Assert.Equal(new[] { "RetailMember", "Cash", "Receivables", "Allowance", "Assets", "WholesaleMember" }.Select(Sample.Href),
                txm.GetAllDomainHrefForDimHref(axis, table, ref indents, ref parents));
            Assert.Equal(new[] { 0, 1, 2, 3, 1, 0 }, indents);
            // Each parent path joins its ancestors with "::"; stripping Sample.Href("") from each
            // leaves only the names.
            Assert.Equal(new[] { "", "RetailMember", "RetailMember::Cash", "RetailMember::Cash::Receivables", "RetailMember", "" },
                parents.Select(p => p.Replace(Sample.Href(""), "")));
        }

        [Fact]
        public void EntryPointImportsAndLinkbaseRefs()
        {
            TaxonomyManaging txm = Load();
            // The static map gives the entry schema its relative path, which then prefixes each
            // linkbase href with "tax/".
            TaxonomyLoading.SchemaNameRelPaths = new Dictionary<string, string>() { { "sample.xsd", "tax/sample.xsd" } };

            Assert.Equal("types.xsd", txm.GetImportsForEntryPoint().Single().ImpSchLoc);
            // The calculation, label and reference linkbase refs are returned, in this order.
            Assert.Equal(new[] { "tax/sample-cal.xml", "tax/sample-lab.xml", "tax/sample-ref.xml" }, txm.GetLinkBaseRefForEntryPoint().Select(l => l.Href));
        }

        [Fact]
        public void CustomTypesComeFromTheSchemasAndNewTypes()
        {
            string download = Sample.TempFolder();
            // NewTypes.xml in the download folder adds a type; its empty length and pattern
            // attributes sit beside minlength 1 and maxlength 4.
            File.WriteAllText(download + "NewTypes.xml",
                "<types><type name=\"shortTextType\" base=\"xbrli:stringItemType\" length=\"\" minlength=\"1\" maxlength=\"4\" pattern=\"\" /></types>");
            new TaxonomyLoading(download, null, null).LoadEntireTaxonomy(Sample.Entry, true, true);
            TaxonomyManaging txm = new TaxonomyManaging();

            // The custom type is found by its schema-relative href, and it carries the length and
            // documentation from types.xsd.
            CustomItemType code = txm.GetCustItemTypeByHref("types.xsd#typ_codeType");
            Assert.Equal(2, code.Length);
            Assert.Equal("Two capital letters", code.Documentation);
            CustomItemType shortText = TaxonomyManaging._DTS.CustType.Single(t => t.ItemTye == "shortTextType");
            Assert.Equal(new double?[] { 1, 4 }, new[] { shortText.MinLength, shortText.MaxLength });
            // The custom types from the schemas and from NewTypes.xml are listed together, in this
            // order.
            Assert.Equal(new[] { "codeType", "ratingItemType", "shortTextType" }, TaxonomyManaging._DTS.CustType.Select(t => t.ItemTye));
        }

        [Fact]
        public void TupleDataIsFoundByHref()
        {
            TupleChildData director = Load().GetTupleChildDataByHref(Sample.Href("Director"));

            Assert.Equal(Sample.Href("Director"), director.Href);
            Assert.Equal(new[] { Sample.Href("DirectorName"), Sample.Href("DirectorFee") }, director.TupleChild.Select(c => c.Href));
            // DirectorName is required once and DirectorFee may be left out.
            Assert.Equal(new int?[] { 1, 0 }, director.TupleChild.Select(c => c.MinOccurs));
        }
    }
}
