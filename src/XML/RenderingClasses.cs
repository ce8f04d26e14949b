/*
 * Reads only two things from a rendering linkbase file: each roleRef's href and roleURI, and the
 * xlink role and type of each generic link start element. Nothing inside the links is read. The
 * result also records the file's name without its directory.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using iFileCoreBase.Objects;

namespace iFileCoreBase.XML
{
    class RenderingClasses
    {
        public static RenderingLinkbase ReadRenderingLinkbase(string path)
        {
            string fileName = Path.GetFileName(path);

            XmlReader xmlReader = XmlReader.Create(path);

            RenderingLinkbase RenderingLinkbase = new RenderingLinkbase();

            RenderingLinkbase.FileName = fileName;
            RenderingLinkbase.GnLinks = new List<GenLink>();
            RenderingLinkbase.RoleRefs = new List<RoleRef>();

            while (xmlReader.Read())
            {
                if ((xmlReader.LocalName == ("roleRef")) &
                    (xmlReader.NamespaceURI == ("http://www.xbrl.org/2003/linkbase")))
                {
                    RoleRef roleRef = new RoleRef();

                    // Missing attributes leave the roleRef's fields unset.
                    if (xmlReader.GetAttribute("href", "http://www.w3.org/1999/xlink") != null)
                        roleRef.Href = xmlReader.GetAttribute("href", "http://www.w3.org/1999/xlink");
                    if (xmlReader.GetAttribute("roleURI") != null)
                        roleRef.RoleUri = xmlReader.GetAttribute("roleURI");

                    RenderingLinkbase.RoleRefs.Add(roleRef);
                }
                // The element check skips the generic link's end tag, which has the same name and
                // namespace, so each link is added once.
                if ((xmlReader.LocalName == ("link")) &
                    (xmlReader.NamespaceURI == ("http://xbrl.org/2008/generic")) &
                    (xmlReader.NodeType == XmlNodeType.Element))
                {
                    GenLink generic = new GenLink();

                    generic.RoleUri = xmlReader.GetAttribute("role", "http://www.w3.org/1999/xlink");
                    generic.Type = xmlReader.GetAttribute("type", "http://www.w3.org/1999/xlink");
                    RenderingLinkbase.GnLinks.Add(generic);
                }
            }
            xmlReader.Close();

            return RenderingLinkbase;
        }
    }
}
