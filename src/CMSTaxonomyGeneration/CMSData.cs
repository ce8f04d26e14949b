using System;
using System.Collections.Generic;
using System.Linq;
using iFileCoreBase.Objects;

namespace iFileCoreBase.CMSTaxonomyGeneration
{
    /// <summary>
    /// Instance of this file will hold the column values of a CMS file row. This object will be used to generate taxonomy.
    /// </summary>
    public class CMSData
    {
        /// <summary>
        /// Get or set the list of CMS detail objects to hold individual row value of a CMS file
        /// </summary>
        List<CMSDetails> _lstCMSDetails;
        /// <summary>
        /// One entry per row of the cell map. Entries keep the order in which they are added;
        /// RowNumber records the source row separately.
        /// </summary>
        public List<CMSDetails> lstCMSDetails
        {
            get { return _lstCMSDetails; }
            set { _lstCMSDetails = value; }
        }

        /// <summary>
        /// Get or set the list of elements that may be used in declaring the Data Point
        /// </summary>
        List<XsdElement> _lstSchemaElements;
        /// <summary>
        /// The setter keeps the reference it is given, so a list shared with another CMSData is
        /// changed by both.
        /// </summary>
        public List<XsdElement> lstSchemaElements
        {
            get { return _lstSchemaElements; }
            set { _lstSchemaElements = value; }
        }
        /// <summary>
        /// Get or set the list of elements and their types that may be used in declaring the members of hypercube and dimension
        /// </summary>
        List<XsdElement> _lstHypercubeSchemaElements;
        /// <summary>
        /// Null by default, unlike lstSchemaElements, so calls such as Add or Count throw
        /// NullReferenceException until the property is assigned.
        /// </summary>
        public List<XsdElement> lstHypercubeSchemaElements
        {
            get { return _lstHypercubeSchemaElements; }
            set { _lstHypercubeSchemaElements = value; }
        }
        /// <summary>
        /// Get or set the list of element labels
        /// </summary>
        List<LabelData> _lstElementLabels;
        /// <summary>
        /// Starts empty. Duplicate labels are not filtered here.
        /// </summary>
        public List<LabelData> lstElementLabels
        {
            get { return _lstElementLabels; }
            set { _lstElementLabels = value; }
        }

        /// <summary>
        /// Get or set the list of Form specific details
        /// </summary>
        List<FormDetails> _lstFormDetails;
        public List<FormDetails> lstFormDetails
        {
            get { return _lstFormDetails; }
            set { _lstFormDetails = value; }
        }
        /// <summary>
        /// Get or set the File specific Details
        /// </summary>
        FileDetails _FileDetails;
        /// <summary>
        /// Null until assigned. The lists inside it only exist once a FileDetails object is created
        /// and set here.
        /// </summary>
        public FileDetails FileDetails
        {
            get { return _FileDetails; }
            set { _FileDetails = value; }
        }
        /// <summary>
        /// Get or set the list of the enumeration Data Types
        /// </summary>
        List<EnumarationDataType> _lstEnumarationDataType;
        /// <summary>
        /// Starts empty. DataTypeId is not checked for uniqueness when entries are added.
        /// </summary>
        public List<EnumarationDataType> lstEnumarationDataType
        {
            get { return _lstEnumarationDataType; }
            set { _lstEnumarationDataType = value; }
        }
        /// <summary>
        /// Get or set the list of other Data Types
        /// </summary>
        List<OtherDataType> _lstOtherDataType;
        /// <summary>
        /// Starts empty. Entries are kept separate from lstEnumarationDataType, even though both
        /// kinds carry a DataTypeId.
        /// </summary>
        public List<OtherDataType> lstOtherDataType
        {
            get { return _lstOtherDataType; }
            set { _lstOtherDataType = value; }
        }
        /// <summary>
        /// Get or set the list of Dimension Order
        /// </summary>
        List<DimensionOrder> _lstDimensionOrder;
        /// <summary>
        /// Starts empty. Its order is the order of insertion, not the value of
        /// DimensionOrder.Order.
        /// </summary>
        public List<DimensionOrder> lstDimensionOrder
        {
            get { return _lstDimensionOrder; }
            set { _lstDimensionOrder = value; }
        }
        /// <summary>
        /// Get or set the release notes
        /// </summary>
        ReleaseNote _ReleaseNotes;
        /// <summary>
        /// Null on a new instance. It is not created in the constructor.
        /// </summary>
        public ReleaseNote ReleaseNotes
        {
            get { return _ReleaseNotes; }
            set { _ReleaseNotes = value; }
        }
        /// <summary>
        /// Get or set the taxonomy package details
        /// </summary>
        TaxonomyPackage _TaxonomyPackage;
        /// <summary>
        /// Null on a new instance. It is not created in the constructor.
        /// </summary>
        public TaxonomyPackage TaxonomyPackage
        {
            get { return _TaxonomyPackage; }
            set { _TaxonomyPackage = value; }
        }
        /// <summary>
        /// Get or set the part file elements and corresponding data type
        /// </summary>
        List<PartDataType> _lstPartData;
        /// <summary>
        /// Starts empty. IsEnum on each entry shows which list of data types its DataTypeName
        /// belongs to.
        /// </summary>
        public List<PartDataType> lstPartData
        {
            get { return _lstPartData; }
            set { _lstPartData = value; }
        }

