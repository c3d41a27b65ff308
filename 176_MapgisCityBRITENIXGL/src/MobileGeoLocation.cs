/*
 * Defines JSON data contracts for a new-task message: a message header base, the task fields and a
 * geographic point. The DataMember names map PascalCase properties to the camelCase keys on the
 * wire. Times are long values here rather than the strings used by the other task types.
 * Serializable also allows binary serialization of the same objects.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;

namespace MapgisCity_BRITENIX_GL
{
    [DataContract]
    [Serializable()]
    public class TaskDispatchMessage : ObjectMessage
    {
        [DataMember(Name = "acceptTime")]
        public long AcceptTime { get; set; }

        [DataMember(Name = "arrivedTime")]
        public long ArrivedTime { get; set; }

        [DataMember(Name = "assignTime")]
        public long AssignTime { get; set; }

        /// <summary>
        /// The wire key is "compltedTime" exactly as written, so a peer reading "completedTime"
        /// will not find this value.
        /// </summary>
        [DataMember(Name = "compltedTime")]
        public long CompletedTime { get; set; }

        [DataMember(Name = "createTime")]
        public long CreateTime { get; set; }

        [DataMember(Name = "desc")]
        public string Desc { get; set; }

        [DataMember(Name = "goTime")]
        public long GoTime { get; set; }

        [DataMember(Name = "location")]
        public MobileGeoLocation Location { get; set; }

        [DataMember(Name = "replyTime")]
        public long ReplyTime { get; set; }

        [DataMember(Name = "source")]
        public string Source { get; set; }

        [DataMember(Name = "state")]
        public int State { get; set; }

        [DataMember(Name = "taskId")]
        public string TaskId { get; set; }

        [DataMember(Name = "taskType")]
        public string TaskType { get; set; }

        [DataMember(Name = "userId")]
        public int UserId { get; set; }

        [DataMember(Name = "userAccount")]
        public string UserAccount { get; set; }

        /// <summary>
        /// Passes the tag "NEW_TASK" to the base constructor; every subclass must call a base
        /// constructor with a tag because ObjectMessage has no parameterless one.
        /// </summary>
        public TaskDispatchMessage() : base("NEW_TASK")
        {
        }
    }

    [DataContract]
    [Serializable()]
    public class MobileGeoLocation
    {
        [DataMember(Name = "lat")]
        public double Lat { get; set; }

        [DataMember(Name = "lng")]
        public double Lng { get; set; }

        [DataMember(Name = "type")]
        public string Type { get; set; }
    }

    [DataContract]
    [Serializable()]
    public class ObjectMessage
    {
        /// <summary>
        /// These four members have no Name, so they go to JSON under their property names, such as
        /// "HostName".
        /// </summary>
        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public string SendTime { get; set; }

        [DataMember]
        public string Tag { get; set; }

        [DataMember]
        public string UUID { get; set; }

        public ObjectMessage(string tag)
        {
        }
    }

}
