using System;
using System.Collections.Generic;

namespace iFileCoreBase.CMSTaxonomyGeneration
{
    /// <summary>
    /// Instance of this class will contain the data related to Calculation Link base generation.
    /// </summary>
    public class CalculationLinkBase
    {
        /// <summary>
        /// List to contain the Calculation data
        /// </summary>
        List<CalculationData> _lstCalculationData;
        /// <summary>
        /// Holds one entry per form code and version. The setter keeps whatever list it is given,
        /// including null, and does not copy it, so later changes made through the caller's
        /// reference show up here.
        /// </summary>
        public List<CalculationData> lstCalculationData
        {
            get { return _lstCalculationData; }
            set { _lstCalculationData = value; }
        }
        /// <summary>
        /// Get or set the CalcFileDetails instance
        /// </summary>
        CalcFileDetails _CalcFileDetails;
        /// <summary>
        /// Null on a new instance. Unlike the lists in this file, nothing here creates it.
        /// </summary>
        public CalcFileDetails CalcFileDetails
        {
            get { return _CalcFileDetails; }
            set { _CalcFileDetails = value; }
        }

        /// <summary>
        /// Only the calculation list is created here; CalcFileDetails stays null until a caller
        /// assigns it, so readers must check it or set it first.
        /// </summary>
        public CalculationLinkBase()
        {
            lstCalculationData = new List<CalculationData>();
        }
    }

    /// <summary>
    /// Instance of this class will contain the Form Code and Form Version specific data.
    /// </summary>
    public class CalculationData

    {
        /// <summary>
        /// Get or set the form code
        /// </summary>
        string _FormCode;
        /// <summary>
        /// Kept as free text. Nothing in this class checks it or enforces that the pair of code and
        /// version is unique within CalculationLinkBase.
        /// </summary>
        public string FormCode
        {
            get { return _FormCode; }
            set { _FormCode = value; }
        }
        /// <summary>
        /// Get or set the form version
        /// </summary>
        string _FormVersion;
        public string FormVersion
        {
            get { return _FormVersion; }
            set { _FormVersion = value; }
        }
        /// <summary>
        /// List to contain the Table wise Relation for a form version
        /// </summary>
        List<CalcTableData> _lstCalcTabDetails;
        /// <summary>
        /// The setter keeps the given reference as it is. Assigning null replaces the empty list
        /// that the constructor created.
        /// </summary>
        public List<CalcTableData> lstCalcTabDetails
        {
            get { return _lstCalcTabDetails; }
            set { _lstCalcTabDetails = value; }
        }
        /// <summary>
        /// Starts with an empty table list, so a form version that has no calculation tables can be
        /// iterated without a null check.
        /// </summary>
        public CalculationData()
        {
            lstCalcTabDetails = new List<CalcTableData>();
        }
    }

    /// <summary>
    /// Instance of this class will contain the Parent and child relationship in a table
    /// </summary>
    public class CalcTableData
    {
        /// <summary>
        /// Get or set the table Role
        /// </summary>
        string _TableRole;
        /// <summary>
        /// Stored as given. Nothing here prevents two CalcTableData entries in one form version
        /// from having the same role.
        /// </summary>
        public string TableRole
        {
            get { return _TableRole; }
            set { _TableRole = value; }
        }

        /// <summary>
        /// Get or set the List containing Parent-children relationship
        /// </summary>
        List<CalcParentChild> _lstCalcDetails;
        public List<CalcParentChild> lstCalcDetails
        {
            get { return _lstCalcDetails; }
            set { _lstCalcDetails = value; }
        }

        /// <summary>
        /// The relation list starts empty, so a table with no parent-child pairs still has a list
        /// to iterate.
        /// </summary>
        public CalcTableData()
        {
            lstCalcDetails = new List<CalcParentChild>();
        }

    }

    /// <summary>
    /// Instance of this class will contain the schema location and imported namespace prefix.
    /// </summary>
    public class ClsSchemaLocation
    {
        /// <summary>
        /// Get or set the Schema file location
        /// </summary>
        string _SchemaLocation;
        /// <summary>
        /// Stored as given. No path or URI check happens here.
        /// </summary>
        public string SchemaLocation
        {
            get { return _SchemaLocation; }
            set { _SchemaLocation = value; }
        }
        /// <summary>
        /// Get or set the namespace prefix
        /// </summary>
        string _prefix;
        /// <summary>
        /// The prefix is not checked against the other entries, so two locations may share one
        /// prefix.
        /// </summary>
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }
    }
    /// <summary>
    /// Instance of this class will contain the parent and it's corresponding child information.
    /// </summary>
    public class CalcParentChild
    {
        /// <summary>
        /// Get or set the Parent Element
        /// </summary>
        string _ParentElement;
        /// <summary>
        /// Any string is accepted, including null or empty. The same parent can appear in more than
        /// one CalcParentChild, because nothing here merges duplicates.
        /// </summary>
        public string ParentElement
        {
            get { return _ParentElement; }
            set { _ParentElement = value; }
        }

        /// <summary>
        /// Get or set the List of child element and corresponding relationship value
        /// </summary>
        List<ChildElement> _lstChildElement;
        public List<ChildElement> lstChildElement
        {
            get { return _lstChildElement; }
            set { _lstChildElement = value; }
        }

        /// <summary>
        /// Starts with an empty child list, so a parent without children has zero entries rather
        /// than null.
        /// </summary>
        public CalcParentChild()
        {
            lstChildElement = new List<ChildElement>();
        }

    }

    /// <summary>
    /// Instance of this class will contain the Child Element and relation information.
    /// </summary>
    public class ChildElement
    {
        /// <summary>
        /// Get or set the Child Element 
        /// </summary>
        string _Element;
        public string Element
        {
            get { return _Element; }
            set { _Element = value; }
        }

        /// <summary>
        /// Get or set the arc role of the parent child relationship
        /// </summary>
        string _ArcRole;
        /// <summary>
        /// Stored per child rather than per parent, so children of one parent may carry different
        /// arc roles.
        /// </summary>
        public string ArcRole
        {
            get { return _ArcRole; }
            set { _ArcRole = value; }
        }

        /// <summary>
        /// Get or set the parent child weightage
        /// </summary>
        string _Weight;
        /// <summary>
        /// Held as text and never parsed in this class. A value such as "1" or "-1" passes through
        /// as written, and malformed numbers are only caught by whatever code reads it.
        /// </summary>
        public string Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }
    }

    /// <summary>
    /// Instance of this class will contain the file specific details. Like schema locations and file comment.
    /// </summary>
    public class CalcFileDetails
    {
        /// <summary>
        /// List to contain the schema location and corresponding prefix.
        /// </summary>
        List<ClsSchemaLocation> _lstSchemaLocation;
        /// <summary>
        /// The order of entries is kept as they are added, because List preserves insertion order.
        /// </summary>
        public List<ClsSchemaLocation> lstSchemaLocation
        {
            get { return _lstSchemaLocation; }
            set { _lstSchemaLocation = value; }
        }

        /// <summary>
        /// Get or set the file comment string
        /// </summary>
        string _FileComment;
        public string FileComment
        {
            get { return _FileComment; }
            set { _FileComment = value; }
        }
        /// <summary>
        /// The schema location list starts empty. FileComment stays null until it is set.
        /// </summary>
        public CalcFileDetails()
        {
            lstSchemaLocation = new List<ClsSchemaLocation>();
        }
    }
}
