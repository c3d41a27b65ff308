namespace CityServer.BRAVIRO.Model
{
    /// <summary>
    /// One device alarm row. startTime, endTime and duration are passed through as text, so their
    /// format depends on the data layer. coordinate is likewise a single text field.
    /// </summary>
    public class EquipmentInfo
    {
        /// <summary>
        /// 传感器编号
        /// </summary>
        public string sensorId;
        /// <summary>
        /// 数值
        /// </summary>
        public float value;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string type;
        /// <summary>
        /// 站点名称
        /// </summary>
        public string stationName;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 报警类型
        /// </summary>
        public string flag;
        /// <summary>
        /// 坐标位置
        /// </summary>
        public string coordinate;
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 分区名称
        /// </summary>
        public string areaName;
        /// <summary>
        /// 离线时长
        /// </summary>
        public string duration;
        /// <summary>
        /// 分区编号
        /// </summary>
        public int areaId;
    }
}
