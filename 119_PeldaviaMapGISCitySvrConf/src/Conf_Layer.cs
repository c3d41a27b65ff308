/*
 * Data contracts returned by GetMapLayer. Conf_MapLayer bundles the two display extents, a tile
 * zoom value, the main-map and overview-map layer lists built from Conf_Layer entries, and a list
 * of DynamicServerForOper endpoints. The types only carry values; nothing here checks or combines
 * them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Conf
{
    /// <summary>
    /// 获取专题图层配置文件年份、季度、天数真实日期值
    /// </summary>
    [DataContract]
    public class Conf_Layer
    {
        /// <summary>
        /// 图层类型
        /// </summary>
        /// <param name="layerType">图层类型</param>
        /// <param name="layerName">图层名称</param>
        /// <param name="layerURL">图层url</param>
        /// <param name="visibility">图层是否显示</param>
        public Conf_Layer(string layerType, string layerName, string layerURL, bool visibility)
        {
            // Values are stored as given, with no check for null or URL format. This type has no
            // parameterless constructor, which DataContractSerializer does not need because it
            // does not run constructors when deserializing.
            this.LayerType = layerType;
            this.LayerName = layerName;
            this.LayerURL = layerURL;
            this.Visibility = visibility; 
        }
        /// <summary>
        /// With no Order or Name set, DataContractSerializer writes these members under their
        /// property names in alphabetical order: LayerName, LayerType, LayerURL, Visibility.
        /// </summary>
        [DataMember]
        public string LayerType
        {
            get;
            set;
        }
        [DataMember]
        public string LayerName
        {
            get;
            set;
        }
        [DataMember]
        public string LayerURL
        {
            get;
            set;
        }
        [DataMember]
        public bool Visibility
        {
            get;
            set;
        }
    }
   
    /// <summary>
    /// 动态服务URL配置
    /// </summary>
    [DataContract]
    public class DynamicServerForOper
    {
        /// <summary>
        /// 动态服务URL配置
        /// </summary>
        /// <param name="ipAndport">服务器IP地址及端口</param>
        /// <param name="virtualPath">虚拟目录</param>
        /// <param name="serverName">服务名</param>
        public DynamicServerForOper(string ipAndport,string virtualPath,string serverName)
        {
            // Stored unchanged. Address and port stay together in one string, so any splitting is
            // left to the reader.
            this.IPAndPort = ipAndport;
            this.VirtualPath = virtualPath;
            this.ServerName = serverName;
        }
        /// <summary>
        /// 服务器IP地址及端口
        /// </summary>
        [DataMember]
        public string IPAndPort
        {
            get;
            set;
        }
        /// <summary>
        /// 虚拟目录
        /// </summary>
        [DataMember]
        public string VirtualPath
        {
            get;
            set;
        }
        /// <summary>
        /// 服务名，如：rest
        /// </summary>
        [DataMember]
        public string ServerName
        {
            get;
            set;
        }
    }
    /// <summary>
    /// These members also lack Order, so they serialize alphabetically; for example, DynamicServer
    /// comes before MapExtent.
    /// </summary>
    [DataContract]
    public class Conf_MapLayer
    {
        /// <summary>
        /// 获取专题图层配置文件年份、季度、天数真实日期值
        /// </summary>
        public Conf_MapLayer()
        {
            // The lists start empty, so a newly built object serializes empty arrays rather than
            // null. Deserialization skips this constructor, so a payload without these members
            // leaves them null.
            this.MapLayers = new List<Conf_Layer>();
            this.DynamicServer = new List<DynamicServerForOper>();
            this.OverViewMapLayers = new List<Conf_Layer>();
        }
        /// <summary>
        /// 主图显示范围
        /// </summary>
        [DataMember]
        public string MapExtent
        {
            get;
            set;
        }
        /// <summary>
        /// 鹰眼图显示范围
        /// </summary>
        [DataMember]
        public string OverViewMapExtent
        {
            get;
            set;
        }
        /// <summary>
        /// 瓦片地图显示比例
        /// </summary>
        [DataMember]
        public int MapTileZoomOut
        {
            // Defaults to 0 when never assigned.
            get;
            set;
        }
        /// <summary>
        /// 主图图层
        /// </summary>
        [DataMember]
        public List<Conf_Layer> MapLayers
        {
            get;
            set;
        }
        /// <summary>
        /// 鹰眼图层
        /// </summary>
        [DataMember]
        public List<Conf_Layer> OverViewMapLayers
        {
            get;
            set;
        }
        /// <summary>
        /// 图层查询的动态服务列表
        /// </summary>
        [DataMember]
        public List<DynamicServerForOper> DynamicServer
        {
            get;
            set;
        }
    }
}