        /// <summary>
        /// Eight lists are created here. lstHypercubeSchemaElements is not one of them, and neither
        /// are FileDetails, ReleaseNotes or TaxonomyPackage, so all four are null on a new instance
        /// until a caller assigns them.
        /// </summary>
        public CMSData()
        {
            lstCMSDetails = new List<CMSDetails>();
            lstFormDetails = new List<FormDetails>();
            lstElementLabels = new List<LabelData>();
            lstSchemaElements = new List<XsdElement>();
            lstEnumarationDataType = new List<EnumarationDataType>();
            lstOtherDataType = new List<OtherDataType>();
            lstDimensionOrder = new List<DimensionOrder>();
            lstPartData = new List<PartDataType>();
        }
    }

    /// <summary>
    /// Instance of the class will hold individual CMS Details  row value.
    /// </summary>
    public class CMSDetails
    {
        /// <summary>
        /// Get or set the form code of the CMS file row
        /// </summary>
        string _FormCode;
        public string FormCode
        {
            get { return _FormCode; }
            set { _FormCode = value; }
        }
        /// <summary>
        /// Get or set the Cell code of the CMS file row
        /// </summary>
        string _CellCode;
        /// <summary>
        /// Kept as text, and the pair of FormCode and CellCode is not checked for uniqueness here.
        /// </summary>
        public string CellCode
        {
            get { return _CellCode; }
            set { _CellCode = value; }
        }
        /// <summary>
        /// Get or set the CMS file row number
        /// </summary>
        int _RowNumber;
        /// <summary>
        /// Defaults to 0 when it is not set, so a row number of 0 cannot be told apart from an
        /// unassigned one.
        /// </summary>
        public int RowNumber
        {
            get { return _RowNumber; }
            set { _RowNumber = value; }
        }
        /// <summary>
        /// Get or set the form construct label from the  CMS file row
        /// </summary>
        private string _FromLabel;		
        /// <summary>
        /// The property is spelled FromLabel and holds the form construct label. The name must stay
        /// as it is for existing callers.
        /// </summary>
        public string FromLabel
        {
            get { return _FromLabel; }
            set { _FromLabel = value; }
        }
        /// <summary>
        /// Get or set the Data Point standard label from the  CMS file row
        /// </summary>
        string _DataPointStdLabel;
        public string DataPointStdLabel
        {
            get { return _DataPointStdLabel; }
            set { _DataPointStdLabel = value; }
        }
        /// <summary>
        /// Get or set the Data Point at instance document label from the  CMS file row
        /// </summary>
        string _DataPointDocumentLabel;
        public string DataPointDocumentLabel
        {
            get { return _DataPointDocumentLabel; }
            set { _DataPointDocumentLabel = value; }
        }
        /// <summary>
        /// Get or set the Primary element from the  CMS file row
        /// </summary>
        string _PrimaryElement;
        public string PrimaryElement
        {
            get { return _PrimaryElement; }
            set { _PrimaryElement = value; }
        }
        /// <summary>
        /// Get or set the primary element's standard label from the  CMS file row
        /// </summary>
        string _PrimaryLabel;
        public string PrimaryLabel
        {
            get { return _PrimaryLabel; }
            set { _PrimaryLabel = value; }
        }

