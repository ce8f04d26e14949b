/*
 * Holds the parts of one reference (publisher, name, number, section, paragraph and the like, plus
 * a URI, a role and three dates) and formats them as text for display. GetRefString writes one
 * "Name : value" line for each part that is set. GetShortRefString writes the same values, each
 * after a single space and without the name. Both use the same fixed part order and end every line
 * with Environment.NewLine. Both skip null strings and any date still at DateTime.MinValue.
 */
using System;

namespace iFileCoreBase.Objects
{
    public class ReferenceNode
    {
        private string _publisher;
        private string _name;
        private string _number;
        /// <summary>
        /// The issue date is kept as text, not as a DateTime, so it prints exactly as stored and is
        /// never checked.
        /// </summary>
        private string _issueDate;
        private string _chapter;
        private string _article;
        private string _note;
        private string _section;
        private string _subSection;
        private string _paragraph;
        private string _subParagraph;
        private string _clause;
        private string _subClause;
        private string _appendix;
        private string _example;
        private string _page;
        private string _exhibit;
        private string _footnote;
        private string _sentence;
        private string _uri;
        /// <summary>
        /// The three DateTime fields mark "not set" with DateTime.MinValue, which both string
        /// methods test for.
        /// </summary>
        private DateTime _uriDate;
        private string _role;
        private DateTime _effectiveDate;
        private DateTime _expiryDate;
        private string _label;

