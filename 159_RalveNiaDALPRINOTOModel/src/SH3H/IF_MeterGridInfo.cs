namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 返回巡线信息
    /// </summary>
    public class IF_MeterGridInfo
    {
        /// <summary>
        /// The coordinates are doubles defaulting to 0, so an unfilled point reads as 0,0 rather
        /// than as missing.
        /// </summary>
        public IF_MeterGridInfo()
        {
            S_CID = "";
            StationID = "";
            MeterGroupNo = "";
            BookID = "";
            WaterMeterNo = "";
            // GISX/GISY and GPSX/GPSY are two separate coordinate pairs, and nothing here converts
            // one into the other.
            GISX = 0;
            GISY = 0;
            GPSX = 0;
            GPSY = 0;
        }

        /// <summary>
        /// 系统主键
        /// </summary>
        public string S_CID { get; set; }	

        /// <summary>
        /// 表站编号
        /// </summary>
        public string StationID { get; set; }	

        /// <summary>
        /// 抄表线编号
        /// </summary>
        public string MeterGroupNo { get; set; }	

        /// <summary>
        /// 抄表册编号
        /// </summary>
        public string BookID { get; set; }	

        /// <summary>
        /// 表号
        /// </summary>
        public string WaterMeterNo { get; set; }	

        /// <summary>
        /// GIS横坐标X
        /// </summary>
        public double GISX { get; set; }	

        /// <summary>
        /// GIS横坐标Y
        /// </summary>
        public double GISY { get; set; }

        /// <summary>
        /// GPS横坐标X
        /// </summary>
        public double GPSX { get; set; }	

        /// <summary>
        /// GPS横坐标Y
        /// </summary>
        public double GPSY { get; set; }
    }
}
