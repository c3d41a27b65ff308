/*
 * Carries a CLayerAccessInfo together with an int LayerIndex through get/set properties, with no
 * validation.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CGetLayerBound
    {
        private CLayerAccessInfo layerAccessInfo;
        /// <summary>
        /// LayerIndex is 0 when never assigned, so an unset index reads the same as index 0.
        /// </summary>
        private int layerIndex;

        public CLayerAccessInfo LayerAccessInfo
        {
            set { this.layerAccessInfo = value; }
            get { return this.layerAccessInfo; }
        }
        public int LayerIndex
        {
            set { this.layerIndex = value; }
            get { return this.layerIndex; }
        }
    }
}
