namespace CityServer.GalneBex.Model
{
    /// <summary>
    /// 阀门启闭类型
    /// </summary>
    public class ValveSwitch
    {
        /// <summary>
        /// 阀门图层
        /// </summary>
        public string layerName;
        /// <summary>
        /// 阀门编号
        /// </summary>
        public string valveNo;
        /// <summary>
        /// 阀门口径
        /// </summary>
        public string valveCaliber;
        /// <summary>
        /// 阀门坐标
        /// </summary>
        public string valveCoordinate;
        /// <summary>
        /// 阀门操作情况
        /// </summary>
        public string valveOper;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string operTime;
        /// <summary>
        /// 操作人
        /// </summary>
        public string operPerson;
        /// <summary>
        /// 操作人单位
        /// </summary>
        public string operPersonDept;
    }
}
