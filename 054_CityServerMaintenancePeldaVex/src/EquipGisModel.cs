namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// gis设备信息
    /// </summary>
    public class  EquipGisModel
    {
        /// <summary>
        /// Every string property starts as "" and ID as 0, so an unfilled record reads as blank
        /// text, never null; ID 0 gives no sign of whether a row was loaded.
        /// </summary>
        public EquipGisModel() {
            ID = 0;
            GisCode = "";
            GisLayer = "";
            Position = "";
            standard = "";
            material = "";
            wellDepth = "";
            coordPosition = "";
            wellType = "";
            // station, earaName and the three inspection fields share lines but get the same
            // empty-string start as the rest.
            station = "";earaName = "";
            mainType = "";mainTime = "";mainMan = "";


        }
        /// <summary>
        /// ID carries no doc comment; only GisCode is described as the unique GIS code.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// gis唯一编码
        /// </summary>
        public string GisCode { get; set; }

        /// <summary>
        /// Gis图层
        /// </summary>
        public string GisLayer { get; set; }

        /// <summary>
        /// 设施位置
        /// </summary>
        public string Position { get; set; }
        /// <summary>
        /// 井盖规格
        /// </summary>
        public string standard { get; set; }
        /// <summary>
        /// 井盖材质
        /// </summary>
        public string material { get; set; }
        /// <summary>
        /// 井深
        /// </summary>
        public string wellDepth { get; set; }
        /// <summary>
        /// 经纬度位置
        /// </summary>
        public string coordPosition { get; set; }
        /// <summary>
        /// 井盖种类
        /// </summary>
        public string wellType { get; set; }

        /// <summary>
        /// 所属站点
        /// </summary>
        public string station { get; set; }
        /// <summary>
        /// 作业区
        /// </summary>
        public string earaName { get; set; }
        /// <summary>
        /// 巡检类别
        /// </summary>
        public string mainType { get; set; }
        /// <summary>
        /// 巡检时间
        /// </summary>
        public string mainTime { get; set; }
        /// <summary>
        /// 巡检人员
        /// </summary>
        public string mainMan { get; set; }
    }
}
