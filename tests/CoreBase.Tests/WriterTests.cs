/*
 * Builds link objects in memory and writes them as linkbase or schema XML with the library's
 * static writers. Each text is saved to a temp file and read back with the matching reader, then
 * the test checks what survived the round trip. The roleTypes list passed by ref collects the role
 * types the writers add, so a later write in the same test sees entries from earlier ones. Further
 * tests cover numbers under a comma-decimal culture, arcs that loop back to an ancestor, and how
 * CompareTo orders label and presentation arcs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using iFileCoreBase.Manage;
using iFileCoreBase.Objects;
using iFileCoreBase.XML;
using Xunit;

namespace CoreBase.Tests
{
    public class WriterTests
    {
        private const string Role = "http://example.com/role/Written";

        /// <summary>
        /// Checks that the text parses, then stores it for a reader.
        /// </summary>
        private static string Save(string text, string name)
        {
            // Parse throws on malformed XML, so bad writer output fails here rather than inside a
            // reader.
            XDocument.Parse(text);
            // TempFolder ends in a separator, so the name is appended directly, and each call gets
            // a new folder, so reusing a name never collides.
            string path = Sample.TempFolder() + name;
            File.WriteAllText(path, text);
            return path;
        }

        private static T Arc<T>(string from, string to, double order) where T : new()
        {
            // dynamic lets one helper set the same-named properties on presentation, calculation
            // and definition arcs, and a missing property fails only at run time.
            dynamic arc = new T();
            // A null name gives a null href, which produces an arc with no target.
            arc.FromHref = from == null ? null : Sample.Href(from);
            arc.ToHref = to == null ? null : Sample.Href(to);
            // Labels are the bare names, so arcs that share a name also share a label.
            arc.FromLabel = from;
            arc.ToLabel = to;
            arc.Order = order;
            return arc;
        }

        [Fact]
        public void PresentationLinkbaseReadsBackInBothForms()
        {
            PresentationLink link = new PresentationLink() { Role = Role, Title = "Written" };
            // Arcs at orders 1 and 3 both run Assets to Cash, order 4 points Cash at itself, and
            // order 5 has no target. The read-back keeps only Cash at 1 and Receivables at 2.
            link.PresArcs.Add(Arc<PresentationArc>("Assets", "Cash", 1));
            link.PresArcs.Add(Arc<PresentationArc>("Assets", "Cash", 3));
            link.PresArcs.Add(Arc<PresentationArc>("Cash", "Cash", 4));
            link.PresArcs.Add(Arc<PresentationArc>("Assets", "Receivables", 2));
            // Last() is the Receivables arc just added, so the total label role goes on that arc.
            link.PresArcs.Last().PreferredLabel = "http://www.xbrl.org/2003/role/totalLabel";
            link.PresArcs.Add(Arc<PresentationArc>("Assets", null, 5));
            link.PresArcs.ForEach(a => a.ArcRole = ArcRoleType.Par_Ch);
            List<RoleType> roleTypes = new List<RoleType>();
            // fixedRoles is passed by ref too, and its role ref is expected after the one for the
            // written role.
            List<RoleRef> fixedRoles = new List<RoleRef>() { new RoleRef() { Href = "sample.xsd#BalanceSheet", RoleUri = Sample.BalanceSheet } };

            string text = PresentationClasses.WritePresentationLinkbase(ref roleTypes, ref fixedRoles, new List<PresentationLink>() { link }, "ext.xsd");

            PresentationLinkbase read = new PresentationClasses().ReadPresentationLinkbase(Save(text, "pre.xml"));
            // The written role's ref is ext.xsd plus the role id, followed by the fixed role's
            // ref.
            Assert.Equal(new[] { "ext.xsd#Written", "sample.xsd#BalanceSheet" }, read.Roles.Select(r => r.Href));
            // The reader gives one root arc whose ToHref is Assets, and Assets' children hang
            // below it.
            PresentationArc root = read.PresentationLinks.Single().PresArcs.Single();
            Assert.Equal(Sample.Href("Assets"), root.ToHref);
            Assert.Equal(new[] { Sample.Href("Cash"), Sample.Href("Receivables") }, root.Children.Select(a => a.ToHref));
            Assert.Equal(new double[] { 1, 2 }, root.Children.Select(a => a.Order));
            Assert.Equal("http://www.xbrl.org/2003/role/totalLabel", root.Children[1].PreferredLabel);
            // The writer added a role type with id Written, used only on presentationLink.
            Assert.Equal("link:presentationLink", roleTypes.Single(r => r.Id == "Written").UsedOn.Single());

            PresentationLink second = new PresentationLink() { Role = Role, Title = "Written" };
            second.PresArcs.Add(Arc<PresentationArc>("Assets", "Allowance", 1));
            PresentationLink other = new PresentationLink() { Role = Role, Title = "Other" };
            // This overload takes no fixed roles, and the Other link has no arcs.
            string text2 = PresentationClasses.WritePresentationLinkbase(ref roleTypes, new List<PresentationLink>() { second, other }, "ext.xsd");
            PresentationLinkbase read2 = new PresentationClasses().ReadPresentationLinkbase(Save(text2, "pre2.xml"));
            Assert.Equal(Sample.Href("Allowance"), read2.PresentationLinks[0].PresArcs.Single().Children.Single().ToHref);
            // Both links carry the same role URI, so only one role ref is read back.
            Assert.Equal("ext.xsd#Written", read2.Roles.Single().Href);
            // roleTypes still holds one entry with one UsedOn, so writing the same role again adds
            // no duplicate.
            Assert.Equal("link:presentationLink", roleTypes.Single().UsedOn.Single());
        }

        [Fact]
        public void CalculationLinkbaseReadsBackWithWeightsAndOrders()
        {
            CalculationLink link = new CalculationLink() { Role = Role, Title = "Written" };
            // The arcs are added with order 2 before order 1, and the read-back lists them by
            // order.
            link.CalcArcs.Add(Arc<CalculationArc>("Assets", "Allowance", 2));
            link.CalcArcs.Add(Arc<CalculationArc>("Assets", "Cash", 1));
            link.CalcArcs[0].Weight = -1;
            link.CalcArcs[1].Weight = 1;
            // A role type supplied up front with id WrittenRole is reused: its id shows up in the
            // role ref href below.
            List<RoleType> roleTypes = new List<RoleType>() { new RoleType() { RoleUri = Role, Id = "WrittenRole" } };
            roleTypes[0].UsedOn.Add("link:calculationLink");

            string text = CalculationClasses.WriteCalculationLinkbase(ref roleTypes, new List<CalculationLink>() { link }, "ext.xsd");

            CalculationArc root = new CalculationClasses().ReadCalculationLinkbase(Save(text, "cal.xml")).CalculationLinks.Single().CalcArcs.Single();
            Assert.Equal(new[] { Sample.Href("Cash"), Sample.Href("Allowance") }, root.Children.Select(a => a.ToHref));
            Assert.Equal(new double[] { 1, -1 }, root.Children.Select(a => a.Weight));
            Assert.Equal(new double[] { 1, 2 }, root.Children.Select(a => a.Order));
            // Saving again under the same name works because Save picks a new folder each time.
            Assert.Equal("ext.xsd#WrittenRole", new CalculationClasses().ReadCalculationLinkbase(Save(text, "cal.xml")).Roles.Single().Href);
            // The existing calculationLink entry is not doubled.
            Assert.Equal("link:calculationLink", roleTypes.Single().UsedOn.Single());
        }

        [Fact]
        public void FractionalNumbersReadBackUnderADecimalCommaCulture()
        {
            PresentationLink presentation = new PresentationLink() { Role = Role, Title = "Written" };
            presentation.PresArcs.Add(Arc<PresentationArc>("Assets", "Cash", 1.5));
            CalculationLink calculation = new CalculationLink() { Role = Role, Title = "Written" };
            calculation.CalcArcs.Add(Arc<CalculationArc>("Assets", "Allowance", 2.5));
            calculation.CalcArcs[0].Weight = -0.5;
            List<RoleType> roleTypes = new List<RoleType>();
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a decimal comma, so culture-sensitive formatting would write 1.5 as
            // "1,5". The assertions check that the fractional values still read back unchanged.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string pre = Save(PresentationClasses.WritePresentationLinkbase(ref roleTypes, new List<PresentationLink>() { presentation }, "ext.xsd"), "pre.xml");
                string cal = Save(CalculationClasses.WriteCalculationLinkbase(ref roleTypes, new List<CalculationLink>() { calculation }, "ext.xsd"), "cal.xml");

                Assert.Equal(1.5, new PresentationClasses().ReadPresentationLinkbase(pre).PresentationLinks.Single().PresArcs.Single().Children.Single().Order);
                CalculationArc arc = new CalculationClasses().ReadCalculationLinkbase(cal).CalculationLinks.Single().CalcArcs.Single().Children.Single();
                Assert.Equal(new[] { 2.5, -0.5 }, new[] { arc.Order, arc.Weight });
            }
            finally
            {
                // The culture is restored even when an assertion throws, so later tests don't
                // format numbers under de-DE.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnArcBackToAnAncestorIsReadAsALeaf()
        {
            PresentationLink presentation = new PresentationLink() { Role = Role, Title = "Written" };
            DefinitionLink definition = new DefinitionLink() { Role = Role, Title = "Written" };
            // The pairs form the chain BalanceSheetAbstract, Cash, Receivables and back to Cash,
            // which is a cycle.
            foreach (string[] pair in new[] { new[] { "BalanceSheetAbstract", "Cash" }, new[] { "Cash", "Receivables" }, new[] { "Receivables", "Cash" } })
            {
                presentation.PresArcs.Add(Arc<PresentationArc>(pair[0], pair[1], 1));
                definition.DefArcs.Add(Arc<DefinitionArc>(pair[0], pair[1], 1));
            }
            List<RoleType> roleTypes = new List<RoleType>();
            string pre = Save(PresentationClasses.WritePresentationLinkbase(ref roleTypes, new List<PresentationLink>() { presentation }, "ext.xsd"), "pre.xml");
            string def = Save(DefinitionClasses.WriteDefinitionLinkbase(ref roleTypes, new List<DefinitionLink>() { definition }, "ext.xsd"), "def.xml");

            PresentationArc cash = new PresentationClasses().ReadPresentationLinkbase(pre).PresentationLinks.Single().PresArcs.Single().Children.Single();
            // The path runs Cash, Receivables, then Cash again, and that second Cash has no
            // children, so reading stops at the repeat instead of looping.
            Assert.Empty(cash.Children.Single().Children.Single().Children);
            DefinitionArc defCash = new DefinitionClasses().ReadDefinitionLinkbase(def).DefinitionLinks.Single().DefArcs.Single().Children.Single();
            // The definition reader keeps the repeated Cash arc as a leaf in the same way.
            Assert.Equal(Sample.Href("Cash"), defCash.Children.Single().Children.Single().ToHref);
            Assert.Empty(defCash.Children.Single().Children.Single().Children);
        }

        [Fact]
        public void DefinitionLinkbaseReadsBackWithDimensionalAttributes()
        {
            DefinitionLink link = new DefinitionLink() { Role = Role, Title = "Written" };
            link.DefArcs.Add(Arc<DefinitionArc>("BalanceSheetAbstract", "SegmentTable", 1));
            link.DefArcs.Add(Arc<DefinitionArc>("SegmentTable", "SegmentAxis", 1));
            link.DefArcs.Add(Arc<DefinitionArc>("SegmentAxis", "SegmentDomain", 1));
            link.DefArcs.Add(Arc<DefinitionArc>("SegmentDomain", "RetailMember", 1));
            // The attributes are set on the all arc (closed, scenario) and the dimension-domain
            // arc (not usable), and each arc gets its dimensional arcrole.
            link.DefArcs[0].ArcRole = ArcRoleType.Hyc_All;
            link.DefArcs[0].Closed = true;
            link.DefArcs[0].ContextElement = "scenario";
            link.DefArcs[1].ArcRole = ArcRoleType.Hyc_Dim;
            link.DefArcs[2].ArcRole = ArcRoleType.Dim_Dom;
            link.DefArcs[2].Usable = false;
            link.DefArcs[3].ArcRole = ArcRoleType.Dom_Mem;
            List<RoleType> roleTypes = new List<RoleType>();

            string text = DefinitionClasses.WriteDefinitionLinkbase(ref roleTypes, new List<DefinitionLink>() { link }, "ext.xsd");

            DefinitionLinkbase read = new DefinitionClasses().ReadDefinitionLinkbase(Save(text, "def.xml"));
            // The read-back declares six arcrole refs, although the arcs use four arcroles.
            Assert.Equal(6, read.ArcRoles.Count);
            DefinitionArc all = read.DefinitionLinks.Single().DefArcs.Single().Children.Single();
            Assert.Equal(new object[] { ArcRoleType.Hyc_All, true, "scenario" }, new object[] { all.ArcRole, all.Closed, all.ContextElement });
            DefinitionArc domain = all.Children.Single().Children.Single();
            Assert.Equal(Sample.Href("SegmentDomain"), domain.ToHref);
            Assert.False(domain.Usable);
            Assert.True(domain.Children.Single().Usable);

            // Replacing the arcrole text in the written XML checks that a notAll arc also reads
            // back with its context element.
            DefinitionArc notAll = new DefinitionClasses().ReadDefinitionLinkbase(Save(text.Replace(ArcRoleType.Hyc_All, ArcRoleType.Hyc_NotAll), "def2.xml"))
                .DefinitionLinks.Single().DefArcs.Single().Children.Single();
            Assert.Equal(new object[] { ArcRoleType.Hyc_NotAll, "scenario" }, new object[] { notAll.ArcRole, notAll.ContextElement });
        }

        [Fact]
        public void LabelLinkbaseReadsBack()
        {
            // The label value holds & and <, which must come out escaped or the Parse inside Save
            // throws.
            string text = LabelLinkbase.GetLabelLinkbaseString(
                new List<Locator>() { new Locator() { Href = Sample.Href("Cash"), Label = "loc_Cash" } },
                new List<LabelArc>() { new LabelArc() { FromLabel = "loc_Cash", To = "lab_Cash" } },
                new List<LabelNode>() { new LabelNode() { Label = "lab_Cash", Role = "http://www.xbrl.org/2003/role/terseLabel", Language = "en-GB", Id = "l1", LabelValue = "Cash & <cash equivalents>" } });

            LabelArc arc = new LabelClasses().ReadLabelLinkbase(Save(text, "lab.xml")).LabelLinks.Single().LabArcs.Single();
            // The language reads back as "en" although "en-GB" was written.
            Assert.Equal(new[] { Sample.Href("Cash"), "Cash & <cash equivalents>", "en", "http://www.xbrl.org/2003/role/terseLabel" },
                new[] { arc.FromHref, arc.LabelValue, arc.Language, arc.Role });
        }

        [Fact]
        public void ArcsSortConsistently()
        {
            // The sort places Ca before Cash and puts both empty values after every non-empty one.
            List<LabelArc> labels = new[] { "", "Cash", "Ca", "", "Cash" }.Select(v => new LabelArc() { LabelValue = v }).ToList();
            labels.Sort();
            Assert.Equal(new[] { "Ca", "Cash", "Cash", "", "" }, labels.Select(l => l.LabelValue));
            // CompareTo returns 0 for equal values, including two empty ones.
            Assert.Equal(0, labels[0].CompareTo(new LabelArc() { LabelValue = "Ca" }));
            Assert.Equal(0, labels[3].CompareTo(labels[4]));

            // The targets differ but the orders match, so the result is 0, and order 2 against
            // order 1 gives 1.
            Assert.Equal(0, Arc<PresentationArc>("Assets", "Cash", 1).CompareTo(Arc<PresentationArc>("Assets", "Allowance", 1)));
            Assert.Equal(1, Arc<PresentationArc>("Assets", "Cash", 2).CompareTo(Arc<PresentationArc>("Assets", "Allowance", 1)));
        }

        [Fact]
        public void SchemaPartsReadBackThroughTheSchemaReader()
        {
            List<RoleType> roleTypes = new List<RoleType>() { new RoleType() { RoleUri = Role, Id = "Written", Definition = "Written role" } };
            roleTypes[0].UsedOn.Add("link:presentationLink");
            // A reference linkbase ref is passed on top of the linkbase file names given to
            // GetAppInfoString.
            List<LinkbaseRef> extra = new List<LinkbaseRef>() { new LinkbaseRef() { Href = "ext-ref.xml", Role = LinkbaseRole.Reference, ArcRole = "http://www.w3.org/1999/xlink/properties/linkbase" } };
            // SchemaNameRelPaths is static, and here it maps types.xsd to ../base/types.xsd, which
            // shows up as the written import location.
            TaxonomyLoading.SchemaNameRelPaths = new Dictionary<string, string>() { { "types.xsd", "../base/types.xsd" } };

            // A minimal schema element wraps the appinfo and import text so the schema reader can
            // parse it, with ext bound to the target namespace.
            string text = "<xsd:schema targetNamespace=\"http://example.com/ext\" xmlns:ext=\"http://example.com/ext\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" "
                + "xmlns:link=\"http://www.xbrl.org/2003/linkbase\" xmlns:xlink=\"http://www.w3.org/1999/xlink\">"
                + RoleType.GetAppInfoString(roleTypes, extra, "ext-pre.xml", "ext-cal.xml", "", "ext-lab.xml")
                + Import.GetImportString(new List<Import>() { new Import() { ImpNs = "http://example.com/types", ImpSchLoc = "types.xsd" } })
                + "</xsd:schema>";

            XsdSchema read = new SchemaClass().ReadSchema(Save(text, "ext.xsd"));
            Assert.Equal("ext", read.Prefix);
            // Refs come back in the order presentation, calculation, label, then the extra
            // reference ref.
            Assert.Equal(new[] { "ext-pre.xml", "ext-cal.xml", "ext-lab.xml", "ext-ref.xml" }, read.LinkbaseRefs.Select(l => l.Href));
            Assert.Equal(LinkbaseRole.Calculation, read.LinkbaseRefs[1].Role);
            RoleType roleType = read.RoleTypes.Single();
            Assert.Equal(new[] { Role, "Written", "Written role", "link:presentationLink" }, new[] { roleType.RoleUri, roleType.Id, roleType.Definition, roleType.UsedOn.Single() });
            // Besides the mapped types import, the writer adds three more imports: the XBRL
            // dimensions schema and two data type schemas.
            Assert.Equal(new[] { "../base/types.xsd", "http://www.xbrl.org/2005/xbrldt-2005.xsd", "http://www.xbrl.org/dtr/type/numeric-2009-12-16.xsd", "http://www.xbrl.org/dtr/type/nonNumeric-2009-12-16.xsd" },
                read.Imports.Select(i => i.ImpSchLoc));
        }
    }
}
