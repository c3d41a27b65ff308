/*
 * Serializable table of events: column headers, column widths as integers, and rows in which each
 * inner list holds one event's cell strings. All three lists start empty, and nothing here checks
 * that the headers, widths and row lengths match.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 事件获取列表返回结果集
    /// </summary>
    [DataContract]
    public class EventList
    {
        /// <summary>
        /// 事件获取列表返回结果集
        /// </summary>
        public EventList() 
        {
            EventField = new List<string>();
            FieldWidth = new List<int>();
            EventValue = new List<List<string>>();
        }


        /// <summary>
        /// 表头
        /// </summary>
        [DataMember(Order = 1)]
        public List<string> EventField { get; set; }

        /// <summary>
        /// 字段宽度
        /// </summary>
        [DataMember(Order = 2)]
        public List<int> FieldWidth { get; set; }

        /// <summary>
        /// 事件数据
        /// </summary>
        [DataMember(Order = 3)]
        public List<List<string>> EventValue { get; set; }
    }
}