        /// <summary>
        /// Get or set the DimensionDomain instance
        /// </summary>
        DimensionDomain _DimensionDomain;
        /// <summary>
        /// Null by default. A row without dimensions has no DimensionDomain object, rather than one
        /// with empty lists.
        /// </summary>
        public DimensionDomain DimensionDomain
        {
            get { return _DimensionDomain; }
            set { _DimensionDomain = value; }
        }
    }

    #region Enum Data Type
    /// <summary>
    /// To hold a single enumaration data type property data from input properties file
    /// </summary>
    public class EnumarationDataType
    {
        string _DataTypeId;

        public string DataTypeId
        {
            get { return _DataTypeId; }
            set { _DataTypeId = value; }
        }
        string _Type;

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        string _BaseType;

        public string BaseType
        {
            get { return _BaseType; }
            set { _BaseType = value; }
        }

        /// <summary>
        /// Kept as text, like the other facets. Nothing in this class parses it or checks it for
        /// zero.
        /// </summary>
        string _DividedBy;

        public string DividedBy
        {
            get { return _DividedBy; }
            set { _DividedBy = value; }
        }

        string _Namespace;

        public string Namespace
        {
            get { return _Namespace; }
            set { _Namespace = value; }
        }

        List<string> _lstDataTypeValue;

        /// <summary>
        /// Values keep the order in which they are added. Duplicates are not removed.
        /// </summary>
        public List<string> lstDataTypeValue
        {
            get { return _lstDataTypeValue; }
            set { _lstDataTypeValue = value; }
        }

        /// <summary>
        /// The value list starts empty, so an enumeration type that has no values has zero entries
        /// rather than null.
        /// </summary>
        public EnumarationDataType()
        {
            lstDataTypeValue = new List<string>();
        }
    }
    #endregion

    #region Other Data Type
    /// <summary>
    /// To hold a single other data type property data from input properties file
    /// </summary>
    public class OtherDataType
    {
        string _DataTypeId;

        public string DataTypeId
        {
            get { return _DataTypeId; }
            set { _DataTypeId = value; }
        }
        string _Type;

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        string _BaseType;

        public string BaseType
        {
            get { return _BaseType; }
            set { _BaseType = value; }
        }
        string _DividedBy;

        public string DividedBy
        {
            get { return _DividedBy; }
            set { _DividedBy = value; }
        }

        string _LengthValue;

        /// <summary>
        /// Held as a string. An empty or null value and a value of "0" are different things here,
        /// and the code that uses the value has to tell them apart.
        /// </summary>
        public string LengthValue
        {
            get { return _LengthValue; }
            set { _LengthValue = value; }
        }

        /// <summary>
        /// Defaults to false, so a length facet counts as not fixed unless this flag is set.
        /// </summary>
        bool _LengthFixed;

        public bool LengthFixed
        {
            get { return _LengthFixed; }
            set { _LengthFixed = value; }
        }

        /// <summary>
        /// Min and max lengths each come with their own fixed flag, which defaults to false.
        /// </summary>
        string _MinLengthValue;

        public string MinLengthValue
        {
            get { return _MinLengthValue; }
            set { _MinLengthValue = value; }
        }

        bool _MinLengthFixed;

        public bool MinLengthFixed
        {
            get { return _MinLengthFixed; }
            set { _MinLengthFixed = value; }
        }



        string _MaxLengthValue;

        public string MaxLengthValue
        {
            get { return _MaxLengthValue; }
            set { _MaxLengthValue = value; }
        }

        bool _MaxLengthFixed;

        public bool MaxLengthFixed
        {
            get { return _MaxLengthFixed; }
            set { _MaxLengthFixed = value; }
        }

        /// <summary>
        /// Held as text. Nothing here checks it against a list of allowed values.
        /// </summary>
        string _WhiteSpaceValue;

        public string WhiteSpaceValue
        {
            get { return _WhiteSpaceValue; }
            set { _WhiteSpaceValue = value; }
        }

