using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    /// <summary>
    /// A calculation linkbase file: its links, its role references and its file names. None of
    /// the lists are created here, so each one is null until it is assigned.
    /// </summary>
    public class CalculationLinkbase
    {
        private List<CalculationLink> _calculationLinks;
        private List<RoleRef> _roles;
        private string _fileName;
        private string _schemaFileName;

        public List<CalculationLink> CalculationLinks
        {
            get => _calculationLinks;
            set => _calculationLinks = value;
        }

        public List<RoleRef> Roles
        {
            get => _roles;
            set => _roles = value;
        }

        public string FileName
        {
            get => _fileName;
            set => _fileName = value;
        }

        public string SchemaFileName
        {
            get => _schemaFileName;
            set => _schemaFileName = value;
        }
    }

}
