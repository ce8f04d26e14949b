/*
 * Data model for a rendering linkbase as a nested tree: RenderingLinkbase holds GenLinks and role
 * references, each GenLink holds RendTables, each RendTable holds AxisArcs, and each AxisArc,
 * being a GenArc, can carry further GenArcs that nest through ChildGenArcs. AxisCoord describes
 * one axis point through an optional PrimaryItem and a list of ExplicitDimCord entries. All
 * members are plain get/set pairs over private fields with no checks, and no class creates its own
 * lists, so every collection is null until a caller assigns one.
 */
using System;
using System.Collections.Generic;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// Names one item by prefix, name and href; AxisCoord keeps at most one of these in PrimItm.
    /// </summary>
    public class PrimaryItem
    {
        private string prefix;
        private string name;
        private string href;
        private string preferredLabel;
        
        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Href
        {
            get { return href; }
            set { href = value; }
        }
        public string PreferredLabel
        {
            get { return preferredLabel; }
            set { preferredLabel = value; }
        }
    }
    

    /// <summary>
    /// Holds two parallel triples, Dim* and Dom*, each of prefix, name and href; they are set
    /// independently, so one half may be filled while the other stays null.
    /// </summary>
    public class ExplicitDimCord
    {
        private string dimPrefix;
        private string dimName;
        private string dimHref;
        private string domPrefix;
        private string domName;
        private string domHref;
        
        public string DimPrefix
        {
            get { return dimPrefix; }
            set { dimPrefix = value; }
        }
        public string DimName
        {
            get { return dimName; }
            set { dimName = value; }
        }
        public string DimHref
        {
            get { return dimHref; }
            set { dimHref = value; }
        }
        public string DomPrefix
        {
            get { return domPrefix; }
            set { domPrefix = value; }
        }
        public string DomName
        {
            get { return domName; }
            set { domName = value; }
        }
        public string DomHref
        {
            get { return domHref; }
            set { domHref = value; }
        }
       
    }

    /// <summary>
    /// One axis coordinate; PrimItm and ExplDimCords can both be set at once, and IsAbstract is
    /// false when never set.
    /// </summary>
    public class AxisCoord
    {
        private string type;
        private string label;
        private string id;
        private string href;
        private bool isAbstract;
        private PrimaryItem primItm;
        private List<ExplicitDimCord> explDimCords;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Href
        {
            get { return href; }
            set { href = value; }
        }
        public bool IsAbstract
        {
            get { return isAbstract; }
            set { isAbstract = value; }
        }
        public PrimaryItem PrimItm
        {
            get { return primItm; }
            set { primItm = value; }
        }
        public List<ExplicitDimCord> ExplDimCords
        {
            get { return explDimCords; }
            set { explDimCords = value; }
        }          
    }


    /// <summary>
    /// Arc between two endpoints, each given by label and href; ChildGenArcs lets arcs nest to any
    /// depth, so code that walks the tree must recurse and stop on a null list.
    /// </summary>
    public class GenArc
    {
        private string fromLabel;
        private string fromHref;
        private string toLabel;
        private string toHref;
        private string arcRole;
        private string type;
        /// <summary>
        /// Order is kept as text, unlike ReferenceArc.Order, so sorting by it directly compares
        /// strings: "10" comes before "2" unless it is parsed first.
        /// </summary>
        private string order;
        private List<GenArc> childGenArcs;

        public string FromLabel
        {
            get { return fromLabel; }
            set { fromLabel = value; }
        }
        public string FromHref
        {
            get { return fromHref; }
            set { fromHref = value; }
        }
        public string ToLabel
        {
            get { return toLabel; }
            set { toLabel = value; }
        }
        public string ToHref
        {
            get { return toHref; }
            set { toHref = value; }
        }
        public string ArcRole
        {
            get { return arcRole; }
            set { arcRole = value; }
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public string Order
        {
            get { return order; }
            set { order = value; }
        }
        public List<GenArc> ChildGenArcs
        {
            get { return childGenArcs; }
            set { childGenArcs = value; }
        }
    }

    
    
    /// <summary>
    /// Adds AxisType and a GenArcs list to the inherited GenArc members; GenArcs is a separate list
    /// from the inherited ChildGenArcs, and filling one leaves the other untouched.
    /// </summary>
    public class AxisArc : GenArc
    {
        private string axisType;
        private List<GenArc> genArcs;

        public string AxisType
        {
            get { return axisType; }
            set { axisType = value; }
        }
        public List<GenArc> GenArcs
        {
            get { return genArcs; }
            set { genArcs = value; }
        }
    }

    /// <summary>
    /// One table entry with its identity fields and the AxisArcs that hang from it.
    /// </summary>
    public class RendTable
    {
        private string type;
        private string label;
        private string id;
        private string href;
        private List<AxisArc> axisArcs;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Href
        {
            get { return href; }
            set { href = value; }
        }
        public List<AxisArc> AxisArcs
        {
            get { return axisArcs; }
            set { axisArcs = value; }
        }
    }




    /// <summary>
    /// Groups tables under one RoleUri; Type, Id and Href are plain strings and are not checked
    /// against the tables.
    /// </summary>
    public class GenLink
    {
        private string type;
        private string roleUri;
        private string id;
        private string href;
        private List<RendTable> tables;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public string RoleUri
        {
            get { return roleUri; }
            set { roleUri = value; }
        }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Href
        {
            get { return href; }
            set { href = value; }
        }
        public List<RendTable> Tables
        {
            get { return tables; }
            set { tables = value; }
        }
    }


    /// <summary>
    /// Root of the tree for one file: FileName records the source, GnLinks the content and RoleRefs
    /// the role references, each list null until assigned.
    /// </summary>
    public class RenderingLinkbase
    {
        private List<GenLink> gnLinks;
        private List<RoleRef> roleRefs;
        private string fileName;
        
        public List<GenLink> GnLinks
        {
            get { return gnLinks; }
            set { gnLinks = value; }
        }
        public List<RoleRef> RoleRefs
        {
            get { return roleRefs; }
            set { roleRefs = value; }
        }
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
    }
    
}
