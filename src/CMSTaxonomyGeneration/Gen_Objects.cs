/*
 * Holds plain data for taxonomy generation: details of core, part and typed files, per-form
 * settings, element labels, table structures, and a package with its entry points. Every class is
 * a set of private fields behind get/set properties with no checks, so unset strings stay null and
 * unset bools stay false. LabelData, TableDetails and TaxonomyPackage create their lists in their
 * constructors, so callers can add items at once. FormTableData does not, so its list is null
 * until assigned. The types refer to each other only through lists: LabelData holds LabelDetails,
 * FormTableData holds TableDetails, and TaxonomyPackage holds EntryPoints.
 */
using System.Collections.Generic;

namespace iFileCoreBase.CMSTaxonomyGeneration
{
    /// <summary>
    /// Details for one core file, kept as five independent strings that nothing here fills in or
    /// checks.
    /// </summary>
    public class CoreFileDetails
    {
        private string _CoreFileName;
        private string _CoreFileNamespace;
        private string _CoreFilePrefix;
        private string _CoreFileschemalocation;
        private string _CoreFileLableName;
        public string CoreFileName {
            get { return _CoreFileName; }
            set { _CoreFileName = value; }
        }
        public string CoreFileNamespace
        {
            get { return _CoreFileNamespace; }
            set { _CoreFileNamespace = value; }
        }
        public string CoreFilePrefix
        {
            get { return _CoreFilePrefix; }
            set { _CoreFilePrefix = value; }
        }
        /// <summary>
        /// Schemalocation reads and writes _CoreFileschemalocation, so look for the field name as
        /// well when tracing uses, since the two names differ.
        /// </summary>
        public string Schemalocation
        {
            get { return _CoreFileschemalocation; }
            set { _CoreFileschemalocation = value; }
        }
        /// <summary>
        /// LabelFileName is backed by _CoreFileLableName, not by a field with a matching name.
        /// </summary>
        public string LabelFileName
        {
            get { return _CoreFileLableName; }
            set { _CoreFileLableName = value; }
        }
    }
    /// <summary>
    /// Same shape as TypedFileDetails: a name, a namespace and a prefix string, all null until set.
    /// </summary>
    public class PartFileDetails
    {
        private string _PartFileName;
        private string _PartFileNamespace;
        private string _PartFilePrefix;
        public string PartFileName
        {
            get { return _PartFileName; }
            set { _PartFileName = value; }
        }
        public string PartFileNamespace
        {
            get { return _PartFileNamespace; }
            set { _PartFileNamespace = value; }
        }
        public string PartFilePrefix
        {
            get { return _PartFilePrefix; }
            set { _PartFilePrefix = value; }
        }
    }
    /// <summary>
    /// Three strings with no links to the core or part details; any relation between them is up to
    /// the caller.
    /// </summary>
    public class TypedFileDetails
    {
        private string _TypedFileName;
        private string _TypedFileNamespace;
        private string _TypedFilePrefix;
        public string TypedFileName
        {
            get { return _TypedFileName; }
            set { _TypedFileName = value; }
        }
        public string TypedFileNamespace
        {
            get { return _TypedFileNamespace; }
            set { _TypedFileNamespace = value; }
        }
        public string TypedFilePrefix
        {
            get { return _TypedFilePrefix; }
            set { _TypedFilePrefix = value; }
        }
    }
    /// <summary>
    /// Settings for one form. The four bools start false, so a new instance is not marked for
    /// generation or full entry, and neither linkbase is marked commented, until a caller sets
    /// them.
    /// </summary>
    public class FormDetails
    {
        private string _FormCode;
        private string _FormName;
        private string _FormRole;
        private string _FormVersion;
        private bool _IsFormToGenerate;
        private bool _IsTableLinkBaseCommented;
        private bool _IsFormulaLinkbaseCommented;
        private string _TableLinkbaseRole;
        private bool _IsFullEntry;
        private string _TableRole;
        private string _ChildForm;
        public string FormCode
        {
            get { return _FormCode; }
            set { _FormCode = value; }
        }
        public string FormName
        {
            get { return _FormName; }
            set { _FormName = value; }
        }
        public string FormRole
        {
            get { return _FormRole; }
            set { _FormRole = value; }
        }
        public string FormVersion
        {
            get { return _FormVersion; }
            set { _FormVersion = value; }
        }
        public bool IsFormToGenerate
        {
            get { return _IsFormToGenerate; }
            set { _IsFormToGenerate = value; }
        }
        public bool IsTableLinkbaseCommented
        {
            get { return _IsTableLinkBaseCommented; }
            set { _IsTableLinkBaseCommented = value; }
        }
        public bool IsFormulaLinkbaseCommented
        {
            get { return _IsFormulaLinkbaseCommented; }
            set { _IsFormulaLinkbaseCommented = value; }
        }
        /// <summary>
        /// Despite its plural name, TableLinkbaseRoles holds a single string, backed by
        /// _TableLinkbaseRole.
        /// </summary>
        public string TableLinkbaseRoles
        {
            get { return _TableLinkbaseRole; }
            set { _TableLinkbaseRole = value; }
        }
        public bool IsFullEntry
        {
            get { return _IsFullEntry; }
            set { _IsFullEntry = value; }
        }
        public string TableRole
        {
            get { return _TableRole; }
            set { _TableRole = value; }
        }
        public string ChildForm
        {
            get { return _ChildForm; }
            set { _ChildForm = value; }
        }
    }
    /// <summary>
    /// Labels of one element: three identity strings plus a list of role and value pairs.
    /// </summary>
    public class LabelData
    {
        private string _ElementId;
        private string _ElementName;
        private string _TargetNamespace;
        private List<LabelDetails> _lstLblDetails;
        public string ElementId
        {
            get { return _ElementId; }
            set { _ElementId = value; }
        }
        public string ElementName
        {
            get { return _ElementName; }
            set { _ElementName = value; }
        }
        public string TargetNamespace
        {
            get { return _TargetNamespace; }
            set { _TargetNamespace = value; }
        }
        /// <summary>
        /// The setter replaces the list object itself, so code that still holds the old list can
        /// keep adding to it without affecting this instance.
        /// </summary>
        public List<LabelDetails> lstLblDetails
        {
            get { return _lstLblDetails; }
            set { _lstLblDetails = value; }
        }
        /// <summary>
        /// Creating the list here means lstLblDetails is not null on a new instance, though the
        /// setter can still replace it with null.
        /// </summary>
        public LabelData()
        {
            lstLblDetails = new List<LabelDetails>();
        }
    }
    /// <summary>
    /// One label entry. The properties are spelled LableRole and LableValue, and code using them
    /// must match that spelling.
    /// </summary>
    public class LabelDetails
    {
        private string _LableRole;
        private string _LableValue;
        public string LableRole
        {
            get { return _LableRole; }
            set { _LableRole = value; }
        }
        public string LableValue
        {
            get { return _LableValue; }
            set { _LableValue = value; }
        }
    }
    /// <summary>
    /// Wraps a single string with no other state.
    /// </summary>
    public class ReleaseNote
    {
        private string _ReleaseNoteContent;
        public string ReleaseNoteContent
        {
            get { return _ReleaseNoteContent; }
            set { _ReleaseNoteContent = value; }
        }
    }
    /// <summary>
    /// Per-table data: two strings, lists of primary element strings, DimensionDomain items and
    /// cell code strings, plus DimDomstring, a separate string that nothing here derives from
    /// lstDimensionDomain.
    /// </summary>
    public class TableDetails
    {
        private string _TableName;
        private string _HyperCubeNameId;
        private List<string> _PrimaryElement;
        private List<DimensionDomain> _DimensionDomain;
        private string _dimdomstring;
        private List<string> _CellCodeFormula;
        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }
        public string HyperCubeNameId
        {
            get { return _HyperCubeNameId; }
            set { _HyperCubeNameId = value; }
        }
        /// <summary>
        /// lstPrimaryElement is backed by _PrimaryElement, so replacing it through the setter
        /// discards the list made in the constructor.
        /// </summary>
        public List<string> lstPrimaryElement
        {
            get { return _PrimaryElement; }
            set { _PrimaryElement = value; }
        }
        public List<DimensionDomain> lstDimensionDomain
        {
            get { return _DimensionDomain; }
            set { _DimensionDomain = value; }
        }
        public string DimDomstring
        {
            get { return _dimdomstring; }
            set { _dimdomstring = value; }
        }
        /// <summary>
        /// lstCellCode is backed by _CellCodeFormula, so the property and field names differ.
        /// </summary>
        public List<string> lstCellCode
        {
            get { return _CellCodeFormula; }
            set { _CellCodeFormula = value; }
        }
        /// <summary>
        /// All three lists start empty, so Add works on a new instance without a null check.
        /// </summary>
        public TableDetails()
        {
            lstPrimaryElement = new List<string>();
            lstDimensionDomain = new List<DimensionDomain>();
            lstCellCode = new List<string>();
        }
    }
    /// <summary>
    /// Links a form code to its tables. No constructor creates lstTabDetails, so it is null until
    /// assigned, and calling Add on a new instance throws NullReferenceException.
    /// </summary>
    public class FormTableData
    {
        private string _FormCode;
        private List<TableDetails> _lstTabDetails;
        public string FormCode
        {
            get { return _FormCode; }
            set { _FormCode = value; }
        }
        public List<TableDetails> lstTabDetails
        {
            get { return _lstTabDetails; }
            set { _lstTabDetails = value; }
        }
    }
    /// <summary>
    /// Package data whose entry point list starts empty in the constructor.
    /// </summary>
    public class TaxonomyPackage
    {
        private string _PackageName;
        private string _PackageDescription;
        private string _PackageVersion;
        private List<EntryPoints> _lstEntryPoints;
        public string PackageName
        {
            get { return _PackageName; }
            set { _PackageName = value; }
        }
        public string PackageDescription
        {
            get { return _PackageDescription; }
            set { _PackageDescription = value; }
        }
        public string PackageVersion
        {
            get { return _PackageVersion; }
            set { _PackageVersion = value; }
        }
        public List<EntryPoints> lstEntryPoints
        {
            get { return _lstEntryPoints; }
            set { _lstEntryPoints = value; }
        }
        public TaxonomyPackage()
        {
            lstEntryPoints = new List<EntryPoints>();
        }
    }
    /// <summary>
    /// One entry point. EntryPointVersion is backed by _EntryPontVersion.
    /// </summary>
    public class EntryPoints
    {
        private string _EntryPointName;
        private string _EntryPontVersion;
        private string _EntryPointDocument;
        public string EntryPointName
        {
            get { return _EntryPointName; }
            set { _EntryPointName = value; }
        }
        public string EntryPointVersion
        {
            get { return _EntryPontVersion; }
            set { _EntryPontVersion = value; }
        }
        public string EntryPointDocument
        {
            get { return _EntryPointDocument; }
            set { _EntryPointDocument = value; }
        }
    }
}
