using System.Runtime.Serialization;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 历史上水数据对象类
    /// </summary>
    public class HistoryScadaItem
    {
        /// <summary>
        /// 值时间
        /// </summary>
        [DataMember(Order = 0)]
        public string valueTime;

        /// <summary>
        /// 值
        /// </summary>
        [DataMember(Order = 1)]
        public double value;
    }
}
