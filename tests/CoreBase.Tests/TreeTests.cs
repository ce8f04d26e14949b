/*
 * Builds the presentation, calculation and definition trees of the balance-sheet role as WinForms
 * TreeNode hierarchies through TaxonomyHelper. Each test checks node texts and order, and the arc
 * kept in each node's Tag. Each test creates its own helper from a new temp folder and the sample
 * entry schema. Texts and Child look only one level down, so deeper checks chain Child calls by
 * label.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using iFileCoreBase.Objects;
using iFileCoreBase.Render;
using Xunit;

namespace CoreBase.Tests
{
    public class TreeTests
    {
        /// <summary>
        /// The helper is given a new empty temp folder and the sample entry schema on every call.
        /// </summary>
        private static TaxonomyHelper LoadHelper() => new TaxonomyHelper(Sample.TempFolder(), Sample.Entry);

        /// <summary>
        /// Returns the texts of the direct children only, in node order.
        /// </summary>
        private static string[] Texts(TreeNode node) => node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        /// <summary>
        /// Single throws unless exactly one child has that text, so labels must be unique among
        /// siblings.
        /// </summary>
        private static TreeNode Child(TreeNode node, string text) => node.Nodes.Cast<TreeNode>().Single(n => n.Text == text);

        [Fact]
        public void PresentationTreeHoldsTheLinkInOrderAndHandsBackItsTuples()
        {
            // tuples starts null and is filled through ref by GetPresentationTree.
            List<TupleChildData> tuples = null;
            TreeNode root = LoadHelper().GetPresentationTree(Sample.BalanceSheet, ref tuples);

            // The root node's text is the role URI itself, and the nodes below it carry concept
            // labels.
            Assert.Equal(Sample.BalanceSheet, root.Text);
            Assert.Equal(new[] { "Balance sheet" }, Texts(root));
            TreeNode top = root.Nodes[0];
            // IsType checks the exact type of the Tag and returns it cast, so the node keeps the
            // arc that produced it.
            PresentationArc topArc = Assert.IsType<PresentationArc>(top.Tag);
            Assert.Equal(Sample.Href("BalanceSheetAbstract"), topArc.FromHref);
            Assert.Equal(new[] { "Cash and cash equivalents", "Trade receivables", "Allowance for doubtful debts", "Total assets", "Segments" }, Texts(top));
            // Four Child lookups go from Segments to Segment table, then Segment axis, then All
            // segments.
            TreeNode domain = Child(Child(Child(Child(top, "Segments"), "Segment table"), "Segment axis"), "All segments");
            Assert.Equal(new[] { "Retail", "Wholesale" }, Texts(domain));
            // The second member's arc points at the Wholesale member.
            Assert.Equal(Sample.Href("WholesaleMember"), ((PresentationArc)domain.Nodes[1].Tag).ToHref);

            // Exactly one tuple is handed back, and its parent element is Director.
            Assert.Equal("Director", tuples.Single().ParentElement.Name);
        }

        [Fact]
        public void CalculationTreeHoldsTheSummationsInOrder()
        {
            TreeNode root = LoadHelper().GetCalculationTree(Sample.BalanceSheet);

            // The calculation tree's top node reads "Assets", while the presentation tree shows
            // this concept as "Total assets".
            Assert.Equal(new[] { "Assets" }, Texts(root));
            CalculationArc topArc = Assert.IsType<CalculationArc>(root.Nodes[0].Tag);
            Assert.Equal(Sample.Href("Assets"), topArc.FromHref);
            Assert.Equal(new[] { "Cash and cash equivalents", "Trade receivables", "Allowance for doubtful debts" }, Texts(root.Nodes[0]));
            // The third child, the allowance, carries weight -1, so it is subtracted in the
            // summation.
            Assert.Equal(-1, ((CalculationArc)root.Nodes[0].Nodes[2].Tag).Weight);
        }

        [Fact]
        public void DefinitionTreeHoldsTheDimensionalStructure()
        {
            TreeNode root = LoadHelper().GetDefinitionTree(Sample.BalanceSheet);

            Assert.Equal(new[] { "Balance sheet" }, Texts(root));
            TreeNode top = root.Nodes[0];
            Assert.Equal(Sample.Href("BalanceSheetAbstract"), ((DefinitionArc)top.Tag).FromHref);
            // The segment table is listed first under the abstract, ahead of the line items and
            // Assets.
            Assert.Equal(new[] { "Segment table", "Cash and cash equivalents", "Trade receivables", "Allowance for doubtful debts", "Assets" }, Texts(top));
            TreeNode axis = Child(Child(top, "Segment table"), "Segment axis");
            Assert.Equal(new[] { "All segments" }, Texts(axis));
            // axis.Nodes[0] is the All segments domain, and its members come in the order Retail,
            // Wholesale.
            Assert.Equal(new[] { "Retail", "Wholesale" }, Texts(axis.Nodes[0]));
        }
    }
}
