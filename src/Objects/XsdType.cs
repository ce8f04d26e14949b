/*
 * Describes simple and complex schema types and their restriction facets. SimpleType and
 * ComplexTypeSimpleContent have the same shape, and each points to a SimpleRestriction that holds
 * length limits, a pattern and allowed enumeration values. CustomItemType puts those same facets
 * directly on one object, along with display attributes. ComplexItemType lists the elements it
 * references, each with optional occurrence bounds.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace iFileCoreBase.Objects
{
    public class SimpleType
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Documentation { get; set; }
        public string BaseType { get; set; }
        public SimpleRestriction Restriction { get; set; }
    }

    public class ComplexTypeSimpleContent
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Documentation { get; set; }
        public string BaseType { get; set; }
        public SimpleRestriction Restriction { get; set; }
    }

    public class SimpleRestriction
    {
        /// <summary>
        /// Each length facet is nullable, so an unset facet stays null rather than 0.
        /// </summary>
        public double? MinLength { get; set; }
        public double? MaxLength { get; set; }
        public double? Length { get; set; }
        public string Pattern { get; set; }
        public List<string> Enumerations { get; set; }
    }

    public class CustomItemType
    {
        /// <summary>
        /// Shown as "ItemType" in property views that honour DisplayName, while the property itself
        /// keeps the name ItemTye.
        /// </summary>
        [DisplayName("ItemType")]
        public string ItemTye { get; set; }

        public string BaseItemType { get; set; }

        public double? MinLength { get; set; }
        public double? MaxLength { get; set; }
        public double? Length { get; set; }
        public string Pattern { get; set; }
        public List<string> Enumerations { get; set; }
        public string Documentation { get; set; }

        /// <summary>
        /// Hidden from property grids, like ItemId below; both stay ordinary public properties in
        /// code.
        /// </summary>
        [Browsable(false)]
        public string SchemaFileName { get; set; }

        [Browsable(false)]
        public string ItemId { get; set; }
    }

    public class ComplexItemType
    {
        public string Id { get; set; }
        public List<SimpleReference> SimpleRefs { get; set; }
    }

    public class SimpleReference
    {
        public string Id { get; set; }
        public int? MaxOccurs { get; set; }
        public int? MinOccurs { get; set; }
    }
}
