/*
 * Loads an XBRL taxonomy, and optionally the schemas referenced by instance documents, into the
 * shared static TaxonomyManaging._DTS, then derives lookup data and consistency errors from it.
 * LoadEntireTaxonomy queues LoadTaxonomy on the thread pool for the entry schema. Each
 * LoadTaxonomy run queues its imported schemas and its linkbases (read by LoadLinkbase), and the
 * calling thread blocks until a shared work counter returns to zero. After that wait, the caller
 * groups reference and label arcs by schema file, builds tuple child trees, and collects custom
 * and complex item types. It then checks hypercube placement and calculation total labels, and
 * writes any errors to a text file beside the entry schema. Schema file names and the DTS are
 * static, so loads share them, and each call replaces the wait event used by the workers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using iFileCoreBase.Objects;
using iFileCoreBase.XML;
using System.Net;
using System.Threading;
using System.ComponentModel;

namespace iFileCoreBase.Manage
{
    /// <summary>
    /// Each instance owns its own work counter and wait event, so one LoadEntireTaxonomy call per
    /// instance must finish before the next one starts.
    /// </summary>
    public class TaxonomyLoading
    {
        #region "Variables"
        /// <summary>
        /// Bare file names of every schema already claimed by a worker, guarded by thisLock2. Two
        /// schemas with the same file name in different folders count as one.
        /// </summary>
        private static List<string> SchemaFileNames;
        /// <summary>
        /// Downloaded files are stored as DownloadFolderPath + file name with no separator added,
        /// so this value needs a trailing separator.
        /// </summary>
        public string DownloadFolderPath;
        /// <summary>
        /// When not null, it supplies the proxy server, port and credentials for downloads.
        /// </summary>
        public ProxySettings proxyObject;
        /// <summary>
        /// May be null. Every progress report checks for null before calling it.
        /// </summary>
        private BackgroundWorker _bgw = null;
        /// <summary>
        /// Copied from the LoadEntireTaxonomy argument so worker threads can read it when they
        /// decide which linkbases to load.
        /// </summary>
        private bool loadAllLevelLinkbases = false;
        public static Dictionary<string, string> SchemaNameRelPaths;
        /// <summary>
        /// Single-element array passed to WaitHandle.WaitAll. CheckItem sets element 0 once the
        /// work counter reaches zero.
        /// </summary>
        private ManualResetEvent[] mre;
        /// <summary>
        /// Guards the items counter and the zero check in CheckItem, so a decrement and the test
        /// that follows it cannot interleave with another thread's increment.
        /// </summary>
        private readonly object thisLock = new object();
        /// <summary>
        /// Guards SchemaFileNames, so only one worker can claim a given schema file name.
        /// </summary>
        private readonly object thisLock2 = new object();
        private int items = 0;
        /// <summary>
        /// Error lines from the hypercube and calculation checks. It is reset at the start of each
        /// post-processing pass and written to a file when non-empty.
        /// </summary>
        private List<string> hycErrors = new List<string>();
        /// <summary>
        /// Used only by the hypercube checks to look up schema elements by href.
        /// </summary>
        private TaxonomyManaging txm = new TaxonomyManaging();

        /// <summary>
        /// One lock per DTS list, so workers adding to different lists do not block each other.
        /// </summary>
        private readonly object lockSchemaAdd = new object();
        private readonly object lockPresAdd = new object();
        private readonly object lockCalcAdd = new object();
        private readonly object lockDefAdd = new object();
        private readonly object lockLabAdd = new object();

        
        #endregion

        #region Methods

        #region "Constructor"
        /// <summary>
        /// Stores the download folder, proxy and progress reporter. No loading happens until a Load
        /// method is called.
        /// </summary>
        public TaxonomyLoading(string downloadFolderPath, ProxySettings proxyObject, BackgroundWorker _bgw)
        {
            DownloadFolderPath = downloadFolderPath;
            this.proxyObject = proxyObject;
            this._bgw = _bgw;
        }
          
        #endregion

        #region "Thread Methods"
        /// <summary>
        /// Must be called before a work item is queued, not inside it. The queuing worker still
        /// holds its own count at that point, so the total cannot reach zero while queued work
        /// remains.
        /// </summary>
        public void AddItem() 
        {
        lock (thisLock)                             
            { 
                items++; 
            } 
        }
        /// <summary>
        /// Called exactly once per queued item on every exit path of a worker: the early duplicate
        /// return, normal completion and the catch path.
        /// </summary>
        public void RemoveItem() 
        {
            lock (thisLock)
            {
                items--; 
            }
        }
        /// <summary>
        /// Each worker calls this right after RemoveItem. Because a worker adds counts for its
        /// children before it removes its own, zero is reached only when the last outstanding item
        /// finishes.
        /// </summary>
        public void CheckItem() 
        {
            lock (thisLock)
            {
                // The ManualResetEvent stays set once signalled, so a later zero check with no
                // waiter has no further effect.
                if (items == 0) 
                { 
                    mre[0].Set();
                }
            }
        }
        #endregion

        #region "Public"
        /// <summary>
        /// Reads each instance file and loads every schema it references into the DTS, then stores
        /// the instance data in TaxonomyManaging._Instances. That list is replaced on every call.
        /// </summary>
        public void LoadInstanceDocuments(List<string> instancePaths, bool loadAllLevelLinkbases, bool ResetDTS)
        {            
            // When ResetDTS is false, the DTS and schema name list from the previous load are
            // kept, so schemas read earlier are skipped.
            if (ResetDTS)
            {
                TaxonomyManaging._DTS = new DTS();
                 SchemaFileNames = new List<string>();
            }

            // The instance list starts empty on each call, even when the DTS is kept.
            TaxonomyManaging._Instances = new List<InstanceData>();
            foreach (string item in instancePaths)
            {
                // A missing instance file produces an error progress report and is skipped. The
                // remaining paths are still processed.
                if (File.Exists(item) == false)
                {
                    if (_bgw != null) _bgw.ReportProgress(0, "Error: in processing instance");
                    continue;
                }
                else
                {
                    InstanceClass instanceClass = new InstanceClass();
                    InstanceData intData = instanceClass.ReadInstance(item);
                    // Each LoadEntireTaxonomy call runs the full post-processing over the whole
                    // DTS again, so the grouped and derived data reflect all schemas loaded so
                    // far.
                    foreach (string schemaPath in intData.SchemaRef)
                    {
                        // Each schema reference is loaded without a reset, so schemas shared
                        // across instances are read only once.
                        LoadEntireTaxonomy(schemaPath, loadAllLevelLinkbases, false);
                    }
                    // Runs only after all of this instance's schema references have been loaded
                    // into the shared DTS.
                    InstanceClass.SetElementHrefs(ref intData);
                    TaxonomyManaging._Instances.Add(intData);
                }
            }
        }
        /// <summary>
        /// Blocks the calling thread until the schema at txPath, its imports and its linkbases are
        /// all read. It then rebuilds the derived DTS data and writes the check results.
        /// </summary>
        public void LoadEntireTaxonomy(string txPath, bool loadAllLevelLinkbases, bool ResetDTS)
        {
            // EntryPath is set only on reset. LoadTaxonomy later compares schema file names
            // against it to decide which schemas get all of their linkbases.
            if (ResetDTS)
            {
                TaxonomyManaging._DTS = new DTS();
                TaxonomyManaging._DTS.EntryPath = txPath;
                SchemaFileNames = new List<string>();
            }
            
            // Stored in a field because worker threads read it while loading.
            this.loadAllLevelLinkbases = loadAllLevelLinkbases;
            
            // A fresh unsignalled event for this call. Workers from this load signal it through
            // CheckItem.
            mre = new ManualResetEvent[1];
            mre[0] = new ManualResetEvent(false);

            // Progress values used here are 0 while loading, 90 for verification and 100 at the
            // end.
            if (_bgw != null) _bgw.ReportProgress(0, "Loading Schema " + txPath);
            
            // The label role list is reset to the standard label role on every load.
            LabelRole.AllLabelRoles = new List<string>();
            LabelRole.AllLabelRoles.Add("http://www.xbrl.org/2003/role/label");

            // An empty sourcePath makes ResolvePath return txPath unchanged, so the entry path
            // must be absolute, a URL, or relative to the current directory.
            LoadTaxonomyArgs Instargs = new LoadTaxonomyArgs();
            Instargs.txPath = txPath;
            Instargs.sourcePath = "";
            // The count is added before queuing, so the first worker cannot bring it back to zero
            // before this thread reaches WaitAll.
            AddItem();
            ThreadPool.QueueUserWorkItem(new WaitCallback(LoadTaxonomy), Instargs);
            // Returns once the counter reaches zero, meaning every queued schema and linkbase
            // worker has finished, whether it succeeded or failed.
            WaitHandle.WaitAll(mre);
            if (_bgw != null) _bgw.ReportProgress(90, "Verifying Taxonomy " + txPath);
            /* reference linkbase data*/
            List<ReferenceLinkbaseData> lstRefData = new List<ReferenceLinkbaseData>();
            // Groups every reference by the schema part of its href, so each ReferenceLinkbaseData
            // holds all references pointing into one schema file.
            ReferenceLinkbaseData objrlData = new ReferenceLinkbaseData();
            bool isFileExist = true;
            // Reads the DTS lists without locks; all workers have finished by this point.
            foreach (ReferenceLinkbase objRl in TaxonomyManaging._DTS.ReferenceLinkbases)
            {
                foreach (Reference rflObject in objRl.References)
                {
                    isFileExist = true;
                    // The text before '#' is the schema file. For example, "a.xsd#x" and "a.xsd#y"
                    // both go into the "a.xsd" group.
                    string xsdFileName = rflObject.Hrefs.Split('#')[0].ToString();
                    // The first reference always starts a group.
                    if (lstRefData.Count == 0)
                    {
                        objrlData = new ReferenceLinkbaseData();
                        objrlData.References = new List<Reference>();
                        objrlData.xsdFile = xsdFileName;
                        objrlData.References.Add(rflObject);
                        lstRefData.Add(objrlData);
                    }
                    else
                    {
                        // Linear search for an existing group. If the loop ends without a match,
                        // isFileExist is left false by the last comparison.
                        foreach (ReferenceLinkbaseData objItem in lstRefData)
                        {
                            objrlData = objItem;
                            if (objrlData.xsdFile == xsdFileName)
                            {
                                isFileExist = true;
                                objrlData.References.Add(rflObject);
                                break;
                            }
                            else
                            {
                                isFileExist = false;
                            }
                        }
                        // No group matched, so "b.xsd#z" arriving after the "a.xsd" group starts a
                        // second group.
                        if (!isFileExist)
                        {
                            objrlData = new ReferenceLinkbaseData();
                            objrlData.References = new List<Reference>();
                            objrlData.xsdFile = xsdFileName;
                            objrlData.References.Add(rflObject);
                            lstRefData.Add(objrlData);
                        }
                    }
                }
            }
            // add reference data also here, 
            TaxonomyManaging._DTS.ReferenceLinkbaseData = lstRefData;
            /* Label linkbase data*/
            List<LabelLinkbaseData> lstLbData = new List<LabelLinkbaseData>();
            // Same grouping for label arcs, keyed by the schema part of each arc's FromHref.
            LabelLinkbaseData objllData = new LabelLinkbaseData();
            isFileExist = true;
            // Arcs from every label link of every label linkbase are pooled before grouping.
            foreach (LabelLinkbase objll in TaxonomyManaging._DTS.LabelLinkbases)
            {
                foreach (LabelLink lblLink in objll.LabelLinks)
                {
                    foreach (LabelArc lblArc in lblLink.LabArcs)
                    {
                        isFileExist = true;
                        // An href without '#' is used whole as the group key.
                        string xsdFileName = lblArc.FromHref.Split('#')[0].ToString();
                        if (lstLbData.Count == 0)
                        {
                            objllData = new LabelLinkbaseData();
                            objllData.LabelArcs = new List<LabelArc>();
                            objllData.xsdFileName = xsdFileName;
                            objllData.LabelArcs.Add(lblArc);
                            lstLbData.Add(objllData);
                        }
                        else
                        {
                            // A break on a match keeps isFileExist true. Otherwise the last
                            // mismatch leaves it false and a new group follows.
                            foreach (LabelLinkbaseData objItem in lstLbData)
                            {
                                if (objItem.xsdFileName == xsdFileName)
                                {
                                    isFileExist = true;
                                    objItem.LabelArcs.Add(lblArc);
                                    break;
                                }
                                else
                                {
                                    isFileExist = false;
                                }
                            }
                            // Adds a new group when no existing LabelLinkbaseData has this schema
                            // file name.
                            if (!isFileExist)
                            {
                                objllData = new LabelLinkbaseData();
                                objllData.LabelArcs = new List<LabelArc>();
                                objllData.xsdFileName = xsdFileName;
                                objllData.LabelArcs.Add(lblArc);
                                lstLbData.Add(objllData);
                            }                            
                        }
                    }
                }
            }
            // Replaces any label grouping left by a previous load.
            TaxonomyManaging._DTS.LabelLinkbaseData = lstLbData;

            //tuplle data
            TaxonomyManaging tpleTax = new TaxonomyManaging();
            // Builds one tree per element that declares tuple children. Nested tuples are expanded
            // recursively through GetChidData.
            List<TupleChildData> lstTplData = new List<TupleChildData>();
            // Only elements with a non-null TupleChildren list produce a root entry.
            foreach (XsdSchema xsdSch in TaxonomyManaging._DTS.XsdSchemas)
            {
                foreach (XsdElement item in xsdSch.Elements)
                {
                    // Elements whose TupleChildren is null are not tuples and are left out of
                    // TplData.
                    if (item.TupleChildren != null)
                    {
                        TupleChildData objBase = new TupleChildData();
                        objBase.ParentElement = item;
                        // The root href is built directly as schema file name + "#" + element id,
                        // while nested roots in GetChidData use GetHrefById.
                        objBase.Href = xsdSch.FileName + "#" + item.Id;
                        objBase.TupleChild = new List<TupleChildData>();
                        foreach (TupleChild item1 in item.TupleChildren)
                        {
                            TupleChildData objTmpChild = new TupleChildData();
                            // The reference is expected to have at least three colon-separated
                            // parts: "a:b:c" gives prefix "a:b" and name "c". Fewer than three
                            // parts throws here, outside any try block.
                            string[] tmpStr = item1.ElementRef.Split(':');
                            string strPrefix = tmpStr[0] + ":" + tmpStr[1];
                            string strName = tmpStr[2];
                            // Children whose element cannot be found are dropped at this level,
                            // unlike in GetChidData.
                            XsdElement eleName = tpleTax.GetHrefByPrefixNameForTuple(strPrefix, strName);
                            if (eleName != null)
                            {
                                // A child that is itself a tuple is replaced by its own expanded
                                // tree, which does not carry this reference's MinOccurs and
                                // MaxOccurs.
                                if (eleName.TupleChildren != null)
                                {
                                    TupleChildData objTmp = GetChidData(eleName);
                                    objTmpChild = objTmp;
                                }
                                else
                                {
                                    // A simple child records its element, href and the occurrence
                                    // limits from the tuple definition.
                                    objTmpChild.ParentElement = eleName;
                                    objTmpChild.Href = tpleTax.GetHrefByPrefixName(strPrefix, strName);
                                    objTmpChild.MaxOccurs = item1.MaxOccurs;
                                    objTmpChild.MinOccurs = item1.MinOccurs;
                                }
                                // Only resolved children are added.
                                objBase.TupleChild.Add(objTmpChild);
                            }
                        }
                        lstTplData.Add(objBase);
                    }
                }
            }

            // Replaces any tuple data left by a previous load.
            TaxonomyManaging._DTS.TplData = lstTplData;

            // Custom item types are collected before complex types. Both read optional XML files
            // from the download folder.
            GetCustomItemType(DownloadFolderPath);
            // Reads ComplexTypes.xml and replaces the DTS complex types only when that file
            // exists.
            GetComplexItemTypes(DownloadFolderPath);

            // Cleared here, so the error file reflects only this load's checks.
            hycErrors = new List<string>();
            // Any exception in the hypercube pass is discarded. Errors recorded before it are
            // kept, and the calculation pass still runs.
            try
            {
                #region hypercube
                // Every top-level presentation arc of every non-axis link is walked recursively by
                // CheckHypercube.
                foreach (PresentationLinkbase item in TaxonomyManaging._DTS.PresentationLinkbases)
                {
                    foreach (PresentationLink item1 in item.PresentationLinks)
                    {
                        string fullrole = item1.Role;
                        string[] lnkarr = fullrole.Split('\\');
                        // Takes the last segment after splitting on '\' and then on '/'. For
                        // example, "a/b/AxisList" gives "AxisList".
                        string linkname = lnkarr[lnkarr.Length - 1].Split('/')[lnkarr[lnkarr.Length - 1].Split('/').Length - 1];
                        // The comparison ignores case, so any link whose last role segment starts
                        // with "axis" is skipped.
                        if (linkname.ToUpper().StartsWith("AXIS"))
                        {
                            continue;
                        }
                        foreach (PresentationArc item2 in item1.PresArcs)
                        {
                            // Top-level arcs are passed a null parent, so a top-level hypercube
                            // has no siblings to search.
                            CheckHypercube(item2, null);
                        }
                    }
                }
                #endregion
            }
            catch { }

            // Any exception in the calculation pass is discarded. The error file is still written
            // afterwards.
            try
            {
                #region hyper canonical ordering
                // Each calculation link is checked against the presentation arcs that share its
                // role.
                foreach (CalculationLinkbase item in TaxonomyManaging._DTS.CalculationLinkbases)
                {
                    foreach (CalculationLink item1 in item.CalculationLinks)
                    {
                        string lnkname = item1.Role;
                        // Looks up the flattened presentation arcs for the same role as the
                        // calculation link.
                        List<PresentationArc> lstPrArcs = tpleTax.GetFlatPresentationArcs(lnkname, false, true);
                        // Falls back to the role with its last character removed when the exact
                        // role has no arcs. For example, "Sheet1" is retried as "Sheet".
                        if (lstPrArcs == null || lstPrArcs.Count == 0)
                        {
                            // If the role is empty, this Substring call throws, and the pass ends
                            // in the catch below.
                            lstPrArcs = tpleTax.GetFlatPresentationArcs(lnkname.Substring(0, lnkname.Length - 1), false, true);
                        }
                        foreach (CalculationArc item2 in item1.CalcArcs)
                        {
                            CheckCalculationRecursive(item2, lstPrArcs, lnkname);
                        }
                    }
                } 
                #endregion
            }
            catch { }

            // A failure to write the error file is discarded.
            try
            {
                if (hycErrors.Count > 0)
                {
                    // The file goes in the entry schema's folder. For example, "C:\t\entry.xsd"
                    // gives "C:\t\hycerrors_entry.txt", with one error per line.
                    File.WriteAllText(System.IO.Path.GetDirectoryName(txPath) + "\\hycerrors_" + System.IO.Path.GetFileNameWithoutExtension(txPath) + ".txt", string.Join(Environment.NewLine, hycErrors.ToArray()));
                }
            }
            catch { }
        // Reported even when the checks or the file write failed.
        if (_bgw != null) _bgw.ReportProgress(100, "Taxonomy Loding Complete " + txPath);
        }
        

        #endregion

        #region "Private subroutines"
        /// <summary>
        /// Each ComplexType element becomes one ComplexItemType holding its SimpleType ids.
        /// </summary>
        private void GetComplexItemTypes(string folderPath)
        {
            List<ComplexItemType> lstComType = new List<ComplexItemType>();
            // Built by plain concatenation with '\', so folderPath is expected without a trailing
            // separator here.
            string filePath = folderPath + "\\ComplexTypes.xml";
            // When the file is absent, the DTS complex types are left as they were.
            if (File.Exists(filePath))
            {
                XDocument doc = XDocument.Load(filePath);
                // Only direct children of the root named ComplexType are read.
                foreach (XElement item in doc.Root.Elements("ComplexType"))
                {
                    ComplexItemType objType = new ComplexItemType();
                    // A missing Id attribute on a ComplexType or SimpleType element throws and
                    // ends the whole load call.
                    objType.Id = item.Attribute("Id").Value;
                    objType.SimpleRefs = new List<SimpleReference>();
                    foreach (XElement item1 in item.Elements("SimpleType"))
                    {
                        SimpleReference objRef = new SimpleReference();
                        objRef.Id = item1.Attribute("Id").Value;
                        objType.SimpleRefs.Add(objRef);
                    }
                    lstComType.Add(objType);
                }
                // Assigned only when the file exists, so an existing list from an earlier load
                // stays in place otherwise.
                TaxonomyManaging._DTS.ComplexTypes = lstComType;
            }
        }
        /// <summary>
        /// Combines types listed in NewTypes.xml with simple types and simple-content complex types
        /// from every loaded schema, then sorts them by name. The result always replaces CustType.
        /// </summary>
        private void GetCustomItemType(string folderpath)
        {
            List<CustomItemType> lstCustType = new List<CustomItemType>();
            // Joined with '\' like the complex types file.
            string filePath = folderpath + "\\NewTypes.xml";
            if (File.Exists(filePath))
            {
                // Entries from the file come first, but the sort at the end reorders them among
                // the schema types.
                XDocument doc = XDocument.Load(filePath);
                // Every attribute must be present, even if empty. A missing attribute throws, and
                // an empty length value gives null.
                lstCustType = doc.Descendants("type").Select(xele => new CustomItemType()
                {
                    ItemTye = xele.Attribute("name").Value,
                    BaseItemType = xele.Attribute("base").Value,
                    Length = xele.Attribute("length").Value == "" ? (int?)null : Convert.ToInt32(xele.Attribute("length").Value),
                    MinLength = xele.Attribute("minlength").Value == "" ? (int?)null : Convert.ToInt32(xele.Attribute("minlength").Value),
                    MaxLength = xele.Attribute("maxlength").Value == "" ? (int?)null : Convert.ToInt32(xele.Attribute("maxlength").Value),
                    Pattern = xele.Attribute("pattern").Value,
                }).ToList();
            }

            // Each simple type and each simple-content complex type in every schema becomes one
            // CustomItemType, tagged with its schema file name.
            foreach (XsdSchema objSch in TaxonomyManaging._DTS.XsdSchemas)
            {
                foreach (SimpleType item in objSch.SimpleTypes)
                {
                    CustomItemType objType = new CustomItemType();
                    objType.ItemTye = item.Name;
                    objType.BaseItemType = item.BaseType;
                    objType.Documentation = item.Documentation;
                    objType.ItemId = item.Id;
                    objType.SchemaFileName = objSch.FileName;
                    // Without a restriction, the length, pattern and enumeration fields keep their
                    // defaults.
                    if (item.Restriction != null )
                    {
                        objType.Length = item.Restriction.Length;
                        objType.MaxLength = item.Restriction.MaxLength;
                        objType.MinLength = item.Restriction.MinLength;
                        objType.Pattern = item.Restriction.Pattern;
                        objType.Enumerations = item.Restriction.Enumerations;
                    }
                    lstCustType.Add(objType);
                }
                // Simple-content complex types are mapped with the same fields as simple types.
                foreach (ComplexTypeSimpleContent item in objSch.ComplexTypes)
                {
                    CustomItemType objType = new CustomItemType();
                    objType.ItemTye = item.Name;
                    objType.BaseItemType = item.BaseType;
                    objType.Documentation = item.Documentation;
                    objType.ItemId = item.Id;
                    objType.SchemaFileName = objSch.FileName;
                    if (item.Restriction != null)
                    {
                        objType.Length = item.Restriction.Length;
                        objType.MaxLength = item.Restriction.MaxLength;
                        objType.MinLength = item.Restriction.MinLength;
                        objType.Pattern = item.Restriction.Pattern;
                        objType.Enumerations = item.Restriction.Enumerations;
                    }
                    lstCustType.Add(objType);

                }
            }
            // The order is by ItemTye. Types with the same name from different schemas all stay in
            // the list.
            if (lstCustType.Count > 0)
            {
                lstCustType = lstCustType.OrderBy(xsdel => xsdel.ItemTye).ToList();
            }
            // Set even when empty, replacing any earlier list.
            TaxonomyManaging._DTS.CustType = lstCustType;
        }        
        /// <summary>
        /// Every calculation arc with children is expected to appear in the presentation arcs with
        /// a preferred label ending in a total or net label. An error line is recorded when no such
        /// label is found.
        /// </summary>
        private void CheckCalculationRecursive(CalculationArc carc, List<PresentationArc> fltPrsArcs, string linkname)
        {
            // Only arcs with children are summation totals, so leaf arcs need no total label.
            if (carc.Children != null && carc.Children.Count > 0)
            {
                bool TotallabelFound = false;
                // Compares against every flattened presentation arc of the matching sheet, not
                // just those at the same position.
                foreach (PresentationArc prItem in fltPrsArcs)
                {
                    // Match is by exact ToHref equality.
                    if (prItem.ToHref == carc.ToHref)
                    {
                        // Compared in lower case. "negatednetlabel" and "negatedtotallabel" also
                        // end with "netlabel" and "totallabel", so any preferred label ending in
                        // either word counts.
                        if (prItem.PreferredLabel.ToLower().EndsWith("netlabel") || prItem.PreferredLabel.ToLower().EndsWith("negatednetlabel") || prItem.PreferredLabel.ToLower().EndsWith("totallabel") || prItem.PreferredLabel.ToLower().EndsWith("negatedtotallabel"))
                        {
                            TotallabelFound = true;
                            break;
                        }
                    }
                }

                // A missing total label records one error line. Checking then continues into the
                // children.
                if (!TotallabelFound)
                {
                    hycErrors.Add("CALCULATION ERROR>> TOTAL LABEL NOT FOUND, SHEET: " + linkname + " ELEMENT :" + carc.ToHref);
                }
            }
            // Every descendant with children gets the same check, so a nested subtotal is checked
            // on its own.
            if (carc.Children != null && carc.Children.Count > 0)
            {
                foreach (CalculationArc item in carc.Children)
                {
                    CheckCalculationRecursive(item, fltPrsArcs, linkname);
                }
            }
        }
        /// <summary>
        /// Walks a presentation tree. For each hypercube element found, it records an error if its
        /// order is not 1 and if any of its siblings, or their descendants, is also a hypercube.
        /// </summary>
        private void CheckHypercube(PresentationArc prac, PresentationArc parentPrac)
        {

            // A null result would throw on the next line, which ends the hypercube pass through
            // the caller's catch.
            XsdElement xsdEle = txm.GetElementDetailByHref(prac.ToHref);
            // Hypercubes are recognised by the full substitution group string as the schema reader
            // stores it.
            if (xsdEle.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:hypercubeItem")
            {
                // One error line is recorded per hypercube arc whose order is not 1.
                if (prac.Order != 1) { hycErrors.Add(prac.ToHref + " has order " + prac.Order + " in presentation linkbase"); }
                // Top-level hypercubes have a null parent, so their siblings are not searched.
                if (parentPrac != null)
                foreach (PresentationArc item in parentPrac.Children)
                {
                    if (item.ToHref == prac.ToHref)
                    { continue; }
                    CheckHypercubePresenceInParentChildrens(item);
                }
            }
            // Recursion passes the current arc as parent, so sibling checks apply at every depth.
            foreach (PresentationArc item in prac.Children)
            {
                CheckHypercube(item, prac);
            }

        }        
        /// <summary>
        /// Records an error for this arc and every descendant that is a hypercube item. It is
        /// called for each sibling of a hypercube.
        /// </summary>
        private void CheckHypercubePresenceInParentChildrens(PresentationArc chPrac)
        {
            XsdElement xsdEle = txm.GetElementDetailByHref(chPrac.ToHref);
            // Uses the same substitution group test as CheckHypercube.
            if (xsdEle.SubstitutionGroup == "http://xbrl.org/2005/xbrldt:hypercubeItem")
            {
                hycErrors.Add(chPrac.ToHref + " is present inside a hypercube-parent-childrens in presentation linkbase");
            }
            // The whole subtree below the sibling is searched, not just its direct children.
            foreach (PresentationArc item in chPrac.Children)
            {
                CheckHypercubePresenceInParentChildrens(item);
            }
        }

        #region "Tuplle Data"
        /// <summary>
        /// Expands a tuple element into a TupleChildData tree. It returns null for a non-tuple, and
        /// nested tuples are expanded recursively.
        /// </summary>
        private TupleChildData GetChidData(XsdElement ele)
        {
            // A separate TaxonomyManaging instance is created for each recursion level to look up
            // hrefs.
            TaxonomyManaging tpleTax = new TaxonomyManaging();
            // Callers pass only elements with TupleChildren. A null list here returns null.
            if (ele.TupleChildren != null)
            {
                TupleChildData objBase = new TupleChildData();
                objBase.ParentElement = ele;
                // The href comes from the element id, unlike the root entries built in
                // LoadEntireTaxonomy.
                objBase.Href = tpleTax.GetHrefById(ele.Id);
                objBase.TupleChild = new List<TupleChildData>();
                // Each reference must split into at least three colon-separated parts, as in
                // LoadEntireTaxonomy.
                foreach (TupleChild item1 in ele.TupleChildren)
                {
                    TupleChildData objTmpChild = new TupleChildData();
                    string[] tmpStr = item1.ElementRef.Split(':');
                    string strPrefix = tmpStr[0] + ":" + tmpStr[1];
                    string strName = tmpStr[2];
                    // Looks up the element by prefix and name. Unlike the top-level builder, a
                    // failed lookup still adds an empty child.
                    XsdElement eleName = tpleTax.GetHrefByPrefixNameForTuple(strPrefix, strName);
                    if (eleName != null)
                    {
                        // A nested tuple is expanded in place, without this reference's occurrence
                        // limits.
                        if (eleName.TupleChildren != null)
                        {
                            TupleChildData objTmp = GetChidData(eleName);
                            objTmpChild = objTmp;
                        }
                        else
                        {
                            objTmpChild.ParentElement = eleName;
                            objTmpChild.Href = tpleTax.GetHrefByPrefixName(strPrefix, strName);
                            objTmpChild.MaxOccurs = item1.MaxOccurs;
                            objTmpChild.MinOccurs = item1.MinOccurs;
                        }
                    }
                    // Added whether or not the element was found, so an unresolved reference
                    // leaves an empty TupleChildData in the list.
                    objBase.TupleChild.Add(objTmpChild);
                }
                // The returned tree has as many children as the element declares tuple children.
                return objBase;
            }
            else
            { return null; }
        }
        #endregion

        #region "Loading Files"
        /// <summary>
        /// State passed to a LoadTaxonomy work item.
        /// </summary>
        public class LoadTaxonomyArgs
        {
            /// <summary>
            /// Schema location as written, which may be absolute, a URL or relative to sourcePath.
            /// </summary>
            public string txPath;
            /// <summary>
            /// Folder or URL folder of the schema that referenced this one. It is empty for the
            /// entry schema.
            /// </summary>
            public string sourcePath;
            /// <summary>
            /// Namespace from the import declaration. It is filled for imports only.
            /// </summary>
            public string impNs;
        }
        /// <summary>
        /// Thread pool worker for one schema. It claims the file name, locates or downloads the
        /// file, reads it, queues its imports and linkbases, adds it to the DTS and then releases
        /// its work count.
        /// </summary>
        private void  LoadTaxonomy(object args)
        {
            // Any exception after this point is reported and still ends with RemoveItem and
            // CheckItem, so the waiting thread is not left blocked.
            LoadTaxonomyArgs taxarg = args as LoadTaxonomyArgs;
            string txPath = taxarg.txPath;
            string sourcePath = taxarg.sourcePath;
            try
            {
                // Relative locations resolve against the referencing schema's folder.
                string resPath = ResolvePath(txPath, sourcePath);
                string folder = "";
                // Splits the resolved path into the bare file name, which is returned, and the
                // folder, including its trailing separator, which is written into folder.
                string xsdFileName = GetXsdFolderFile(resPath, ref folder);
                // Checking and adding under one lock means that two workers racing on the same
                // file name cannot both proceed.
                lock (thisLock2) 
                { 
                    // A schema already claimed releases its count and returns here, skipping the
                    // decrement at the end of the method.
                    if (SchemaFileNames.Contains(xsdFileName)) //the schema has been read
                    {
                        // Both calls run while thisLock2 is still held. They take thisLock, and no
                        // shown code takes these locks in the opposite order.
                        RemoveItem(); 
                        CheckItem(); 
                        return;
                    }
                    // Claimed before reading, so a schema that later fails to load is never
                    // retried in the same session.
                    if (!SchemaFileNames.Contains(xsdFileName)) SchemaFileNames.Add(xsdFileName);
                }
                string absPath = resPath;
                // Remote schemas are cached in the download folder under their bare file name and
                // read from there.
                if (resPath.StartsWith("http:") || resPath.StartsWith("https:"))
                {
                    DownloadFileFromHttp(xsdFileName, resPath);
                    // The folder is concatenated directly, so DownloadFolderPath needs a trailing
                    // separator.
                    absPath = DownloadFolderPath +  xsdFileName;
                }
                // A local path that does not exist falls back to a cached copy with the same file
                // name in the download folder.
                if (!File.Exists(absPath))
                {
                    // Uses the cached copy when one exists; otherwise the missing file is reported
                    // through the catch below.
                    if (File.Exists(DownloadFolderPath + xsdFileName))
                        absPath = DownloadFolderPath + xsdFileName;
                    else
                        throw new System.IO.FileNotFoundException("FileNotFound", absPath);
                }
                
                SchemaClass schClass = new SchemaClass();
                // A failure while reading the schema skips all of its imports and linkbases.
                XsdSchema xsdSchema = schClass.ReadSchema(absPath);
                // The DTS stores schemas by bare file name, matching the keys in SchemaFileNames.
                xsdSchema.FileName = xsdFileName;                    

                #region ---Import---
                // Each import not yet claimed is queued as its own work item, with this schema's
                // folder as its base.
                if (xsdSchema.Imports != null && xsdSchema.Imports.Count > 0) 
                {
                    foreach (Import schImport in xsdSchema.Imports)
                    {
                        string xsdFile = "";
                        string impSchLoc = "";
                        // The return value is the import's bare file name, compared against the
                        // claimed names. The folder part goes into xsdFile.
                        impSchLoc = GetXsdFolderFile(schImport.ImpSchLoc, ref xsdFile);
                        lock (thisLock2)
                        {
                            // This is only an early skip. The queued worker repeats the check
                            // under the lock, since another thread may claim the name between this
                            // test and that worker.
                            if (SchemaFileNames.Contains(impSchLoc)) //the schema link has been read
                            {
                                continue;
                            }
                        }
                        // The import location is passed as written. The worker resolves it against
                        // this schema's folder.
                        LoadTaxonomyArgs tmptaxarg = new LoadTaxonomyArgs();
                        tmptaxarg.txPath = schImport.ImpSchLoc;
                        // The folder keeps its trailing separator, which ResolvePath relies on to
                        // treat it as a directory.
                        tmptaxarg.sourcePath = folder;
                        tmptaxarg.impNs = schImport.ImpNs;
                        if (_bgw != null) _bgw.ReportProgress(0, "Loading Schema " + txPath);
                        // The count is added while this worker still holds its own, so the total
                        // stays above zero until the child finishes.
                        AddItem();
                        ThreadPool.QueueUserWorkItem(new WaitCallback(LoadTaxonomy), tmptaxarg);
                    }
                }
                #endregion

                #region ---Linkbasee---
                // Decides whether this schema gets all of its linkbases or only its label
                // linkbases.
                if (xsdSchema.LinkbaseRefs != null && xsdSchema.LinkbaseRefs.Count > 0)
                {
                    // True here means "label linkbases only".
                    bool loadLinkbase = true;
                    // With the flag off, only a schema whose file name ends the entry path gets
                    // all linkbases. For example, with entry "C:\t\entry.xsd", an imported
                    // "base.xsd" gets label linkbases only.
                    if (!loadAllLevelLinkbases)
                    {
                        // EntryPath is set only by a reset in LoadEntireTaxonomy.
                        if (TaxonomyManaging._DTS.EntryPath.EndsWith(xsdFileName))
                            loadLinkbase=false;
                    }
                    else //load all level linkbases
                        loadLinkbase=false;
                    
                    // Every linkbase that is kept is queued as a separate work item.
                    foreach (LinkbaseRef lnbref in xsdSchema.LinkbaseRefs)
                    {
                        // With the filter on, only label linkbase references are kept.
                        if(loadLinkbase && lnbref.Role != "http://www.xbrl.org/2003/role/labelLinkbaseRef")
                            continue;
                        LoadLinkbaseArgs lnargs1 = new LoadLinkbaseArgs();
                        lnargs1.lnbref = lnbref;
                        lnargs1.sourcePath = folder;
                        lnargs1.xsdFileName = xsdFileName;
                        if (_bgw != null) _bgw.ReportProgress(0, "Loading Linkbase " + lnbref.Href);
                        AddItem();
                        ThreadPool.QueueUserWorkItem(new WaitCallback(LoadLinkbase), lnargs1);
                    }
                }
                #endregion
                
                // Added after all child work is queued, so the schema list fills in completion
                // order, which varies between runs.
                lock (lockSchemaAdd)
                    TaxonomyManaging._DTS.XsdSchemas.Add(xsdSchema);

                if (_bgw != null) _bgw.ReportProgress(0, "Load Schema Complete " + txPath);
            }
            catch (Exception ex)
            {
                if (_bgw != null) _bgw.ReportProgress(0, "Error: in processing file " + taxarg.txPath + Environment.NewLine + ex.ToString());
            }
            // Normal and failure paths both end here, so each queued schema releases its count
            // exactly once.
            RemoveItem();
            CheckItem();
        }
        /// <summary>
        /// State passed to a LoadLinkbase work item.
        /// </summary>
        public class LoadLinkbaseArgs
        {
            public LinkbaseRef lnbref;
            public string sourcePath;
            public string xsdFileName;
        }
        /// <summary>
        /// Thread pool worker for one linkbase. It locates or downloads the file, parses it
        /// according to its role, tags it with the owning schema and linkbase file names, and adds
        /// it to the matching DTS list.
        /// </summary>
        private void LoadLinkbase(object args)
        {
            LoadLinkbaseArgs lbargs = args as LoadLinkbaseArgs;
            LinkbaseRef lnbref = lbargs.lnbref;
            string sourcePath = lbargs.sourcePath;
            string xsdFileName = lbargs.xsdFileName;
                     
            try
            {
                // The href resolves against the owning schema's folder or URL folder.
                string lnkPath = ResolvePath(lnbref.Href, sourcePath);


                string lnk = "";
                string srcDir = "";
                // The linkbase is cached and tagged by its bare file name.
                lnk = GetXsdFolderFile(lnkPath, ref srcDir);
                string absPath = lnkPath;

                #region "validate"
                // Uses the same download and cache fallback as schemas.
                if (lnkPath.StartsWith("http:") || lnkPath.StartsWith("https:"))
                {
                    DownloadFileFromHttp(lnk, lnkPath);
                    absPath = DownloadFolderPath + lnk;
                }
                // A missing local file falls back to a cached copy of the same name, or else is
                // reported through the catch.
                if (!File.Exists(absPath))
                {
                    if (File.Exists(DownloadFolderPath + lnk))
                        absPath = DownloadFolderPath + lnk;
                    else
                        throw new System.IO.FileNotFoundException("FileNotFound", absPath);
                }
                #endregion

                // The reference role selects the reader. A role matching none of the five known
                // roles is located but not parsed.
                if (lnbref.Role == "http://www.xbrl.org/2003/role/presentationLinkbaseRef")
                {
                    PresentationClasses presClass = new PresentationClasses();
                    PresentationLinkbase presLs = presClass.ReadPresentationLinkbase(absPath);
                    presLs.SchemaFileName = xsdFileName;
                    presLs.FileName = lnk;
                    lock (lockPresAdd)
                        TaxonomyManaging._DTS.PresentationLinkbases.Add(presLs);
                }
                else if (lnbref.Role == "http://www.xbrl.org/2003/role/calculationLinkbaseRef")
                {
                    CalculationClasses calClass = new CalculationClasses();
                    CalculationLinkbase calLs = calClass.ReadCalculationLinkbase(absPath);
                    calLs.SchemaFileName = xsdFileName;
                    calLs.FileName = lnk;
                    lock (lockCalcAdd)
                        TaxonomyManaging._DTS.CalculationLinkbases.Add(calLs);
                }
                else if (lnbref.Role == "http://www.xbrl.org/2003/role/definitionLinkbaseRef")
                {
                    DefinitionClasses defClass = new DefinitionClasses();
                    DefinitionLinkbase defLs = defClass.ReadDefinitionLinkbase(absPath);
                    defLs.SchemaFileName = xsdFileName;
                    defLs.FileName = lnk;
                    lock (lockDefAdd)
                        TaxonomyManaging._DTS.DefinitionLinkbases.Add(defLs);
                }
                else if (lnbref.Role == "http://www.xbrl.org/2003/role/labelLinkbaseRef")
                {
                    LabelClasses labClass = new LabelClasses();
                    LabelLinkbase labLs = labClass.ReadLabelLinkbase(absPath);
                    labLs.SchemaFileName = xsdFileName;
                    labLs.FileName = lnk;
                    lock (lockLabAdd)
                        TaxonomyManaging._DTS.LabelLinkbases.Add(labLs);
                }
                else if (lnbref.Role == "http://www.xbrl.org/2003/role/referenceLinkbaseRef")
                {
                    ReferenceClasses refClass = new ReferenceClasses();
                    ReferenceLinkbase refLs = refClass.ReadReferenceLinkbase(absPath);
                    refLs.SchemaFileName = xsdFileName;
                    refLs.FileName = lnk;
                    // Reference linkbases are added under lockLabAdd, the same lock object used
                    // for the label linkbase list.
                    lock (lockLabAdd)
                        TaxonomyManaging._DTS.ReferenceLinkbases.Add(refLs);
                }

                // Reported only when no exception was thrown.
                if (_bgw != null) _bgw.ReportProgress(0, "Load Linkbase Complete " + lnbref.Href);
                
            }
            catch (Exception ex)
            {
                // The error text includes the full exception.
                if (_bgw != null) _bgw.ReportProgress(0, "Error: in processing file " + lbargs.lnbref + Environment.NewLine + ex.ToString());
            }

            // Runs on both success and failure, so the waiting thread is released once the last
            // item ends.
            RemoveItem();
            CheckItem();
        }
        #endregion

        /// <summary>
        /// Returns the last path segment as the file name and sets xsdFolder to everything before
        /// it. For example, "C:\t\a.xsd" gives "a.xsd" and folder "C:\t\".
        /// </summary>
        private string GetXsdFolderFile(string txPath, ref string xsdFolder)
        {
            string[] xsdFilePahArr = null;
            // URLs are split only on '/'. Local paths are split on both separators.
            if (txPath.StartsWith("http:") || txPath.StartsWith("https"))
                xsdFilePahArr = txPath.Split('/');
            else
                xsdFilePahArr = txPath.Split('\\', '/');
            // A path ending in a separator gives an empty file name and the whole path as the
            // folder.
            string xsdFile = xsdFilePahArr[xsdFilePahArr.Length - 1];
            // The folder keeps its trailing separator, so it can serve directly as a Uri base
            // directory.
            xsdFolder= txPath.Substring(0, txPath.Length - xsdFile.Length);
            return xsdFile;
        }
        /// <summary>
        /// Returns absolute URLs and drive-letter paths unchanged and resolves anything else
        /// against sourceFilePath. With an empty source, the path is returned as is.
        /// </summary>
        private string ResolvePath(string path, string sourceFilePath)
        {
            // Absolute URLs are returned without change.
            if (path.StartsWith("http:") || path.StartsWith("https:"))
                return path;
            else if (path.IndexOf(':') == 1)
            {
                // A colon at index 1 marks a drive-letter path such as "C:\x.xsd", which is
                // treated as absolute.
                return path;
            }

            {
                // An empty source leaves a relative path relative to the current directory.
                if (sourceFilePath != "")
                {
                    // Chooses URL or local resolution based on the base, not on the path.
                    if (sourceFilePath.StartsWith("http:") || sourceFilePath.StartsWith("https:"))
                    {
                        // Backslashes become '/' so the relative part can combine with a URL base.
                        path = path.Replace('\\', '/');
                        // Standard Uri resolution applies, so ".." segments climb from the base.
                        // The base must end in '/' to count as a folder.
                        Uri uri = new Uri(new Uri(sourceFilePath), path);
                        path = uri.AbsoluteUri;
                    }
                    else
                    {
                        // Converts slashes to backslashes before resolving the relative part
                        // against a local base.
                        path = path.Replace('/', '\\');
                        Uri uri = new Uri(new Uri(sourceFilePath), path);
                        // LocalPath turns the file URI back into a local path. For example, base
                        // "C:\t\" with "sub/c.xsd" gives "C:\t\sub\c.xsd".
                        path = uri.LocalPath;
                    }
                }
                // Reached for both resolved and unresolved relative paths.
                return path;
            }          
        }
        /// <summary>
        /// Downloads address into the download folder under the given file name unless that file
        /// already exists. Any failure is rethrown as FileNotFoundException.
        /// </summary>
        private void DownloadFileFromHttp(string xsdFileName, string address)
        {
            string downloadFolder = DownloadFolderPath;
            // Creates the folder on first use.
            if (!System.IO.Directory.Exists(downloadFolder))
            {
                System.IO.Directory.CreateDirectory(downloadFolder);
            }
            // An existing file with the same name is reused without checking whether it came from
            // the same address.
            if (!System.IO.File.Exists(downloadFolder + xsdFileName))
            {
                try
                {
                    WebClient client = new WebClient();
                    // Without a proxy object, the WebClient default proxy is used.
                    if (proxyObject != null)
                    {
                        // The address is built as server + ":" + port. The second argument makes
                        // local addresses bypass the proxy.
                        WebProxy wproxy = new WebProxy(proxyObject.server + ":" + proxyObject.port, true);
                        wproxy.Credentials = new NetworkCredential(proxyObject.Username, proxyObject.Password, proxyObject.Domain);
                        client.Proxy = wproxy;
                    }
                    // A partly written file left by a failed download would be treated as cached
                    // on later calls.
                    client.DownloadFile(address, downloadFolder + xsdFileName);
                }
                catch (Exception ex)
                {
                    // The message carries the address, and the inner exception text is passed as
                    // the FileNotFoundException file name argument.
                    throw new System.IO.FileNotFoundException("FileDownloadFailed" + Environment.NewLine + address, ex.ToString());
                }
            }
        }
        #endregion
        #endregion
    }
}
