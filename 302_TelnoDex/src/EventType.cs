/*
 * A recursive tree node with id, name and order text; SubItem holds child nodes and stays null
 * until set.
 */
using System.Collections.Generic;

namespace TelnoDex
{
    /// <summary>
    /// 事件类型树、流程类型树
    /// </summary>
    public class EventType
    {
        public string NODEID { get; set; }
        public string NODENNAME { get; set; }
        public string ORDERID { get; set; }
        public List<EventType> SubItem { get; set; }
    }
}
