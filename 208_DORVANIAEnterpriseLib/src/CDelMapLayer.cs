/*
 * Names the layers to remove from an opened map: MapName, a map window index and an array of layer
 * indexes, all stored without checks.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class CDelMapLayer
    {
        //地图服务
        private COpenMap mapName;

        /// <summary>
        /// 地图窗口索引
        /// </summary>
        private int mapDocIndex;

        /// <summary>
        /// 图层索引
        /// </summary>
        private int[] layerIndex;

        
        /// <summary>
        /// The array is kept by reference and may be null, empty or contain duplicate indexes; no
        /// range check is made.
        /// </summary>
        public int[] LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }
       
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }

        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
    }
}
