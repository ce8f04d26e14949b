/*
 * Models one dimension member of a context and renders it as an xbrldi:explicitMember or
 * xbrldi:typedMember fragment. Setting a namespace or a local name recomputes the matching
 * prefixed name (prefixDimension, prefixDomain, prefixTypedDt) once both halves are non-empty.
 * When InstanceClass.NamespacesPrefix is set, that map turns the namespace into a prefix. GetXml
 * writes the dimension and domain prefixed names. GetTypedXml wraps TypedDomian in the typed
 * element and, when TaxonomyManaging._DTS holds a complex type matching prefixTypedDt, may split
 * the value across that type's simple refs. CompareTo orders members by DimensionOrder and then
 * DomainOrder.
 */
using System;
namespace iFileCoreBase.Objects
{
    using iFileCoreBase.Manage;
    using iFileCoreBase.XML;
    using System.Xml;

    /// <summary>
    /// This class is to represent the explicit member in a context.
    /// </summary>
    public class ExplicitMember: IComparable<ExplicitMember>
    {
        #region -- Local Variables --
        /// <summary>
        /// Namespace and local-name halves; the property setters below join each pair into a
        /// prefixed name.
        /// </summary>
        private string _dimensionNs;
        private string _dimension;
        private string _domainNs;
        private string _domain;
        private string _typedDtNs;
        private string _typedDtName;
        private int expMemDBId;
        private int typExpMemDBId;
        private string prefixDim;
        private string prefixDom;
        /// <summary>
        /// Raw typed-member value; a non-empty value makes the context writers call GetTypedXml
        /// instead of GetXml.
        /// </summary>
        private string typedDom;
        private string prefixTypedDimve;
        private string dimHref;
        private string domHref;
        /// <summary>
        /// Sort keys read by CompareTo here and by the position-by-position member comparison in
        /// InstanceContext.
        /// </summary>
        private int dimOrder;
        private int dommOrder;
        /// <summary>
        /// Chooses where a context writes this member: the xbrli:scenario block when true, the
        /// xbrli:segment block when false.
        /// </summary>
        private bool isScen;
        #endregion

