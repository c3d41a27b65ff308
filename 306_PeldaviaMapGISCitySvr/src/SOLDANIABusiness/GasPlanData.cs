using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.SOLDANIAEmergency;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    #region 区域、设施

    /// <summary>
    /// Serialized over WCF; only members marked DataMember travel, and all values here are strings,
    /// including the spatial range.
    /// </summary>
    [DataContract]
    public class Areabase
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [DataMember]
        public string ID { get; set; }
        /// <summary>
        /// 区域名称
        /// </summary>
        [DataMember]
        public string AreaName { get; set; }
        /// <summary>
        /// 区域空间范围
        /// </summary>
        [DataMember]
        public string AreaRange { get; set; }
    }
    /// <summary>
    /// Equipment record sent with a plan; position and area are kept as strings, exactly as the
    /// client sends them.
    /// </summary>
    [DataContract]
    public class Patrolequipsbase
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [DataMember]
        public string ID { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        [DataMember]
        public string EQUIP_TYPE { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        [DataMember]
        public string EQUIP_ENTITIES { get; set; }
        /// <summary>
        /// 设备所属区域
        /// </summary>
        [DataMember]
        public string EQUIPAREA { get; set; }
        /// <summary>
        /// 设备的空间定位
        /// </summary>
        [DataMember]
        public string EQUIP_POS { get; set; }
    }
    #endregion
    /// <summary>
    /// 计划具体参数定义
    /// </summary>
    [DataContract]
    public class GasPlanData
    {
        /// <summary>
        /// Nested objects are created here so they start non-null when built in code; WCF
        /// deserialization skips constructors, so a received instance can still have them null.
        /// </summary>
        public GasPlanData()
        {
            AREA = new Areabase();
            EQUIP_ENTITY = new Patrolequipsbase();
        }
        /// <summary>
        /// 主键ID
        /// </summary>
        [DataMember]
        public string ID { get; set; }
        /// <summary>
        /// 计划名称
        /// </summary>
        [DataMember]
        public string PLANNAME { get; set; }
        /// <summary>
        /// 计划类别
        /// </summary>
        [DataMember]
        public string PLANTYPEID { get; set; }
        /// <summary>
        /// 计划巡检区域
        /// </summary>
        [DataMember]
        public string AREAID { get; set; }
        /// <summary>
        /// 巡检区域
        /// </summary>
        [DataMember]
        public Areabase AREA { get; set; }
        /// <summary>
        /// 计划制定人
        /// </summary>
        [DataMember]
        public string PLAN_MAKER { get; set; }
        /// <summary>
        /// 计划制定人id
        /// </summary>
        [DataMember]
        public string PLAN_MAKERID { get; set; }
        /// <summary>
        /// 计划巡检的设施
        /// </summary>
        [DataMember]
        public string EQUIP_ENTITYIDS { get; set; }
        /// <summary>
        /// 计划巡检的设施
        /// </summary>
        [DataMember]
        public Patrolequipsbase EQUIP_ENTITY { get; set; }
        /// <summary>
        /// 计划周期
        /// </summary>
        [DataMember]
        public string PLANCYCLEID { get; set; }
        /// <summary>
        /// 巡线类型
        /// </summary>        
        [DataMember]
        public string PLANLB { get; set; }
        /// <summary>
        /// 周期周次
        /// </summary>        
        [DataMember]
        public string WEEKINDEX { get; set; }
        /// <summary>
        /// 周期周几
        /// </summary>        
        [DataMember]
        public string WEEKDAY { get; set; }
        /// <summary>
        /// 管线压力
        /// </summary>        
        [DataMember]
        public string PRESSURE { get; set; }
        /// <summary>
        /// 管线管径
        /// </summary>        
        [DataMember]
        public string PIPEGC { get; set; }
        /// <summary>
        /// 计划开始时间
        /// </summary>        
        [DataMember]
        public string BEGINDATE { get; set; }
    }

    /// <summary>
    /// 基础结果类
    /// </summary>
    [DataContract]
    public class GasPlanDataResult : Rnt
    {
        /// <summary>
        /// planData is created up front so a result built in code always carries a plan object; a
        /// deserialized result does not run this constructor.
        /// </summary>
        public GasPlanDataResult()
        {
            planData = new GasPlanData();
        }
        /// <summary>
        /// 计划参数结果列表
        /// </summary>
        [DataMember]
        public GasPlanData planData { get; set; }
    }
}
