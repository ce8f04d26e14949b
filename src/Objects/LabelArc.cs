/*
 * Holds one label arc as plain settable properties and orders arcs by their label text. CompareTo
 * compares LabelValue one character at a time by UTF-16 code unit, and treats a null value like
 * empty text. Empty text sorts after everything else. When one text is the start of the other, the
 * shorter one sorts first. No property is checked for being set or matching another.
 */
using System;

namespace iFileCoreBase.Objects
{
    public class LabelArc : IComparable<LabelArc>
    {
        private string _arcRole;
        private string _to;
        private string _title;
        private string _fromHref;
        private string _fromLabel;
        private string _labelValue;
        private string _role;
        private string _language;
        private string _id;
        private int _order;

        public string ArcRole
        {
            get => _arcRole;
            set => _arcRole = value;
        }

        public string To
        {
            get => _to;
            set => _to = value;
        }

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public string FromHref
        {
            get => _fromHref;
            set => _fromHref = value;
        }

        public string FromLabel
        {
            get => _fromLabel;
            set => _fromLabel = value;
        }

        public string LabelValue
        {
            get => _labelValue;
            set => _labelValue = value;
        }

        public string Role
        {
            get => _role;
            set => _role = value;
        }

        public string Language
        {
            get => _language;
            set => _language = value;
        }

        public string Id
        {
            get => _id;
            set => _id = value;
        }

        public int Order
        {
            get => _order;
            set => _order = value;
        }

        /// <summary>
        /// The order is by code unit, not by culture, so upper case comes before lower case ("B" is
        /// 66, "a" is 97). The same instance compares as 0 at once. other must not be null, because
        /// other.LabelValue is read without a check.
        /// </summary>
        public int CompareTo(LabelArc other)
        {
            if (this == other) return 0;

            string thisValue = LabelValue ?? "";
            string otherValue = other.LabelValue ?? "";
            int i;

            // Empty or missing label text sorts after any non-empty text.
            if (thisValue == "") return otherValue == "" ? 0 : 1;
            if (otherValue == "") return -1;

            // Only the shorter length is walked, so the index stays inside both strings. The two
            // branches differ only in which length bounds the loop. If every walked character
            // matches, the length comparison at the end decides.
            if (thisValue.Length <= otherValue.Length)
            {
                for (i = 0; i < thisValue.Length; i++)
                {
                    // Convert.ToInt32 on a char gives its UTF-16 code: 'a' is 97 and 'b' is 98, so
                    // "ab" sorts before "b" at the first character.
                    int x = Convert.ToInt32(thisValue[i]);
                    int y = Convert.ToInt32(otherValue[i]);

                    if (x < y) return -1;
                    if (x > y) return 1;
                }
            }
            else
            {
                for (i = 0; i < otherValue.Length; i++)
                {
                    int x = Convert.ToInt32(thisValue[i]);
                    int y = Convert.ToInt32(otherValue[i]);

                    if (x < y) return -1;
                    if (x > y) return 1;
                }
            }

            // When one text is the start of the other, the shorter one sorts first.
            return thisValue.Length.CompareTo(otherValue.Length);
        }
    }
}
