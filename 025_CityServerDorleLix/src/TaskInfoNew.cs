/*
 * Data-contract types for patrol tasks: TaskInfoNew adds a review-state string to TaskInfo, and
 * TaskCheckInfo carries a business name and task codes as a lookup condition.
 */
namespace CityServer.DorleLix
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using MapGISCitySvr_Patrol_Standard.Entity;

    [DataContract]
    public class TaskInfoNew : TaskInfo
    {
        //巡察状态
        /// <summary>
        /// 1：未检查
        /// 2：检查中
        /// 3：已检查
        /// </summary>
        [DataMember]
        public string TeviewState;

        public TaskInfoNew()
        {
            TeviewState = "";
        }
    }

    //获取任务信息条件
    [DataContract]
    public class TaskCheckInfo
    {
        [DataMember]
        public string bizName;

        [DataMember]
        public List<string> TaskCode;

        public TaskCheckInfo()
        {
            bizName = "";
            // Starting with an empty list lets callers add codes without checking for null.
            TaskCode = new List<string>();
        }
    }
}