        bool _WhiteSpaceFixed;

        public bool WhiteSpaceFixed
        {
            get { return _WhiteSpaceFixed; }
            set { _WhiteSpaceFixed = value; }
        }

        /// <summary>
        /// Stored raw and never compiled here, so an invalid pattern is not detected in this class.
        /// </summary>
        string _Pattern;

        public string Pattern
        {
            get { return _Pattern; }
            set { _Pattern = value; }
        }
        /// <summary>
        /// Kept as a string rather than a flag.
        /// </summary>
        string _Complex;

        public string Complex
        {
            get { return _Complex; }
            set { _Complex = value; }
        }
        string _Namespace;

        public string Namespace
        {
            get { return _Namespace; }
            set { _Namespace = value; }
        }

    }
    #endregion

    #region Dimension Domain
    /// <summary>
    /// Contain the explicit and typed members of a Data Point
    /// </summary>
    public class DimensionDomain
    {
        /// <summary>
        /// Get or set the list of Explicit members
        /// </summary>
        List<ExplicitMember> _lstExpMember;
        /// <summary>
        /// Explicit and typed members are kept in separate lists. Their relative order across the
        /// two lists is not recorded.
        /// </summary>
        public List<ExplicitMember> lstExpMember
        {
            get { return _lstExpMember; }
            set { _lstExpMember = value; }
        }
        /// <summary>
        /// Get or set the list of Typed members
        /// </summary>
        List<TypedMember> _lstTypedMember;
        public List<TypedMember> lstTypedMember
        {
            get { return _lstTypedMember; }
            set { _lstTypedMember = value; }
        }

        /// <summary>
        /// Both member lists start empty, so a data point that has only explicit members, or only
        /// typed members, still has both lists available.
        /// </summary>
        public DimensionDomain()
        {
            lstExpMember = new List<ExplicitMember>();
            lstTypedMember = new List<TypedMember>();
        }
    }
    /// <summary>
    /// Contain the explicit member property
    /// </summary>
    public class ExplicitMember
    {
        /// <summary>
        /// Get or set the dimension id (Domain used for non-Explicit dimension is the dimension id (i.e. Dimension and Domain are same in that case)
        /// </summary>
        string _DimensionId;
        /// <summary>
        /// When the dimension is not explicit, this value is also used as its domain, so dimension
        /// and domain are the same.
        /// </summary>
        public string DimensionId
        {
            get { return _DimensionId; }
            set { _DimensionId = value; }
        }
        /// <summary>
        /// Get or set the dimension name (Domain used for non-Explicit dimension is the dimension name (i.e. Dimension and Domain are same in that case)
        /// </summary>
        string _DimensionName;
        public string DimensionName
        {
            get { return _DimensionName; }
            set { _DimensionName = value; }
        }
        /// <summary>
        /// Id of domain used in case of explicit member or default element id for in case of nonexplicit members
        /// </summary>
        string _DomainId;
        /// <summary>
        /// For explicit members this holds the domain id. For non-explicit members it holds the
        /// default element id, so readers must know which kind of member they are handling before
        /// they interpret it.
        /// </summary>
        public string DomainId
        {
            get { return _DomainId; }
            set { _DomainId = value; }
        }
        string _DomainName;
        public string DomainName
        {
            get { return _DomainName; }
            set { _DomainName = value; }
        }
    }
    /// <summary>
    /// Contain the Typed member property
    /// </summary>
    public class TypedMember
    {
        /// <summary>
        /// Typed members carry only the dimension, with no domain or default.
        /// </summary>
        string _DimensionId;
        public string DimensionId
        {
            get { return _DimensionId; }
            set { _DimensionId = value; }
        }
        string _DimensionName;
        public string DimensionName
        {
            get { return _DimensionName; }
            set { _DimensionName = value; }
        }
    }
    /// <summary>
    /// Instance of this object will hold the order and dimension specific information
    /// </summary>
    public class DimensionOrder
    {
        string _DimensionName;

        public string DimensionName
        {
            get { return _DimensionName; }
            set { _DimensionName = value; }
        }
        string _Order;

