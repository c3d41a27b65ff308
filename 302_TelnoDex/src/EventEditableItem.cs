/*
 * Adds a WebRow list of TableColumn to EventItem; the constructor creates it empty, so it is never
 * null.
 */
using System.Collections.Generic;

namespace TelnoDex
{
    /// <summary>
    /// 案件、事件的可编辑信息，对应PubCaseInfo表和PubEventInfo表
    /// </summary>
    public class EventEditableItem : EventItem
    {
        public EventEditableItem()
        {
            WebRow = new List<TableColumn>();
        }
        public List<TableColumn> WebRow { get; set; }
    }
}
