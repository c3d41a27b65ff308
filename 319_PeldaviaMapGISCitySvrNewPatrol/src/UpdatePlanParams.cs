/*
 * Serializable parameter set for a plan update call. It holds the plan ID, eleven string fields
 * for areas, routes, equipment and pipe data, a flag choosing whether only the plan changes, a
 * plan type and a method version string. The constructor sets each optional string to the literal
 * "NoChange". A caller therefore fills only what it wants to alter, and the rest go out with that
 * marker.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 修改方案接口参数
    /// </summary>
    [DataContract]
    public class UpdatePlanParams
    {
        /// <summary>
        /// 修改方案接口参数
        /// </summary>
        public UpdatePlanParams() 
        {
            // PlanID starts empty rather than "NoChange", so callers must set it themselves.
            PlanID = "";
            // Example: setting only EquipEntities = "12,15" leaves the other ten geometry and ID
            // fields, plus PlanType, serialized as "NoChange".
            PatrolArea = "NoChange";
            PatrolPath = "NoChange";
            // The Poly and Pos fields hold geometry as plain text, and this class does not
            // validate its format.
            PatrolPathPoly = "NoChange";
            EquipArea = "NoChange";
            EquipEntities = "NoChange";
            EquipType = "NoChange";
            EquipPos = "NoChange";
            PipeArea = "NoChange";
            PipeEntities = "NoChange";
            PipeType = "NoChange";
            PipePos = "NoChange";
            // Defaults to true, so a caller must clear it explicitly to ask for the broader
            // update.
            IsOnlyPlan = true;
            PlanType = "NoChange";
            // MethodVersion starts empty, not "NoChange" like the optional fields above.
            MethodVersion = "";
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
        ///  是否只是修改方案，true:只是修改方案;false:修改方案的三个状态list
        /// </summary>
        [DataMember(Order = 13)]
        public bool IsOnlyPlan { get; set; }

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
    }
}