        /// <summary>
        /// Held as a string. Sorting on it directly compares text, so "10" sorts before "9"; the
        /// value must be parsed to order numerically.
        /// </summary>
        public string Order
        {
            get { return _Order; }
            set { _Order = value; }
        }
        string _DimensionDomainId;
        public string DimensionDomainId
        {
            get { return _DimensionDomainId; }
            set { _DimensionDomainId = value; }
        }
        string _DimDomUsable;
        /// <summary>
        /// Held as free text. It is not parsed as a boolean here.
        /// </summary>
        public string DimDomUsable
        {
            get { return _DimDomUsable; }
            set { _DimDomUsable = value; }
        }

        /// <summary>
        /// Get or set the default Id of the dimension
        /// </summary>
        string _DimensionDefaultId;
        /// <summary>
        /// Null if the properties file gives no default for the dimension.
        /// </summary>
        public string DimensionDefaultId
        {
            get { return _DimensionDefaultId; }
            set { _DimensionDefaultId = value; }
        }
    }
    #endregion

    #region Part File
    /// <summary>
    /// Instance of this class will hold the PArt name and it's correspondign data type
    /// </summary>
    public class PartDataType
    {
        /// <summary>
        /// Get or set the Part Name
        /// </summary>
        string _PartName;
        public string PartName
        {
            get { return _PartName; }
            set { _PartName = value; }
        }

        /// <summary>
        /// Get or set the data type name
        /// </summary>
        string _DataTypeName;
        public string DataTypeName
        {
            get { return _DataTypeName; }
            set { _DataTypeName = value; }
        }

        /// <summary>
        /// Get or set a value that identifies if the type is enum type.
        /// </summary>
        bool _IsEnum;
        /// <summary>
        /// False by default, so a part whose data type has not been classified counts as a non-enum
        /// type.
        /// </summary>
        public bool IsEnum
        {
            get { return _IsEnum; }
            set { _IsEnum = value; }
        }
    }
    #endregion

    #region File Details
    /// <summary>
    /// To hold key metadata about the taxonomy under construction
    /// </summary>
    public class FileDetails
    {
        /// <summary>
        /// Get or set the list of the core file elements 
        /// </summary>
        List<CoreFileDetails> _lstCoreFileDet;
        public List<CoreFileDetails> lstCoreFileDet
        {
            get { return _lstCoreFileDet; }
            set { _lstCoreFileDet = value; }
        }
        /// <summary>
        /// Get or set the list of the Part file elements 
        /// </summary>
        List<PartFileDetails> _lstPartFileDet;
        public List<PartFileDetails> lstPartFileDet
        {
            get { return _lstPartFileDet; }
            set { _lstPartFileDet = value; }
        }

        /// <summary>
        /// Get or set the list of the Typed file elements 
        /// </summary>
        List<TypedFileDetails> _lstTypedFileDet;
        public List<TypedFileDetails> lstTypedFileDet
        {
            get { return _lstTypedFileDet; }
            set { _lstTypedFileDet = value; }
        }
        /// <summary>
        /// Get or set the enforced role namespace
        /// </summary>
        string _RoleNamespace;

        /// <summary>
        /// Null until a value is read from the settings.
        /// </summary>
        public string RoleNamespace
        {
            get { return _RoleNamespace; }
            set { _RoleNamespace = value; }
        }
        /// <summary>
        /// Get or set the default location where the schema file will be copied to.
        /// </summary>
        string _SchemaFolderPath;
        /// <summary>
        /// Stored as given. The folder is not checked for existence here.
        /// </summary>
        public string SchemaFolderPath
        {
            get { return _SchemaFolderPath; }
            set { _SchemaFolderPath = value; }
        }

        /// <summary>
        /// Get or set the default location where the form defination files are stored.
        /// </summary>
        string _FormDefinationPath;
        /// <summary>
        /// Separate from FormDefinationlocation further down. Each is set and read on its own.
        /// </summary>
        public string FormDefinationPath
        {
            get { return _FormDefinationPath; }
            set { _FormDefinationPath = value; }
        }

