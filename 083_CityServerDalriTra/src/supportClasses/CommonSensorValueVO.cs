/*
 * Carries sensor readings and device health records outward. CommonSensorValueVO holds one
 * sensor's station, identity, last value and time, plus the style, format and unit text used to
 * shape the value before it is returned. DeviceHealthData wraps a success flag, a message and a
 * list of DeviceHealthItem entries, all marked for data contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.DalriTra.supportClasses
{
    public class CommonSensorValueVO
    {
        /// <summary>
        /// 小区编码
        /// </summary>
        public string stationID;

        public string stationName;

        /// <summary>
        /// 传感器编
        /// </summary>
        public string sensorID;

        public string sensorName;

        public string lastValue;

        public string lastTime;

        public string fAlarm;

        public bool invalid;
        /// <summary>
        /// 字段格式，用于返回到前台之前的处理
        /// </summary>
        public string style;

        /// <summary>
        /// 格式
        /// </summary>
        public string format;

        /// <summary>
        /// 单位
        /// </summary>
        public string unit;

        public CommonSensorValueVO()
        {
        }

        /// <summary>
        /// Fills only the descriptive fields. stationID, sensorName, lastValue, lastTime and fAlarm
        /// stay null, and invalid stays false, until the caller sets them.
        /// </summary>
        public CommonSensorValueVO(string stationName, string sensorID, string style, string format, string unit)
        {
            this.stationName = stationName;
            this.sensorID = sensorID;
            this.style = style;
            this.format = format;
            this.unit = unit;
        }
    }

    /// <summary>
    /// Under DataContract only members marked DataMember are serialized, and Order fixes their
    /// output sequence as success, then message, then the list.
    /// </summary>
    [DataContract]
    public class DeviceHealthData
    {
        /// <summary>
        /// 是否获取
        /// </summary>
        [DataMember(Order = 1)]
        public bool success;

        /// <summary>
        /// 提示信息
        /// </summary>
        [DataMember(Order = 2)]
        public string message;

        [DataMember(Order = 3)]
        public List<DeviceHealthItem> deviceHealthInfoList;

        /// <summary>
        /// The list starts empty, so a response with no items still serializes an empty collection
        /// rather than null.
        /// </summary>
        public DeviceHealthData() { deviceHealthInfoList = new List<DeviceHealthItem>(); }

    }

    /// <summary>
    /// 设备健康类
    /// </summary>
    [DataContract]
    public class DeviceHealthItem
    {
        /// <summary>
        ///设备编码
        /// </summary>
        [DataMember]
        public string deviceCode;

        /// <summary>
        /// 材质
        /// </summary>
        [DataMember]
        public string material;

        /// <summary>
        /// 供应商
        /// </summary>
        [DataMember]
        public string supplier;


        /// <summary>
        /// 完工日期
        /// </summary>
        [DataMember]
        public string completionDate;


        /// <summary>
        /// 使用时间
        /// </summary>
        [DataMember]
        public string seviceTime;


        /// <summary>
        /// 距离维护时间
        /// </summary>
        [DataMember]
        public string maintenanceTime;


        /// <summary>
        /// 健康评分
        /// </summary>
        [DataMember]
        public string healthScore;


        /// <summary>
        /// 状态
        /// </summary>
        [DataMember]
        public string level;
    }
}
