/*
 * Holds the results for water quality, pressure and flow, each as a success flag, a message and an
 * item list, plus a named series of history items. Lists and messages start non-null, so a result
 * built with only the defaults carries an empty list and an empty message.
 */
using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// 水质监测结果：各监测点的水质读数
    /// </summary>
    public class ShuiZhiMonitorResult
    {
        /// <summary>
        /// success defaults to false, so only an explicit assignment marks a result as successful.
        /// </summary>
        public bool success;
        public string message = "";
        public List<ShuiZhiMonitorItem> list = new List<ShuiZhiMonitorItem>();
    }

    /// <summary>
    /// 水压监测结果：各监测点的压力读数
    /// </summary>
    public class ShuiYaMonitorResult
    {
        public bool success;
        public string message = "";
        public List<ShuiYaMonitorItem> list = new List<ShuiYaMonitorItem>();
    }

    /// <summary>
    /// 水量监测结果：各监测点的瞬时流量与累计流量
    /// </summary>
    public class ShuiLiangMonitorResult
    {
        public bool success;
        public string message = "";
        public List<ShuiLiangMonitorItem> list = new List<ShuiLiangMonitorItem>();
    }

    /// <summary>
    /// 一个统计项（如一个用水类型、一个绿化项目）的历史值序列
    /// </summary>
    public class CommonStatisHistoryData
    {
        public string statisName { get; set; }
        public List<CommonStatisHistoryItem> list = new List<CommonStatisHistoryItem>();
    }
}
