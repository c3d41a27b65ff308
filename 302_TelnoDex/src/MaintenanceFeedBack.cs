using System.Runtime.Serialization;

namespace TelnoDex
{
    /// <summary>
    /// 定制化设备维修保养设计表，对应数据库中的表UserFlowFlow，目前新增了一个字段多次反馈即 AllowMultiFeedback
    /// </summary>
    [DataContract]
    public class MaintenanceFeedBack
    {
        /// <summary>
        /// 反馈数据表中的业务项目名称
        /// </summary>
        [DataMember(Name = "bizName", Order = 1)]
        public string 业务名称;

        /// <summary>
        /// 过滤条件字段
        /// </summary>
        [DataMember(Name = "filterConditionFiled", Order = 2)]
        public string 过滤条件字段;

        /// <summary>
        /// 过滤条件值
        /// </summary>
        [DataMember(Name = "filterConditionVal", Order = 3)]
        public string 过滤条件值;

        /// <summary>
        /// 反馈数据表
        /// </summary>
        [DataMember(Name = "deviceFBTbl", Order = 4)]
        public string 设备反馈表;

        /// <summary>
        /// 反馈数据表需要查询的字段,逗号分隔
        /// </summary>
        [DataMember(Name = "fileds", Order = 5)]
        public string 包含字段集;

        /// <summary>
        /// 天正表中需要排除的字段。逗号分隔；如输入逻辑:模板包含则从包含字段里面搜寻，否则从所有字段获取
        /// </summary>
        [DataMember(Name = "excludeFileds", Order = 6)]//excludeFileds字段被排除，如果被排除则为空串
        public string 排除字段集;

        /// <summary>
        /// 设备名字
        /// </summary>
        [DataMember(Name = "DeviceName", Order = 7)]
        public string 设备名称;

        /// <summary>
        /// 部件名称
        /// </summary>
        [DataMember(Name = "PartName", Order = 8)]
        public string 部件名称;//部件名称
        /// <summary>
        /// 设备反馈类型：养护"Maintenance"、巡检"Inspect"、隐患"Hidden"、故障"Fault"
        /// </summary>
        [DataMember(Name = "feedBackType", Order = 9)]
        public string 反馈类型;//反馈记录类型
        /// <summary>
        /// 触发异常值
        /// </summary>
        [DataMember(Name = "triggerProblemValue", Order = 10)]
        public string 触发异常值;

        /// <summary>
        /// 触发事件,维修"MaintenanceEvent"、故障"FaultEvent"、隐患"HiddenEvent"
        /// </summary>
        [DataMember(Name = "triggerEvent", Order = 11)]
        public string 触发事件;

        /// <summary>
        /// 触发事件字段集
        /// </summary>
        [DataMember(Name = "triggerEventField", Order = 12)]
        public string 触发事件字段集;

        /// <summary>
        ///  是否允许多次反馈；如果此类操作反馈表在一条记录上进行则值为1，如果会产生多条记录，并需要转流程，数据为2
        /// </summary>
        [DataMember(Name = "allowMultiFeedback", Order = 13)]
        public int 是否允许多次反馈;//是否允许多次反馈；如果此类操作反馈表在一条记录上进行则值为1，如果会产生多条记录，并需要转流程，数据为2

    }

}
