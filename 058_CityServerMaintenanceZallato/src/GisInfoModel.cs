namespace CityServer.Maintenance.Zallato
{
    public class GisInfoModel
    {
        /// <summary>
        /// Defaults every locator to an empty string. A caller can then check only the fields it
        /// needs without testing for null first.
        /// </summary>
        public GisInfoModel()
        {
            mapServer = "";
            layerID = "";
            geomID = "";
            fieldkey = "";
            fieldvalue = "";
        }

        /// <summary>
        /// 服务名
        /// </summary>
        public string mapServer { get; set; }

        /// <summary>
        /// 图层ID
        /// </summary>
        public string layerID { get; set; }

        /// <summary>
        /// 几何Id
        /// </summary>
        public string geomID { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string fieldkey { get; set; }

        /// <summary>
        /// 字段值
        /// </summary>
        public string fieldvalue { get; set; }
    }
}
