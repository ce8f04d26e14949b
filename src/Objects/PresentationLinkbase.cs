/*
 * Holds what one presentation linkbase carries: its links, its role and arcrole references, its
 * namespace prefixes, and its file and schema names. Each property only wraps a field, and nothing
 * is initialized. All four lists therefore start null, and a caller must assign them before adding
 * to them or iterating over them.
 */
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{

    public class PresentationLinkbase
    {
        private List<PresentationLink> _presentationLinks;
        private List<RoleRef> _roles;
        private List<ArcRoleRef> _arcRoles;
        private List<PrefNs> _xmlPrefNs;
        private string _fileName;
        private string _schemaFileName;

        public List<PresentationLink> PresentationLinks
        {
            get => _presentationLinks;
            set => _presentationLinks = value;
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

        public List<PrefNs> XmlPrefNs
        {
            get => _xmlPrefNs;
            set => _xmlPrefNs = value;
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
