/*
 * Holds map-ready monitor rows for three kinds of station, each with ID, name, string coordinates
 * and one or more CommonSensorValueVO readings as public fields.
 */
using CityServer.DataTypes;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// There are no constructors, so any reading the caller never fills stays null.
    /// </summary>
    public class ShuiLiangMonitorItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        /// <summary>
        /// 瞬时流量
        /// </summary>
        public CommonSensorValueVO shunliu;
        /// <summary>
        /// 累积流量
        /// </summary>
        public CommonSensorValueVO leiji;
    }

    public class ShuiYaMonitorItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public CommonSensorValueVO yali;
    }

    /// <summary>
    /// Carries five readings, while the other two kinds carry two and one.
    /// </summary>
    public class ShuiZhiMonitorItem
    {
        public string stationID;
        public string stationName;
        public string x;
        public string y;
        public CommonSensorValueVO ph;
        public CommonSensorValueVO tp;
        public CommonSensorValueVO toc;
        public CommonSensorValueVO zhuodu;
        public CommonSensorValueVO yulv;
    }
}
