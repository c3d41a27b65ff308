namespace CityServer.MELREDEX
{
    /// <summary>
    /// 维修记录信息
    /// </summary>
    public class DeviceRepairInfo
    {
        /// <summary>
        /// 事件类型
        /// </summary>
        public string eventType;
        /// <summary>
        /// 事件描述
        /// </summary>
        public string eventDes;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string reportTime;
        /// <summary>
        /// 上传人
        /// </summary>
        public string reportor;
        /// <summary>
        /// 现场图片
        /// </summary>
        public string sceneImgs;
        /// <summary>
        /// 现场录音
        /// </summary>
        public string sceneRecording;
        /// <summary>
        /// 坐标位置
        /// </summary>
        public string scenePos;
        /// <summary>
        /// 事件编号
        /// </summary>
        public string eventCode;

    }
}
