using iFileCoreBase.Manage;
using System;
using iFileCoreBase.Objects;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using iFileCoreBase.Utils;
namespace iFileCoreBase.Render
{
    /// <summary>
    /// Marked serializable, but the BackgroundWorker and TaxonomyManaging fields are also part of
    /// the instance state.
    /// </summary>
    [Serializable]
    public class TaxonomyHelper
    {
        BackgroundWorker _bgw = null;
       string basePath;
        string uploadpath;

        public static string language = "en";

        public TaxonomyHelper(string basePath, string uploadpath)
        {
            this.basePath = basePath;
            this.uploadpath = uploadpath;
            // The constructor loads the whole taxonomy at uploadpath synchronously, with no proxy
            // and no worker, so building this object blocks until loading ends.
            new TaxonomyLoading(basePath, null, null).LoadEntireTaxonomy(uploadpath, true, true);

        }


        private class DoTaxonomyWorkArgs
        {
            public string entryPath;
            public string downloadTaxonomyFolder;
            public ProxySettings prx;
            public bool LoadAllLinkbases;
        }


        /// <summary>
        /// Returns as soon as the worker starts. The tree methods read TaxonomyManaging._DTS, so
        /// calling them before RunWorkerCompleted may see a partly loaded taxonomy.
        /// </summary>
        public void LoadTaxonomy(string entryPath, string downloadTaxonomyFolder, ProxySettings prxSet, bool LoadAllLinkbases)
        {

            DoTaxonomyWorkArgs args = new DoTaxonomyWorkArgs()
            {
                entryPath = entryPath,
                prx = prxSet,
                downloadTaxonomyFolder = downloadTaxonomyFolder,
                LoadAllLinkbases = LoadAllLinkbases
            };

            // Each call creates a new worker and replaces _bgw, so a second call before the first
            // ends leaves the first worker running unreferenced. Each worker reports its own
            // progress.
            _bgw = new BackgroundWorker();
            _bgw.DoWork += new DoWorkEventHandler(_bgw_DoWork);
            // Progress reporting must be enabled before RunWorkerAsync, because the worker is
            // handed to TaxonomyLoading, which may call ReportProgress.
            _bgw.WorkerReportsProgress = true;
            _bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_bgw_RunWorkerCompleted);
            _bgw.ProgressChanged += new ProgressChangedEventHandler(_bgw_ProgressChanged);
            // The start time is taken here and read in RunWorkerCompleted. Overlapping loads share
            // this field, so the logged time then belongs to the latest start.
            dt1 = DateTime.Now;
            _bgw.RunWorkerAsync(args);
        }


