/*
 * Represents an XBRL context: entity identifier and scheme, an instant or start/end period, and a
 * list of ExplicitMember objects divided into segment and scenario members. SetID first looks for
 * an equal context in a caller's list and reuses its id. Otherwise it builds an id from the period
 * and the members and reports the context as new through the ref flag. Equals and
 * DoExplicitMembersMatch decide that equality. GetXml and the static GetXML write xbrli:context
 * markup through each member's GetXml or GetTypedXml, and both remove duplicate members from the
 * member list itself first. CompareTo orders contexts by their members' order keys alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace iFileCoreBase.Objects
{
    /// <summary>
    /// This class is to represent an XBRL instance context.
    /// </summary>
    public class InstanceContext : IComparable<InstanceContext>
    {
        #region -- Variables --
        /// <summary>
        /// Text id written as the context's id attribute; SetID assigns it.
        /// </summary>
        private string ctxID;
        private int ctxDBId;
        private int typCtxDBId;
        private bool isCtxPres;
        private bool isTypedCtxPres;
        private string entityID;
        private string entityScheme;
        /// <summary>
        /// The start and end dates apply when isInstant is false, and instDate applies when it is
        /// true. Equals, SetID and both writers choose between them by that flag.
        /// </summary>
        private DateTime perStartDt;
        private DateTime perEndDt;
        private DateTime instDate;
        private bool isInstant;
        private string typedDimIds;
        /// <summary>
        /// The constructor fills this with an empty list, so Equals, SetID and the comparison can
        /// read Count unless a caller assigns null through explicitMembers.
        /// </summary>
        private List<ExplicitMember> explMems;
        #endregion

        #region -- Properites --
        public string Id
        {
            get { return this.ctxID; }
            set { this.ctxID = value; }
        }
        public int ContextDatabaseId
        {
            get { return this.ctxDBId; }
            set { this.ctxDBId = value; }
        }
        public int TypedContextDatabaseId
        {
            get { return this.typCtxDBId; }
            set { this.typCtxDBId = value; }
        }
        public bool IsContextPres
        {
            get { return this.isCtxPres; }
            set { this.isCtxPres = value; }
        }
        public bool IsTypedContextPres
        {
            get { return this.isTypedCtxPres; }
            set { this.isTypedCtxPres=value;    }
        }
        public string EntityIdentifier
        {
            get { return this.entityID; }
            set { this.entityID = value; }
        }
        public string EntityScheme
        {
            get { return this.entityScheme; }
            set { this.entityScheme = value; }
        }
        public DateTime PeriodStartDate
        {
            get { return this.perStartDt; }
            set { this.perStartDt = value; }
        }
        public DateTime PeriodEndDate
        {
            get { return this.perEndDt; }
            set { this.perEndDt = value; }
        }
        public DateTime InstanceDate
        {
            get { return this.instDate; }
            set { this.instDate = value; }
        }
        public bool IsInstant
        {
            get { return this.isInstant; }
            set { this.isInstant = value; }
        }
        public string typedDimensionIds {
            get { return this.typedDimIds; }
            set { this.typedDimIds = value; }
        }
        public List<ExplicitMember> explicitMembers
        {
            get { return this.explMems; }
            set { this.explMems = value; }
        }
        #endregion
        /// <summary>
        /// Standard Constructor
        /// </summary>
        public InstanceContext()
        {
            this.explicitMembers = new List<ExplicitMember>();
        }

        /// <summary>
        /// This method is to set ID to the context in a standard UDFDM Pattern, based on the properties of context.
        /// </summary>
        /// <param name="insCtxs">The list to contexts to match, and set id if context is new.</param>
        /// <param name="toAdd">This Boolean is a ref parameter and set true, if the context is new and to add to database.</param>
        public void SetID(List<InstanceContext> insCtxs, ref bool toAdd)
        {
            // A match by Equals reuses the existing id and sets toAdd to false, so the caller
            // keeps its list unchanged; the first equal context wins.
            foreach (InstanceContext instCtx in insCtxs)
            {
                if (this.Equals(instCtx))
                {
                    this.Id = instCtx.Id;
                    toAdd = false;
                    return;
                }
            }

            //Here this object is set id to UDFEV Pattern
            if (this.IsInstant)
            {
                // Instant ids take the form asof_yyyyMMdd and duration ids take
                // fromto_yyyyMMdd_yyyyMMdd, both built from the stored dates.
                this.Id = "asof_" + this.InstanceDate.ToString("yyyyMMdd");
            }
            else
            {
                this.Id = "fromto_" + this.PeriodStartDate.ToString("yyyyMMdd") + "_" + PeriodEndDate.ToString("yyyyMMdd");
            }
            // Each member adds one '_'-separated part in list order, so the same members in
            // another order give a different id.
            foreach (ExplicitMember expMem in this.explicitMembers)
            {
                // A non-empty TypedDomian is reduced to the characters that Char.IsLetterOrDigit
                // accepts, which keeps non-ASCII letters too, e.g. "A-1 b" becomes "A1b".
                if (expMem.TypedDomian != null && expMem.TypedDomian != "")
                {
                    string temp = "";
                    StringBuilder SetTypedDomainName=new StringBuilder();
                    string str=expMem.TypedDomian;
                    foreach (char c in str)
                    {
                        if (Char.IsLetterOrDigit(c) == true)
                        {
                            SetTypedDomainName.Append(c);
                        }
                    }
                    // A typed value with no letters or digits, e.g. "--", adds the fixed part
                    // TypedDimension, so no part of the id is empty here.
                    if (SetTypedDomainName.ToString() == String.Empty)
                    {
                        temp = "TypedDimension";
                        SetTypedDomainName.Append(temp);
                    }
                    this.Id = this.Id + "_" + SetTypedDomainName;
                    
                }
                else
                {
                    // Explicit members add the text between the first and second ':' of
                    // prefixDomain, e.g. "ns:Member1" adds "Member1"; a prefixDomain without a
                    // colon makes the index throw IndexOutOfRangeException.
                    this.Id = this.Id + "_" + expMem.prefixDomain.Split(new char[] { ':' })[1];
                }
            }
            // If the built id already exists in the list, the list's count is appended once, e.g.
            // a clash in a list of 7 contexts gives "..._7".
            foreach (InstanceContext temp in insCtxs)
            {
                if (temp.Id == this.Id)
                {
                    this.Id = this.Id + "_" + insCtxs.Count;
                    break;
                }
            }
            // Reached only when no equal context was found, which tells the caller to add this
            // context.
            toAdd = true;
        }

        /// <summary>
        /// This method is to set ID to the context in a standard UDFDM Pattern, based on the properties of context.
        /// </summary>
        /// <param name="insCtxs">The list to contexts to match, and set id if context is new.</param>
        /// <param name="toAdd">This Boolean is a ref parameter and set true, if the context is new and to add to database.</param>
        public void SetID(List<InstanceContext> insCtxs, ref bool toAdd, bool formatAsOfFromTo)
        {
            // Runs the same equality search as the other overload; only the id format built after
            // it differs.
            foreach (InstanceContext instCtx in insCtxs)
            {
                if (this.Equals(instCtx))
                {
                    this.Id = instCtx.Id;
                    toAdd = false;
                    return;
                }
            }
            if (formatAsOfFromTo)
            {
                //Here this object is set id to UDFEV Pattern
                if (this.IsInstant)
                {
                    this.Id = "asof_" + this.InstanceDate.ToString("yyyyMMdd");
                }
                else
                {
                    this.Id = "fromto_" + this.PeriodStartDate.ToString("yyyyMMdd") + "_" + PeriodEndDate.ToString("yyyyMMdd");
                }

            }
            else
            {
                if (this.IsInstant)
                {
                    this.Id = "I"+this.InstanceDate.ToString("yyyy");
                }
                else
                {
                    this.Id = "D" + this.PeriodEndDate.ToString("yyyy");
                }
                
            }


                // Members are appended in list order, as in the other overload.
                foreach (ExplicitMember expMem in this.explicitMembers)
                {
                    if (expMem.TypedDomian != null && expMem.TypedDomian != "")
                    {
                        string temp = "";
                        temp = expMem.TypedDomian;    
                        // Trims, then removes every run of characters outside ASCII A–Z, a–z and
                        // 0–9, e.g. "A-1 b" becomes "A1b". Unlike the other overload, non-ASCII
                        // letters are dropped, and a value with nothing left adds only '_' with no
                        // fallback text.
                        temp = temp.Trim();
                        temp = System.Text.RegularExpressions.Regex.Replace(temp, "[^A-Za-z0-9]+", "");
                        this.Id = this.Id + "_" + temp;
                    }
                    else
                    {
                        // Same rule as the other overload: the text between the first and second
                        // ':' of prefixDomain.
                        this.Id = this.Id + "_" + expMem.prefixDomain.Split(new char[] { ':' })[1];
                    }
                }
            // Same one-time count suffix on an id clash as in the other overload.
            foreach (InstanceContext temp in insCtxs)
            {
                if (temp.Id == this.Id)
                {
                    this.Id = this.Id + "_" + insCtxs.Count;
                    break;
                }
            }
            toAdd = true;
        }

        /// <summary>
        /// This method is to get xml form of a context.
        /// </summary>
        /// <returns></returns>
        public string GetXml()
        {
            List<ExplicitMember> scenExpMems=null;
            List<ExplicitMember> segExpMems=null;
            // Duplicates are removed from explicitMembers itself, so writing a context changes its
            // member list. Two members are duplicates when both prefixDimension and prefixDomain
            // are equal, and the earlier one is kept.
            if (this.explicitMembers != null && this.explicitMembers.Count > 0)
            {
                for (int i = 0; i < this.explicitMembers.Count; i++)
                {
                    for (int j = i + 1; j < this.explicitMembers.Count; j++)
                    {
                        if (this.explicitMembers[i].prefixDimension == this.explicitMembers[j].prefixDimension && this.explicitMembers[i].prefixDomain == this.explicitMembers[j].prefixDomain)
                        {
                            this.explicitMembers.RemoveAt(j);
                            // Stepping j back after RemoveAt rechecks the element that moved into
                            // slot j, so a run of duplicates is removed in full.
                            j--;
                        }
                    }
                }
                // Each member goes into exactly one of the two lists by isScenario, keeping list
                // order.
                scenExpMems = this.explicitMembers.FindAll(delegate(ExplicitMember p) { return p.isScenario == true; }); //scenario explicit members list
                segExpMems = this.explicitMembers.FindAll(delegate(ExplicitMember p) { return p.isScenario == false; });  //segment explicit members list
            }
            StringBuilder ctxSB = new StringBuilder();

            // Attributes here use single quotes; the id, scheme and identifier are written without
            // escaping.
            ctxSB.Append("<xbrli:context id='" + this.Id + "'>" + Environment.NewLine + "<xbrli:entity>" + Environment.NewLine + "<xbrli:identifier scheme='" + this.EntityScheme + "'>" + this.EntityIdentifier + "</xbrli:identifier>" + Environment.NewLine);
            // Segment members sit inside xbrli:entity, so the segment block is written before the
            // entity closes; with no segment members, no segment element appears.
            if (segExpMems != null && segExpMems.Count > 0)
            {
                ctxSB.Append("<xbrli:segment>" + Environment.NewLine);
                foreach (ExplicitMember expMem in segExpMems)
                {
                    // A non-empty TypedDomian selects typedMember markup, as in the list form below.
                    ctxSB.Append((expMem.TypedDomian != null && expMem.TypedDomian != "" ? expMem.GetTypedXml() : expMem.GetXml()) + Environment.NewLine);
                }
                ctxSB.Append("</xbrli:segment>");
            }
            ctxSB.Append("</xbrli:entity>" + Environment.NewLine);
            // The flag picks either an xbrli:instant or a startDate/endDate pair, each written as
            // yyyy-MM-dd.
            if (this.IsInstant)
            {
                ctxSB.Append("<xbrli:period>" + Environment.NewLine + "<xbrli:instant>" + this.InstanceDate.ToString("yyyy-MM-dd") + "</xbrli:instant>" + Environment.NewLine + "</xbrli:period>" + Environment.NewLine);
            }
            else
            {
                ctxSB.Append("<xbrli:period>" + Environment.NewLine + "<xbrli:startDate>" + this.PeriodStartDate.ToString("yyyy-MM-dd") + "</xbrli:startDate>" + Environment.NewLine + "<xbrli:endDate>" + this.PeriodEndDate.ToString("yyyy-MM-dd") + "</xbrli:endDate>" + Environment.NewLine + "</xbrli:period>" + Environment.NewLine);
            }
            // Scenario members follow the period, and the block is skipped when there are none.
            if (scenExpMems != null && scenExpMems.Count > 0)
            {
                ctxSB.Append("<xbrli:scenario>" + Environment.NewLine);
                foreach (ExplicitMember expMem in scenExpMems)
                {
                    ctxSB.Append((expMem.TypedDomian != null && expMem.TypedDomian != "" ? expMem.GetTypedXml() : expMem.GetXml()) + Environment.NewLine);
                }
                ctxSB.Append("</xbrli:scenario>" + Environment.NewLine);
            }

            ctxSB.Append("</xbrli:context>");
            return ctxSB.ToString();
        }
        /// <summary>
        /// Static method to get xml of a list of contexts
        /// </summary>
        /// <param name="instCtxs"></param>
        /// <returns>xml string of contexts </returns>
        public static string GetXML(List<InstanceContext> instCtxs, int start, int end)
        {
            StringBuilder ctxSB = new StringBuilder();

            // Writes the contexts with indexes from start up to but not including end, e.g. start
            // 2 and end 5 write items 2, 3 and 4. An end past the count stops at the last item,
            // and an end at or below start writes nothing.
            for (int k = 0; k < instCtxs.Count; k++)
            {

                if (k < start)
                    continue;
                if (!(k < end))
                    break;
                InstanceContext instCtx = instCtxs[k];
                List<ExplicitMember> scenExpMems = null;
                List<ExplicitMember> segExpMems = null;

                // Removes duplicate members from each written context's own list, as GetXml does.
                if (instCtx.explicitMembers != null && instCtx.explicitMembers.Count > 0)
                {
                    for (int i = 0; i < instCtx.explicitMembers.Count; i++)
                    {
                        for (int j = i + 1; j < instCtx.explicitMembers.Count; j++)
                        {
                            if (instCtx.explicitMembers[i].prefixDimension == instCtx.explicitMembers[j].prefixDimension && instCtx.explicitMembers[i].prefixDomain == instCtx.explicitMembers[j].prefixDomain)
                            {
                                instCtx.explicitMembers.RemoveAt(j);
                                j--;
                            }
                        }
                    }
                    scenExpMems = instCtx.explicitMembers.FindAll(delegate(ExplicitMember p) { return p.isScenario == true; }); //scenario explicit members list
                    segExpMems = instCtx.explicitMembers.FindAll(delegate(ExplicitMember p) { return p.isScenario == false; });  //segment explicit members list
                }

                // Same layout as GetXml, but attributes use double quotes and a line break follows
                // each context.
                ctxSB.Append("<xbrli:context id=\"" + instCtx.Id + "\">" + Environment.NewLine);
                ctxSB.Append("<xbrli:entity>" + Environment.NewLine);
                ctxSB.Append("<xbrli:identifier scheme=\"" + instCtx.EntityScheme + "\">" + instCtx.EntityIdentifier + "</xbrli:identifier>" + Environment.NewLine);
                if (segExpMems != null && segExpMems.Count > 0)
                {
                    ctxSB.Append("<xbrli:segment>" + Environment.NewLine);
                    foreach (ExplicitMember expMem in segExpMems)
                    {
                        if (expMem.TypedDomian != null && expMem.TypedDomian != "")
                        {
                            ctxSB.Append(expMem.GetTypedXml() + Environment.NewLine);
                        }
                        else
                        {
                            ctxSB.Append(expMem.GetXml() + Environment.NewLine);
                        }
                    }
                    ctxSB.Append("</xbrli:segment>");
                }
                ctxSB.Append("</xbrli:entity>" + Environment.NewLine);

                if (instCtx.IsInstant)
                {
                    ctxSB.Append("<xbrli:period>" + Environment.NewLine + "<xbrli:instant>" + instCtx.InstanceDate.ToString("yyyy-MM-dd") + "</xbrli:instant>" + Environment.NewLine + "</xbrli:period>" + Environment.NewLine);
                }
                else
                {
                    ctxSB.Append("<xbrli:period>" + Environment.NewLine + "<xbrli:startDate>" + instCtx.PeriodStartDate.ToString("yyyy-MM-dd") + "</xbrli:startDate>" + Environment.NewLine + "<xbrli:endDate>" + instCtx.PeriodEndDate.ToString("yyyy-MM-dd") + "</xbrli:endDate>" + Environment.NewLine + "</xbrli:period>" + Environment.NewLine);
                }
                if (scenExpMems != null && scenExpMems.Count > 0)
                {
                    ctxSB.Append("<xbrli:scenario>" + Environment.NewLine);
                    foreach (ExplicitMember expMem in scenExpMems)
                    {
                        if (expMem.TypedDomian != null && expMem.TypedDomian != "")
                        {
                            ctxSB.Append(expMem.GetTypedXml() + Environment.NewLine);
                        }
                        else
                        {
                            ctxSB.Append(expMem.GetXml() + Environment.NewLine);
                        }
                    }
                    ctxSB.Append("</xbrli:scenario>" + Environment.NewLine);
                }

                ctxSB.Append("</xbrli:context>");
                ctxSB.Append(Environment.NewLine);
            }
            return ctxSB.ToString();
        }
        /// <summary>
        /// Overriden method of equality.
        /// </summary>
        /// <param name="obj">An object to check to be equal with this class object</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool returnResult = false;

            // Any object that is not an InstanceContext, including null, is unequal, while the
            // same reference is equal.
            InstanceContext toCmpCtx = obj as InstanceContext;
            if (toCmpCtx == null)
                return false;
            if (toCmpCtx == this)
                return true;

            // Entity identifier and scheme must match exactly before dates and members are
            // checked.
            if (this.EntityIdentifier == toCmpCtx.EntityIdentifier && this.EntityScheme == toCmpCtx.EntityScheme)
            {
                bool isDateMatch = false;
                // Only this context's IsInstant is consulted, and only the dates that flag selects
                // are compared.
                if (this.IsInstant)
                {
                    if (this.InstanceDate == toCmpCtx.InstanceDate)
                    {
                        isDateMatch = true;
                    }
                }
                else
                {
                    if (this.PeriodStartDate == toCmpCtx.PeriodStartDate && this.PeriodEndDate == toCmpCtx.PeriodEndDate)
                    {
                        isDateMatch = true;
                    }
                }

                if (isDateMatch)
                {
                    // Counts must match, and then each member of this context must find a matching
                    // member in the other.
                    if (this.explicitMembers.Count == toCmpCtx.explicitMembers.Count)
                    {
                        bool isExpMemMismatch = false;
                        foreach (ExplicitMember expMem in this.explicitMembers)
                        {
                            bool isExpMemMatch = false;
                            foreach (ExplicitMember expMem1 in toCmpCtx.explicitMembers)
                            {
                                // Any non-null TypedDomian, even an empty string, is matched by
                                // dimension and typed value; otherwise members match by dimension
                                // and domain. E.g. dimension "ns:Dim" with typed value "X" matches
                                // only a member with that dimension and the value "X".
                                if (expMem.TypedDomian != null)
                                {
                                    if (expMem.prefixDimension == expMem1.prefixDimension && expMem.TypedDomian == expMem1.TypedDomian)
                                    {
                                        isExpMemMatch = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (expMem.prefixDimension == expMem1.prefixDimension && expMem.prefixDomain == expMem1.prefixDomain)
                                    {
                                        isExpMemMatch = true;
                                        break;
                                    }
                                }
                            }
                            // One member without a match ends the search and leaves the result
                            // false.
                            if (!isExpMemMatch)
                            {
                                isExpMemMismatch = true;
                                break;
                            }
                        }
                        if (!isExpMemMismatch)
                            returnResult = true;
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Applies the member-matching step of Equals to two bare lists: the counts must be equal,
        /// and each member of the first list needs a match in the second. Two empty lists match.
        /// </summary>
        public static bool DoExplicitMembersMatch(List<ExplicitMember> thisExplMems, List<ExplicitMember> othExplMems)
        {
            bool returnResult = false;

            if (thisExplMems.Count == othExplMems.Count)
            {
                bool isExpMemMismatch = false;
                foreach (ExplicitMember expMem in thisExplMems)
                {
                    bool isExpMemMatch = false;
                    foreach (ExplicitMember expMem1 in othExplMems)
                    {
                        if (expMem.TypedDomian != null)
                        {
                            if (expMem.prefixDimension == expMem1.prefixDimension && expMem.TypedDomian == expMem1.TypedDomian)
                            {
                                isExpMemMatch = true;
                                break;
                            }
                        }
                        else
                        {
                            if (expMem.prefixDimension == expMem1.prefixDimension && expMem.prefixDomain == expMem1.prefixDomain)
                            {
                                isExpMemMatch = true;
                                break;
                            }
                        }
                    }
                    if (!isExpMemMatch)
                    {
                        isExpMemMismatch = true;
                        break;
                    }
                }
                if (!isExpMemMismatch)
                    returnResult = true;
            }

            return returnResult;
        }

        /// <summary>
        /// Contexts are ordered only by their members, position by position. Entity and dates play
        /// no part. Equal member lists, or two empty ones, compare as 0.
        /// </summary>
        public int CompareTo(InstanceContext other)
        {
            // The reference check comes first; otherwise the result comes from the member lists
            // alone.
            if (this == other)
                return 0;

            return this.ExplicitMemberCompare(other.explicitMembers);
        }
        /// <summary>
        /// Walks both lists position by position, comparing DimensionOrder and then DomainOrder;
        /// the first difference decides.
        /// </summary>
        private int ExplicitMemberCompare(List<ExplicitMember> otherExplMems)
        {
            int maxCount = (this.explicitMembers.Count > otherExplMems.Count) ? this.explicitMembers.Count : otherExplMems.Count;

            // A context with members sorts before one with none.
            if (this.explicitMembers.Count > 0 && otherExplMems.Count == 0)
            {
                return -1;
            }
            else if (otherExplMems.Count > 0 && this.explicitMembers.Count == 0)
            {
                return 1;
            }

            for (int i = 0; i < maxCount; i++)
            {
                // When one list is a prefix of the other, the shorter list sorts after, e.g.
                // [(1,2)] against [(1,2),(3,1)] returns 1 at position 1.
                if (i > this.explicitMembers.Count - 1)
                    return 1;

                if (i > otherExplMems.Count - 1)
                    return -1;

                if (this.explicitMembers[i].DimensionOrder < otherExplMems[i].DimensionOrder)
                    return -1;

                if (this.explicitMembers[i].DimensionOrder > otherExplMems[i].DimensionOrder)
                    return 1;

                if (this.explicitMembers[i].DomainOrder < otherExplMems[i].DomainOrder)
                    return -1;

                if (this.explicitMembers[i].DomainOrder > otherExplMems[i].DomainOrder)
                    return 1;
            }

            // Reached only when every position tied, so members with equal order keys but
            // different names still compare as 0.
            return 0;
        }
    }
}
