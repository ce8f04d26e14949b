/*
 * Exercises the taxonomy-wide search and the type validator after Sample.Load has loaded the whole
 * sample taxonomy. Search results land in the search object's hs dictionary. Each key is a role
 * URI plus a link-kind suffix, and each value holds the hrefs of the matching concepts. The
 * validator checks a value against the simple-type restrictions declared in the types schema. The
 * last test works only with XBRL instance type names and does not load the sample first.
 */
using iFileCoreBase.Manage;
using iFileCoreBase.XML;
using Xunit;

namespace CoreBase.Tests
{
    public class SearchAndValidateTests
    {
        private const string TypesNs = "http://example.com/types";

        [Fact]
        public void SearchFindsTheRolesThatHoldTheMatchingConcept()
        {
            // Load has to run first so the search has a loaded taxonomy to walk.
            Sample.Load();
            TaxonomySearch search = new TaxonomySearch();
            // The query differs in case from the label "Cash and cash equivalents" and leaves out
            // a word, yet it still matches.
            search.SearchPresentation("CASH equivalents");

            // Keys come back in the order presentation, calculation, definition, each built from
            // the role URI, a space, a colon and the link kind.
            Assert.Equal(new[] { Sample.BalanceSheet + " :Presentation", Sample.BalanceSheet + " :Calculation", Sample.BalanceSheet + " :Defination" }, search.hs.Keys);
            // Under the calculation key only Cash is listed, not its parent Assets.
            Assert.Equal(new[] { Sample.Href("Cash") }, search.hs[Sample.BalanceSheet + " :Calculation"]);

            // A root concept of a calculation or definition link is a direct hit.
            TaxonomySearch total = new TaxonomySearch();
            // "total ASSETS" matches the label of Assets, the root of the calculation link, so the
            // root concept's own href is the hit.
            total.SearchPresentation("total ASSETS");
            Assert.Equal(new[] { Sample.Href("Assets") }, total.hs[Sample.BalanceSheet + " :Calculation"]);
            TaxonomySearch balance = new TaxonomySearch();
            balance.SearchPresentation("balance sheet");
            Assert.Equal(new[] { Sample.Href("BalanceSheetAbstract") }, balance.hs[Sample.BalanceSheet + " :Defination"]);

            TaxonomySearch none = new TaxonomySearch();
            // A repeated query word fails here because the labels hold "assets" once, while
            // MatchString accepts "net net" against text that holds "net" twice, so each repeat
            // needs its own occurrence.
            none.SearchPresentation("assets assets");
            Assert.Empty(none.hs);
            Assert.True(none.MatchString("Net income net", "net net"));
        }

        [Fact]
        public void ValidateDataChecksTheTypesRestriction()
        {
            Sample.Load();
            // ValidateData fills error through ref, and each expected message starts with a space.
            string error = null;

            // "D" lies outside the enumeration A, B, C of ratingItemType, so the message lists the
            // allowed values.
            Assert.False(XbrlType.ValidateData("ratingItemType", TypesNs, "D", ref error));
            Assert.Equal(" Data-Value must be one of the following values:[A],[B],[C]", error);
            // codeType restricts both length (2) and pattern ([A-Z]+): "ABC" breaks the length,
            // and "A1" has the right length but breaks the pattern.
            Assert.False(XbrlType.ValidateData("codeType", TypesNs, "ABC", ref error));
            Assert.Equal(" Data-Value must be of length 2", error);
            Assert.False(XbrlType.ValidateData("codeType", TypesNs, "A1", ref error));
            Assert.Equal(" Data-Value must be of pattern [A-Z]+", error);
            // The overload without the ref error argument gives the same verdict, and "1A" fails
            // on the pattern.
            Assert.False(XbrlType.ValidateData("codeType", TypesNs, "1A"));
            Assert.True(XbrlType.ValidateData("codeType", TypesNs, "AB"));
            Assert.True(XbrlType.ValidateData("ratingItemType", TypesNs, "B"));
            // By the expected value, ratingItemType resolves to the token type as its known base.
            Assert.Equal(XbrlType.TokenType, XbrlType.GetKnownBaseType(TypesNs + ":ratingItemType"));
            // The lookup takes a prefixed name, and codeType yields two restrictions, matching its
            // length and pattern checks.
            Assert.Equal(2, XbrlType.GetSimpleRestrictionFromComplexType("typ:codeType").Length);
        }

        [Fact]
        public void DateTimeItemTypeIsAKnownNonNumericType()
        {
            const string dateTime = "http://www.xbrl.org/2003/instance:dateTimeItemType";

            // dateTimeItemType is a known XBRL type but not a numeric one, while Monetary is
            // numeric.
            Assert.False(XbrlType.IsNumericType(dateTime));
            Assert.True(XbrlType.IsKnownXbrlType(dateTime));
            // Looking up the short local name gives back the full expanded name.
            Assert.Equal(dateTime, XbrlType.GetXbrlTypeFromShort("dateTimeItemType"));
            Assert.True(XbrlType.IsNumericType(XbrlType.Monetary));
        }
    }
}
