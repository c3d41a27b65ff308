/*
 * Holds the start time and repeat interval of a scheduled report as DateTime and TimeSpan,
 * exchanged through data contract serialization as strings: the setters parse and the getters
 * format with ToString.
 */
using System;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// 委托查询是必须的
    /// 包含一个开始日期时间和时间跨度（fromTime  保留时间单位与精度） 时间间隔 
    /// </summary>
    [DataContract]
    public class Entrust_Con
    {
        /// <summary>
        /// entrustStTime 开始时间
        /// </summary>
        [DataMember(Order = 0)]
        public string EntrustStTime
        {
            get { return entruststtime.ToString(); }
            // Parsing happens in the setter, so a null or unparsable string throws from the
            // constructor or during deserialization.
            set { entruststtime = DateTime.Parse(value); }
        }

        /// <summary>
        /// TimeSpan entrustRate 时间间隔 
        /// </summary>
        [DataMember(Order = 1)]
        public string EntrustRate
        {
            get { return entrustrate.ToString(); }
            set { entrustrate = TimeSpan.Parse(value); }
        }

        //字段
        private DateTime entruststtime;
        private TimeSpan entrustrate;

        public Entrust_Con()
        {
        }

        public Entrust_Con(string entrustStTime, string entrustRate)
        {
            EntrustStTime = entrustStTime;
            EntrustRate = entrustRate;
        }
    }
}
