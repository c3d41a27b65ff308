/*
 * Serializable parameter set for a task update call. Members 1 to 12, 14 and 15 match
 * UpdatePlanParams, but IsOnlyTask sits at order 13 and two extra IDs, TaskID and PlanFlowID, sit
 * at 16 and 17. DataMember names default to the property names, so the shared members serialize
 * under identical names. The two classes differ only at the flag and the extra IDs.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 修改任务接口参数
    /// </summary>
    [DataContract]
    public class UpdateTaskParams
    {
        /// <summary>
        /// 修改任务接口参数
        /// </summary>
        public UpdateTaskParams() 
        {
            // PlanID, TaskID and PlanFlowID all start empty, so a request that needs them must set
            // each one, and nothing here checks them.
            PlanID = "";
            // Each area, path, equipment and pipe field defaults to the literal "NoChange". For
            // example, setting only PatrolPath = "3,7" sends "3,7" there and "NoChange" in the
            // other ten such fields and in PlanType.
            PatrolArea = "NoChange";
            PatrolPath = "NoChange";
            // PatrolPathPoly, EquipPos and PipePos hold geometry as text, and they are not parsed
            // or validated here.
            PatrolPathPoly = "NoChange";
            EquipArea = "NoChange";
            EquipEntities = "NoChange";
            EquipType = "NoChange";
            EquipPos = "NoChange";
            PipeArea = "NoChange";
            PipeEntities = "NoChange";
            PipeType = "NoChange";
            PipePos = "NoChange";
            // IsOnlyTask defaults to true, so an untouched instance requests the task-only
            // variant.
            IsOnlyTask = true;
            PlanType = "NoChange";
            // MethodVersion starts empty rather than "NoChange" like the other optional strings.
            MethodVersion = "";
            // Both IDs are strings, while PPPoint and FBPoint store task IDs as int.
            TaskID = "";
            PlanFlowID = "";
        }


        /// <summary>
        /// 方案ID
        /// </summary>
        [DataMember(Order = 1)]
        public string PlanID { get; set; }

        /// <summary>
        /// 巡查区域(-1:不变，ID直接赋值修改);以逗号分开的巡查区域的ID
        /// </summary>
        [DataMember(Order = 2)]
        public string PatrolArea { get; set; }

        /// <summary>
        /// 巡检路线(-1:不变，ID直接赋值修改);以逗号分开的巡查路线的ID
        /// </summary>
        [DataMember(Order = 3)]
        public string PatrolPath { get; set; }

        /// <summary>
        /// 巡查路线(-1:不变，xy-xy修改);结构为XX,XX,XX|XX,XX,XX(即，多个点之间用|分隔，一个点的XYZ之间用,分割。这里修改的是WKTPolygon格式，例如：POLYGON((x1 y1, x2 y2, ...))；效率高些，不用进行格式转化了)
        /// </summary>
        [DataMember(Order = 4)]
        public string PatrolPathPoly { get; set; }

        /// <summary>
        /// 巡查设备区域(-1:不变，ID直接赋值修改);以逗号分开的巡查设备区域的ID
        /// </summary>
        [DataMember(Order = 5)]
        public string EquipArea { get; set; }

        /// <summary>
        /// 巡查设备编号(-1:不变，FID直接赋值修改);以逗号分开的巡查设备的编号
        /// </summary>
        [DataMember(Order = 6)]
        public string EquipEntities { get; set; }

        /// <summary>
        /// 巡查设备类型(-1:不变，FID直接赋值修改);以逗号分开的巡查设备的类型
        /// </summary>
        [DataMember(Order = 7)]
        public string EquipType { get; set; }

        /// <summary>
        /// 巡查设备点位(-1:不变，xy-xy修改);结构为X,Y|X,Y(即，多个点之间用|分隔，一个点的XY之间用,分割。这里修改的是WKTPolygon格式，例如：POLYGON((x1 y1, x2 y2, ...))；效率高些，不用进行格式转化了)
        /// </summary>
        [DataMember(Order = 8)]
        public string EquipPos { get; set; }

        /// <summary>
        /// 巡查管廊区域(-1:不变，ID直接赋值修改);以逗号分开的巡查管廊区域的ID
        /// </summary>
        [DataMember(Order = 9)]
        public string PipeArea { get; set; }

        /// <summary>
        /// 巡查管廊编号(-1:不变，FID直接赋值修改);以逗号分开的巡查管廊的编号
        /// </summary>
        [DataMember(Order = 10)]
        public string PipeEntities { get; set; }

        /// <summary>
        /// 巡查管廊类型(-1:不变，FID直接赋值修改);以逗号分开的巡查管廊的类型
        /// </summary>
        [DataMember(Order = 11)]
        public string PipeType { get; set; }

        /// <summary>
        /// 巡查管廊点位(-1:不变，xy-xy修改);结构为X,Y|X,Y(即，多个点之间用|分隔，一个点的XY之间用,分割。这里修改的是WKTPolygon格式，例如：POLYGON((x1 y1, x2 y2, ...))；效率高些，不用进行格式转化了)
        /// </summary>
        [DataMember(Order = 12)]
        public string PipePos { get; set; }

        /// <summary>
        ///  是否只是修改方案的任务，true:只是修改方案的任务;false:修改方案的任务及方案
        /// </summary>
        [DataMember(Order = 13)]
        public bool IsOnlyTask { get; set; }

        /// <summary>
        ///  方案类型(-1:不变，有效类型：Patrol, Inspect, Construction）
        /// </summary>
        [DataMember(Order = 14)]
        public string PlanType { get; set; }

        /// <summary>
        ///  修改的方法版本，(-1:不变), 20131227: 修改W,E,F 点位的确认时间；20140106：增加巡查结果修改
        /// </summary>
        [DataMember(Order = 15)]
        public string MethodVersion { get; set; }

        /// <summary>
        ///  任务ID;当修改方案任务时，有效:PlanFlowID：流程历史ID
        /// </summary>
        [DataMember(Order = 16)]
        public string TaskID { get; set; }

        /// <summary>
        /// 任务ID;流程任务ID
        /// </summary>
        [DataMember(Order = 17)]
        public string PlanFlowID { get; set; }
    }
}
