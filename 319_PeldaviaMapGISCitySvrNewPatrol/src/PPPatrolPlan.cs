/*
 * Serializable patrol plan that ties together an ID, a name, a type, a patrol area, a route, an
 * equipment group, feedback points and a cycle type string. The constructor builds the whole
 * object tree, so a new plan already holds an area, a route and an equipment group whose own
 * constructors set zero IDs and empty strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡查方案描述类
    /// </summary>
    [DataContract]
    public class PPPatrolPlan
    {
        /// <summary>
        /// 巡检方案描述类
        /// </summary>
        public PPPatrolPlan()
        {
            ID = 0;
            PatrolPlanName = "";
            PatrolPlanType = "";
            PatrolPlanArea = new PPAreaBase();
            PatrolPlanPath = new PPPathBase();
            // PPPointEquip brings its own PPAreaBase, separate from PatrolPlanArea above, so
            // changing one area leaves the other untouched.
            PatrolPlanEquip = new PPPointEquip();
            FBInfo = new List<FBPoint>();
            // The type and cycle type are free strings, and nothing here restricts them to the
            // values listed in their comments.
            PatrolPlanChildType = "";
        }


        /// <summary>
        /// 巡查方案ID
        /// </summary>
        [DataMember(Order = 1)]
        public int ID { get; set; }

        /// <summary>
        /// 巡查方案名称
        /// </summary>
        [DataMember(Order = 2)]
        public string PatrolPlanName { get; set; }

        /// <summary>
        /// 巡查方案类别（Patrol:巡查(后续可能增加确定类别),Construction:施工监测,Inspect:临时检查,Pipe:管廊巡检）
        /// </summary>
        [DataMember(Order = 3)]
        public string PatrolPlanType { get; set; }

        /// <summary>
        /// 巡查方案区域
        /// </summary>
        [DataMember(Order = 4)]
        public PPAreaBase PatrolPlanArea { get; set; }

        /// <summary>
        /// 巡查方案线路
        /// </summary>
        [DataMember(Order = 5)]
        public PPPathBase PatrolPlanPath { get; set; }

        /// <summary>
        /// 巡查设备(点位、设备)
        /// </summary>
        [DataMember(Order = 6)]
        public PPPointEquip PatrolPlanEquip { get; set; }

        /// <summary>
        /// 反馈点位信息
        /// </summary>
        [DataMember(Order = 7)]
        public List<FBPoint> FBInfo { get; set; }

        /// <summary>
        /// 巡查周期类型（Day:日，Week:周，Month:月）
        /// </summary>
        [DataMember(Order = 8)]
        public string PatrolPlanChildType { get; set; }
    }
}
