/*
 * Describes a buffer request that picks features by ID within an opened map. MapName, MapDocIndex
 * and LayerIndex locate the layer, FeatureID lists the features, and BufferRadius, TraceRadius and
 * ResultLayerName shape the output. No member validates its value.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class CBufferByFID
    {
        private int mapDocIndex;

        private int layerIndex;

        /// <summary>
        /// The array is stored by reference, so changes the caller makes to it after assignment
        /// show through the getter; a null or empty array is accepted.
        /// </summary>
        private long[] featureID;
      
        private double bufferRadius;

        private string resultLayerName;

        private COpenMap mapName;

        /// <summary>
        /// Separate from bufferRadius; both start at 0 when unset.
        /// </summary>
        private double traceRadius;
        
        public double TraceRadius
        {
            get { return traceRadius; }
            set { traceRadius = value; }
        }
        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        /// <summary>
        /// 地图窗口索引
        /// </summary>
        public int MapDocIndex
        {
            get { return mapDocIndex; }
            set { mapDocIndex = value; }
        }
        /// <summary>
        /// 图层索引
        /// </summary>
        public int LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }
        /// <summary>
        /// 要素索引
        /// </summary>
        public long[] FeatureID
        {
            get { return featureID; }
            set { featureID = value; }
        }

       
       
        /// <summary>
        /// 距离
        /// </summary>
        public double BufferRadius
        {
            get { return bufferRadius; }
            set { bufferRadius = value; }
        }
        /// <summary>
        /// 结果图层名称
        /// </summary>
        public string ResultLayerName
        {
            get { return resultLayerName; }
            set { resultLayerName = value; }
        }
    }
   
    
}
