/*
 * Locates the XBRL instance and schema files in an unpacked folder and turns parsed instance data
 * into DataTables for display. FinInstanceFilePath, GetXsdFilePathFromFileName and getXsdAll find
 * the files. TreeTraverse flattens a presentation tree into a GenNode list. GetDatatable filters
 * contexts through ValidExplMem and ValidElement and builds one grid: a date row, dimension rows,
 * a "LineItems" marker row and item rows. Along the way it fills DictXsd with property tables from
 * AddXelementDetails, and RemoveBlannkColumn relies on that marker row. ResolveTupleDataTables
 * builds one table per tuple level in a DataSet, and two static fields carry values between
 * recursive calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Configuration;
using iFileCoreBase.Objects;
using iFileCoreBase.Manage;
using System.Xml.Linq;


namespace iFileCoreBase.Render
{
	internal class  RenderingFunctions
	{
		/// <summary>
		/// Holds the last path matched by GetXsdFilePathFromFileName; nested calls pass their
		/// result back through it, and it stays set between calls.
		/// </summary>
		static string Filepath = "";
		/// <summary>
		/// Table name of the tuple level being built; each call to ResolveTupleDataTables
		/// overwrites it before reading it.
		/// </summary>
		static string ParentTableName = "";
		
		/// <summary>
		/// Drops every column whose cells are all empty in the rows below the "LineItems" marker
		/// row that GetDatatable adds, and returns the same table changed in place. If no marker is
		/// found, linRow stays 0, so the check starts at row 1.
		/// </summary>
		public static System.Data.DataTable RemoveBlannkColumn(System.Data.DataTable dt)
		{
			int linRow = 0;
			
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				if (dt.Rows[i][0].ToString() == "LineItems")
				{
					linRow = i;
					break;
				}
			}
			ArrayList arrCol = new ArrayList();
			bool blnAllBlank = true;
			for(int j= 0; j < dt.Columns.Count; j++)
			{
				blnAllBlank = true;
				// The date and dimension rows above the marker are not checked, so a column with
				// only a date heading still counts as blank.
				for (int i = linRow + 1; i < dt.Rows.Count; i++)
				{
					string cellValue = dt.Rows[i][j].ToString();
					if (cellValue != "")
					{
						blnAllBlank = false;
					}
				}
				if (blnAllBlank)
				{
					arrCol.Add(dt.Columns[j].ColumnName);
				}
			}
			// Names are collected first and removed afterwards, since removing columns inside the
			// index loop would shift the later ones.
			foreach (string col in arrCol)
			{
				dt.Columns.Remove(col);
			}
			return dt;
		}
		
		/// <summary>
		/// Returns the first file, searched depth first, whose top-level node has the local name
		/// "xbrl", or "" if none is found. A file that fails to load as XML is passed over.
		/// </summary>
		public static string FinInstanceFilePath(string zipfilesFolderpath)
		{
			string filepath = "";
			XmlDocument xdoc = null;
			
			DirectoryInfo di = new DirectoryInfo(zipfilesFolderpath);
			FileInfo[] diFiles = di.GetFiles();
			foreach (FileInfo fi in diFiles)
			{
			    xdoc = new XmlDocument();
			    // With no resolver, Load does not fetch DTDs or external entities that the file
			    // refers to.
			    xdoc.XmlResolver = null;
			    try
			    {
			    	xdoc.Load(fi.FullName);
			    }
			    catch
			    {
			    	continue;
			    }
			    
			    foreach(XmlNode child in xdoc.ChildNodes)
			    {
			    	if(child.LocalName.ToLower() == "xbrl")
			    	{
			    		filepath = fi.FullName;
			    		return filepath;
			    	}
			    }
			}
			// Subfolders are searched in turn until one holds the instance.
			foreach(DirectoryInfo Dinfo in di.GetDirectories())
			{
				filepath = FinInstanceFilePath(Dinfo.FullName);
				if (filepath != "") return filepath;
			}
			return filepath;
		}
        
        
		/// <summary>
		/// Case-insensitive, trimmed match on the file name only, searching subfolders after the
		/// current folder. The result is held in the static Filepath, so the value found in a
		/// nested call reaches the caller through that field. A call that finds nothing returns "".
		/// </summary>
		public static string GetXsdFilePathFromFileName(string XsdFileName, string zipfilepath)
		{
			var di = new DirectoryInfo(zipfilepath);

			foreach (var fi in di.GetFiles())
			{
				if (Path.GetFileName(fi.FullName).ToLower().Trim() == XsdFileName.ToLower().Trim())
				{
					Filepath = fi.FullName;
					return Filepath;
				}
			}
			
			// Every subfolder is searched even after a match, and found takes Filepath after each
			// successful nested call, so the match in the last matching subfolder wins.
			string found = "";
			foreach (var Dinfo in di.GetDirectories())
			{
				if (GetXsdFilePathFromFileName(XsdFileName, Dinfo.FullName) != "")
					found = Filepath;
			}
			
			return found;
		}
		
		/// <summary>
		/// Builds a two-column legend whose first row repeats the headers "Unit" and "Color"; each
		/// unit then follows with its id in upper case and the color from GetColor.
		/// </summary>
		public static System.Data.DataTable renderUnitLegends(List<InstanceUnit> list)
		{
            System.Data.DataTable dt = new System.Data.DataTable("UnitsData");
            dt.Columns.Add("Unit", typeof(string));
            dt.Columns.Add("Color", typeof(string));
            System.Data.DataRow dtrow = dt.NewRow();
            dtrow["Unit"] = "Unit";
			dtrow["Color"] = "Color";
            dt.Rows.Add(dtrow);
            bool blnSetBlack = true;
            String strColor;
            foreach (InstanceUnit iu in list)
            {
            	dtrow = dt.NewRow();
            	dtrow["Unit"] = iu.Id.ToUpper();
            	strColor = GetColor(iu.Id);        
            	// Only the first unit without a configured color gets black; later ones keep "".
            	// E.g. USD, INR, SHARES with no setting for the first two give "#000000", "", then
            	// the SHARES setting.
            	if((strColor == "" && blnSetBlack))
            	{
            		strColor = "#000000";
            		blnSetBlack = false;
            	}
            	
            	// "color" reaches the "Color" column because DataRow lookup by name falls back to
            	// a case-insensitive match.
            	dtrow["color"] = strColor;
                dt.Rows.Add(dtrow);
            }
			return dt; 
		}
		
		/// <summary>
		/// Compares in upper case, and the prefix test runs first, so an id that starts with SHARE
		/// and ends with PERSHARE takes the SHARES setting. E.g. "usdPerShare" gives PERSHARE and
		/// "pure" gives PURE. Calling ToString on a missing setting throws NullReferenceException.
		/// </summary>
		public static string GetColor(string unitID)
		{
			if (unitID.ToUpper().StartsWith("SHARE"))
			{
				return ConfigurationSettings.AppSettings["SHARES"].ToString();
			}
			else if (unitID.ToUpper().EndsWith("PERSHARE"))
			{
				return ConfigurationSettings.AppSettings["PERSHARE"].ToString();
			}
			else if (unitID.ToUpper().EndsWith("PURE"))
			{
				return ConfigurationSettings.AppSettings["PURE"].ToString();
			}
			else
			{
				return "";
			}
		}		
		
		/// <summary>
		/// Returns the xlink:href of every link:schemaRef element at any depth, in document order;
		/// schemaRef elements without href are skipped. A file that is not well-formed XML makes
		/// XDocument.Load throw.
		/// </summary>
		public static List<string> getXsdAll(string FilePath)
		{
			List<string> xsdPaths = new List<string>();
		    XDocument xdoc = XDocument.Load(FilePath);
		    var schemaRefs = (from all in xdoc.Descendants(XName.Get("{http://www.xbrl.org/2003/linkbase}schemaRef"))
		                      select all).ToList();
		   string xsdpath ;
		    foreach (var schema in schemaRefs)
		    {
		    	if (schema.Attribute(XName.Get("href", "http://www.w3.org/1999/xlink")) != null)
		    	{
			      	xsdpath = schema.Attribute(XName.Get("href", "http://www.w3.org/1999/xlink")).Value;
				    xsdPaths.Add(xsdpath);
		    	}
		    }
			return xsdPaths;
		}
		
	    /// <summary>
	    /// Appends trn and then its descendants, depth first in pre-order, to trgen with each
	    /// node's level and text. ParentNode is the node appended just before, which is the tree
	    /// parent only for a first child.
	    /// </summary>
	    public static void TreeTraverse(TreeNode trn, ref List<GenNode> trgen)
	    {
	    	if (trn.Level == 1)
	    	{
	    		// A level-1 node gets a copy of its arc with ToHref set to FromHref, so a lookup
	    		// by ToHref finds it under the element it starts from. Its tag must be a
	    		// PresentationArc, or ar is null and the copy throws.
	    		PresentationArc ar = trn.Tag as PresentationArc;
	    		PresentationArc pr = new PresentationArc();
	    		pr.ArcRole = ar.ArcRole;
	    		pr.PreferredLabel = ar.PreferredLabel;
	    		pr.ToHref = ar.FromHref;
	    		pr.FromHref = ar.FromHref;
	    		trgen.Add(
	    			new GenNode{PreArc = pr, 
	    			PresentationLink = trn.Text, 
	    			Dept = trn.Level,
	    			ParentNode = (trgen.Count >0 ? trgen[trgen.Count -1] : null)});
	    			
	    	}
	    	else
	    	{
	    		trgen.Add(
	    			new GenNode{PreArc = (PresentationArc)trn.Tag, 
	    			PresentationLink = trn.Text, 
	    			Dept = trn.Level,
	    			ParentNode = (trgen.Count >0 ? trgen[trgen.Count -1] : null)});
	    			
	    	}
	    	
	    	if (trn.Nodes.Count > 0)
	    	{
		    	foreach (TreeNode child in trn.Nodes)
		   		{
		   			TreeTraverse(child, ref trgen);
		   		}
	    	}
	    }

	    /// <summary>
	    /// Builds the grid in this order: "Particulars" plus one column per kept context, named
	    /// C001, C002 and so on; the period row; one row per dimension; the "LineItems" marker;
	    /// then one row per item in lstItem. lstgenItem must run parallel to lstItem by index. Each
	    /// href shown is added once to DictXsd with its property table.
	    /// </summary>
	    public static DataTable GetDatatable(List<XsdElement> lstItem, List<ExplicitMember> explMems, List<GenNode> trgen, ref Dictionary<string, DataTable> DictXsd, InstanceData idata, List<GenNode> lstgenItem, ref Dictionary<string, string> DictFoot)
    	{
    		DataTable dt = new DataTable("InstanseData");
    		dt.Columns.Add("Particulars");
    		DataColumn dc = null;
    		List<InstanceContext> ValidexplMems = ValidExplMem(explMems, idata.insCtxs);
    		List<InstanceElement> validElements = ValidElement(ValidexplMems, idata.insEls);
    		List<string> dims = (from expl in explMems select expl.DimensionHref).Distinct().ToList();
    		// Maps each generated column name to its context id; the Caption of each such column
    		// equals its name, which is how the loops below look it up.
    		Hashtable hstColInfo = new Hashtable();
    		int cCounter = 1;
    		List<string> lstStartDt = new List<string>();
    		List<string> lstEndDt = new List<string>();
    		foreach(InstanceContext insc in ValidexplMems)
    		{
    			string colName = insc.Id;
    			dc = new DataColumn();
				dc.ColumnName = "C" + cCounter.ToString("000");
    			hstColInfo.Add("C" + cCounter.ToString("000"), colName);
    			if(!dt.Columns.Contains(colName)) dt.Columns.Add(dc);
				cCounter ++;	
				// Distinct start and end dates of duration contexts, as dd-MMM-yyyy text. They
				// later decide which columns get period start and end labels.
				if (!insc.IsInstant)
				{
					if (!lstStartDt.Contains(insc.PeriodStartDate.ToString("dd-MMM-yyyy")))
					{
						lstStartDt.Add(insc.PeriodStartDate.ToString("dd-MMM-yyyy"));
					}
					if (!lstEndDt.Contains(insc.PeriodEndDate.ToString("dd-MMM-yyyy")))
					{
						lstEndDt.Add(insc.PeriodEndDate.ToString("dd-MMM-yyyy"));
					}
					
				}
    		}
    		DataRow dtr = null;
    		DataRow dtrow1= dt.NewRow() ;
    		dtrow1["Particulars"] = "Date";
    		bool blnSkipAddingValues = false ;
    		int rCounter = 0;
    		
    		// Without dimensions, only the date row is filled. With dimensions, the date row is
    		// filled inside the per-dimension loop, with the same values each time.
    		if (dims == null || dims.Count == 0)
    		{
	    		foreach(DataColumn xdc in dt.Columns)
	    		{
					if (xdc.Caption == "Particulars" || xdc.Caption == "Value" || xdc.Caption == "Dimension")
					{
						continue;
					}
					InstanceContext insc = ValidexplMems.Find(p1 => p1.Id == hstColInfo[xdc.Caption].ToString());

					if (!blnSkipAddingValues)
					{
						dtrow1[xdc] = insc.IsInstant ? insc.InstanceDate.ToString("dd-MMM-yyyy") : insc.PeriodStartDate.ToString("dd-MMM-yyyy") + " - " +  insc.PeriodEndDate.ToString("dd-MMM-yyyy");
					}
	    		}
    			
    		}
    		else
    		{
		    	foreach(string dim in dims)
		    	{
					dtr = dt.NewRow();
					dtr["Particulars"] = "";
					try
					{
						// Find returns null when no node has this href; the resulting exception is
						// caught and the raw href is shown instead of "label|href".
						GenNode pres = trgen.Find(p1 => p1.PreArc != null && p1.PreArc.ToHref == dim);
						dtr["Particulars"] = pres.PresentationLink + "|" + dim;
						if (!DictXsd.Keys.Contains(pres.PreArc.ToHref)) DictXsd.Add(pres.PreArc.ToHref, AddXelementDetails(pres.XelementDetails));
					}
					catch
					{
						dtr["Particulars"] = dim;
					}
		    		foreach(DataColumn xdc in dt.Columns)
		    		{
						if (xdc.Caption == "Particulars" || xdc.Caption == "Value" || xdc.Caption == "Dimension")
						{
							continue;	
						}
						InstanceContext insc = ValidexplMems.Find(p1 => p1.Id == hstColInfo[xdc.Caption].ToString());

					if (!blnSkipAddingValues)
					{
						dtrow1[xdc] = insc.IsInstant ? insc.InstanceDate.ToString("dd-MMM-yyyy") : insc.PeriodStartDate.ToString("dd-MMM-yyyy") + " - " +  insc.PeriodEndDate.ToString("dd-MMM-yyyy");
					}
						
						
						// In a dimension row, each column shows its context's member of that
						// dimension as "label|domain href", or the raw domain href when no
						// presentation node matches.
						for (int x = 0; x < insc.explicitMembers.Count; x++)
						{
							if (insc.explicitMembers[x].DimensionHref == dim)
							{
								try
								{
									GenNode pres = trgen.Find(p1 => p1.PreArc != null && p1.PreArc.ToHref == insc.explicitMembers[x].DomainHref);
									dtr[xdc] = pres.PresentationLink + "|" + pres.PreArc.ToHref;
									if (!DictXsd.Keys.Contains(pres.PreArc.ToHref)) DictXsd.Add(pres.PreArc.ToHref, AddXelementDetails(pres.XelementDetails));
								}
								catch
								{
									dtr[xdc] = insc.explicitMembers[x].DomainHref;
								}
							}
						}
					}
					dt.Rows.Add(dtr);
					rCounter ++;
				}
			}
			// The date row is inserted after the dimension rows were added, so it ends up as row
			// 0.
			dt.Rows.InsertAt(dtrow1, 0);
			
			DataRow dtrs = dt.NewRow();
			// Marker row that RemoveBlannkColumn searches for to find where the item rows start.
			dtrs[0] =  "LineItems";
			dt.Rows.Add(dtrs);
			
			for(int x =0; x < lstItem.Count; x ++)
			{
				XsdElement xe = lstItem[x];
				DataRow dr = dt.NewRow();
				GenNode pres = lstgenItem[x];
				string val = "";
				if (pres != null)
				{
					val = pres.PresentationLink + "|" + pres.PreArc.ToHref;
					if (!DictXsd.Keys.Contains(pres.PreArc.ToHref)) DictXsd.Add(pres.PreArc.ToHref, AddXelementDetails(pres.XelementDetails));
				}
				else
				{
					// Items without a presentation node are shown and keyed in DictXsd by their
					// name alone.
					val = xe.Name;
					DictXsd.Add(xe.Name, AddXelementDetails(xe));
				}
				
				dr["Particulars"] = val;
				string strMatch = pres != null ? pres.PreArc.PreferredLabel : "";
				
				foreach(DataColumn xdc in dt.Columns)
				{
					if (xdc.Caption == "Particulars" || xdc.Caption == "Value" || xdc.Caption == "Dimension")
					{
						continue;	
					}
					
					String elVal = "";
					
					foreach(InstanceElement ie in validElements)
					{
						
						// For a period start label, a column is filled only when its date text
						// equals a start date in lstStartDt. E.g. with a duration 01-Apr-2020 -
						// 31-Mar-2021, an instant column dated 01-Apr-2020 qualifies, but the
						// duration column does not, since its text holds both dates. End labels
						// work the same way with lstEndDt.
						if(("http://www.xbrl.org/2003/role/periodStartLabel" == strMatch ) && !lstStartDt.Contains(dtrow1[xdc].ToString()))
						{
							continue;
						}
						else if (("http://www.xbrl.org/2003/role/periodEndLabel" == strMatch) && !lstEndDt.Contains(dtrow1[xdc].ToString()))
						{
							continue;
						}
						
						// An element matches when the fragment after '#' in its href equals the
						// item id and its context is the column's context. The first match fills
						// the cell as "value|unit|footnotes joined by spaces".
						if (ie.ElementHref.Split('#')[1] == xe.Id && ie.contextRef == hstColInfo[xdc.Caption].ToString())
						{
							elVal = ie.value + "|" + (ie.unitRef) + "|" +  String.Join(" ", ie.FootNotes.ToArray());
							break;
						}
					}
					dr[xdc] = elVal;
				}
				dt.Rows.Add(dr);
			}
			return dt;
    		
    	}
    	
    	/// <summary>
    	/// Keeps contexts with no members, and contexts whose every explicit member matches a
    	/// selected one by Dimension and Domain. A context with members is dropped when nothing is
    	/// selected. It then numbers dimensions and domains by first appearance in explMems and
    	/// sorts.
    	/// </summary>
    	private static List<InstanceContext> ValidExplMem(List<ExplicitMember> explMems, List<InstanceContext> list)
    	{
    		List<InstanceContext> ValidexplMems= new List<InstanceContext>();
			
    		bool isValid;	
    		
    		foreach(InstanceContext insc in list)
    		{
    			isValid = true;
    			if (insc.explicitMembers.Count > 0 && explMems.Count > 0) 
	    		{
	    			foreach(ExplicitMember cinsc in insc.explicitMembers)
	    			{
	    				bool found = false;
	    				foreach(ExplicitMember pinsc in explMems)
	    				{
	    					if (pinsc.Dimension == cinsc.Dimension)
	    					{
	    						if (pinsc.Domain == cinsc.Domain)
	    						{
	    							found = true;
	    						}
	    					}
	    				}
	    				if (!found) 
	    				{
	    					isValid = false;
	    					break;
	    				}
	    			}
	    		}
	    		else if (insc.explicitMembers.Count == 0 && explMems.Count ==0) 
	    		{
	    			isValid = true;
	    		}
	    		else if (insc.explicitMembers.Count == 0 && explMems.Count > 0) 
	    		{
	    			isValid = true;
	    		}
	    		else isValid = false;
	    		
	    		if (isValid ) ValidexplMems.Add(insc);
				
    		}
    		
   			// E.g. selected members D1=x, D1=y and D2=z give D1 order 0 and D2 order 1, and within
   			// D1, x order 0 and y order 1. Only a context's first member with a given dimension is
   			// numbered, and the orders are written on that member object.
   			List<string> dims = (from expl in explMems select expl.prefixDimension).Distinct().ToList();
   			
    		ExplicitMember exm = null;
    		for (int i = 0; i < dims.Count; i++)
    		{
    			List<string> members = (from expl in explMems where expl.prefixDimension == dims[i] select expl.prefixDomain).Distinct().ToList();
    			for(int j= 0; j < ValidexplMems.Count;j ++)
    			{
    				exm = null;
    				if((exm = ValidexplMems[j].explicitMembers.Find(p => p.prefixDimension == dims[i])) != null)
    				{
    					exm.DimensionOrder = i;
    					for (int k = 0; k < members.Count; k ++)
    					{
    						if (members[k] == exm.prefixDomain)
    						{
    							exm.DomainOrder = k;
    						}
    					}
    				}
    			}
    		}
    			
    		// Members and contexts are sorted by the default comparison of their own types.
    		foreach (InstanceContext isc in ValidexplMems)
    		{
    			isc.explicitMembers.Sort();
    		}
    		ValidexplMems.Sort();
    		
			return ValidexplMems;
    	}
    	
    	/// <summary>
    	/// Returns the elements whose contextRef equals a kept context id, grouped in context
    	/// order; an element is added once for each context with that id.
    	/// </summary>
    	private static List<InstanceElement> ValidElement(List<InstanceContext> ValidexplMems, List<InstanceElement> list)
    	{
    		List<InstanceElement> VElements = new List<InstanceElement>();
    		foreach (InstanceContext insc in ValidexplMems)
    		{
    			foreach (InstanceElement iels in list)
    			{
    				if (insc.Id == iels.contextRef)
    				{
    					VElements.Add(iels);
    				}
    			}
    		}
    		return VElements;
    	}
    	
        /// <summary>
        /// Builds a fixed ten-row property table. Null reference properties show "NA", while
        /// IsAbstract and Nillable are written without a null check.
        /// </summary>
        private static DataTable AddXelementDetails(XsdElement xsdElement)
        {
	        DataTable dtd = new DataTable("ElementData");
	        dtd.Columns.Add("Properties");
	        dtd.Columns.Add("Values");
	        DataRow dtrd = dtd.NewRow();
	        dtrd[0] = "Balance";
	        dtrd[1] = xsdElement.Balance == null ? "NA" : xsdElement.Balance.ToString();
	        dtd.Rows.Add(dtrd);
	        
	        dtrd = dtd.NewRow();
	        dtrd[0] = "Id";
	        dtrd[1] = xsdElement.Id == null ? "NA" : xsdElement.Id.ToString();
	        dtd.Rows.Add(dtrd);
	        dtrd = dtd.NewRow();
	        
	        dtrd[0] = "IsAbstract";
	        dtrd[1] = xsdElement.IsAbstract.ToString();
	        dtd.Rows.Add(dtrd);

	        dtrd = dtd.NewRow();
	        dtrd[0] = "Name";
	        dtrd[1] = xsdElement.Name == null ? "NA" :xsdElement.Name.ToString() ;
	        dtd.Rows.Add(dtrd);

	        dtrd = dtd.NewRow();
	        dtrd[0] = "Nillable";
	        dtrd[1] = xsdElement.Nillable.ToString();
	        dtd.Rows.Add(dtrd);

	        dtrd = dtd.NewRow();
	        dtrd[0] = "PeriodType";
	        dtrd[1] = xsdElement.PeriodType == null ? "NA" :xsdElement.PeriodType.ToString() ;
	        dtd.Rows.Add(dtrd);

	        dtrd = dtd.NewRow();
	        dtrd[0] = "SubstitutionGroup";
	        dtrd[1] = xsdElement.SubstitutionGroup == null ? "NA" : xsdElement.SubstitutionGroup.ToString();
	        dtd.Rows.Add(dtrd);
	        
	        dtrd = dtd.NewRow();
	        dtrd[0] = "TupleChildren";
	        dtrd[1] = xsdElement.TupleChildren == null ? "NA" : xsdElement.TupleChildren.ToString(); 
	        dtd.Rows.Add(dtrd);
	        
	        
	        dtrd = dtd.NewRow();
	        dtrd[0] = "Type";
	        dtrd[1] = xsdElement.Type ==null ? "NA" :  xsdElement.Type.ToString(); 
	        dtd.Rows.Add(dtrd);
	        
	        dtrd = dtd.NewRow();
	        
	        dtrd[0] = "TypedDomainRef";
	        dtrd[1] = xsdElement.TypedDomainRef == null  ? "NA" : xsdElement.TypedDomainRef.ToString() ;
	        dtd.Rows.Add(dtrd);
	        return dtd;
	        
		}
		
		/// <summary>
		/// Builds a table named after tcd.Href with columns date, tupleId and one per child href,
		/// and adds a row for each instance in tis of that href. It then recurses into each child
		/// definition with the child tuples found directly under the instances in tis. A definition
		/// with no children makes no table. If the DataSet already holds a table of that name, rows
		/// go into the existing one.
		/// </summary>
		static internal void ResolveTupleDataTables(TupleChildData tcd, List<TupleInstance> tis, ref DataSet DsTuple)
		{
			TaxonomyManaging tm = new TaxonomyManaging();
			ParentTableName = tcd.Href;
			DataTable dtC = new DataTable(ParentTableName);
			if (tcd.TupleChild != null && tcd.TupleChild.Count > 0)
			{
				dtC.Columns.Add("date");
				dtC.Columns.Add("tupleId");
				foreach (TupleChildData p in tcd.TupleChild)
				{
					dtC.Columns.Add(p.Href);
				}
				if (!DsTuple.Tables.Contains(dtC.TableName))
				{
					DsTuple.Tables.Add(dtC);
				}
				foreach (TupleInstance p in tis)
				{
					if (p.ElementHref == ParentTableName)
					{
						DataRow drn = DsTuple.Tables[ParentTableName].NewRow();
						drn["tupleId"] = p.TupleId;
						foreach (InstanceElement tin in p.ChildElements)
						{
							// Each child element overwrites date, so the row keeps the context of
							// the last child; cells read "value|unitRef" under the child's href.
							drn["date"] = tin.contextRef;
							drn[tin.ElementHref] = tin.value + "|" + tin.unitRef;
						}
						DsTuple.Tables[ParentTableName].Rows.Add(drn);
					}
				}
				foreach (TupleChildData p in tcd.TupleChild)
				{
					List<TupleInstance> TIchld =  new List<TupleInstance>();
					foreach (TupleInstance pr in tis)
					{
						foreach (TupleInstance pc in pr.ChildTuples)
						{
							if (pc.ElementHref == p.Href)
							{
								TIchld.Add(pc);
							}
						}
					}
					// The nested call overwrites ParentTableName, but the rest of this loop reads
					// only p.
					ResolveTupleDataTables(p, TIchld, ref DsTuple);
				}
			}
		}
	}
}