        private void _bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            DoTaxonomyWorkArgs args = e.Argument as DoTaxonomyWorkArgs;
            // The worker is passed in so the loader can report progress. This runs on a
            // thread-pool thread, so it must not touch Windows Forms controls.
            TaxonomyLoading ld = new TaxonomyLoading(args.downloadTaxonomyFolder, args.prx, (BackgroundWorker)sender);
            ld.LoadEntireTaxonomy(args.entryPath, args.LoadAllLinkbases, true);
            // The result is a fixed 0. An exception thrown by the load surfaces through
            // RunWorkerCompletedEventArgs.Error, which the completed handler logs.
            e.Result = 0;
        }
        void _bgw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

            Debug.Print("bgw -ProgressChanged");

        }
        DateTime dt1;
        DateTime dt2;
        void _bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dt2 = DateTime.Now;
            if (e.Error != null)
            {
                Debug.Print("Taxonomy load failed: " + e.Error.Message);
                return;
            }

            // The elapsed seconds are rounded to a whole number, so 2.6 s logs as 3.
            Debug.Print("Taxonomy loaded in " + Math.Round(TimeSpan.FromTicks(dt2.Ticks - dt1.Ticks).TotalSeconds) +
                " seconds");
        }








        TaxonomyManaging txm = new TaxonomyManaging();
        string prsLink;
        List<TupleChildData> tplChildForPrsLink = null;
        /// <summary>
        /// Renders the Presentation Tree for a given Presentation Roles
        /// </summary>
        public TreeNode GetPresentationTree(string prsLink, ref List<TupleChildData> tpls)
        {
            // Stored in a field because the recursive step reads the role from it rather than
            // taking a parameter, so concurrent calls on one instance would interfere.
            this.prsLink = prsLink;
            TreeNode trn1 = new TreeNode();
            trn1.Text = prsLink;
            tplChildForPrsLink = new List<TupleChildData>();
            // Passing "" asks for the arcs from the root concepts of the role. These are the
            // top-level arcs.
            List<PresentationArc> prArcs = GetPresentationArcs(prsLink, "");
            foreach (PresentationArc prArc in prArcs)
            {
                TreeNode trn2 = new TreeNode();
                SetDefCalLabelArc(ref trn2, prArc.FromHref, "http://www.xbrl.org/2003/role/label");
                trn2.Tag = prArc;
                // Several top-level arcs often start at the same concept. The existing node is
                // reused by label text, so those arcs become siblings under one node. Two concepts
                // with identical labels are merged as well.
                bool add = true;
                foreach (TreeNode trn3 in trn1.Nodes)
                {
                    if (trn3.Text == trn2.Text)
                    {
                        trn2 = trn3;
                        add = false;
                        break;
                    }
                }
                if (add)
                    trn1.Nodes.Add(trn2);


                GetPresentationTreeRecursive(prArc, ref trn2);
            }

            tpls = tplChildForPrsLink;

            return trn1;
        }

        /// <summary>
        /// Returns Presentation Arcs for the given Presentation Link role(prsLink)
        /// </summary>
        public List<PresentationArc> GetPresentationArcs(string prsLink, string from)
        {
            List<PresentationArc> list = new List<PresentationArc>();

            foreach (PresentationLinkbase prsLi in TaxonomyManaging._DTS.PresentationLinkbases)
            {
                foreach (PresentationLink prL in prsLi.PresentationLinks)
                {
                    if (prL.Role == prsLink)
                    {
                        // The link holds one root arc, with a null FromHref, per root concept, and
                        // the arcs from that concept are its children. With an empty source those
                        // are the top-level arcs. Otherwise the children of the first node for the
                        // source are its arcs, since every other node for it holds copies of them.
                        if (from == "")
                        {
                            foreach (PresentationArc p in prL.PresArcs)
                                list.AddRange(p.Children);
                        }
                        else
                        {
                            PresentationArc fromArc = txm.GetFlatPresentationArcs(prsLink, false, false).Find(p => p.ToHref == from);
                            if (fromArc != null)
                                list.AddRange(fromArc.Children);
                        }
                        // The sort relies on PresentationArc's own comparison. An unmatched role
                        // returns an empty, unsorted list.
                        list.Sort();
                        return list;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Render the Presentation Tree for a given Presentation Role
        /// </summary>
        private void GetPresentationTreeRecursive(PresentationArc prArc, ref TreeNode trn)
        {
            TreeNode trn2 = new TreeNode();
            // The arc's preferred label role picks the label. An empty label falls back to the
            // href.
            SetDefCalLabelArc(ref trn2, prArc.ToHref, prArc.PreferredLabel );

            trn2.Tag = prArc;

            // The result is dereferenced without a check, so an href that resolves to no element
            // fails here.
            XsdElement xel = txm.GetElementDetailByHref(prArc.ToHref);
            if (xel.SubstitutionGroup == "http://www.xbrl.org/2003/instance:tuple")
            {
                //Store it to the variable
                tplChildForPrsLink.Add(txm.GetTupleChildDataByHref(prArc.ToHref));
            }
            else
            {
                List<PresentationArc> prArcs = GetPresentationArcs(prsLink, prArc.ToHref);
                foreach (PresentationArc childArc in prArcs)
                {
                    GetPresentationTreeRecursive(childArc, ref trn2);
                }
                // The node is attached after its subtree is built. A cycle in the arcs would
                // recurse without end.
                trn.Nodes.Add(trn2);
            }

        }









        string calLink;
        /// <summary>
        /// Renders the Caalculation Tree for a given Calculation Roles
        /// </summary>
        public TreeNode GetCalculationTree(string calLink)
        {
            // Read by the recursive step, which has no role parameter.
            this.calLink = calLink;
            TreeNode trn1 = new TreeNode();
            trn1.Text = calLink;
            // The arcs from the root concepts are the children of the link's root arcs.
            List<CalculationArc> calArcs = txm.GetCalculationArcs(calLink).SelectMany(c => c.Children).ToList();
            foreach (CalculationArc calArc in calArcs)
            {
                TreeNode trn2 = new TreeNode();
                SetDefCalLabelArc(ref trn2, calArc.FromHref, "http://www.xbrl.org/2003/role/label");
                trn2.Tag = calArc;
                // Top-level arcs sharing a source label are grouped under one node.
                bool add = true;
                foreach (TreeNode trn3 in trn1.Nodes)
                {
                    if (trn3.Text == trn2.Text)
                    {
                        trn2 = trn3;
                        add = false;
                        break;
                    }
                }
                if (add)
                    trn1.Nodes.Add(trn2);

               
                GetCalculationTreeRecursive(calArc, ref trn2);
            }
            return trn1;
        }

        /// <summary>
        /// Render the Calculation Tree for a given Calculation Role
        /// </summary>
        private void GetCalculationTreeRecursive(CalculationArc calArc, ref TreeNode trn)
        {
            TreeNode trn2 = new TreeNode();
            SetDefCalLabelArc(ref trn2, calArc.ToHref, "http://www.xbrl.org/2003/role/label");
            trn2.Tag = calArc;

            // A cycle among calculation arcs would recurse without end.
            List<CalculationArc> caArcs = txm.GetCalculationArcs(calLink, calArc.ToHref);
            foreach (CalculationArc childArc in caArcs)
            {
                GetCalculationTreeRecursive(childArc, ref trn2);
            }
            trn.Nodes.Add(trn2);

        }








        string dfLink;
        /// <summary>
        /// Renders the Definition Tree for a given Definition Roles
        /// </summary>
        public TreeNode GetDefinitionTree(string dfLink)
        {
            this.dfLink = dfLink;
            TreeNode trn1 = new TreeNode();
            trn1.Text = dfLink;
            List<DefinitionArc> dfArcs = GetDefinitionArcs(dfLink, "");
            foreach (DefinitionArc dfArc in dfArcs)
            {
                TreeNode trn2 = new TreeNode();
                SetDefCalLabelArc(ref trn2,  dfArc.FromHref,"http://www.xbrl.org/2003/role/label");

                trn2.Tag = dfArc;
                bool add = true;
                foreach (TreeNode trn3 in trn1.Nodes)
                {
                    if (trn3.Text == trn2.Text)
                    {
                        trn2 = trn3;
                        add = false;
                        break;
                    }
                }
                if (add)
                    trn1.Nodes.Add(trn2);


                GetDefinitionTreeRecursive(dfArc, ref trn2);
            }
            return trn1;
        }

        /// <summary>
        /// Like GetPresentationArcs, only the first matching link is used, but the result is
        /// returned in file order without sorting.
        /// </summary>
        public List<DefinitionArc> GetDefinitionArcs(string dfLink, string from)
        {
            List<DefinitionArc> list = new List<DefinitionArc>();
            foreach (DefinitionLinkbase dfiLi in TaxonomyManaging._DTS.DefinitionLinkbases)
            {
                foreach (DefinitionLink dfL in dfiLi.DefinitionLinks)
                {
                    if (dfL.Role == dfLink)
                    {
                        // Read as in GetPresentationArcs: the root arcs' children are the top-level
                        // arcs, and the first node for a concept holds its arcs.
                        foreach (DefinitionArc d in dfL.DefArcs)
                        {
                            if (from == "")
                            {
                                list.AddRange(d.Children);
                            }
                            else
                            {
                                DefinitionArc fromArc = txm.GetDefinitionArcByHref(d, from);
                                if (fromArc != null)
                                    return fromArc.Children;
                            }
                        }
                        return list;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Render the Definition Tree for a given Definition Role
        /// </summary>
        private void GetDefinitionTreeRecursive( DefinitionArc dfArc, ref TreeNode trn)
        {
            TreeNode trn2 = new TreeNode();
            SetDefCalLabelArc(ref trn2, dfArc.ToHref, "http://www.xbrl.org/2003/role/label");

            trn2.Tag = dfArc;
            // A cycle among definition arcs would recurse without end.
            List<DefinitionArc> dfArcs = GetDefinitionArcs(dfLink, dfArc.ToHref);
            foreach (DefinitionArc childArc in dfArcs)
            {
                GetDefinitionTreeRecursive(childArc, ref trn2);
            }
            trn.Nodes.Add(trn2);
                      
        }



        /// <summary>
        /// Falls back to the raw href when no label exists, so every node gets non-empty text.
        /// </summary>
        private void SetDefCalLabelArc(ref TreeNode trn3, string href, string labelRole)
        {
            trn3.Text= txm.GetLabelValue(href,labelRole);
            if (trn3.Text == "")
                trn3.Text = href;
        }
        private void SetDefCalLabelArc(ref GenNode trn3, string href, string labelRole)
        {
           trn3.PresentationLink= txm.GetLabelValue(href, labelRole);
            if (trn3.PresentationLink == "")
                trn3.PresentationLink = href;
        }
    }



}
