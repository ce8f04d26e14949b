using System.Collections.Generic;

namespace iFileCoreBase.XML
{
    /// <summary>
    /// The label roles met while loading a taxonomy, shared by every reader.
    /// </summary>
    public static class LabelRole
    {
        public static List<string> AllLabelRoles = new List<string>();

        /// <summary>
        /// Keeps the text after the last '/'. For example, ".../role/totalLabel" gives
        /// "totalLabel".
        /// </summary>
        public static string GetShortFromLabelRole(string labelRole)
        {
            return labelRole.Substring(labelRole.LastIndexOf('/') + 1);
        }
    }
}
