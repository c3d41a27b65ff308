using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// layid,dataType,nSubLayerID
    /// </summary>
    [Serializable]
    public class PwLayerData
    {
        /// <summary>
        /// 数据类型:点,图像,矢量等等
        /// </summary>
        public Int16 dataType;

        /// <summary>
        /// 图层编号
        /// </summary>
        public long layerid;

        /// <summary>
        /// 一般该编号为0，矢量带属性时，该编号不为0
        /// </summary>
        public long subLayer;        
    }
}
