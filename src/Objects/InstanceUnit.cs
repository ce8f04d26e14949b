using System;
using System.Collections.Generic;
using System.Text;

namespace iFileCoreBase.Objects
{
    /// <summary>
    /// Represents an XBRL unit: either a single measure, or a divide of numerator over denominator.
    /// </summary>
    public class InstanceUnit
    {
        private string unitID;
        private int unitDBId;
        private string msr;
        private string unitNmn;
        private string unitDmn;
        /// <summary>
        /// This property is to get and set ID to unit object
        /// </summary>
        public string Id { get { return this.unitID; } set { this.unitID = value;}}
        public int UnitDatabaseId { get { return unitDBId; } set { unitDBId = value; } }
        /// <summary>
        /// This property is to get and set measure of a unit.
        /// </summary>
        public string Measure { get { return this.msr; } set { this.msr = value;}}
        /// <summary>
        /// This property is to get and set Unit Numerator of a unit
        /// </summary>
        public string UnitNumerator { get { return this.unitNmn; } set { this.unitNmn = value;}}
        /// <summary>
        /// This property is to get and set Unit Denominator of a unit.
        /// </summary>
        public string UnitDenominator {get{return this.unitDmn;}set{this.unitDmn=value;}}
        /// <summary>
        /// This method is to get Xml of Unit.
        /// </summary>
        /// <returns></returns>
        public string GetXml()
        {
            string unitXml = "";
            unitXml ="<xbrli:unit id='" + this.Id + "'>" + Environment.NewLine;
            // A non-empty Measure selects a single measure. Otherwise a divide is written from
            // UnitNumerator and UnitDenominator, even if those are null.
            if (this.Measure != null && this.Measure != "")
            {
                unitXml += "<xbrli:measure>" + this.Measure + "</xbrli:measure>" + Environment.NewLine;
            }
            else
            {
                unitXml += "<xbrli:divide>" + Environment.NewLine + "<xbrli:unitNumerator><xbrli:measure>" + this.UnitNumerator + "</xbrli:measure></xbrli:unitNumerator>" + Environment.NewLine + "<xbrli:unitDenominator>" + Environment.NewLine + "<xbrli:measure>" + this.UnitDenominator + "</xbrli:measure></xbrli:unitDenominator>" + Environment.NewLine + "</xbrli:divide>" + Environment.NewLine;
            }
            unitXml +=  "</xbrli:unit>";
            return unitXml;
        }
        /// <summary>
        /// Static method to get xml of a list of units.
        /// </summary>
        /// <param name="instUnits"></param>
        /// <returns></returns>
        public static string GetXML(List<InstanceUnit> instUnits)
        {
            // Writes every unit in the list in order, using double-quoted ids where GetXml uses
            // single quotes. Each unit is followed by a newline. An empty list gives an empty
            // string.
            StringBuilder xml=new StringBuilder();
            foreach (InstanceUnit instUnt in instUnits)
            {
                xml.Append("<xbrli:unit id=\"" + instUnt.Id + "\">" + Environment.NewLine);
                if (instUnt.Measure != null && instUnt.Measure != "")
                {
                    xml.Append("<xbrli:measure>" + instUnt.Measure + "</xbrli:measure>" + Environment.NewLine);
                }
                else
                {
                    xml.Append("<xbrli:divide>" + Environment.NewLine + "<xbrli:unitNumerator><xbrli:measure>" + instUnt.UnitNumerator + "</xbrli:measure></xbrli:unitNumerator>" + Environment.NewLine + "<xbrli:unitDenominator>" + Environment.NewLine + "<xbrli:measure>" + instUnt.UnitDenominator + "</xbrli:measure></xbrli:unitDenominator>" + Environment.NewLine + "</xbrli:divide>" + Environment.NewLine);
                }
                xml.Append("</xbrli:unit>");
                xml.Append(Environment.NewLine);
            }
            return xml.ToString();
        }
    }
}
