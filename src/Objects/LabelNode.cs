/*
 * Holds one label resource: its text, xlink label, role, title, language and id, with the language
 * folded as it is set.
 */
using System;

namespace iFileCoreBase.Objects
{
    public class LabelNode
    {
        private string _language;
        private string _labelValue;
        private string _label;
        private string _role;
        private string _title;
        private string _id;

        public string LabelValue
        {
            get => _labelValue;
            set => _labelValue = value;
        }

        public string Label
        {
            get => _label;
            set => _label = value;
        }

        public string Role
        {
            get => _role;
            set => _role = value;
        }

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                // Any value that begins with "en", such as "en-US" or "en-GB", is stored as plain
                // "en"; other values are kept as given. A null value throws here because
                // StartsWith is called on it.
                if (value.StartsWith(@"en"))
                    _language = @"en";
                else
                    _language = value;
            }
        }
        public string Id
        {
            get => _id;
            set => _id = value;
        }
    }

}
