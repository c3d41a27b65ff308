using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// The base record plus the welds checked under it.
    /// </summary>
    public class NDTExInfo : NDTInfo
    {
        /// <summary>
        /// Only WeldList is created here. NDTInfo has no constructor, so FlowMessages stays null
        /// even in this subclass.
        /// </summary>
        public NDTExInfo()
        {
            WeldList = new List<NDTWeldInfo>();
        }
        public List<NDTWeldInfo> WeldList { get; set; }
    }

    /// <summary>
    /// 绿色通道网络无损质量检查实体类
    /// </summary>
    public class NDTInfo
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 工程项目编号
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// This name starts with a lower-case letter, unlike the other fields. Keep it as is
        /// anywhere the name is matched exactly.
        /// </summary>
        public string projectName { get; set; }
        /// <summary>
        /// 申请单位
        /// </summary>
        public string LaunchUnit { get; set; }
        /// <summary>
        /// 申请单位编号
        /// </summary>
        public string LaunchUnitID { get; set; }
        /// <summary>
        /// 申请人
        /// </summary>
        public string LaunchMan { get; set; }
        /// <summary>
        /// 申请人编号
        /// </summary>
        public string LaunchManID { get; set; }
        /// <summary>
        /// 申请时间
        /// </summary>
        public string LaunchTime { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo { get; set; }
        /// <summary>
        /// 资料审核通过后自动完成
        /// </summary>
        public string DesignDrawing { get; set; }
        /// <summary>
        /// 监管方是否全程旁证
        /// </summary>
        public string IsSupervisorArrive { get; set; }
        /// <summary>
        /// 下一步办理人
        /// </summary>
        public string NextUserID { get; set; }
        /// <summary>
        /// 等于1同意，等于2退回
        /// </summary>
        public string Option { get; set; }
        /// <summary>
        /// 工程项目地址
        /// </summary>
        public string hgName { get; set; }
        /// <summary>
        /// Null until assigned, because NDTInfo never creates it.
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }
    }

    /// <summary>
    /// 绿色通道焊口情况
    /// </summary>
    public class NDTWeldInfo
    {   
        /// <summary>
        /// ID is an int, while NDTID and the other fields below are strings.
        /// </summary>
        public int ID { get; set; }
       
        /// <summary>
        /// This is a string, while NDTInfo.ID is an int, so linking a weld to its check needs a
        /// conversion.
        /// </summary>
        public string NDTID { get; set; }
       
        public string ProjectID { get; set; }
        
        public string EASCode { get; set; }
        
        public string Number { get; set; }
       
        /// <summary>
        /// The diameter is text, so it is not treated as a number here.
        /// </summary>
        public string Diameter { get; set; }
      
        public string Code { get; set; }
       
        /// <summary>
        /// A string flag, compared as text.
        /// </summary>
        public string IsStandard { get; set; }
    }

    /// <summary>
    /// 焊口的检查情况
    /// </summary>
    public class NDTWeldRecordInfo
    {
        /// <summary>
        /// The record's own ID is an int, while WeldID is a string. Matching this record to
        /// NDTWeldInfo.ID needs a conversion.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 焊口编号
        /// </summary>
        public string WeldID { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 管径
        /// </summary>
        public string Diameter { get; set; }
        /// <summary>
        /// 监管单位人
        /// </summary>
        public string Supervisor { get; set; }
        /// <summary>
        /// 监管单位人编号
        /// </summary>
        public string SupervisorID { get; set; }
        /// <summary>
        /// 监管时间
        /// </summary>
        public string SuperviseTime { get; set; }
        /// <summary>
        /// 监管照片
        /// </summary>
        public string SuperviseImage { get; set; }
        /// <summary>
        /// 無損人
        /// </summary>
        public string TestMan { get; set; }
        /// <summary>
        /// 無損編號
        /// </summary>
        public string TestManID { get; set; }
        /// <summary>
        /// 檢測時間
        /// </summary>
        public string TestTime { get; set; }
        /// <summary>
        /// 檢查照片
        /// </summary>
        public string Image { get; set; }
        /// <summary>
        /// 檢查結果
        /// </summary>
        public string IsQualified { get; set; }
        /// <summary>
        /// 罐號
        /// </summary>
        public string PlateNum { get; set; }
        /// <summary>
        /// 不合格原因
        /// </summary>
        public string UnQualifiedReason { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string TestBatch { get; set; }
        /// <summary>
        /// 監理是否旁證
        /// </summary>
        public string IsSupervisorArrive { get; set; }
        /// <summary>
        /// 检测类别字段
        /// </summary>
        public string TestType { get; set; }  
    }
}
