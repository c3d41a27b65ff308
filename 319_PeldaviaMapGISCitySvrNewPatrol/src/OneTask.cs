/*
 * Serializable entry grouping task descriptions under one feedback time: FbTime as a string, and
 * TaskDesc, a list of TaskDescBase desc/value pairs. Both start empty, and the format of the time
 * string is not checked here.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    ///  单一任务信息描述
    /// </summary>
    [DataContract]
    public class OneTask
    {
        /// <summary>
        /// 单一任务信息描述
        /// </summary>
        public OneTask() 
        {
            FbTime = "";
            TaskDesc = new List<TaskDescBase>();
        }


        /// <summary>
        /// 反馈时间
        /// </summary>
        [DataMember(Order = 1)]
        public string FbTime { get; set; }

        /// <summary>
        /// 单一时间任务
        /// </summary>
        [DataMember(Order = 2)]
        public List<TaskDescBase> TaskDesc { get; set; }
    }


}
