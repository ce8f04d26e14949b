/*
 * Reads the sample entry schema, a second types schema and the sample definition linkbase with the
 * library's readers, and checks what they store: qualified names expanded to namespace-colon-local
 * form, tuple children, imports and dimensional arc attributes. Each test builds its own reader
 * over files in the test data folder, and none of them calls Sample.Load first.
 */
using System.Linq;
using iFileCoreBase.Objects;
using iFileCoreBase.XML;
using Xunit;

namespace CoreBase.Tests
{
    public class SchemaReaderTests
    {
        /// <summary>
        /// A new SchemaClass is built on each call, and the schema is read straight from sample.xsd
        /// in the Data folder.
        /// </summary>
        private static XsdSchema ReadEntry() => new SchemaClass().ReadSchema(Sample.Entry);

        [Fact]
        public void QNameValuesAreStoredExpanded()
        {
            XsdSchema schema = ReadEntry();
            // Single throws unless exactly one element in the schema is named Cash.
            XsdElement cash = schema.Elements.Single(e => e.Name == "Cash");
            Assert.Equal(XbrlType.Monetary, cash.Type);
            // The expected value shows a prefixed QName stored as the namespace URI, a colon and
            // the local name.
            Assert.Equal("http://www.xbrl.org/2003/instance:item", cash.SubstitutionGroup);
            Assert.Equal("instant", cash.PeriodType);
            Assert.Equal("debit", cash.Balance);
            Assert.Equal("http://xbrl.org/2005/xbrldt:hypercubeItem", schema.Elements.Single(e => e.Name == "SegmentTable").SubstitutionGroup);
            // A type from the imported types namespace is expanded the same way, so it need not be
            // one of the XbrlType constants.
            Assert.Equal("http://example.com/types:ratingItemType", schema.Elements.Single(e => e.Name == "Rating").Type);

            // types.xsd binds the schema namespace to another prefix.
            XsdSchema types = new SchemaClass().ReadSchema(Sample.Folder + "types.xsd");
            // The base type comes out under the XMLSchema namespace URI whatever prefix types.xsd
            // uses, so expansion follows each file's own namespace bindings.
            Assert.Equal("http://www.w3.org/2001/XMLSchema:token", types.SimpleTypes.Single().BaseType);
            // The complex type's base must compare equal to the library constant
            // XbrlType.TokenType.
            Assert.Equal(XbrlType.TokenType, types.ComplexTypes.Single().BaseType);
        }

        [Fact]
        public void OnlyTuplesGetTupleChildrenWithTheirExpandedRefs()
        {
            XsdSchema schema = ReadEntry();
            XsdElement director = schema.Elements.Single(e => e.Name == "Director");
            // Child refs are expanded with the sample namespace and kept in document order.
            Assert.Equal(new[] { Sample.Ns + ":DirectorName", Sample.Ns + ":DirectorFee" }, director.TupleChildren.Select(c => c.ElementRef));
            // MinOccurs reads 1 and 0, and a null MaxOccurs shows that no maxOccurs value was
            // stored for either child.
            Assert.Equal(new int?[] { 1, 0 }, director.TupleChildren.Select(c => c.MinOccurs));
            Assert.Equal(new int?[] { null, null }, director.TupleChildren.Select(c => c.MaxOccurs));
            // Assert.Null demands null rather than an empty list for every element other than
            // Director.
            Assert.All(schema.Elements.Where(e => e != director), e => Assert.Null(e.TupleChildren));
        }

        [Fact]
        public void ImportsWithoutALocationAreLeftOut()
        {
            // Single fails unless exactly one import survives reading, and that import carries
            // both its namespace and its schema location.
            Import import = ReadEntry().Imports.Single();
            Assert.Equal("http://example.com/types", import.ImpNs);
            Assert.Equal("types.xsd", import.ImpSchLoc);
        }

        [Fact]
        public void DefinitionReaderKeepsArcroleRefsAndDimensionalAttributes()
        {
            DefinitionLinkbase linkbase = new DefinitionClasses().ReadDefinitionLinkbase(Sample.Folder + "sample-def.xml");
            // The four arcrole refs must appear in this order: all, hypercube-dimension,
            // dimension-domain, domain-member.
            Assert.Equal(new[] { ArcRoleType.Hyc_All, ArcRoleType.Hyc_Dim, ArcRoleType.Dim_Dom, ArcRoleType.Dom_Mem },
                linkbase.ArcRoles.Select(a => a.ArcroleURI));

            // The walk goes from the single link to its single root arc, then to that root's first
            // child, which must be the all arc.
            DefinitionArc all = linkbase.DefinitionLinks.Single().DefArcs.Single().Children.First();
            Assert.Equal(ArcRoleType.Hyc_All, all.ArcRole);
            Assert.True(all.Closed);
            Assert.Equal("segment", all.ContextElement);
            // Two levels below the all arc sits the dimension-domain arc: all, then
            // hypercube-dimension, then dimension-domain.
            DefinitionArc domain = all.Children.Single().Children.Single();
            // Usable is false on the dimension-domain arc, while every member arc below it reads
            // as usable.
            Assert.False(domain.Usable);
            Assert.True(domain.Children.All(c => c.Usable));
        }
    }
}
