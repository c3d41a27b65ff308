using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 测绘任务
    /// </summary>
    public class MapingTask
    {
        /// <summary>
        /// construct inital
        /// </summary>
        public MapingTask()
        {
            // ID and StepID start at 0 as ints; the strings start empty except the length and the
            // counts.
            ID = 0;
            StepID = 0;
            ProjectID = "";		
            ProjectName = "";		
            LaunchUnit = "";		
            LaunchUnitID = "";		
            LaunchMan = "";		
            LaunchManID = "";		
            LaunchTime = "";		
            CaseNO = "";		
            MapingCode = "";		
            MapingType = "";		
            // The length starts as "0", not empty, so it parses as a number without a prior check.
            MapingLength = "0";		
            MapingDeviceNum = "";		
            PressLevel = "";		
            MapingPosition = "";		
            MapingState = "";		
            IsInvalid = "";		
            IsDataImport = "";		
            ImportTime = "";		
            PipeLength = "";		
            PublishState = "";		
            Weather = "";		
            Description = "";		
            Remark = "";		
            UnMapReason = "";		
            PriveligeMan = "";		
            // The counts start as "0" strings, for the same reason as MapingLength.
            ValveCount = "0";		
            PilesProtectionCount = "0";		
            RegulatorCount = "0";		
            TestPilesCount = "0";		
            MapingTime = "";	
            // Messages starts as an empty, non-null list.
            Messages = new List<ProjectMessageInfo>();
         }

        /// <summary>
        /// 测绘任务ID
        /// </summary>
        /// <returns></returns>
        public int ID { get; set; }		

        /// <summary>
        /// 当前案件进度id大于1的是进度中的案件,2是复核通过，销户户线索         
        /// </summary>
        /// <returns></returns>
        public int StepID { get; set; }		
       
        /// <summary>
        /// 项目ID
        /// </summary>
        /// <returns></returns>
        public string ProjectID { get; set; }		

        /// <summary>
        /// 工程名称
        /// </summary>
        /// <returns></returns>
        public string ProjectName { get; set; }		

        /// <summary>
        /// 发起单位
        /// </summary>
        /// <returns></returns>
        public string LaunchUnit { get; set; }		

        /// <summary>
        /// 发起单位id
        /// </summary>
        /// <returns></returns>
        public string LaunchUnitID { get; set; }		

        /// <summary>
        /// 发起人
        /// </summary>
        /// <returns></returns>
        public string LaunchMan { get; set; }		

        /// <summary>
        /// 发起人id
        /// </summary>
        /// <returns></returns>
        public string LaunchManID { get; set; }		

        /// <summary>
        /// 发起时间
        /// </summary>
        /// <returns></returns>
        public string LaunchTime { get; set; }		

        /// <summary>
        /// 案卷编号
        /// </summary>
        /// <returns></returns>
        public string CaseNO { get; set; }		

        /// <summary>
        /// 测绘编号
        /// </summary>
        /// <returns></returns>
        public string MapingCode { get; set; }		

        /// <summary>
        /// 测绘类型
        /// </summary>
        /// <returns></returns>
        public string MapingType { get; set; }		
        
        /// <summary>
        /// 测绘长度简化字段
        /// </summary>
        /// <returns></returns>
        public string MapingLength { get; set; }		

        /// <summary>
        /// 测绘器材数量简化字段
        /// </summary>
        /// <returns></returns>
        public string MapingDeviceNum { get; set; }		

        /// <summary>
        /// 管道压力级制
        /// </summary>
        /// <returns></returns>
        public string PressLevel { get; set; }		

        /// <summary>
        /// 项目位置
        /// </summary>
        /// <returns></returns>
        public string MapingPosition { get; set; }		

        /// <summary>
        /// 项目状态
        /// </summary>
        /// <returns></returns>
        public string MapingState { get; set; }		

        /// <summary>
        /// 是否已作废
        /// </summary>
        /// <returns></returns>
        public string IsInvalid { get; set; }		

        /// <summary>
        /// 是否已录入竣工数据
        /// </summary>
        /// <returns></returns>
        public string IsDataImport { get; set; }		

        /// <summary>
        /// 数据导入时间
        /// </summary>
        /// <returns></returns>
        public string ImportTime { get; set; }		

        /// <summary>
        /// 设计长度简化字段
        /// </summary>
        /// <returns></returns>
        public string PipeLength { get; set; }		

        /// <summary>
        /// 审核任务发布状态
        /// </summary>
        /// <returns></returns>
        public string PublishState { get; set; }		

        /// <summary>
        /// 测绘时的天气状况
        /// </summary>
        /// <returns></returns>
        public string Weather { get; set; }		

        /// <summary>
        /// 测绘说明
        /// </summary>
        /// <returns></returns>
        public string Description { get; set; }		

        /// <summary>
        /// 备注
        /// </summary>
        /// <returns></returns>
        public string Remark { get; set; }		

        /// <summary>
        /// 未测绘原因
        /// </summary>
        /// <returns></returns>
        public string UnMapReason { get; set; }		

        /// <summary>
        /// 测绘责任人id 以;分隔
        /// </summary>
        /// <returns></returns>
        public string PriveligeMan { get; set; }		

        /// <summary>
        /// 阀门数量
        /// </summary>
        /// <returns></returns>
        public string ValveCount { get; set; }		

        /// <summary>
        /// 防护桩数量
        /// </summary>
        /// <returns></returns>
        public string PilesProtectionCount { get; set; }		

        /// <summary>
        /// 调压器数量
        /// </summary>
        /// <returns></returns>
        public string RegulatorCount { get; set; }		

        /// <summary>
        /// 测试桩数量
        /// </summary>
        /// <returns></returns>
        public string TestPilesCount { get; set; }		

        /// <summary>
        /// 测绘时间
        /// </summary>
        /// <returns></returns>
        public string MapingTime { get; set; }

        /// <summary>
        ///  消息
        /// </summary>
        public List<ProjectMessageInfo> Messages { get; set; }

        /// <summary>
        /// 图形ID
        /// </summary>
        public string geomID { get; set; }

        /// <summary>
        /// 测绘人联系方式
        /// </summary>
        public string mapPhone { get; set; }

        /// <summary>
        /// 测绘人
        /// </summary>
        public string mapper { get; set; }

        /// <summary>
        /// 是否开挖
        /// </summary>
        public string isDig { get; set; }
        
        /// <summary>
        /// Neither this nor geomID, mapPhone, mapper or isDig is set in the constructor, so they
        /// stay null until assigned.
        /// </summary>
        public string MapingState2 { get; set; }

    }
}
