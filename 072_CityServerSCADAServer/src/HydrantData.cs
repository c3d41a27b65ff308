/*
 * Defines hydrant records as public-field containers with no logic. HydrantData carries
 * device-level fields first and then the same fields, from id to datatypeFlag, that YYHydrantData
 * has. HydrantResult wraps a response with a code, a message and string data.
 */
using CityServer.DataTypes;
using Newtonsoft.Json;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// 消防栓数据
    /// </summary>
    public class HydrantData
    {
        /// <summary>
        /// The fields from deviceAddr through xfSignal exist only in HydrantData, not in
        /// YYHydrantData.
        /// </summary>
        public string deviceAddr;
        public double chargev;
        public double batteryv;
        public double yali;
        public int kd;
        public int fqdkg;
        public long deviceDate;
        public double pressure;
        public int tilt;
        public int xfSignal;
        public string id;
        public string name;
        public string address;
        public string imei;
        public double bodyPre;      // 栓体压力
        public double pipePre;      // 管道压力
        public double bodyPreMax;
        public double bodyPreMin;
        public double pipePreMax;
        public double pipePreMin;
        public int bodyPreFlag;
        public int pipePreFlag;
        public string monitorTime;
        public string longitude;
        public string latitude;
        public int valveStatus;
        public int leanStatus;
        public double currentTotal;
        public double currentUse;
        public string currentDate;
        public double voltage;
        public int volFlag;     //电量异常标识
        public int datatypeFlag;
        /// <summary>
        /// Unlike longitude and latitude, which default to null, lng and lat start as empty
        /// strings, so an unset value reads as an empty string rather than null.
        /// </summary>
        public string lng = "";
        public string lat = "";
    }

    public class YYHydrantData
    {
        public string id;
        public string name;
        public string address;
        public string imei;
        public double bodyPre;      // 栓体压力
        public double pipePre;      // 管道压力
        public double bodyPreMax;
        public double bodyPreMin;
        public double pipePreMax;
        public double pipePreMin;
        public int bodyPreFlag;
        public int pipePreFlag;
        public string monitorTime;
        public string longitude;
        public string latitude;
        public int valveStatus;
        public int leanStatus;
        public double currentTotal;
        public double currentUse;
        public string currentDate;
        public double voltage;
        public int volFlag;     //电量异常标识
        public int datatypeFlag;
    }
    public class HydrantResult
    {
        public int code;
        public string codeInfo;
        /// <summary>
        /// data is a plain string rather than a typed object, so any structure inside it must be
        /// parsed by whoever reads it.
        /// </summary>
        public string data;
    }
}
