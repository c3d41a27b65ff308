using System.Collections.Generic;

namespace CityServer.SOLDAFEN.Model
{
    public class CameraEvent
    {
        /// <summary>
        /// 纬度
        /// </summary>
        public double lat;

        /// <summary>
        /// 经度
        /// </summary>
        public double lon;

        /// <summary>
        /// 横坐标值 墨卡托
        /// </summary>
        public double x;

        /// <summary>
        /// 纵坐标值 墨卡托
        /// </summary>
        public double y;

        /// <summary>
        /// 车辆GPS时间
        /// </summary>
        public string gpsTime;

        /// <summary>
        /// 类型
        /// </summary>
        public string type;
        public string sortNo;

        /// <summary>
        /// 起始照片 URL
        /// </summary>
        public string sImg="";

        /// <summary>
        /// 结束照片 URL
        /// </summary>
        public string eImg="";

        /// <summary>
        /// 汽车编号
        /// </summary>
        public string car;


        /// <summary>
        /// 是否报警
        /// </summary>
        public string isWarn;
        /// <summary>
        ///' 报警距离
        /// </summary>
        public string distance;
        /// <summary>
        ///' 提示距离
        /// </summary>
        public string warnDistance;

        /// <summary>
        ///' 列表数据
        /// </summary>
        public List<KeyValueModal> list;

    }
    public class KeyValueModal
	{
		public string layerName;
		public string distance;
	}

}