        /// <summary>
        /// Get or set the value set as the file comment string
        /// </summary>
        string _FileComments;
        /// <summary>
        /// Separate from CalcFileDetails.FileComment, and nothing here copies one into the other.
        /// </summary>
        public string FileComments
        {
            get { return _FileComments; }
            set { _FileComments = value; }
        }

        /// <summary>
        /// Get or set the taxonomy package name
        /// </summary>
        string _TaxonomyPackageName;
        public string TaxonomyPackageName
        {
            get { return _TaxonomyPackageName; }
            set { _TaxonomyPackageName = value; }
        }

        /// <summary>
        /// Get or set the taxonomy package namespace
        /// </summary>
        string _TaxonomyPackageNamespace;
        public string TaxonomyPackageNamespace
        {
            get { return _TaxonomyPackageNamespace; }
            set { _TaxonomyPackageNamespace = value; }
        }
        /// <summary>
        /// Get or set the taxonomy package prefix
        /// </summary>
        string _TaxonomyPackagePrefix;
        public string TaxonomyPackagePrefix
        {
            get { return _TaxonomyPackagePrefix; }
            set { _TaxonomyPackagePrefix = value; }
        }
        /// <summary>
        /// Get or set the taxonomy package desc
        /// </summary>
        string _TaxonomyPackageDesc;
        public string TaxonomyPackageDesc
        {
            get { return _TaxonomyPackageDesc; }
            set { _TaxonomyPackageDesc = value; }
        }
        /// <summary>
        /// Held as free text, so comparing two versions as strings orders them by characters, not
        /// by number.
        /// </summary>
        string _TaxonomyPackageVersion;
        public string TaxonomyPackageVersion
        {
            get { return _TaxonomyPackageVersion; }
            set { _TaxonomyPackageVersion = value; }
        }
        string _TaxonomyPackageFile;
        public string TaxonomyPackageFile
        {
            get { return _TaxonomyPackageFile; }
            set { _TaxonomyPackageFile = value; }
        }
        string _TaxonomyPackagePublisherName;
        public string TaxonomyPackagePublisherName
        {
            get { return _TaxonomyPackagePublisherName; }
            set { _TaxonomyPackagePublisherName = value; }
        }
        string _TaxonomyPackagePublisherURL;
        /// <summary>
        /// Stored unchecked as text.
        /// </summary>
        public string TaxonomyPackagePublisherURL
        {
            get { return _TaxonomyPackagePublisherURL; }
            set { _TaxonomyPackagePublisherURL = value; }
        }
        string _TaxonomyPackageIdentifier;
        public string TaxonomyPackageIdentifier
        {
            get { return _TaxonomyPackageIdentifier; }
            set { _TaxonomyPackageIdentifier = value; }
        }
        string _FormDefinationlocation;
        /// <summary>
        /// Separate from FormDefinationPath, and nothing keeps the two values in step.
        /// </summary>
        public string FormDefinationlocation
        {
            get { return _FormDefinationlocation; }
            set { _FormDefinationlocation = value; }
        }

        string _FullEntryFileName;
        /// <summary>
        /// This file has its own name, namespace and prefix below, stored apart from the package
        /// name, namespace and prefix.
        /// </summary>
        public string FullEntryFileName
        {
            get { return _FullEntryFileName; }
            set { _FullEntryFileName = value; }
        }

        string _FullEntryFileNamespace;
        public string FullEntryFileNamespace
        {
            get { return _FullEntryFileNamespace; }
            set { _FullEntryFileNamespace = value; }
        }

        string _FullEntryFilePrefix;
        public string FullEntryFilePrefix
        {
            get { return _FullEntryFilePrefix; }
            set { _FullEntryFilePrefix = value; }
        }

        string _HycAbsFileName;
        /// <summary>
        /// Stored as given, like the other file names.
        /// </summary>
        public string HycAbsFileName
        {
            get { return _HycAbsFileName; }
            set { _HycAbsFileName = value; }
        }



        /// <summary>
        /// Only the three file lists are created. All the string settings start as null.
        /// </summary>
        public FileDetails()
        {
            lstCoreFileDet = new List<CoreFileDetails>();
            lstPartFileDet = new List<PartFileDetails>();
            lstTypedFileDet = new List<TypedFileDetails>();
        }
    }
    #endregion
}
