using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 任务信息（巡查任务，检查任务，维修任务）
    /// </summary>
    [DataContract]
    public class TaskDescBase
    {
        /// <summary>
        /// 任务信息（巡查任务，检查任务，维修任务）
        /// </summary>
        public TaskDescBase() 
        {
            // Both strings start empty so a new option serializes as empty text, not as a nil
            // element.
            desc = "";
            // An incoming message that omits value leaves it null, because the deserializer skips
            // this constructor.
            value = "";
        }


        /// <summary>
        /// 巡查任务
        /// </summary>
        [DataMember(Order = 1)]
        public string desc { get; set; }

        /// <summary>
        /// 巡查任务
        /// </summary>
        [DataMember(Order = 2)]
        public string value { get; set; }
    }
}
