namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 提示服务配置管理中的配置文件对象实体
    /// </summary>
    public class XmlConfOfWaterOrTip
    {
        /// <summary>
        /// 地图服务名称
        /// </summary>
        private string mapServerName;

        /// <summary>
        /// 图层ID
        /// </summary>
        private string layerid;

        /// <summary>
        /// 配置名称
        /// </summary>
        private string confName;

        /// <summary>
        /// 配置文件内容
        /// </summary>
        private string content;

        /// <summary>
        /// 求配置所属的地图服务名称
        /// </summary>
        public string MapServerName
        {
            // Plain fields with no checks; any of the four strings may be null or empty, so
            // readers must not assume a value is set.
            get { return mapServerName; }
            set { mapServerName = value; }
        }

        /// <summary>
        /// 求配置所属的层ID
        /// </summary>
        public string LayerID
        {
            get { return layerid; }
            set { layerid = value; }
        }

        /// <summary>
        /// 配置名称
        /// </summary>
        public string ConfName
        {
            get { return confName; }
            set { confName = value; }
        }

        /// <summary>
        /// 配置内容
        /// </summary>
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
    }
}
