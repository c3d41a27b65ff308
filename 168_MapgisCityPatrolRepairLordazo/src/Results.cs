using System.Collections.Generic;

namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// Paged result wrapper; the list and status are never null after construction.
    /// </summary>
    public class Results<T>
    {
        public Results()
        {
            // Status starts at "0000" with no message, so a fresh result reads as success until
            // changed.
            this.say = new Status();
            this.getMe = new List<T>();
            // Page index and total count start at zero; totalRcdNum is meant as the overall count,
            // not the size of getMe.
            this.currentPageIndex = 0;
            this.totalRcdNum = 0;
        }
        /// <summary>
        /// 返回状态
        /// </summary>
        public Status say { get;set;}
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<T> getMe { get; set; }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int currentPageIndex { get; set; }
        /// <summary>
        /// 总条数
        /// </summary>
        public int totalRcdNum { get; set; }
    }
    /// <summary>
    /// Outcome with error details; starts as failed, so callers must set status to true explicitly.
    /// </summary>
    public class ResultInfo
    {
        public ResultInfo()
        {
            this.status =false;
            this.errorCode = "";
            this.errorMessage = "";
        }
        /// <summary>
        /// 返回状态
        /// </summary>
        public bool status { get; set; }
        /// <summary>
        /// 错误编码
        /// </summary>
        public string errorCode { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errorMessage { get; set; }
    }
	/// <summary>
	/// Shared status pair used by Results.
	/// </summary>
	public class Status
	{
        public Status()
        {
            // "0000" is the same success code that the sync and lookup operations use.
            this.statusCode = "0000";
           this.errMsg = "";
        }
        /// <summary>
        /// 状态码
        /// </summary>
        public string statusCode { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errMsg { get; set; }
    }
    /// <summary>
    /// Industrial gas user record; every field is text and defaults to empty.
    /// </summary>
    public class IndustrialUser
    {
        public IndustrialUser()
        {
           
            this.companyCode = "";
            this.projectCode = "";
            this.status = "";
            this.itcode = "";
            this.unitName = "";
            this.unitPosition = "";
            this.gasType = "";
            this.userContact = "";
            this.contactPhone = "";
            this.replaceTime = "";
        }
        /// <summary>
        /// 企业编码
        /// </summary>
        public string companyCode { get; set; }
        /// <summary>
        /// 记录编号
        /// </summary>
        public string projectCode { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 统一用户编码
        /// </summary>
        public string itcode { get; set; }
        /// <summary>
        /// 用气单位名称
        /// </summary>
        public string unitName { get; set; }
        /// <summary>
        /// 用气单位地址属性
        /// </summary>
        public string unitPosition { get; set; }
        /// <summary>
        /// 气源类型
        /// </summary>
        public string gasType { get; set; }
        /// <summary>
        /// 单位联系人
        /// </summary>
        public string userContact { get; set; }
        /// <summary>
        /// 联系人电话
        /// </summary>
        public string contactPhone { get; set; }
        /// <summary>
        /// 用户户卡更换时间
        /// </summary>
        public string replaceTime { get; set; }
    }
    /// <summary>
    /// 工程类信息类（工程验收申请、隐患整改验收申请、现场维护调压箱验收申请等
    /// </summary>
    public class ProjectInfo
    {
        /// <summary>
        ///  构造函数
        /// </summary>
        public ProjectInfo()
        {
            // Strings default to empty and the picture list to an empty list, so callers may add
            // attachments without a null check.
            this.companyCode = "";
            this.code = "";
            this.name = "";
            this.address = "";
            this.range = "";
            this.projectProperty = "";
            this.builder = "";
            this.constructionCaptain = "";
            this.designPressure = "";
            this.lenth = "";
            this.pipeProperty = "";
            this.manager = "";
            this.managerTel = "";
            // Created here so picture is never null after construction.
            this.picture = new System.Collections.Generic.List<ApplyFileInfo>();
            this.existingMatrial = "";
            // Diameters are the only numeric fields and default to zero, which also stands for not
            // given.
            this.existingDiameter = 0;
            this.newMatrial = "";
            this.newDiameter = 0;
            this.checkTime = "";
            this.checkSituation = "";
            this.checkDetails = "";
            this.itcode = "";
        }
        /// <summary>
        /// 企业编码
        /// </summary>
        public string companyCode { get; set; }
        /// <summary>
        /// 记录编号
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        ///地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 埋设坐标,区间范围
        /// </summary>
        public string range { get; set; }
        /// <summary>
        /// 项目性质
        /// </summary>
        public string projectProperty { get; set; }
        /// <summary>
        /// 施工单位
        /// </summary>
        public string builder { get; set; }
        /// <summary>
        /// 施工负责人
        /// </summary>
        public string constructionCaptain { get; set; }
        /// <summary>
        /// 设计压力
        /// </summary>
        public string designPressure { get; set; }
        /// <summary>
        /// 长度
        /// </summary>
        public string lenth { get; set; }
        /// <summary>
        /// 管段属性
        /// </summary>
        public string pipeProperty { get; set; }
        /// <summary>
        /// 项目经理
        /// </summary>
        public string manager { get; set; }
        /// <summary>
        /// 项目经理电话
        /// </summary>
        public string managerTel { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public List<ApplyFileInfo> picture { get; set; }
        /// <summary>
        /// 原有管材
        /// </summary>
        public string existingMatrial { get; set; }
        /// <summary>
        /// 替换管线直径
        /// </summary>
        public long existingDiameter { get; set; }
        /// <summary>
        /// 新的管材
        /// </summary>
        public string newMatrial { get; set; }
        /// <summary>
        /// 新的管线直径
        /// </summary>
        public long newDiameter { get; set; }
        /// <summary>
        /// 检测时间
        /// </summary>
        public string checkTime { get; set; }
        /// <summary>
        /// 检测情况
        /// </summary>
        public string checkSituation { get; set; }
        /// <summary>
        /// 检测详情
        /// </summary>
        public string checkDetails { get; set; }
        /// <summary>
        /// 验收人
        /// </summary>
        public string itcode { get; set; }
    }
    /// <summary>
    /// 获取附件结果类
    /// </summary>
    public class ApplyFileInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ApplyFileInfo()
        {
            // Name and URL start empty rather than null.
            this.fileName = "";
            this.fileUrl = "";
        }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string fileName { get; set; }
        /// <summary>
        ///  文件URL地址
        /// </summary>
        public string fileUrl { get; set; }
    }
    /// <summary>
    /// 碰接申请信息类
    /// </summary>
    public class CollisionApplyInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CollisionApplyInfo()
        {
            // All text fields default to empty and the attachment list to an empty list.
            this.companyCode = "";
            this.code = "";
            this.collisionPoint = "";
            this.collisionPosition = "";
            this.layingWay = "";
            // Created here so constructionScheme is never null after construction.
            this.constructionScheme = new List<ApplyFileInfo>();
            this.haveCondition = "";
            this.reason = "";
            this.replaceImmediate = "";
            this.startEndPoint = "";
            this.applyTime = "";
            this.planStartTime = "";
            this.planEndTime = "";
            this.itcode = "";
        }
        /// <summary>
        /// 企业编码
        /// </summary>
        public string companyCode { get; set; }
        /// <summary>
        /// 记录编号
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 碰接点坐标
        /// </summary>
        public string collisionPoint { get; set; }
        /// <summary>
        /// 碰接位置描述
        /// </summary>
        public string collisionPosition { get; set; }
        /// <summary>
        /// 敷设方式
        /// </summary>
        public string layingWay { get; set; }
        /// <summary>
        /// 施工方案（施工方案，地震计算书，应力验算报告等）
        /// </summary>
        public List<ApplyFileInfo> constructionScheme { get; set; }
        /// <summary>
        /// 是否具备置换条件
        /// </summary>
        public string haveCondition { get; set; }
        /// <summary>
        /// 不具备置换说明
        /// </summary>
        public string reason { get; set; }
        /// <summary>
        /// 是否需要立即置换
        /// </summary>
        public string replaceImmediate { get; set; }
        /// <summary>
        /// 起始地点
        /// </summary>
        public string startEndPoint { get; set; }
        /// <summary>
        /// 申请时间
        /// </summary>
        public string applyTime { get; set; }
        /// <summary>
        /// 计划作业开始时间
        /// </summary>
        public string planStartTime { get; set; }
        /// <summary>
        /// 计划作业结束时间
        /// </summary>
        public string planEndTime { get; set; }
        /// <summary>
        ///处理人
        /// </summary>
        public string itcode { get; set; }
    }

    /// <summary>
    /// 表具类型和规格
    /// </summary>
    public class MeterInfo
    {
        /// <summary>
        /// Type and spec start empty rather than null.
        /// </summary>
        public MeterInfo()
        {
            this.meterType = "";
            this.spec = "";
        }
        /// <summary>
        /// 表具类型
        /// </summary>
        public string meterType { get; set; }
        /// <summary>
        /// 表具型号规格
        /// </summary>
        public string spec { get; set; }
    }
}
