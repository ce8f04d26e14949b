/*
 * Finds where elements whose label text matches a query appear in the presentation, calculation
 * and definition links of the taxonomy held in TaxonomyManaging._DTS. Label matching collects
 * distinct source hrefs into href2. Each linkbase search then walks every link for each of those
 * hrefs and records hits in hs under the link role plus a suffix naming the linkbase. The walk
 * passes its state through instance fields (href, Role, temp, Roleval) rather than parameters, so
 * the recursive helpers work only when called from their search methods, and two searches must not
 * run on one instance at once. Neither href2 nor hs is cleared, so results build up across
 * searches on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iFileCoreBase.Objects;
namespace iFileCoreBase.Manage
{
    public class TaxonomySearch
    {
        
        /// <summary>
        /// Set by a search loop or its recursive helper when the current link or arc produced a
        /// hit. The loop adds temp to hs only when this is set.
        /// </summary>
        private bool Roleval = false;
        /// <summary>
        /// Hits for the current link or arc. A new list is created each time rather than cleared,
        /// because the previous list may already be stored in hs.
        /// </summary>
        private List<string> temp = null;
        /// <summary>
        /// Distinct FromHref values of label arcs whose text matched. Every linkbase search loops
        /// over these.
        /// </summary>
        private List<string> href2=new List<string> ();
        /// <summary>
        /// Search results. Each key is a role plus " :Presentation", " :Calculation" or "
        /// :Defination", and each value lists the matching hrefs, which repeat when one role
        /// matches several times.
        /// </summary>
        public Dictionary<string, List<string>> hs = new Dictionary<string, List<string>>();
        /// <summary>
        /// The href currently being searched for, read by the recursive helpers instead of being
        /// passed to them.
        /// </summary>
        private string href;
        private string Role;
        /// <summary>
        /// Returns true when every space-separated word of strMatch occurs in Source, ignoring
        /// case. Each matched word has its first occurrence removed from Source, so a repeated word
        /// needs as many occurrences. For example, Source "total assets total" with strMatch "total
        /// total" removes "total" at 0, leaving " assets total", finds the second word and returns
        /// true, while "total total total" returns false. Two adjacent spaces make an empty word,
        /// which Contains finds and Remove(0, 0) leaves in place. A null argument throws at
        /// ToLower.
        /// </summary>
        public bool MatchString(string Source, string strMatch)
        {
            strMatch = strMatch.ToLower();
            Source = Source.ToLower();
            string[] x;
            
              x =(strMatch.Split(' '));
            int count = x.Count();
            for( int i = 0;i<count;i++)
                {
                    if (!Source.ToLower().Contains(x[i]))
                    {
                        return false;
                      
                    }
                    else
                    {
                        Source = Source.Remove(Source.IndexOf(x[i]), x[i].Length);
                    }
                }
            return true;
        }
        
        
        /// <summary>
        /// Adds the FromHref of every label arc in all label linkbases whose LabelValue matches
        /// Srch. The Contains check keeps href2 free of duplicates.
        /// </summary>
        public  void GetElementDetailByHref( string Srch)
        {
            foreach (LabelLinkbaseData llbd in TaxonomyManaging._DTS.LabelLinkbaseData)
            {

                foreach (LabelArc la in llbd.LabelArcs)
                {
                    if (MatchString(la.LabelValue, Srch))
                    {
                        if (!href2.Contains(la.FromHref))
                        {
                            href2.Add(la.FromHref);
                        }
                    }
                }
            }
        }
       
        /// <summary>
        /// Entry point for a search. It runs in a fixed order: label matching, then presentation,
        /// then calculation, and calculation in turn calls definition. Calling
        /// SearchCalculation on its own therefore skips the presentation step.
        /// </summary>
        public void SearchPresentation(string Srch)
        {
            GetElementDetailByHref(Srch);
                // SearchCalculation runs once, after this loop and outside it, so the calculation
                // and definition searches cover every href collected here.
                foreach(string s in href2)
                {
                    href =s ;
                foreach (PresentationLinkbase pl in
               TaxonomyManaging._DTS.PresentationLinkbases)
                {
                  
                    foreach (PresentationLink pr in
                   pl.PresentationLinks)
                    {
                        Role = pr.Role;
                        // Here temp and Roleval are reset for each presentation link, whereas the
                        // calculation and definition searches reset them for each arc.
                        temp = new List<string>();
                        Roleval = false;
                    
                        foreach (PresentationArc x in pr.PresArcs)
                        {
                            FindPresRec(x);
                           

                        }
                        if (Roleval)
                        {
                            // Dictionary.Add throws on a key that already exists. When the same
                            // role matches for a second href, its hits join the first list.
                            try
                            {
                                hs.Add(Role + " :Presentation", temp);
                            }
                            catch
                            {
                                hs[Role + " :Presentation"].AddRange(temp);
                            }
                        }
                    }
                }
                }           SearchCalculation();
            
        }
        /// <summary>
        /// Depth-first walk that compares every node with href, not only leaves. Each match appends
        /// another entry, so one link can add the same href more than once.
        /// </summary>
        private void FindPresRec(PresentationArc prc)
        {
            if (prc.ToHref == href)
            {

                temp.Add(prc.ToHref.ToString());
                Roleval = true;
            }
            foreach (PresentationArc x in prc.Children)
            {
                FindPresRec(x);
            }
            
        }
        /// <summary>
        /// For each calculation arc, a direct match on the arc itself adds the href to temp and
        /// marks the role as a hit, as does a match on a leaf below it. Roleval is cleared for each
        /// arc, so only that arc's hits record the role.
        /// </summary>
        public void SearchCalculation()
        {
            foreach (string s in href2)
            {
                href = s;
                foreach (CalculationLinkbase pl in TaxonomyManaging._DTS.CalculationLinkbases)
                {

                    foreach (CalculationLink pr in pl.CalculationLinks)
                    {
                        foreach (CalculationArc x in pr.CalcArcs)
                        {

                            // Role, temp and Roleval are reset for each arc, so two matching arcs
                            // in one link reach hs as two separate additions, with the second
                            // merged in by the catch.
                            Role = pr.Role;
                            temp = new List<string>();
                            Roleval = false;
                            // A direct match skips the children. Otherwise only the leaves under
                            // the arc are compared, so an intermediate node equal to href is not
                            // counted.
                            if (x.ToHref == href)
                            {
                                temp.Add(x.ToHref.ToString());
                                Roleval = true;
                            }
                            else
                            {
                                foreach (CalculationArc a in x.Children)
                                {
                                    FindCalcLeafRec(a);
                                }                             
                            }
                            if (Roleval)
                            {
                                try
                                {
                                    hs.Add(Role + " :Calculation", temp);
                                }
                                catch
                                {
                                    hs[Role + " :Calculation"].AddRange(temp);
                                }
                                Roleval = false;
                            }
                        }
                    }
                }
            }
            // Runs after all hrefs have been searched, so calling SearchCalculation directly still
            // runs the definition search.
            SearchDefination(); ;
        }
        private void FindCalcLeafRec(CalculationArc carc)
        {
            // A node with children is passed over without comparing its own ToHref, and the
            // recursion goes as deep as the tree.
            if (carc.Children.Count > 0)
            {
                for (int ChIndex = 0; ChIndex < carc.Children.Count; ChIndex++)
                {

                    FindCalcLeafRec(carc.Children[ChIndex]);
                }
            }
            else
            {
                if (carc.ToHref == href)
                {
                    temp.Add(carc.ToHref.ToString());
                    Roleval = true;
                }
                else
                {
                    return;
                }
            }
        }
        public void SearchDefination()
        {
            foreach (string s in href2)
            {
                href = s;

                foreach (DefinitionLinkbase pl in TaxonomyManaging._DTS.DefinitionLinkbases)
                {

                    foreach (DefinitionLink pr in pl.DefinitionLinks)
                    {
                        foreach (DefinitionArc x in pr.DefArcs)
                        {

                            Role = pr.Role;
                            temp = new List<string>();
                            Roleval = false;
                            if (x.ToHref == href)
                            {
                                temp.Add(x.ToHref.ToString());
                                Roleval = true;
                            }
                            else
                            {


                                // As in the calculation search, this runs only when the top-level
                                // arc itself did not match, and only leaves below it can set
                                // Roleval.
                                foreach (DefinitionArc a in x.Children)
                                {
                                    FindDefLeafRec(a);

                                }
                            }
                            if (Roleval)
                            {
                                try
                                {
                                    // The key suffix is spelled " :Defination", and code that
                                    // reads hs must use that exact text.
                                    hs.Add(Role + " :Defination", temp);
                                }
                                catch
                                {
                                    hs[Role + " :Defination"].AddRange(temp);
                                }
                                Roleval = false;
                            }
                        }
                    }


                }

            }
        }
        /// <summary>
        /// Same as FindCalcLeafRec for definition arcs: only leaves are compared, and a leaf match
        /// sets Roleval.
        /// </summary>
        private void FindDefLeafRec(DefinitionArc darc)
        {
            if (darc.Children.Count > 0)
            {
                for (int ChIndex = 0; ChIndex < darc.Children.Count; ChIndex++)
                {

                    FindDefLeafRec(darc.Children[ChIndex]);

                }
            }
            else
            {
                if (darc.ToHref == href)
                {
                    temp.Add(darc.ToHref.ToString());
                    Roleval = true;
                }
                else
                {
                    return;
                }
            }
        }
    }
}
