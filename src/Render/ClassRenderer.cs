/*
 * Turns an uploaded zipped XBRL filing into a stored render model. FinalObjectCreation extracts
 * the zip, reads the instance, loads its taxonomy, and fills hrefs on contexts, facts and tuples.
 * It then walks each presentation link to build a PrimeObject holding the link's main table, the
 * extra tables and footnotes filled by GetDatatable, its tuple tables and its GenNode list. The
 * PrimeObjects and the unit legend table are gathered into an EntireObject, which is written with
 * BinaryFormatter; EntireObject, PrimeObject and GenNode are marked serializable for that reason.
 */
using System;
using System.Collections.Generic;
using System.Data;
using iFileCoreBase.Manage;
using iFileCoreBase.Objects;
using iFileCoreBase.XML;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace iFileCoreBase.Render
{
    /// <summary>
    /// Groups the paths and identifiers of one upload; it has no behaviour of its own.
    /// </summary>
    public class IEUpload
    {
        public string FileName { get; set; }
        public string ZipFilePath { get; set; }
        public string InstanceFilePath { get; set; }
        public string ObjFilePath { get; set; }
        public string UserId { get; set; }
        public string Result { get; set; }
        public string UploadId { get; set; }
    }
    public class CustomObj
    {
        /// <summary>
        /// Both fields start empty rather than null.
        /// </summary>
        public string Nodename = "";
        public List<string> NodePath = new List<string>();
    }
 

    /// <summary>
    /// One flattened node of a presentation tree, produced by RenderingFunctions.TreeTraverse. It
    /// holds depth, parent and arc, and the build loop later adds the resolved XsdElement.
    /// </summary>
    [Serializable()]
    public class GenNode : IComparable
    {
        private int dept = 0;
        private string presentationLink;

        private GenNode parentNode;
        private string labelname;
        /// <summary>
        /// When this arc is null, no element is looked up. XelementDetails then stays null and the
        /// node is left out of the presentation list.
        /// </summary>
        private PresentationArc preArc;
        private XsdElement xelementDetails;
        public string Labelname
        {
            get
            {
                return labelname;
            }
            set
            {
                labelname = value;
            }
        }
        public GenNode ParentNode
        {
            get
            {
                return parentNode;
            }
            set
            {
                parentNode = value;
            }
        }

        public int Dept
        {
            get
            {
                return dept;
            }
            set
            {
                dept = value;
            }
        }

        public string PresentationLink
        {
            get
            {
                return presentationLink;
            }
            set
            {
                presentationLink = value;
            }
        }
        public PresentationArc PreArc
        {
            get
            {
                return preArc;
            }
            set
            {
                preArc = value;
            }
        }
        public XsdElement XelementDetails
        {
            get
            {
                return xelementDetails;
            }
            set
            {
                xelementDetails = value;
            }
        }
        public int CompareTo(Object obj)
        {
            int ret = 0;
            GenNode other = obj as GenNode;
            if (other != null)
            {
                if (this.Dept == other.Dept)
                {
                    ret = 0;
                }
                else
                {
                    ret = 1;
                }
            }

            return ret;
        }
    }
    public class Xbrlnode
    {
        /// <summary>
        /// NodeData, ContextRef and Hierarchy all start empty, not null, until a caller assigns
        /// something else.
        /// </summary>
        private string nodeData = "";

        public string NodeData
        {
            get { return nodeData; }
            set { nodeData = value; }
        }
        private string contextRef = "";

        public string ContextRef
        {
            get { return contextRef; }
            set { contextRef = value; }
        }

        private List<string> hierarchy = new List<string>();

        public List<string> Hierarchy
        {
            get { return hierarchy; }
            set { hierarchy = value; }
        }
    }
    public class GetDmoainValue
    {
        public string ElementName = "";
        public string Id = "";
        /// <summary>
        /// Both fields are set only here or through direct assignment to the public fields.
        /// </summary>
        public GetDmoainValue(string Element, string ID)
        {
            this.ElementName = Element;
            this.Id = ID;
        }
    }
    /// <summary>
    /// One rendered presentation link: the main table in DtText, extra tables in Dict, footnote
    /// texts in DictFoot, tuple tables in DsTuple, and the GenNode rows behind the table.
    /// </summary>
    [Serializable()]
    public class PrimeObject 
    {
        #region fields
        /// <summary>
        /// Set to the slot this object fills in EntireObject.Pobj.
        /// </summary>
        private int primeIndex = 0;
        private DataTable dtText;
        /// <summary>
        /// Dict and DictFoot start as empty dictionaries, but the build loop replaces both with the
        /// ones filled for the link.
        /// </summary>
        private Dictionary<string, DataTable> dict = new Dictionary<string, DataTable>();
        private Dictionary<string, string> dictFoot = new Dictionary<string, string>();
        private DataSet dsTuple;
        private string roleUri;
        private string title;
        private List<GenNode> lstGenItem;
        #endregion

        #region properties
        public int PrimeIndex
        {
            get
            {
                return primeIndex;
            }
            set
            {
                primeIndex = value;
            }
        }
        public DataSet DsTuple
        {
            get
            {
                return dsTuple;
            }
            set
            {
                dsTuple = value;
            }
        }
        public Dictionary<string, string> DictFoot
        {
            get
            {
                return dictFoot;
            }
            set
            {
                dictFoot = value;
            }
        }
        public List<GenNode> LstGenItem
        {
            get
            {
                return lstGenItem;
            }
            set
            {
                lstGenItem = value;
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        public string RoleUri
        {
            get
            {
                return roleUri;
            }
            set
            {
                roleUri = value;
            }
        }
        public Dictionary<string, DataTable> Dict
        {
            get
            {
                return dict;
            }
            set
            {
                dict = value;
            }
        }
        public DataTable DtText
        {
            get
            {
                return dtText;
            }
            set
            {
                dtText = value;
            }
        }
        #endregion
    }
    /// <summary>
    /// Root of the stored graph: the kept PrimeObjects, the unit legend table and the instance file
    /// name without its folder.
    /// </summary>
    [Serializable()]
    public class EntireObject
    {
        #region fields
        private PrimeObject[] pobj;
        private string instancefilename;
        private DataTable dtUnit;
        #endregion

        #region properties
        public string Instancefilename
        {
            get
            {
                return instancefilename;
            }
            set
            {
                instancefilename = value;
            }
        }
        public PrimeObject[] Pobj
        {
            get
            {
                return pobj;
            }
            set
            {
                pobj = value;
            }
        }
        public DataTable DtUnit
        {
            get
            {
                return dtUnit;
            }
            set
            {
                dtUnit = value;
            }
        }
        #endregion
    }
    /// <summary>
    /// Turns a zipped filing into an EntireObject, stores it and returns the path it is stored
    /// under.
    /// </summary>
    public class FinalObjectCreation
    {
        /// <summary>
        /// Runs the whole pipeline in one pass and returns the path of the written .dev file. No
        /// exception is caught here except the taxonomy load's, and that one is rethrown.
        /// </summary>
        public string CreatFinalObject_GetPath(string ZipFilepathsource)
        {
            Console.WriteLine("Start");
            string finalpath = "";
            DataSet dsTuple = new DataSet();
            TaxonomyManaging txMagnager = new TaxonomyManaging();
            TaxonomyHelper taxonomyHelper = null;
            EntireObject entobj = new EntireObject();

            string baseTexonomyPath = Settings.BaseTexonomyPath;
            string spath = Settings.UploadedTexonomyPath;
            // The time-based name gives each run its own folder. Because spath is joined by plain
            // concatenation, it must end with a path separator for the folder to sit inside it.
            string fileSuffix = System.DateTime.Now.ToString("dd_mm_yyyy_hh_mm_ss_tt");
            Directory.CreateDirectory(spath + fileSuffix);
            string upTexExtract = spath + fileSuffix;
            ZipFile.ExtractToDirectory(ZipFilepathsource, upTexExtract);

              // finalpath is the instance document found among the extracted files. Everything
              // below reads from it.
              finalpath = RenderingFunctions.FinInstanceFilePath(upTexExtract);


                InstanceClass insClass = new InstanceClass();
                InstanceData insData = insClass.ReadInstance(finalpath);
                DataTable dtUnit = RenderingFunctions.renderUnitLegends(insData.insUns);
                // Only the first schema the instance references is used to locate the entry schema
                // among the extracted files. An instance with no schema reference makes the index
                // throw.
                List<string> xsdArraylist = RenderingFunctions.getXsdAll(finalpath);
                string xsdfilename = Path.GetFileName(xsdArraylist[0]);
                string inputXsdFilepath = RenderingFunctions.GetXsdFilePathFromFileName(xsdfilename, upTexExtract);
                // If loading fails, the error is written to the console and thrown on to the caller.
                try
                {
                    taxonomyHelper = new TaxonomyHelper(baseTexonomyPath, inputXsdFilepath);
                }
                catch (Exception dx)
                {
                    Console.WriteLine(dx.Message);
                    throw;
                }

                #region update explicit member href
                // Each context's explicit members get dimension and domain hrefs resolved from
                // namespace prefix and local name. These are set in place on the objects in
                // insData, which is later passed to GetDatatable.
                foreach (InstanceContext insCtx in insData.insCtxs)
                {
                    foreach (ExplicitMember expMem in insCtx.explicitMembers)
                    {
                        expMem.DimensionHref = txMagnager.GetHrefByPrefixName(expMem.DimensionNs, expMem.Dimension);
                        expMem.DomainHref = txMagnager.GetHrefByPrefixName(expMem.DomainNs, expMem.Domain);
                    }
                }
                #endregion
                #region updated instance element href and id
                foreach (InstanceElement insEle in insData.insEls)
                {
                    insEle.ElementHref = txMagnager.GetHrefByPrefixName(insEle.ElementNs, insEle.Element);
                    // Collects the text of every footnote whose Id equals the fact's footnoteId.
                    // No match gives an empty list, and several footnotes with that id give
                    // several texts.
                    insEle.FootNotes = insData.insFns.Where(p => p.Id == insEle.footnoteId).Select(p => p.FootnoteText).ToList();
                }
                #endregion

                #region update tuple instance
                // Each tuple instance is handed a running number from 1 upward, in the order
                // TplTnst yields them.
                int incrementID = 1;
                foreach (TupleInstance tupleInstance in insData.TplTnst)
                {
                    txMagnager.SetIdAndHrefForTupleInstance(tupleInstance, incrementID, "");
                    incrementID++;
                }
                #endregion
                //get the presentation extended links
                List<TaxonomyManaging.ExtendedLink> lstpresELinks = txMagnager.GetExtendedLinks("http://www.xbrl.org/2003/role/presentationLinkbaseRef");
                //this array stores the prime objects
                PrimeObject[] primeObjectArr = new PrimeObject[lstpresELinks.Count];
                // The array is sized for every presentation link, but only links whose table
                // survives are written, at advancing positions. With links A kept, B dropped and C
                // kept, C overwrites slot 1 and slot 2 stays null. So trailing entries may be null
                // or an unfilled PrimeObject.
                int primeObjectArrIndex = 0;
                //for each extended link, create a dict containing the dictonary of dataTables 
                foreach (TaxonomyManaging.ExtendedLink elink in lstpresELinks)
                {
                    primeObjectArr[primeObjectArrIndex] = new PrimeObject();
                    // A fresh DataSet per link keeps one link's tuple tables out of the next
                    // link's PrimeObject.
                    dsTuple = new DataSet();
                    List<TupleChildData> tupleChildDataList = new List<TupleChildData>();
                    //Get Presentation Tree
                    TreeNode rootNode = taxonomyHelper.GetPresentationTree(elink.RoleUri, ref tupleChildDataList);
                    //resolve Tuple for case 1
                    foreach (TupleChildData tupleChildData in tupleChildDataList)
                    {
                        List<TupleInstance> tupleInstanceList = new List<TupleInstance>();
                        foreach (TupleInstance tupleInstance in insData.TplTnst)
                        {
                            // Matching is by exact href equality, so every instance of the same
                            // tuple lands in one list for that child.
                            if (tupleChildData.Href == tupleInstance.ElementHref)
                            {
                                tupleInstanceList.Add(tupleInstance);
                            }
                        }
                        //resolve for all the tuple children if any
                        RenderingFunctions.ResolveTupleDataTables(tupleChildData, tupleInstanceList, ref dsTuple);
                    }

                    //tree traverse to get GenList
                    List<GenNode> lstGenNode = new List<GenNode>();
                    // The dimension handling below reads lstGenNode in the order TreeTraverse adds
                    // nodes, so that order decides which items fall under a dimension.
                    RenderingFunctions.TreeTraverse(rootNode, ref lstGenNode);
                    //get the XsdElements for the href
                    List<XsdElement> elementDetails = new List<XsdElement>();
                    //get ExplicitMembers
                    List<ExplicitMember> expMembers = new List<ExplicitMember>();

                    // These carry state across the nodes of one link. Once a dimensionItem is
                    // seen, every later item in the link becomes a domain member instead of a row
                    // element, and the most recent dimension is used. For nodes Revenue, Segment
                    // (dimensionItem), Europe, Asia: Revenue goes to elementDetails, while Europe
                    // and Asia become members of Segment.
                    bool hasDimention = false;
                    int itemsCount = 0;
                    string labelDimNs = "";
                    string labelDimName = "";
                    string labelDimHref = "";
                    foreach (GenNode gnode in lstGenNode)
                    {
                        XsdElement xe = null;
                        string domainPrefix = "";
                        if (gnode.PreArc != null)
                        {
                            if (gnode.Dept == 1)
                                xe = txMagnager.GetElementDetailByHref(gnode.PreArc.ToHref, ref domainPrefix);
                            else
                                xe = txMagnager.GetElementDetailByHref(gnode.PreArc.ToHref, ref domainPrefix);
                        }
                        gnode.XelementDetails = xe;
                        if (xe != null)
                        {
                            // Elements are classified by the full namespace-qualified substitution
                            // group string. Any other group is skipped here, but the node still
                            // keeps its XsdElement.
                            switch (xe.SubstitutionGroup)
                            {
                                case "http://www.xbrl.org/2003/instance:item":
                                    if (hasDimention == true)
                                    {
                                        string domainName = xe.Name;
                                        // The member takes its dimension from the last
                                        // dimensionItem and its domain href from this node's arc
                                        // target.
                                        expMembers.Add(new ExplicitMember()
                                        {
                                            Dimension = labelDimName,
                                            DomainNs = domainPrefix,
                                            Domain = domainName,
                                            DimensionNs = labelDimNs,
                                            DimensionHref = labelDimHref,
                                            DomainHref = gnode.PreArc.ToHref
                                        });
                                    }
                                    else
                                    {
                                        elementDetails.Add(xe);
                                        itemsCount++;
                                    }

                                    break;
                                case "http://xbrl.org/2005/xbrldt:dimensionItem":
                                    hasDimention = true;
                                    labelDimNs = domainPrefix;
                                    labelDimName = xe.Name;
                                    labelDimHref = gnode.PreArc.ToHref;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    //set generated presentation list
                    List<GenNode> lstPresGenNode = new List<GenNode>();
                    // Only nodes whose element resolved go into the presentation list, while
                    // GetDatatable also receives the unfiltered list.
                    foreach (GenNode gnode in lstGenNode)
                    {
                        if (gnode.XelementDetails != null)
                            lstPresGenNode.Add(gnode);
                    }
                    Dictionary<string, DataTable> dictgetddt = new Dictionary<string, DataTable>();
                    Dictionary<string, string> dictFootNotes = new Dictionary<string, string>();
                    // Fills dictgetddt and dictFootNotes through ref and returns the link's main
                    // table.
                    DataTable getdatatable = RenderingFunctions.GetDatatable(elementDetails, expMembers, lstGenNode, ref dictgetddt, insData, lstPresGenNode, ref dictFootNotes);

                    // A link is kept only if its table has rows and still has more than the label
                    // column after RemoveBlannkColumn. Otherwise nothing from it is stored, and
                    // its slot is reused by the next link.
                    if (getdatatable.Rows.Count > 0)
                    {
                        getdatatable = RenderingFunctions.RemoveBlannkColumn(getdatatable);
                        //if after blank column removal datatable still has column count greater than  1( first for labels)
                        if (getdatatable.Columns.Count > 1)
                        {
                            getdatatable.TableName = elink.Title;
                            primeObjectArr[primeObjectArrIndex].Dict = dictgetddt;
                            primeObjectArr[primeObjectArrIndex].DtText = getdatatable;
                            primeObjectArr[primeObjectArrIndex].RoleUri = elink.RoleUri;
                            primeObjectArr[primeObjectArrIndex].Title = elink.Title;
                            primeObjectArr[primeObjectArrIndex].LstGenItem = lstPresGenNode;
                            primeObjectArr[primeObjectArrIndex].DictFoot = dictFootNotes;
                            // PrimeIndex equals the slot being filled, so it matches the object's
                            // position in Pobj.
                            primeObjectArr[primeObjectArrIndex].PrimeIndex = primeObjectArrIndex;
                            primeObjectArr[primeObjectArrIndex].DsTuple = dsTuple;
                            primeObjectArrIndex++;
                        }
                    }
                }
                entobj.DtUnit = dtUnit;
                entobj.Pobj = primeObjectArr;
                // Only the file name is stored, not the extraction folder.
                entobj.Instancefilename = Path.GetFileName(finalpath);
                // The result is stored with the BinaryFormatter under the instance file name plus
                // ".dev", inside SobjectsPath.
                string outputPath = Settings.SobjectsPath + Path.GetFileName(finalpath) + ".dev";
                // FileMode.Create replaces an earlier .dev file for an instance with the same file
                // name. SobjectsPath is joined by concatenation, so it also needs a trailing
                // separator.
                using (FileStream fs = new FileStream(outputPath, FileMode.Create))
                {
                    new BinaryFormatter().Serialize(fs, entobj);
                }
                return outputPath;
        }
    }
}
