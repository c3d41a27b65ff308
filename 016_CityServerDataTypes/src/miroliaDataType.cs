using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace CityServer.DataTypes
{
   public class Geometry2{
        /// <summary>
        /// The outer list holds the rings, each ring is a list of vertices, and each vertex is a
        /// coordinate list such as [x, y]. The lowercase property names become the JSON keys, so
        /// renaming them changes the JSON text.
        /// </summary>
        public List<List<List<double>>> rings {get;set;} 
        public class SpatialReference
        {
         public int wkid { get; set; }
        }
        public SpatialReference spatialReference { get; set; }
        public static Geometry fromJson(string json)
        {
            return JsonConvert.DeserializeObject<Geometry>(json);
        }
        public string toJson()
        {
            // Uses Newtonsoft.Json with default settings, so both public properties are written
            // under their exact names. Null values are kept, so an unset spatialReference appears
            // as "spatialReference": null rather than being left out.
            return JsonConvert.SerializeObject(this);
        }

    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// Newtonsoft.Json writes public fields and public properties alike, so this mix of fields and
    /// properties still serializes all four members under their declared names.
    /// </summary>
    public class CivObjectSet
    {
        /// <summary>
        /// 目标对象的类名称
        /// </summary>
        public string civObjectClassName;
        /// <summary>
        /// 目标对象
        /// </summary>
        public List<CivObject> civObjects;
        public IDictionary<string, string> fieldAliases { get; set; }
        public List<Field> fields { get; set; }
    }
}

    namespace CityServer.DataTypes
{
    /// <summary>
    /// 脱机任务结果
    /// </summary>
    [DataContract]    
    public class OfflineTaskResult
    {
        /// <summary>
        /// Order fixes the member sequence in the data contract, with Success before Message.
        /// Changing either Order value changes the element order in serialized output.
        /// </summary>
        [DataMember(Order = 0)]
        public string Success;

        [DataMember(Order = 1)]
        public string Message;

        /// <summary>
        /// 脱机任务结果
        /// </summary>
        public OfflineTaskResult()
        {
            // Success is text, not a bool, and starts as "false" until a caller sets it. These
            // defaults apply only when the object is built in code. DataContractSerializer does
            // not run this constructor when deserializing, so a received result that lacks a
            // member keeps null there.
            Success = "false";
            Message = "";
        }

    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// 巡检工作分区
    /// </summary>
    public class PatrolArea
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;
        /// <summary>
        /// 父级ID，可为空
        /// </summary>
        public int parentId;
        /// <summary>
        /// 区域名
        /// </summary>
        public string areaName;
        /// <summary>
        /// 区域形状
        /// </summary>
        public Polygon area;
        /// <summary>
        /// 关联的巡检用户ID
        /// </summary>
        public List<int> userIds;
        /// <summary>
        /// 关联的巡检人姓名
        /// </summary>
        public string userNames;
        /// <summary>
        /// 巡检路线
        /// </summary>
        public Polyline patrolPaths;
        /// <summary>
        /// 巡检关键点列表，只需点在此区域范围即可
        /// </summary>
        public List<PatrolKeyPoint> patrolKeyPoints;
        /// <summary>
        /// 区域填充色，格式0xFFFFFF
        /// </summary>
        public string fillColor;
        /// <summary>
        /// 区域填充色透明度，格式0~100
        /// </summary>
        public string fillAlpha;
        /// <summary>
        /// 子级巡检分区
        /// </summary>
        public List<PatrolArea> children;        
       
    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// 巡检工作区关键点
    /// </summary>
    public class PatrolKeyPoint
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;
        /// <summary>
        /// 对象类名，一般是图层别名
        /// </summary>
        public string className;
        /// <summary>
        /// 是否需要反馈，0不需要，1需要
        /// </summary>
        public int needFeedback;
        /// <summary>
        /// 地理位置
        /// </summary>
        public MapPoint geometry;
    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// 巡检点分类信息
    /// </summary>
    public class PatrolPointClassInfo
    {
        /// <summary>
        /// 类名ID
        /// </summary>
        public int id;
        /// <summary>
        /// 中文名
        /// </summary>
        public string name;
        /// <summary>
        /// 关联的流程名，必填
        /// </summary>
        public string flowName;
        /// <summary>
        /// 关联的流程节点名，可不填
        /// </summary>
        public string nodeName;
        /// <summary>
        /// 反馈表名, 可不填
        /// </summary>
        public string feedbackTableName;
        /// <summary>
        /// 反馈字段列表,可不填
        /// </summary>
        public List<Field> feedbackItems;
        /// <summary>
        /// 对应的cim.fieldCollection名
        /// </summary>
        public string fieldCollection;
        /// <summary>
        /// 对应的cim.layer名
        /// </summary>
        public string layerName;
        /// <summary>
        /// 对应的业务图层或数据库表时的查询条件，如 status=0
        /// </summary>
        public string layerQueryFilter; 
    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// 巡检计划点
    /// </summary>
    public class PatrolPlanPoint
    {
        public int id;
        public string className;
        /// <summary>
        /// 巡检计划id
        /// </summary>
        public int planId;
        /// <summary>
        /// 相关图层，如果是和业务图层关联的，则填图层名称
        /// </summary>
        public string relatedLayerName;
        /// <summary>
        /// 关键字段，如果是和业务图层关联的，则填"objectId"
        /// </summary>
        public string keyField;
        /// <summary>
        /// 关键字段的值，如果是和业务图层关联的，则填要素的objectId值
        /// </summary>
        public string fieldValue;
        /// <summary>
        /// 巡检计划点位置
        /// </summary>
        public MapPoint geometry;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// 巡检计划点分类
    /// </summary>
    public class PatrolPlanPointClass
    {
        /// <summary>
        /// 一般填图层名或数据表名
        /// </summary>
        public string className;
        /// <summary>
        /// 巡检计划点集合,当是新建巡检计划点时可传此参数
        /// </summary>
        public List<PatrolPlanPoint> points;

        /// <summary>
        /// 巡检计划点分类
        /// </summary>
        public PatrolPlanPointClass()
        {
        }
    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// 巡检计划
    /// </summary>
    public class PatrolPlan
    {
        /// <summary>
        /// 计划id
        /// </summary>
        public int id;
        /// <summary>
        /// 计划名称
        /// </summary>
        public string planName;
        /// <summary>
        /// 工作分区ID
        /// </summary>
        public int areaId;
        /// <summary>
        /// 计划执行频率，1每天，7每周，-1按天范围，-7按周范围。1和7时，patrolPlan表起止时间字段可以为空
        /// </summary>
        public int planFrequency;
        /// <summary>
        /// 周数，如"1,2,4"；当计划频率为-1、-7时需要填，否则可不填
        /// </summary>
        public string validWeekBteween;
        /// <summary>
        /// 星期几在1至7之间,如"3,4,5,6,7"；当计划频率为-1、-7、或天范围非空时需要填,否则可不填
        /// </summary>
        public string validWeekDayBetween;
        /// <summary>
        /// 开始时间，0-24,如7.5812点58分
        /// </summary>
        public string startTime;
        /// <summary>
        ///  结束时间，0-24，如16.3116点31分
        /// </summary>
        public string endTime;
        /// <summary>
        /// 巡检方式(主站人工，车载巡检，手机巡检)
        /// </summary>
        public string patrolWay;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 巡检点分类
        /// </summary>
        public List<int> patrolPointClassIds;
    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// 巡检任务
    /// </summary>
    public class PatrolTask
    {
        /// <summary>
        /// 任务id
        /// </summary>
        public int id;
        /// <summary>
        /// 任务编号
        /// </summary>
        public string taskNo;
        /// <summary>
        /// 工作区名称
        /// </summary>
        public string areaName;
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 需要反馈的巡检点数量
        /// </summary>
        public int needFeedbackPntCount;
        /// <summary>
        /// 完成反馈的巡检点数量
        /// </summary>
        public int feedbackPntCount;
        /// <summary>
        /// 巡检点总数
        /// </summary>
        public int totalPntCount;
        /// <summary>
        /// 到达巡检点数量
        /// </summary>
        public int arrivedPntCount;
        /// <summary>
        /// 巡检路线总数
        /// </summary>
        public int totalLinCount;
        /// <summary>
        /// 到达巡检路线数量
        /// </summary>
        public int arrivedLinCount;
        /// <summary>
        /// 工作分区形状
        /// </summary>
        public Polygon geometry;
        /// <summary>
        /// 巡检的地理设施点
        /// </summary>
        public List<PatrolTaskPoint> patrolPoints;
    }
}

namespace CityServer.DataTypes
{
    /// <summary>
    /// 巡检任务的巡检点
    /// </summary>
    public class PatrolTaskPoint
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;
        /// <summary>
        /// 类名
        /// </summary>
        public string className;
        /// <summary>
        /// 相关图层名称
        /// </summary>
        public string relatedLayerName;
        /// <summary>
        /// 关键字段名
        /// </summary>
        public string keyField;
        /// <summary>
        /// 关键字段的值
        /// </summary>
        public string fieldValue;
        /// <summary>
        /// "normal"或"arrived"
        /// </summary>
        public string patrolState;
        /// <summary>
        /// 位置
        /// </summary>
        public MapPoint geometry;
        /// <summary>
        /// 方便于DB访问的关联图层单一值
        /// </summary>
        public string relatedLayerInfo
        {
            // Any value assigned to relatedLayerInfo is discarded. Reads always rebuild it from
            // relatedLayerName, keyField and fieldValue.
            get
            {
                // The composite form needs both keyField and fieldValue to be non-empty. Otherwise
                // only the layer name is returned. Example: "Valve", "objectId", "105" gives
                // "Valve|objectId|105", and with an empty fieldValue it gives "Valve". A null
                // relatedLayerName still produces the leading separator, as in "|objectId|105".
                if (!string.IsNullOrEmpty(keyField) && !string.IsNullOrEmpty(fieldValue))
                    return relatedLayerName + "|" + keyField + "|" + fieldValue;
                else
                    return relatedLayerName;
            }
            set
            {
            }
        }
    }
}
