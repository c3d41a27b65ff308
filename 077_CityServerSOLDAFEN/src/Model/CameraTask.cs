namespace CityServer.SOLDAFEN.Model
{
    public class CameraTask
    {
        /// <summary>
        /// 任务id
        /// </summary>
        public string taskId;

        /// <summary>
        /// 任务名称
        /// </summary>
        public string taskName;

        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime;

        /// <summary>
        /// 任务状态
        /// 1：创建
        /// 2：派遣
        /// 3：接受
        /// 4：执行
        /// 5：完成 
        /// </summary>
        public string taskStatus;

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime;

        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime;

        /// <summary>
        /// 车辆编号
        /// </summary>
        public string car;

        /// <summary>
        /// 预警次数
        /// </summary>
        public int warningCount;

        /// <summary>
        /// 预警图片
        /// </summary>
        public string warningImg;
    }
}
