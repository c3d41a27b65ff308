/*
 * Carry water-use statistics as timed name and value pairs with double values, bundled in
 * UseWaterStatisListResult with a success flag, a message and a minPeriod string.
 */
using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    public class UseWaterStatisItem
    {
        public string valueTime { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string statisName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double value { get; set; }
    }


    public class UseWaterStatisListResult
    {
        public UseWaterStatisListResult()
        {
            // The list starts empty rather than null, so callers can add to it or iterate it
            // without a check.
            list = new List<UseWaterStatisItem>();
        }
        public bool success { get; set; }
        public string message { get; set; }
        public string minPeriod { get; set; }
        public List<UseWaterStatisItem> list { get; set; }
    }
}
