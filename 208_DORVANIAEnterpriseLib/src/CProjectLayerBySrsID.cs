/*
 * Describes a layer projection whose target is given by an int DesSrsID instead of a ProjectParam,
 * next to source and destination CGdbInfo and CLayerInfo values, all held in plain get/set
 * properties.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CProjectLayerBySrsID
    {
        private CGdbInfo srcGdbInfo;
        private CLayerInfo srcLayerInfo;
        /// <summary>
        /// desSrsID is 0 when never assigned, and the class accepts any int without checking it.
        /// </summary>
        private int desSrsID;
        private CGdbInfo desGdbInfo;
        private CLayerInfo desLayerInfo;

        /// <summary>
        /// Unlike in CProjectLayer, the source database property here is named SrcGdbInfo.
        /// </summary>
        public CGdbInfo SrcGdbInfo
        {
            set { this.srcGdbInfo = value; }
            get { return this.srcGdbInfo; }
        }
        public CLayerInfo SrcLayerInfo
        {
            set { this.srcLayerInfo = value; }
            get { return this.srcLayerInfo; }
        }
        public int DesSrsID
        {
            set { this.desSrsID = value; }
            get { return this.desSrsID; }
        }
        public CGdbInfo DesGdbInfo
        {
            set { this.desGdbInfo = value; }
            get { return this.desGdbInfo; }
        }
        public CLayerInfo DesLayerInfo
        {
            set { this.desLayerInfo = value; }
            get { return this.desLayerInfo; }
        }

    }
}
