using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 完工测绘审查
    /// </summary>
    public class FinishCheckMapingReview
    {
        /// <summary>
        /// construct inital
        /// </summary>
        public FinishCheckMapingReview()
        {
            // Strings start empty and ints at 0, except EXIST, which starts at 1.
            ID = 0;
            ProjectID = "";
            TaskCode = "";
            ProjectName = "";
            LaunchUnit = "";
            LaunchUnitID = "";
            LaunchMan = "";
            LaunchManID = "";
            LaunchTime = "";
            CaseNO = "";
            DrawingSendMan = "";
            DrawingSendPhone = "";
            PreAuditMan = "";
            PreTrialTime = "";
            ProjectState = "";
            TaskState = "";
            TaskType = "";
            BelongStation = "";
            FigureNO = "";
            AuditOpinion = "";
            ReviewOpinion = "";
            // EXIST defaults to 1, not 0, so a new review does not read as 0 until something sets
            // it.
            EXIST = 1;
            DispatchTime = "";
            ReceiveMan = "";
            SGY = "";
            deptName = "";
            ReceiveManID = "";
            isDigProject = "";
            // The counts start at 0 as ints.
            ValveNum = 0;
            RegulatorNum = 0;
            // Messages starts as an empty list, so code can add to it without a null check.
            Messages = new List<ProjectMessageInfo>();

        }
        /// <summary>
        /// Set to empty by the constructor.
        /// </summary>
        public string deptName { get; set; }
        public string SGY { get; set; }

        /// <summary>
        /// Tgongong_wgjg_gx-ID
        /// </summary>
        /// <returns></returns>
        public int ID { get; set; }

        /// <summary>
        /// ProjectID
        /// </summary>
        /// <returns></returns>
        public string ProjectID { get; set; }

        /// <summary>
        /// 任务单号
        /// </summary>
        /// <returns></returns>
        public string TaskCode { get; set; }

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
        /// 发起单位ID
        /// </summary>
        /// <returns></returns>
        public string LaunchUnitID { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        /// <returns></returns>
        public string LaunchMan { get; set; }

        /// <summary>
        /// 联系人ID
        /// </summary>
        /// <returns></returns>
        public string LaunchManID { get; set; }

        /// <summary>
        /// 发起时间
        /// </summary>
        /// <returns></returns>
        public string LaunchTime { get; set; }

        /// <summary>
        /// 案卷号
        /// </summary>
        /// <returns></returns>
        public string CaseNO { get; set; }

        public string DrawingSendMan { get; set; }

        public string DrawingSendPhone { get; set; }

        public string PreAuditMan { get; set; }

        /// <summary>
        /// 预审时间
        /// </summary>
        /// <returns></returns>
        public string PreTrialTime { get; set; }

        /// <summary>
        /// 当前项目状态,已接站 已到场 正在执行 已返图 完成办理
        /// </summary>
        /// <returns></returns>
        public string ProjectState { get; set; }

        /// <summary>
        /// 任务类型:临时任务、常规任务、联系单转系统任务、会审单转系统任务、内部联系单任务、物资投诉任务、客户投诉任务、巡线投诉任务、其他任务
        /// </summary>
        /// <returns></returns>
        public string TaskType { get; set; }

        public string BelongStation { get; set; }

        /// <summary>
        /// 图号
        /// </summary>
        /// <returns></returns>
        public string FigureNO { get; set; }

        /// <summary>
        /// 预审意见
        /// </summary>
        /// <returns></returns>
        public string AuditOpinion { get; set; }

        /// <summary>
        /// 任务执行状态,正在执行、完成办理
        /// </summary>
        /// <returns></returns>
        public string TaskState { get; set; }

        /// <summary>
        /// 审查是否通过
        /// </summary>
        /// <returns></returns>
        public string ReviewOpinion { get; set; }

        /// <summary>
        /// 任务下达
        /// </summary>
        /// <returns></returns>
        public int EXIST { get; set; }

        /// <summary>
        /// 任务下达时间
        /// </summary>
        /// <returns></returns>
        public string DispatchTime { get; set; }

        /// <summary>
        /// 任务接收人
        /// </summary>
        /// <returns></returns>
        public string ReceiveMan { get; set; }

        /// <summary>
        /// 任务接收人ID
        /// </summary>
        /// <returns></returns>
        public string ReceiveManID { get; set; }

        public int ValveNum { get; set; }

        public int RegulatorNum { get; set; }

        public List<ProjectMessageInfo> Messages { get; set; }

        /// <summary>
        /// Set to empty by the constructor.
        /// </summary>
        public string isDigProject { get; set; }

        /// <summary>
        /// remark and EasCode are not set in the constructor and stay null until assigned.
        /// </summary>
        public string remark { get; set; }

        public string EasCode { get; set; }
    }
}
