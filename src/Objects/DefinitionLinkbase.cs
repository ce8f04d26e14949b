using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    /// <summary>
    /// A definition linkbase file: its links, its role and arcrole references and its file names.
    /// None of the lists are created here, so each one is null until it is assigned.
    /// </summary>
    public class DefinitionLinkbase
    {
        private List<DefinitionLink> _definitionLinks;
        private List<RoleRef> _roles;
        private List<ArcRoleRef> _arcRoles;
        private string _fileName;
        private string _schemaFileName;

        public List<DefinitionLink> DefinitionLinks
        {
            get => _definitionLinks;
            set => _definitionLinks = value;
        }

        public List<RoleRef> Roles
        {
            get => _roles;
            set => _roles = value;
        }

        public List<ArcRoleRef> ArcRoles
        {
            get => _arcRoles;
            set => _arcRoles = value;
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