        #region -- Properties --
        public int DimDomDatabaseId
        {
            get { return this.expMemDBId; }
            set { this.expMemDBId = value;} 
        }
        public int TypedDimensionId
        {
            get { return this.typExpMemDBId; }
            set { this.typExpMemDBId = value; }
        }
        public string DimensionNs
        {
            get { return this._dimensionNs; }
            set
            {
                this._dimensionNs = value;
                // The prefixed name is rebuilt only when both halves are non-empty, so DimensionNs
                // and Dimension may be set in either order and the second setter fills
                // prefixDimension. Clearing a half to null or empty leaves the earlier prefixed
                // value in place.
                if (this._dimensionNs != null && this._dimensionNs != "" && this._dimension != null && this._dimension != "")
                {
                    // With no prefix map the namespace itself goes before the colon, e.g.
                    // namespace "ns" and name "Region" give "ns:Region". With a map, the namespace
                    // is the lookup key. The result is fixed at set time, so later changes to the
                    // map do not reach it.
                    if (InstanceClass.NamespacesPrefix == null)
                        this.prefixDimension = this._dimensionNs + ":" + this._dimension;
                    else
                        this.prefixDimension = InstanceClass.NamespacesPrefix[this._dimensionNs] + ":" + this._dimension;
                }
            }
        }
        public string Dimension
        {
            get { return this._dimension; }
            set
            {
                this._dimension = value;
                if (this._dimensionNs != null && this._dimensionNs != "" && this._dimension != null && this._dimension != "")
                {
                    if (InstanceClass.NamespacesPrefix == null)
                        this.prefixDimension = this._dimensionNs + ":" + this._dimension;
                    else
                        this.prefixDimension = InstanceClass.NamespacesPrefix[this._dimensionNs] + ":" + this._dimension;
                }
            }
        }
        /// <summary>
        /// Can also be set directly, which skips the namespace lookup; GetXml and InstanceContext
        /// compare and emit this string as it stands.
        /// </summary>
        public string prefixDimension
        {
            get { return this.prefixDim; }
            set { this.prefixDim = value;}
        }
        public string DomainNs
        {
            get { return this._domainNs; }
            set
            {
                this._domainNs = value;
                // Same rule as DimensionNs: prefixDomain is recomputed only once DomainNs and
                // Domain are both non-empty.
                if (this._domainNs != null && this._domainNs != "" && this._domain != null && this._domain != "")
                {
                    if (InstanceClass.NamespacesPrefix == null)
                        this.prefixDomain = this._domainNs + ":" + this._domain;
                    else
                        this.prefixDomain = InstanceClass.NamespacesPrefix[this._domainNs] + ":" + this._domain;
                }
            }
        }
        public string Domain
        {
            get { return this._domain; }
            set
            {
                this._domain = value;
                if (this._domainNs != null && this._domainNs != "" && this._domain != null && this._domain != "")
                {
                    if (InstanceClass.NamespacesPrefix == null)
                        this.prefixDomain = this._domainNs + ":" + this._domain;
                    else
                        this.prefixDomain = InstanceClass.NamespacesPrefix[this._domainNs] + ":" + this._domain;
                }
            }
        }
        public string prefixDomain
        {
            get { return this.prefixDom; }
            set { this.prefixDom = value; }
        }
        /// <summary>
        /// Typed-member value; GetTypedXml escapes it and may split it on '~'.
        /// </summary>
        public string TypedDomian
        {
            get { return this.typedDom; }
            set { this.typedDom = value;    }
        }
        public string TypedDtNs
        {
            get { return this._typedDtNs; }
            set
            {
                this._typedDtNs = value;
                // Same rebuild rule, producing the typed element name stored in prefixTypedDt.
                if (this._typedDtNs != null && this._typedDtNs != "" && this._typedDtName != null && this._typedDtName != "")
                {
                    if (InstanceClass.NamespacesPrefix == null)
                        this.prefixTypedDt = this._typedDtNs + ":" + this._typedDtName;
                    else
                        this.prefixTypedDt = InstanceClass.NamespacesPrefix[this._typedDtNs] + ":" + this._typedDtName;
                }
            }
        }
        public string TypedDtName
        {
            get { return this._typedDtName; }
            set
            {
                this._typedDtName = value;
                if (this._typedDtNs != null && this._typedDtNs != "" && this._typedDtName != null && this._typedDtName != "")
                {
                    if (InstanceClass.NamespacesPrefix == null)
                        this.prefixTypedDt = this._typedDtNs + ":" + this._typedDtName;
                    else
                        this.prefixTypedDt = InstanceClass.NamespacesPrefix[this._typedDtNs] + ":" + this._typedDtName;
                }
            }
        }
        /// <summary>
        /// Serves both as the typed element name written by GetTypedXml and as the key matched
        /// against complex type ids.
        /// </summary>
        public string prefixTypedDt
        {
            get { return this.prefixTypedDimve; }
            set { this.prefixTypedDimve = value;}
        }
        public string DimensionHref
        {
            get { return this.dimHref; }
            set { this.dimHref = value; }
        }
        public string DomainHref
        {
            get { return this.domHref; }
            set { this.domHref = value;}
        }
        public int DimensionOrder
        {
            get { return this.dimOrder; }
            set { this.dimOrder = value;}
        }
        public int DomainOrder
        {
            get { return this.dommOrder; }
            set { this.dommOrder = value;}
        }
        public bool isScenario
        {
            get { return this.isScen; }
            set { this.isScen = value;}
        }
        #endregion
        /// <summary>
        /// a method to encode a string as xml text
        /// </summary>
        /// <param name="str">string to encode</param>
        /// <returns>string encoded as xml text</returns>
        private string XmlEncode(string str)
        {

            // A text node's OuterXml is its escaped form, so characters such as '&' and '<' come
            // back as entity references; the scratch document is then dropped.
            XmlDocument tempDoc = new XmlDocument();
            XmlNode tempNode = tempDoc.CreateTextNode(str);
            return tempNode.OuterXml;
        }
        /// <summary>
        /// a method to get the Explicit member xml in standard format from explicit member object.
        /// </summary>
        /// <returns> xml of explicit member </returns>
        public string GetXml()
        {
            // Single quotes delimit the dimension attribute; neither prefixed name is escaped
            // here.
            return "<xbrldi:explicitMember dimension='" + this.prefixDimension + "'>" + this.prefixDomain + "</xbrldi:explicitMember>";
        }
        /// <summary>
        /// a method to get the typed Explicit member xml in standard format from explicit member object. 
        /// </summary>
        /// <returns> typed member xml </returns>
        public string GetTypedXml()
        {
            ComplexItemType refStr;

            string tx = "";
            string[] simArr;
            // Without loaded complex types the method falls to the last branch and writes the
            // whole value as one escaped text.
            if (TaxonomyManaging._DTS.ComplexTypes != null && TaxonomyManaging._DTS.ComplexTypes.Count > 0)
            {
                // A complex type matches when its Id, with every '_' turned into ':', equals
                // prefixTypedDt, e.g. id "ns_AddressType" matches "ns:AddressType". The first
                // match in list order wins.
                refStr = TaxonomyManaging._DTS.ComplexTypes.Find(delegate(ComplexItemType p) { return p.Id.Replace("_", ":") == this.prefixTypedDt; });

                if (refStr != null)
                {
                    // Default content, kept when the split below does not fit the type's simple
                    // refs.
                    tx = XmlEncode(this.TypedDomian);
                    // A value split by '~' is written as one child per part only when the number
                    // of parts equals the number of simple refs. For example, "a~b" with two refs
                    // gives two child elements. Empty parts are skipped, and each part is escaped.
                    // Otherwise the whole value is written escaped.
                    simArr = this.TypedDomian.Split(new char[] { '~' });
                    if (refStr.SimpleRefs.Count == simArr.Length)
                    {

                        // Discards the default so only per-part child elements are written; if
                        // every part is empty, the typed element ends up with no content.
                        tx = "";
                        for (int i = 0; i < refStr.SimpleRefs.Count; i++)
                        {
                            // An empty part writes no child, but the index still advances, so
                            // later parts stay paired with their own simple ref.
                            if (simArr[i] == "")
                                continue;
                            // Child element names come from the simple ref ids with each '_'
                            // replaced by ':'.
                            tx += "\n<" + refStr.SimpleRefs[i].Id.Replace('_', ':') + ">" + XmlEncode(simArr[i]) + "</" + refStr.SimpleRefs[i].Id.Replace('_', ':') + ">";
                        }
                    }
                    return "<xbrldi:typedMember dimension='" + this.prefixDimension + "'><" + this.prefixTypedDt + ">" + tx + "</" + this.prefixTypedDt + "></xbrldi:typedMember>";
                }
                else
                {
                    // No complex type matched prefixTypedDt, so the value is written as a single
                    // escaped text node.
                    tx = XmlEncode(this.TypedDomian);
                    return "<xbrldi:typedMember dimension='" + this.prefixDimension + "'><" + this.prefixTypedDt + ">" + tx + "</" + this.prefixTypedDt + "></xbrldi:typedMember>";
                }
            }
            else
            {
                tx = XmlEncode(this.TypedDomian);
                return "<xbrldi:typedMember dimension='" + this.prefixDimension + "'><" + this.prefixTypedDt + ">" + tx + "</" + this.prefixTypedDt + "></xbrldi:typedMember>";
            }
        }
        /// <summary>
        /// Orders by DimensionOrder, then DomainOrder. Equal keys compare as 0.
        /// </summary>
        public int CompareTo(ExplicitMember other)
        {
            // The reference check comes first, so comparing a member with itself returns 0 without
            // reading either order.
            if (this == other)
                return 0;

            // DimensionOrder decides first, and DomainOrder is read only on a tie, e.g. (1,5)
            // sorts before (2,0), and (2,1) before (2,3).
            if (this.DimensionOrder < other.DimensionOrder)
            {
                return -1;
            }
            else if (this.DimensionOrder > other.DimensionOrder)
            {
                return 1;
            }
            else
            {
                if (this.DomainOrder < other.DomainOrder)
                    return -1;

                else if (this.DomainOrder > other.DomainOrder)
                    return 1;
                else
                    return 0;
            }
        }
    }
}
