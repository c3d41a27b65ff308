/*
 * Describes one event type as an ID and name pair; the DataContract with ordered DataMembers
 * serializes TypeID before TypeName, and the constructor starts both as empty strings rather than
 * null.
 */
using System.Runtime.Serialization;



namespace SyraTix.Entity

{
    /// <summary>

    /// 事件类型

    /// </summary>

    [DataContract]

    public class EventType

    {
        public EventType()
        {
            TypeID = "";
            TypeName = "";
        }
        /// <summary>

        /// 事件类型ID

        /// </summary>

        [DataMember(Order = 1)]

        public string TypeID { set; get; }

        /// <summary>

        /// 事件类型名称

        /// </summary>

        [DataMember(Order = 2)]

        public string TypeName { set; get; }

    }

}