        public string Publisher
        {
            get => _publisher;
            set => _publisher = value;
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string Number
        {
            get => _number;
            set => _number = value;
        }

        public string IssueDate
        {
            get => _issueDate;
            set => _issueDate = value;
        }

        public string Chapter
        {
            get => _chapter;
            set => _chapter = value;
        }

        public string Article
        {
            get => _article;
            set => _article = value;
        }

        public string Note
        {
            get => _note;
            set => _note = value;
        }

        public string Section
        {
            get => _section;
            set => _section = value;
        }

        public string SubSection
        {
            get => _subSection;
            set => _subSection = value;
        }

        public string Paragraph
        {
            get => _paragraph;
            set => _paragraph = value;
        }

        public string SubParagraph
        {
            get => _subParagraph;
            set => _subParagraph = value;
        }

        public string Clause
        {
            get => _clause;
            set => _clause = value;
        }
        public string SubClause
        {
            get => _subClause;
            set => _subClause = value;
        }

        public string Appendix
        {
            get => _appendix;
            set => _appendix = value;
        }

        public string Example
        {
            get => _example;
            set => _example = value;
        }

        public string Page
        {
            get => _page;
            set => _page = value;
        }

        public string Exhibit
        {
            get => _exhibit;
            set => _exhibit = value;
        }

        public string Footnote
        {
            get => _footnote;
            set => _footnote = value;
        }

        public string Sentence
        {
            get => _sentence;
            set => _sentence = value;
        }

        public string URI
        {
            get => _uri;
            set => _uri = value;
        }

        public DateTime URIDate
        {
            get => _uriDate;
            set => _uriDate = value;
        }

        public string Role
        {
            get => _role;
            set => _role = value;
        }

        public DateTime EffectiveDate
        {
            get => _effectiveDate;
            set => _effectiveDate = value;
        }

        public DateTime ExpiryDate
        {
            get => _expiryDate;
            set => _expiryDate = value;
        }

        /// <summary>
        /// Label is not part of either text form, so setting it changes neither string.
        /// </summary>
        public string Label
        {
            get => _label;
            set => _label = value;
        }

        /// <summary>
        /// URIDate is set to DateTime.MinValue here, and EffectiveDate and ExpiryDate start at the
        /// same value as the DateTime default. All three dates therefore begin unset and stay out
        /// of the strings until a caller assigns them.
        /// </summary>
        public ReferenceNode()
        {
            URIDate = DateTime.MinValue;
        }

        /// <summary>
        /// Builds the text by repeated concatenation with one check per part. An empty string is
        /// not null, so a part set to "" still gives a line such as "Note : " with nothing after
        /// the colon. With every string null and every date unset, the result is an empty string.
        /// </summary>
        public string GetRefString()
        {
            string str = "";
            if (Publisher != null) str += "Publisher : " + Publisher + System.Environment.NewLine;
            if (Name != null) str += "Name : " + Name + System.Environment.NewLine;
            if (Number != null) str += "Number : " + Number + System.Environment.NewLine;
            if (IssueDate != null) str += "IssueDate : " + IssueDate + System.Environment.NewLine;
            if (Chapter != null) str += "Chapter : " + Chapter + System.Environment.NewLine;
            if (Article != null) str += "Article : " + Article + System.Environment.NewLine;
            if (Note != null) str += "Note : " + Note + System.Environment.NewLine;
            if (Section != null) str += "Section : " + Section + System.Environment.NewLine;
            if (SubSection != null) str += "SubSection : " + SubSection + System.Environment.NewLine;
            if (Paragraph != null) str += "Paragraph : " + Paragraph + System.Environment.NewLine;
            if (SubParagraph != null) str += "SubParagraph : " + SubParagraph + System.Environment.NewLine;
            if (Clause != null) str += "Clause : " + Clause + System.Environment.NewLine;
            if (SubClause != null) str += "SubClause : " + SubClause + System.Environment.NewLine;
            if (Appendix != null) str += "Appendix : " + Appendix + System.Environment.NewLine;
            if (Example != null) str += "Example : " + Example + System.Environment.NewLine;
            if (Page != null) str += "Page : " + Page + System.Environment.NewLine;
            if (Exhibit != null) str += "Exhibit : " + Exhibit + System.Environment.NewLine;
            if (Footnote != null) str += "Footnote : " + Footnote + System.Environment.NewLine;
            if (Sentence != null) str += "Sentence : " + Sentence + System.Environment.NewLine;
            if (URI != null) str += "URI : " + URI + System.Environment.NewLine;
            // A date is printed only when it differs from DateTime.MinValue. The pattern
            // dd-MMM-yyyy gives a two-digit day, the current culture's abbreviated month name and
            // a four-digit year. ExpiryDate is listed before EffectiveDate.
            if (URIDate != null && URIDate != DateTime.MinValue) str += "URIDate : " + URIDate.ToString("dd-MMM-yyyy") + System.Environment.NewLine;
            if (ExpiryDate != null && ExpiryDate != DateTime.MinValue) str += "ExpiryDate : " + ExpiryDate.ToString("dd-MMM-yyyy") + System.Environment.NewLine;
            if (EffectiveDate != null && EffectiveDate != DateTime.MinValue) str += "EffectiveDate : " + EffectiveDate.ToString("dd-MMM-yyyy") + System.Environment.NewLine;
            // The role is not printed whole; it goes through XML.LabelRole.GetShortFromLabelRole,
            // and whatever that returns is printed.
            if (Role != null) str += "Role : " + XML.LabelRole.GetShortFromLabelRole(Role) + System.Environment.NewLine;
            return str;
        }

        /// <summary>
        /// Uses the same parts, order and skip rules as GetRefString, but each line holds only a
        /// space and the value. The output therefore cannot show which part a value came from: a
        /// Section of 4 and a Page of 12 print as " 4" and " 12" on two lines.
        /// </summary>
        public string GetShortRefString()
        {
            string str = "";
            if (Publisher != null) str += " " + Publisher + System.Environment.NewLine;
            if (Name != null) str += " " + Name + System.Environment.NewLine;
            if (Number != null) str += " " + Number + System.Environment.NewLine;
            if (IssueDate != null) str += " " + IssueDate + System.Environment.NewLine;
            if (Chapter != null) str += " " + Chapter + System.Environment.NewLine;
            if (Article != null) str += " " + Article + System.Environment.NewLine;
            if (Note != null) str += " " + Note + System.Environment.NewLine;
            if (Section != null) str += " " + Section + System.Environment.NewLine;
            if (SubSection != null) str += " " + SubSection + System.Environment.NewLine;
            if (Paragraph != null) str += " " + Paragraph + System.Environment.NewLine;
            if (SubParagraph != null) str += " " + SubParagraph + System.Environment.NewLine;
            if (Clause != null) str += " " + Clause + System.Environment.NewLine;
            if (SubClause != null) str += " " + SubClause + System.Environment.NewLine;
            if (Appendix != null) str += " " + Appendix + System.Environment.NewLine;
            if (Example != null) str += " " + Example + System.Environment.NewLine;
            if (Page != null) str += " " + Page + System.Environment.NewLine;
            if (Exhibit != null) str += " " + Exhibit + System.Environment.NewLine;
            if (Footnote != null) str += " " + Footnote + System.Environment.NewLine;
            if (Sentence != null) str += " " + Sentence + System.Environment.NewLine;
            if (URI != null) str += " " + URI + System.Environment.NewLine;
            // The same MinValue test as GetRefString decides whether each date appears, in the
            // same dd-MMM-yyyy form.
            if (URIDate != null && URIDate != DateTime.MinValue) str += " " + URIDate.ToString("dd-MMM-yyyy") + System.Environment.NewLine;
            if (ExpiryDate != null && ExpiryDate != DateTime.MinValue) str += " " + ExpiryDate.ToString("dd-MMM-yyyy") + System.Environment.NewLine;
            if (EffectiveDate != null && EffectiveDate != DateTime.MinValue) str += " " + EffectiveDate.ToString("dd-MMM-yyyy") + System.Environment.NewLine;
            // The role is shortened the same way as in GetRefString, so the two forms agree on its
            // text.
            if (Role != null) str += " " + XML.LabelRole.GetShortFromLabelRole(Role) + System.Environment.NewLine;
            return str;
        }
    }
}
