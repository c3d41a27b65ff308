/*
 * Carry event statistics as name and integer-count pairs, bundled in EventStatisListResult with a
 * success flag and a message.
 */
using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    public class EventStatisItem
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string statisName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int value { get; set; }
    }


    public class EventStatisListResult
    {
        public EventStatisListResult()
        {
            // The list starts empty rather than null, so items can be added at once.
            list = new List<EventStatisItem>();
        }
        public bool success { get; set; }
        public string message { get; set; }
        public List<EventStatisItem> list { get; set; }
    }
}
