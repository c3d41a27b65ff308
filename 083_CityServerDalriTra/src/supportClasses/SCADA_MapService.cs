using System.Collections.Generic;
using CityServer.DataTypes;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// 用于回传报警信息调用接口
    /// </summary>
    public class AlarmInfoData
    {
        /// <summary>
        /// 结果状况
        /// </summary>
        public bool success;
        /// <summary>
        /// 结果消息
        /// </summary>
        public string message;

        /// <summary>
        /// 报警信息列表
        /// </summary>
        public List<AlarmInfoItem> alarmInfoList;

        /// <summary>
        /// The list starts empty, so a caller can add to it directly and no null check is needed.
        /// </summary>
        public AlarmInfoData()
        {
            alarmInfoList = new List<AlarmInfoItem>();
        }
    }

    /// <summary>
    /// 报警信息类
    /// </summary>
    public class AlarmInfoItem
    {
        /// <summary>
        /// ID
        /// </summary>
        public string id;

        /// <summary>
        /// 报警时间
        /// </summary>
        public string alarmTime;

        /// <summary>
        /// 报警点位
        /// </summary>
        public string monitorPoint;

        /// <summary>
        /// 报警测量参数
        /// </summary>
        public string index;

        /// <summary>
        /// 报警值
        /// </summary>
        public string alarmValue;

        /// <summary>
        /// 报警信息
        /// </summary>
        public string alarmInfo;

        /// <summary>
        /// 报警阈值下限
        /// </summary>
        public string lowLimit;

        /// <summary>
        /// 报警阈值上限
        /// </summary>
        public string upLimit;

        /// <summary>
        /// 报警持续时间
        /// </summary>
        public string duration;

        /// <summary>
        /// 报警状态
        /// </summary>
        public string state;

        /// <summary>
        /// 报警点x坐标
        /// </summary>
        public string x;

        /// <summary>
        /// 报警点y坐标
        /// </summary>
        public string y;
    }
}
