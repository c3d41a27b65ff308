/*
 * Pairs a source and a destination description for projecting a layer. Each side has a
 * ProjectParam, a CGdbInfo and a CLayerInfo, stored in six independent fields behind get/set
 * properties, with no checks between them.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CProjectLayer
    {
        private ProjectParam srcProjParam;
        private CGdbInfo srcGdbInfo;
        private CLayerInfo srcLayerInfo;
        private ProjectParam desProjParm;
        private CGdbInfo desGdbInfo;
        private CLayerInfo desLayerInfo;

        public ProjectParam SrcProjParam
        {
            set { this.srcProjParam = value; }
            get { return this.srcProjParam; }
        }
        /// <summary>
        /// The property SsrcGdbInfo reads and writes srcGdbInfo; callers must use this exact name,
        /// because this class declares no property named SrcGdbInfo.
        /// </summary>
        public CGdbInfo SsrcGdbInfo
        {
            set { this.srcGdbInfo = value; }
            get { return this.srcGdbInfo; }
        }
        public CLayerInfo SrcLayerInfo
        {
            set { this.srcLayerInfo = value; }
            get { return this.srcLayerInfo; }
        }
        /// <summary>
        /// DesProjParm backs desProjParm; its source-side counterpart is spelled SrcProjParam.
        /// </summary>
        public ProjectParam DesProjParm
        {
            set { this.desProjParm = value; }
            get { return this.desProjParm; }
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
