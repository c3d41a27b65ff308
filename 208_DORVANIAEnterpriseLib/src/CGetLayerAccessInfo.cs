/*
 * Wraps an array of CLayerAccessInfo together with a map ID property marked Obsolete.
 */
using System;
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CGetLayerAccessInfo
    {
        /// <summary>
        /// The Obsolete mark on MapID only flags uses of that property; this field still holds the
        /// value and starts at 0.
        /// </summary>
        private int mapID;

        /// <summary>
        /// 地图文档序号
        /// </summary>
        [System.Obsolete("此属性已过时")]
        public int MapID
        {
            get { return mapID; }
            set { mapID = value; }
        }
        private CLayerAccessInfo[] layerAccessInfo;

        public CLayerAccessInfo[] LayerAccessInfo
        {
            get { return layerAccessInfo; }
            set { layerAccessInfo = value; }
        }
    }
}
