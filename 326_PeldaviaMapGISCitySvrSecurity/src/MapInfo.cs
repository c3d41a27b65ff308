/*
 * Describes how a data node is shown on a map. MapInfo holds a centre point, the four extent
 * bounds, a full extent and two layer lists: base maps and operational layers. Every coordinate,
 * bound and setting is kept as a string, and nothing here parses or checks them. MapInfo starts
 * with every member null, while each layer starts with every member as an empty string, so a
 * serialized layer never carries nil members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Security
{
    /// <summary>
    /// 图形信息实体
    /// </summary>
    [DataContract]
    public class MapInfo
    {
        /// <summary>
        /// Leaves every member null, including basemaps and vlayers, so a caller must create those
        /// lists before adding layers.
        /// </summary>
        public MapInfo() { 
        }

        /// <summary>
        /// 图形标识
        /// </summary>
        [DataMember(Order=1)]
        public string id { get;set; }

        /// <summary>
        /// 图形缩略图
        /// </summary>
        [DataMember(Order=2)]
        public string logo { get;set; }

        /// <summary>
        /// 图斑中心点坐标，"[x,y]"
        /// </summary>
        [DataMember(Order=3)]
        public string xy { get; set; }

        /// <summary>
        ///  图斑范围左边界
        /// </summary>
        [DataMember(Order=4)]
        public string left { get; set; }

        /// <summary>
        /// 图斑范围上边界
        /// </summary>
        [DataMember(Order=5)]
        public string top { get; set; }

        /// <summary>
        /// 图斑范围下边界
        /// </summary>
        [DataMember(Order=6)]
        public string bottom { get; set; }

        /// <summary>
        /// 图斑范围右边界
        /// </summary>
        [DataMember(Order=7)]
        public string right { get; set; }

        /// <summary>
        /// Kept as text like the other members; nothing in this type converts it to a boolean.
        /// </summary>
        [DataMember(Order = 8)]
        public string zoomslidervisible { get; set; }

        /// <summary>
        /// 图斑完整范围
        /// </summary>
        [DataMember(Order=9)]
        public string fullExtent { get; set; }

        /// <summary>
        /// A string passed through as is, separate from xy; nothing here relates the two.
        /// </summary>
        [DataMember(Order = 10)]
        public string point { get; set; }

        /// <summary>
        /// 底图
        /// </summary>
        [DataMember(Order=11)]
        public List<layer> basemaps { get; set; }

        /// <summary>
        /// 操作图层
        /// </summary>
        [DataMember(Order=12)]
        public List<layer> vlayers { get; set; }
    }

    /// <summary>
    /// Every setting is a string, even visible, alpha and useProxy, so the reader of the data
    /// decides how to parse them.
    /// </summary>
    [DataContract]
    public class layer
    {
        /// <summary>
        /// All sixteen members start as empty strings, so a serialized layer carries every member
        /// even when it was never set.
        /// </summary>
        public layer() {
            name = "";
            label = "";
            type = "";
            visible = "";
            alpha = "";
            url = "";
            useProxy = "";
            proxyUrl = "";
            version = "";
            imageFormat = "";
            visibleLayers = "";
            wkid = "";
            layerId = "";
            serviceMode = "";
            tileMatrixSetId = "";
            group = "";
        }
        /// <summary>
        /// 图层名称
        /// </summary>
        [DataMember(Order=1)]
        public string name { get; set; }
        
        /// <summary>
        /// 图层标签
        /// </summary>
        [DataMember(Order=2)]
        public string label { get; set; }
        
        /// <summary>
        /// 图层类型
        /// </summary>
        [DataMember(Order=3)]
        public string type { get; set; }
        
        /// <summary>
        /// 图层可见性
        /// </summary>
        [DataMember(Order=4)]
        public string visible { get; set; }
        /// <summary>
        /// 图层透明度
        /// </summary>
        [DataMember(Order=5)]
        public string alpha { get; set; }

        /// <summary>
        /// 图层地址
        /// </summary>
        [DataMember(Order = 6)]
        public string url { get; set; }

        /// <summary>
        /// 是否使用代理
        /// </summary>
        [DataMember(Order = 7)]
        public string useProxy { get; set; }

        /// <summary>
        /// 代理地址
        /// </summary>
        [DataMember(Order = 8)]
        public string proxyUrl { get; set; }

        /// <summary>
        /// Like the members above, this one starts as an empty string and is passed through without
        /// conversion; the same holds through group at Order 16.
        /// </summary>
        [DataMember(Order = 9)]
        public string version { get; set; }

        [DataMember(Order = 10)]
        public string imageFormat { get; set; }

        [DataMember(Order = 11)]
        public string visibleLayers { get; set; }

        [DataMember(Order = 12)]
        public string wkid { get; set; }

        [DataMember(Order = 13)]
        public string layerId { get; set; }

        [DataMember(Order = 14)]
        public string serviceMode { get; set; }

        [DataMember(Order = 15)]
        public string tileMatrixSetId { get; set; }

        /// <summary>
        /// The last member in serialization order; it starts as an empty string like the rest.
        /// </summary>
        [DataMember(Order = 16)]
        public string group { get; set; }
    }
}
