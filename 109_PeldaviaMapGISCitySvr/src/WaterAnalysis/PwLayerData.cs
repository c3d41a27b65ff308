/*
 * Serializable record naming one layer by data type, layer id and sub-layer id; query layers
 * extend it.
 */
using System;

namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    [Serializable]
    public class PwLayerData
    {
        public short dataType;	//数据类型（ EX_DISPFLAG）
        public long layerid;			//层标识
        public long subLayer;    //子层标识
        public PwLayerData()
        {
        }
    }
}
