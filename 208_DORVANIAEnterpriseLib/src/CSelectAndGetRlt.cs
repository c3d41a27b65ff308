/*
 * Holds a paged selection request: a CLayerAccessInfo, a CWebSelectParam, and integer PageCount
 * and PageSize values, all plain get/set properties with no validation.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CSelectAndGetRlt
    {
        private CWebSelectParam selectParm;
        /// <summary>
        /// pageCount and pageSize both start at 0 and accept negative values; the class keeps no
        /// link between them, such as a total.
        /// </summary>
        private int pageCount;
        private int pageSize;
        private CLayerAccessInfo layerAccessInfo;

        public CLayerAccessInfo LayerAccessInfo
        {
            set { this.layerAccessInfo = value; }
            get { return this.layerAccessInfo; }
        }
        public CWebSelectParam SelectParm
        {
            set { this.selectParm = value; }
            get { return this.selectParm; }
        }
        public int PageCount
        {
            set { this.pageCount = value; }
            get { return this.pageCount; }
        }
        public int PageSize
        {
            set { this.pageSize = value; }
            get { return this.pageSize; }
        }

    }
}
