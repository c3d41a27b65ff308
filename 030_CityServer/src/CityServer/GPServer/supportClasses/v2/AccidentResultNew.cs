using System.Runtime.Serialization;
using CityServer.DataTypes;

namespace CityServer.GPServer.supportClasses.v2
{
   /// <summary>
   /// Wire keys come from each DataMember Name, so properties can be renamed freely, but changing a
   /// Name or Order changes what clients receive.
   /// </summary>
   [DataContract]
   public class AccidentResultNew
    {
       /// <summary>
       /// Starts as empty so a serialized result reports "" rather than null when no error was set.
       /// </summary>
       private string errorMsg = "";
       public AccidentResultNew()
       {
           // Explicit failure default; a result counts as successful only once a caller sets this.
           IsSuccess = false;
       }
       /// <summary>
       /// IsSuccess stays at the bool default of false here, so an error result always reads as
       /// failed.
       /// </summary>
       public AccidentResultNew(string errorMsg)
       {
           this.errorMsg = errorMsg;
       }
       /// <summary>
       /// 确定泄漏类型和范围
       /// 
       /// 破坏站点
       ///     停气范围
       ///     影响用户个数/影响人口
       /// </summary>
       [DataMember(Order = 0, Name = "identify")]
       public string IdentifyResult{ get; set; }

       /// <summary>
       /// 关阀措施
       /// 
       /// 关阀计划表 ValveAnalysis
       /// </summary>
       [DataMember(Order = 1, Name = "valve")]
       public string ValveResult{ get; set; }

       /// <summary>
       /// 完成关阀 可获得影响用户
       /// ValveOffAccident
       /// ValveOffAccHistory
       /// 
       /// 2018-01-05 转议后修改为 事故池
       /// </summary>
       [DataMember(Order = 2, Name = "offValve")]
       public string OffValveResult { get; set; }

        /// <summary>
       /// 停气用户
       /// 
       /// </summary>
        [DataMember(Order = 3, Name = "user")]
       public string UserResult{ get; set; }


       /// <summary>
       /// 受影响管线 LineFromMarker
       /// </summary>
       [DataMember(Order = 4, Name = "line")]
       public string LineResult{ get; set; }

       /// <summary>
       /// 停气区域
       /// </summary>
       [DataMember(Order = 5, Name = "area")]
       public Polygon AreaPolygon{ get; set; }

       /// <summary>
       /// 气源点 关阀消息
       /// </summary>
       [DataMember(Order = 6, Name = "source")]
       public string SourceResult{ get; set; }

       /// <summary>
       /// 关阀信息
       /// </summary>
       [DataMember(Order = 7, Name = "center")]
       public string CenterResult { get; set; }

       /// <summary>
       /// DataContractSerializer skips constructors when deserializing, so this can come back null
       /// if the payload omits errorMsg.
       /// </summary>
       [DataMember(Order = 8, Name = "errorMsg")]
       public string ErrorMsg
       {
           get { return errorMsg; }
           set { errorMsg = value; }

       }

        /// <summary>
        /// 2016-10-20
        /// Guid 对应连接表； 用于事故池详情查询
        /// </summary>
       [DataMember(Order = 9)]
       public string guid { get; set; }


        /// <summary>
        /// 2017-12-12
        /// 开阀作业
        /// </summary>
       [DataMember(Order = 10, Name = "unvalve")]
       public string UnValveResult { get; set; }

        /// <summary>
        /// 2018-1-15
        /// 辅助阀查询结果
        /// </summary>
       [DataMember(Order = 11, Name = "auxValve")]
       public string auxValveResult { get; set; }
       /// <summary>
       /// 是否成功操作
       /// </summary>
       [DataMember(Order = 12)]
       public bool IsSuccess { get; set; }
    }
}
