namespace CityServer.SOLDAFEN.Model
{
    public class CameraTrace
    {
        /// <summary>
        /// 帧编号
        /// </summary>
        public string frame;

        /// <summary>
        /// 地址
        /// </summary>
        public string address;

        /// <summary>
        /// 纵坐标值 4490
        /// </summary>
        public double lat;

        /// <summary>
        /// 横坐标值 4490
        /// </summary>
        public double lon;

        /// <summary>
        /// 横坐标值 互联网墨卡托
        /// </summary>
        public double x;

        /// <summary>
        /// 纵坐标值 互联网墨卡托
        /// </summary>
        public double y;

        /// <summary>
        /// 车辆GPS时间
        /// </summary>
        public string gpsTime;

    }
}
