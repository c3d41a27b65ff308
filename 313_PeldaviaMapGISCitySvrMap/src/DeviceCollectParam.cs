/*
 * Carries the layer IDs, geometry type, geometry text and input spatial reference of a device
 * collection request as a serializable data contract.
 */
using System.Runtime.Serialization;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Peldavia.MapGISCitySvr.Map
{
    //设备采集所需的参数结构
    [DataContract]
    public class DeviceCollectParam
    {

        /// <summary>
        /// 构造方法
        /// </summary>
        public DeviceCollectParam()
        {
            // DataContractSerializer does not run constructors, so these empty and zero defaults
            // hold only for instances built with new.
            LayerIDs = "";
            GeometryType = "";
            Geometry = "";
            InSR = 0;
        }

        /// <summary>
        /// 图层IDs
        /// </summary>
        [DataMember]
        public string LayerIDs;
        /// <summary>
        /// 空间条件数据类型
        /// </summary>
        [DataMember]
        public string GeometryType;
        /// <summary>
        /// 空间条件数据
        /// </summary>
        [DataMember]
        public string Geometry;
        /// <summary>
        /// 空间参考坐标
        /// </summary>
        [DataMember]
        public int InSR;
    }
}
