/*
 * Event list row: the base item plus its editable field set.
 */
using System.Web;
using TelnoDex;

namespace CityServer.GARRENIX
{
    public class EventModel : EventItem
    {
        /// <summary>
        /// 工单字段集合
        /// </summary>
        public string EventEditField;
        
    }
}
