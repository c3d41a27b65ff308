using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_GCGL_GL_PipeLine
{
    //*************************************
    //排水、供水、供热、供气应用微服务
    //*************************************
    [ServiceContract(Namespace = "http://www.cityservice.example/civ")]
    public interface IPipeLineManageREST
    {
        //**************************************
        //报建立项接口
        //**************************************
        #region 报建立项接口
        /// <summary>创建新的工程和工作流案例并完成报建立项填报接口
        /// </summary>
        /// <param name="ppa">工程报建立项信息</param>
        /// <returns>成功或错误返回码</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog), WebInvoke(Method = "POST", UriTemplate = "PipeLine/{userID}/PipeProjectApproval", RequestFormat = WebMessageFormat.Json)]
        Results<int> createCaseAndProjectApproval(string userID, ProjectApproval ppa);
        /// <summary>完成报建立项填报信息修改
        /// </summary>
        /// <param name="ppa">工程报建立项信息</param>
        /// <returns>成功或错误返回码</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog), WebInvoke(Method = "POST", UriTemplate = "PipeApprovalModify")]
        Results<int> ModifyPipeLineProjectApprovalInfos(ProjectApproval ppa);
        /// <summary>获取报建立项申请信息表的信息
        /// </summary>
        /// <param name="projectID">项目编号</param>
        /// <returns>工程报建立项申请信息表</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog), WebInvoke(Method = "GET", UriTemplate = "PipeApproval/Infos?projectID={projectID}")]
        Results<ProjectApproval> GetPipeLineApprovalInfo(string projectID);
        #endregion
        //**********************
        //案件/项目管理接口
        //**********************
        #region 案件/项目管理接口
        //排水
        /// <summary>获取工程编号接口
        /// </summary>
        /// <param name="projectType">工程类型总称</param>
        /// <returns>以时间为基数的工程编号</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/GainProjectNo?projectType={projectType}")]
        Results<string> GainProjectNoDynamic(string userID,string projectType);

        /// <summary>获取“正在办理的”项目案件信息
        /// </summary>
        /// <param name="userID">登录表ID</param>
        /// <param name="projectName">指定目标查询中的案卷名</param>
        /// <param name="projectNo">指定目标查询中的案卷编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="activeName">要查询的项目环节名</param>
        /// <returns>正在办理的项目信息列表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/DoingBox?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}")]
        Results<ProjectCaseInfo> GetDoingPipeLineCaseInfo(string userID, string projectName, string projectNo,string pageSize, string pageIndex, string sortFields, string direction,string activeName);

        /// <summary>获取“已办理的”项目案件信息
        /// </summary>
        /// <param name="userID">登录表ID</param>
        /// <param name="projectName">指定目标查询中的案卷名</param>
        /// <param name="projectNo">指定目标查询中的案卷编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="activeName">要查询的项目环节名</param>
        /// <returns>已办理的项目信息列表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/DoneBox?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}")]
        Results<ProjectCaseInfo> GetDonePipeLineCaseInfo(string userID, string projectName, string projectNo,string pageSize, string pageIndex, string sortFields, string direction, string activeName);

        /// <summary>获取“全部案件”项目案件信息
        /// </summary>
        /// <param name="userID">登录表ID</param>
        /// <param name="projectName">指定目标查询中的案卷名</param>
        /// <param name="projectNo">指定目标查询中的案卷编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="activeName">要查询的项目环节名</param>
        /// <returns>全部案件的项目信息列表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/AllCase?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}")]
        Results<ProjectCaseInfo> GetAllPipeLineCaseInfo(string userID, string projectName, string projectNo,string pageSize, string pageIndex, string sortFields, string direction, string activeName);

        /// <summary>获取“已归档”项目案件信息
        /// </summary>
        /// <param name="userID">登录表ID</param>
        /// <param name="projectName">指定目标查询中的案卷名</param>
        /// <param name="projectNo">指定目标查询中的案卷编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="activeName">要查询的项目环节名</param>
        /// <returns>已归档的项目信息列表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/Deposit?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}")]
        Results<ProjectCaseInfo> GetDepositPipeLineCaseInfo(string userID, string projectName, string projectNo,string pageSize, string pageIndex, string sortFields, string direction, string activeName);

        /// <summary>获取“立项待审核”信息
        /// </summary>
        /// <param name="userID">登录表ID</param>
        /// <param name="projectName">指定目标查询中的案卷名</param>
        /// <param name="projectNo">指定目标查询中的案卷编号</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="activeName">要查询的项目环节名</param>
        /// <returns>立项待审核的项目信息列表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/JustProject?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}")]
        Results<ProjectCaseInfo> GetJustMainProjectCaseInfo(string userID, string projectName, string projectNo, string pageSize, string pageIndex, string sortFields, string direction, string activeName);

        //共用
        /// <summary>获取“未归档”的项目信息
        /// </summary>
        /// <param name="userID">登录表ID</param>
        /// <param name="projectAbstract">指定目标查询中的项目摘要</param>
        /// <param name="projectStatus">指定目标查询中的项目状态</param>
        /// <param name="projectType">指定目标查询中的项目类型</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="activeName">要查询的项目环节名</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns>未归档的项目信息列表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/ProjectCase?projectAbstract={projectAbstract}&projectStatus={projectStatus}&projectType={projectType}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}&startTime={startTime}&endTime={endTime}")]
        Results<ProjectCaseInfo> GetPipeLineCaseInfo(string userID, string projectAbstract, string projectStatus, string projectType, string pageSize, string pageIndex, string sortFields, string direction, string activeName, string startTime, string endTime);

        #endregion
        //***********************************
        //挖掘跳转工作流接口
        //***********************************
        #region 工作流接口
        //案件环节跳转
        /// <summary>环节跳转
        /// </summary>
        /// <param name="caseInfo">案件对象信息</param>
        /// <returns>返回码信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandOver")]
        string CaseHandOver(CaseInfo caseInfo);

        /// <summary>环节回退
        /// </summary>
        /// <param name="caseInfo">案件对象信息</param>
        /// <returns>返回码信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseHandBack")]
        string CaseHandBack(CaseInfo caseInfo);

        /// <summary>案件结案
        /// </summary>
        /// <param name="caseInfo">案件对象信息</param>
        /// <returns>返回码信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseFinish")]
        string CaseFinish(CaseInfo caseInfo);

        /// <summary>案件归档
        /// </summary>
        /// <param name="caseInfo">案件对象信息</param>
        /// <returns>返回码信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseDeposit")]
        string CaseDeposit(CaseInfo caseInfo);

        /// <summary>案件作废
        /// </summary>
        /// <param name="caseInfo">案件对象信息</param>
        /// <returns>返回码信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseCancel")]
        string CaseCancel(CaseInfo caseInfo);

        /// <summary>案件撤回归档
        /// </summary>
        /// <param name="caseInfo">案件对象信息</param>
        /// <returns>返回码信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkFlow/CaseUnDeposit")]
        string CaseUnDeposit(CaseInfo caseInfo);

        //通用类
        /// <summary>获取工作流步骤的转办可选步骤接口
        /// </summary>
        /// <param name="caseInfo">案件对象信息</param>
        /// <returns>返回跳转步骤信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkFlow/GetHandoverTree")]
        MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo);

        /// <summary>根据案件号获取案件的归档信息
        /// </summary>
        /// <param name="caseNo">案件号</param>
        /// <returns>案件归档信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "WorkFlow/FetchCaseProcedure?caseNo={caseNo}")]
        ResultDataTable FetchCaseProcedure(string caseNo);
        //请求结案接口
        /// <summary>请求案件结案
        /// </summary>
        /// <param name="caseInfo">案件对象信息</param>
        /// <returns>返回码信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkFlow/ApplyCaseFinish")]
        string ApplyCaseFinish(CaseInfo caseInfo);
        //***********************************
        //挖掘获取案件环节名
        //***********************************
        /// <summary>通过案件“是否已归档”标记位(whereType=0/1来区分)获取当前环节名如：“立项待审核”、“待中心批准”、“技术设计审查”...、“已完结”)
        /// </summary>
        /// <param name="UserID">登录表ID</param>
        /// <param name="whereType">是否已归档标记位(whereType=0/1 未归档和已归档)</param>
        /// <returns>案件环节名</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{UserID}/ActiveNames?whereType={whereType}")]
        Results<CaseInfo> GetActiveNamesByWhereType(string UserID, string whereType);

        //***************************************************
        //获取与UserID关联的环节信息
        //***************************************************
        /// <summary>获取与用户相关的环节名信息
        /// </summary>
        /// <param name="userID">用户登录ID</param>
        /// <param name="projectID">相关项目编号</param>
        /// <param name="bidID">相关标段编号</param>
        /// <returns>环节名称集合</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog), WebInvoke(Method = "GET", UriTemplate = "NodeIDone?userID={userID}&projectID={projectID}&bidID={bidID}")]
        Results<string> GetNodesLoginManDone(string userID, string projectID, string bidID);
        #endregion
        //**********************************************
        //附件管理接口
        //**********************************************
        #region 附件管理接口
        //****************************
        //城建通用附件管理
        //****************************
        /// <summary>城建通用批量保存附件信息接口
        /// </summary>
        /// <param name="infos">附件信息集合</param>
        /// <returns>返回码，0成功，其它失败</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "AttachmentInfo/common")]
        Results<int> SaveAttachmentInfo(List<AttachmentInfo> infos);


        /// <summary>获取附件的信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <param name="fileType">文件类型</param>
        /// <returns>附件信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "AttachmentInfo/infos?projectID={projectID}&bidID={bidID}&fileType={fileType}")]
        Results<AttachmentInfo> GetAttachmentInfos(string projectID, string bidID, string fileType);

        /// <summary>删除附件功能
        /// </summary>
        /// <param name="ID">附件的编号</param>
        /// <returns>返回码，0成功，其它失败</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "AttachmentInfo?ID={ID}")]
        Results<int> DeleteAttachmentInfo(string ID);
        //****************************
        //工程项目附件分类管理
        //****************************
        /// <summary>项目材料信息批量保存附件信息接口
        /// </summary>
        /// <param name="infos">项目材料信息集合</param>
        /// <returns>返回码，0成功，其它失败</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "CustomerAttachment/common")]
        Results<int> InsertCustomerAttachmentInfo(List<CustomerAttachment> infos);

        /// <summary>获取项目材料资料的信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <param name="fileType">文件类型</param>
        /// <param name="activeName">所属环节名</param>
        /// <param name="customerLabelID">客户分类标识</param>
        /// <returns>项目材料信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "CustomerAttachment/infos?projectID={projectID}&bidID={bidID}&fileType={fileType}&activeName={activeName}&customerLabelID={customerLabelID}")]
        Results<CustomerAttachment> GetCustomerAttachmentInfos(string projectID, string bidID, string fileType, string activeName, string customerLabelID);

        /// <summary>删除项目材料附件功能
        /// </summary>
        /// <param name="ID">项目材料的编号</param>
        /// <returns>返回码，0成功，其它失败</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "CustomerAttachment?ID={ID}")]
        Results<int> DeleteCustomerAttachmentInfo(string ID);

        /// <summary>获取项目资料类型清单信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <param name="activeName">案件环节旧名称</param>
        /// <returns>项目资料类型清单</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "CustomerAttachment/checkType?projectID={projectID}&bidID={bidID}&activeName={activeName}")]
        Results<CustomerAttachment> GetCustomerAttachmentCheckType(string projectID, string bidID, string activeName);

         /// <summary>修改项目资料编目信息
        /// </summary>
        /// <param name="infos">项目资料编目信息</param>
        /// <returns>返回码，0成功，其它失败</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ModifyAttachmentCode")]
        Results<int> UpdateAttachmentCodes(List<CustomerAttachment> infos);
        #endregion
        //**************************************
        //设计招标管理接口
        //**************************************
        #region 设计招标管理接口
        /// <summary>设计招标信息更新
        /// </summary>
        /// <param name="dbg">设计招标信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "DesignBidding")]
        Results<int> UpdateDesignBiddingInfo(DesignBidding dbg);

        /// <summary>获取设计招标信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <returns>设计招标信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "DesignBidding/Infos?projectID={projectID}")]
        Results<DesignBidding> GetDesignBiddingInfos(string projectID);
        #endregion
        //**************************************
        //施工招标管理接口
        //**************************************
        #region 施工招标管理接口
        /// <summary>施工招标信息更新
        /// </summary>
        /// <param name="con">施工招标信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ConstructionBidding")]
        Results<int> UpdateConstructionBiddingInfo(ConstructionBidding con);

        /// <summary>获取施工招标信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>施工招标信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ConstructionBidding/Infos?projectID={projectID}&bidID={bidID}")]
        Results<ConstructionBidding> GetConstructionBiddingInfos(string projectID, string bidID);
        #endregion
        //**************************************
        //工程材料设备招标管理接口
        //**************************************
        #region 工程材料设备管理接口
        /// <summary>工程材料设备信息更新
        /// </summary>
        /// <param name="mbg">工程材料设备信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "MaterialBidding")]
        Results<int> UpdateMaterialBiddingInfo(MaterialBidding mbg);

        /// <summary>获取工程材料设备信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>工程材料设备信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "MaterialBidding/Infos?projectID={projectID}&bidID={bidID}")]
        Results<MaterialBidding> GetMaterialBiddingInfos(string projectID,string bidID);
        #endregion
        //**************************************
        //监理管理接口
        //**************************************
        #region 监理管理接口
        /// <summary>监理信息更新
        /// </summary>
        /// <param name="sbg">监理信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "SupervisionBidding")]
        Results<int> UpdateSupervisionBiddingInfo(SupervisionBidding sbg);

        /// <summary>获取监理信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>监理信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "SupervisionBidding/Infos?projectID={projectID}&bidID={bidID}")]
        Results<SupervisionBidding> GetSupervisionBiddingInfos(string projectID, string bidID);
        #endregion
        //**************************************
        //施工前准备阶段接口
        //**************************************
        #region 施工前准备阶段接口
        //验收交接单
        /// <summary>工程前准备阶段－清理后验收及交接单信息更新
        /// </summary>
        /// <param name="fck">验收交接单信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ConstructionPrepare")]
        Results<int> UpdateConstructionPrepare(FinishCheck fck);
        #endregion
        //**************************************
        //施工阶段接口
        //**************************************
        #region 施工阶段接口
        //施工图技术审查接口
        /// <summary>工程施工阶段－施工图技术审查信息更新
        /// </summary>
        /// <param name="cat">施工图技术审查信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ConstructionChartAudit")]
        Results<int> UpdateConstructionAuditInfo(ConstructionChartAudit cat);

        /// <summary>工程施工阶段－施工图技术审查信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>施工图技术审查信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ConstructionChartAudit/Infos?projectID={projectID}&bidID={bidID}")]
        Results<ConstructionChartAudit> GetConstructionChartAuditInfos(string projectID, string bidID);

        //检查问题接口
        /// <summary>工程施工阶段－施工检查报告信息更新
        /// </summary>
        /// <param name="jdc">施工检查报告</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "JGDataCheck")]
        Results<int> UpdateJGDataCheckInfo(JGDataCheck jdc);

        /// <summary>工程施工阶段－施工检查报告信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <returns>施工检查报告信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "JGDataCheck/Infos?projectID={projectID}")]
        Results<JGDataCheck> GetJGDataCheckInfos(string projectID);

        /// <summary>工程施工阶段－获取工程报表信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>工程报表信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "Construction/Reports?projectID={projectID}&bidID={bidID}")]
        Results<ConstructionReport> GetConstructionReports(string projectID, string bidID);

        /// <summary>工程施工阶段－删除一条工程报表信息
        /// </summary>
        /// <param name="cpt">工程报表信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "Construction/DelReports")]
        Results<int> DelConstructionReports(ConstructionReport cpt);

        /// <summary>工程施工阶段－获取工程手机采集
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>手机采集信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "Construction/MobileEvents?projectID={projectID}&bidID={bidID}")]
        Results<MobileEvents> GetProjectMobileEventsInfo(string projectID, string bidID);

        /// <summary>工程施工阶段－删除手机采集信息
        /// </summary>
        /// <param name="mes">手机采集信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "Construction/DelMobileEvents")]
        Results<int> DelProjectMobileEvents(MobileEvents mes);
        #endregion
        //**************************************
        //竣工验收阶段接口
        //**************************************
        #region 竣工验收阶段接口
        //竣工验收接口
        /// <summary>工程竣工验收阶段－竣工验收信息更新
        /// </summary>
        /// <param name="fck">竣工验收</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "FinishCheck")]
        Results<int> UpdateFinishCheckInfo(FinishCheck fck);

        /// <summary>工程竣工验收阶段－竣工验收信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>竣工验收信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "FinishCheck/Infos?projectID={projectID}&bidID={bidID}")]
        Results<FinishCheck> GetFinishCheckInfos(string projectID, string bidID);

        //管线竣工验收接口
        /// <summary>工程竣工验收阶段管线竣工验收信息更新
        /// </summary>
        /// <param name="psi">管线竣工验收信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "PLineSettle")]
        Results<int> UpdatePLineSettleGDInfo(PipeLineSettleInfo psi);

        /// <summary>工程竣工验收阶段管线竣工验收信息删除
        /// </summary>
        /// <param name="psi">管线竣工验收信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "PLineSettleDel")]
        Results<int> DelPLineSettleGDInfo(PipeLineSettleInfo psi);

        /// <summary>工程竣工验收阶段管线竣工验收信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>管线竣工验收信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PLineSettle/Infos?projectID={projectID}&bidID={bidID}")]
        Results<PipeLineSettleInfo> GetPLineSettleInfos(string projectID, string bidID);

        //施工结算接口
        /// <summary>工程竣工验收阶段施工结算信息更新
        /// </summary>
        /// <param name="cob">施工结算信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ConstructionSettleMent")]
        Results<int> UpdateConstructionSettleMentInfo(ConstructionBidding cob);

        //材料费结算接口
        /// <summary>工程竣工验收阶段材料费结算信息更新
        /// </summary>
        /// <param name="mbd">材料费结算信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "MaterialSettleMent")]
        Results<int> UpdateMaterialSettleMentInfo(MaterialBidding mbd);

        //监理费结算接口
        /// <summary>工程竣工验收阶段监理费结算信息更新
        /// </summary>
        /// <param name="sbd">监理费结算信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "SupervisionSettleMent")]
        Results<int> UpdateSupervisionSettleMentInfo(SupervisionBidding sbd);
        #endregion
        //**************************************
        //项目结算与交接接口
        //**************************************
        #region 项目结算与交接接口
        //工程造价接口
        /// <summary>工程项目结算与交接－工程造价信息更新
        /// </summary>
        /// <param name="pbd">工程造价信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ProjectBudget")]
        Results<int> UpdateProjectBudgetInfo(ProjectBudget pbd);

        /// <summary>工程竣工验收阶段－工程造价信息
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <returns>工程造价信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ProjectBudget/Infos?projectID={projectID}")]
        Results<ProjectBudget> GetProjectBudgetInfos(string projectID);

        //工程移交接口
        /// <summary>工程项目结算与交接－工程移交信息更新
        /// </summary>
        /// <param name="pho">工程移交信息</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ProjectHandOver")]
        Results<int> UpdateProjectHandOverInfo(FinishCheck pho);
        #endregion
        //**************************************
        //工程管理业务操作接口
        //**************************************
        #region 工程管理业务操作接口
        #region 停水验收单
        /// <summary>保存停水验收单
        /// </summary>
        /// <param name="info">停水验收单项目信息</param>
        /// <returns>成功许否标记</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ProjectForm/ApplyStopTable")]
        Status ApplyStopTable(ApplyStopInfo info);
        #endregion
        #region 冲洗消毒申请单
        /// <summary>保存冲洗消毒申请单
        /// </summary>
        /// <param name="info">冲洗消毒申请单项目信息</param>
        /// <returns>成功许否标记</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectForm/ApplyWashTable")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Status ApplyWashTable(ApplyWashInfo info);
        #endregion
        #region 付款申请单
        /// <summary>保存付款申请单
        /// </summary>
        /// <param name="info">付款申请单项目信息</param>
        /// <returns>成功许否标记</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectForm/ApplyPayment")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Status ApplyPayment(ApplyPayMent info);
        #endregion
        #region 工程开/复工申请单
        //工程开/复工申请单
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectForm/ApplyProject")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Status ApplyProject(ApplyProjectInfo info);
        #endregion
        #region 获取信息
        /// <summary>获取工程开/复工申请单
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="caseNum">工作流案卷号</param>
        /// <returns>工程开/复工申请单实体类</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectForm/GetApplyProjectInfo?projectID={projectID}&caseNum={caseNum}")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Results<ApplyProjectInfo> GetApplyProjectInfo(string projectID, string caseNum);

        /// <summary>获取付款申请单
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="caseNum">工作流案卷号</param>
        /// <param name="type">付款类型</param>
        /// <returns>付款申请单实体类</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectForm/GetApplyPayment?projectID={projectID}&caseNum={caseNum}&type={type}")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Results<ApplyPayMent> GetApplyPayment(string projectID, string caseNum, string type);

        /// <summary>获取冲洗消毒申请单
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="caseNum">工作流案卷号</param>
        /// <returns>冲洗消毒申请单实体类</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectForm/GetApplyWash?projectID={projectID}&caseNum={caseNum}")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Results<ApplyWashInfo> GetApplyWash(string projectID, string caseNum);

        /// <summary>获取停水验收单
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="caseNum">工作流案卷号</param>
        /// <returns>停水验收单实体类</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectForm/GetApplyStopWater?projectID={projectID}&caseNum={caseNum}")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Results<ApplyStopInfo> GetApplyStopWater(string projectID, string caseNum);
        #endregion
        #region 修改信息
        /// <summary>修改冲消毒用水通知单
        /// </summary>
        /// <param name="ID">记录ID(这个ID对应GL_ApplyWash的记录ID)</param>
        /// <param name="price">单价</param>
        /// <param name="num">数量</param>
        /// <param name="sum">合计价格</param>
        /// <returns>成功与否标记</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectForm/UpdateApplyWashInfo?ID={ID}&price={price}&num={num}&sum={sum}")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Status UpdateApplyWashInfo(string ID, float price, float num, float sum);

        /// <summary>修改突发事件停水通知单
        /// </summary>
        /// <param name="ID">记录ID(这个ID对应GL_ApplyStopWater的记录ID)</param>
        /// <param name="price">单价</param>
        /// <param name="num">数量</param>
        /// <param name="sum">合计价格</param>
        /// <returns>成功与否</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectForm/UpdateApplyStopWaterInfo?ID={ID}&price={price}&num={num}&sum={sum}")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Status UpdateApplyStopWaterInfo(string ID, float price, float num, float sum);

        /// <summary>修改付款申请单(这个ID对应GL_ApplyPayMent的记录ID)
        /// </summary>
        /// <param name="ID">记录ID</param>
        /// <param name="money">付款金额</param>
        /// <returns>成功与否</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectForm/UpdateApplyPaymentInfo?ID={ID}&money={money}")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Status UpdateApplyPaymentInfo(string ID, string money);

        /// <summary>修改工程开/复工申请单(这个ID对应GL_Project的记录ID)
        /// </summary>
        /// <param name="ID">记录ID</param>
        /// <param name="money">金额(小写)</param>
        /// <param name="moneyUpper">金额(大写)</param>
        /// <returns>成功与否</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectForm/UpdateProjectPaymentInfo?ID={ID}&money={money}&moneyUpper={moneyUpper}")]
        [CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction)]
        Status UpdateProjectPaymentInfo(string ID, string money, string moneyUpper);
        #endregion
        #endregion
        //**************************************
        //工程管理统计报表接口
        //**************************************
        #region 工程管理统计报表接口
        #region 工程进度付款报表
        /// <summary>工程进度付款报表
        /// </summary>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectNo">工程编号</param>
        /// <param name="applyStartDate">申请开始时间</param>
        /// <param name="applyEndDate">申请结束时间</param>
        /// <param name="type">付款类型：1 工程进度付款  2 预付款  3 索赔款  4 质保金  5 工程价款</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <returns>进度付款报表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "QueryStatistic/GetProjectProgressPaymentList?projectName={projectName}&projectNo={projectNo}&applyStartDate={applyStartDate}&applyEndDate={applyEndDate}&type={type}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<ProjectProgressPayment> GetProjectProgressPaymentList(string projectName, string projectNo, string applyStartDate,string applyEndDate,string type, string pageSize, string pageIndex, string sortFields, string direction);
        #endregion
        #region 工程用水记录报表
        /// <summary>工程用水记录报表
        /// </summary>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectNo">工程编号</param>
        /// <param name="applyType">申请类型：1 冲洗消毒申请单 2 突发时间停水通知单</param>
        /// <param name="applyYear">申请年</param>
        /// <param name="applyMonth">申请月</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <returns>工程用水记录报表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "QueryStatistic/GetProjectWaterUsageList?projectName={projectName}&projectNo={projectNo}&applyType={applyType}&applyYear={applyYear}&applyMonth={applyMonth}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        StatisticResults<ProjectWaterUsage> GetProjectWaterUsageList(string projectName, string projectNo, string applyType, string applyYear, string applyMonth, string pageSize, string pageIndex, string sortFields, string direction);
        #endregion
        #region 核批表统计报表
        /// <summary>核批表统计报表
        /// </summary>
        /// <param name="userID">登录表ID</param>
        /// <param name="formApprovalType">核批表类型：1 用水计划申请单 2 停水验收单 3 冲洗消毒申请单 4 竣工验收单 5 管线开/复工申请单 6 付款申请单 7 突发事件停水通知单 8 主体工程开/复工申请单</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectNo">工程编号</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <returns>核批表统计报表</returns>
        [OperationContract,CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "QueryStatistic/{userID}/GetVerifiedFormList?formApprovalType={formApprovalType}&projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<ProjectVerifiedForm> GetVerifiedFormList(string userID, string formApprovalType, string projectName, string projectNo, string pageSize, string pageIndex, string sortFields, string direction);
        #endregion
        #region
        /// <summary>工作报表-人员照片上报数量汇总
        /// </summary>
        /// <param name="fromDate">查询起始时间</param>
        /// <param name="toDate">查询结束时间</param>
        /// <param name="departName">单位名称</param>
        /// <param name="userName">姓名</param>
        /// <param name="isExport">是否导出</param>
        /// <param name="xlsName">工作表名称</param>
        /// <param name="isQueryAll">是否全部</param>
        /// <returns>工程报表实体类</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), Description("工作报表-人员照片上报数量汇总"), WebInvoke(Method = "GET", UriTemplate = "QueryStatistic/GetUserPhotoUploadData?fromDate={fromDate}&toDate={toDate}&departName={departName}&userName={userName}&isExport={isExport}&xlsName={xlsName}&isQueryAll={isQueryAll}")]
        Results<string> GetUserPhotoUploadData(string fromDate, string toDate, string departName, string userName, string isExport, string xlsName, string isQueryAll);
        #endregion
        #endregion
        //**************************************
        //工程材料备案管理
        //**************************************
        #region 工程前期材料管理
        /// <summary>获取用户已上报或已核查的材料信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="queryType">查询类型</param>
        /// <param name="materialType">材料类型</param>
        /// <param name="materialName">材料名称</param>
        /// <param name="materialMan">上报人名称</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectID">工程文件号</param>
        /// <param name="printStatus">打印状态选项</param>
        /// <param name="applyStatus">审批状态选项</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面下标</param>
        /// <param name="sortFields">排序字段名</param>
        /// <param name="direction">降序或者升序</param>
        /// <returns>材料信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "MaterialManage/{UserId}/GetAppliedOrSupervisedMaterial?queryType={queryType}&materialType={materialType}&materialName={materialName}&materialMan={materialMan}&projectName={projectName}&projectID={projectID}&printStatus={printStatus}&applyStatus={applyStatus}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<AppliedMaterial> GetAppliedOrSupervisedMaterial(string userId, string queryType, string materialType, string materialName, string materialMan, string projectName, string projectID, string printStatus, string applyStatus, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>材料核查操作
        /// </summary>
        /// <param name="obj">材料批量核查对象</param>
        /// <returns>返回操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "MaterialManage/MaterialMiscOp")]
        MiscObj MaterialMiscOp(MiscObj obj);

        /// <summary>获取材料库存信息
        /// </summary>
        /// <param name="userId">调取用户ID</param>
        /// <param name="queryType">查询类型</param>
        /// <param name="materialType">材料类型</param>
        /// <param name="materialName">材料名称</param>
        /// <param name="materialSpec">规格型号</param>
        /// <param name="extralProjectType">工程管理类型</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">分页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">降序或者升序</param>
        /// <returns>返回材料库存信息</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "MaterialManage/{UserId}/GetMaterialStorage?queryType={queryType}&materialType={materialType}&materialName={materialName}&materialSpec={materialSpec}&extralProjectType={extralProjectType}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<AppliedMaterial> GetMaterialStorage(string userId, string queryType, string materialType, string materialName, string materialSpec, string extralProjectType, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>生成新的材料类型实体
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="typeName">自定义工程名称</param>
        /// <returns>GUID码</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "MaterialManage/{UserId}/GenerateNewMaterialType?typeName={typeName}")]
        string GenerateNewMaterialType(string userId, string typeName);
        
        /// <summary>目前只是编辑材料申请表信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="ml">材料申请表对象</param>
        /// <returns>操作码,0-成功 1-失败</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "MaterialManage/{UserId}/EditMaterial")]
        Results<int> EditMaterial(string userId, AppliedMaterial ml);

        /// <summary>查询环节材料备案信息
        /// </summary>
        /// <param name="userId">相关用户ID 对应于 I_LoginManAndCaseRole</param>
        /// <param name="queryType">查询类型：0-查询历史打印材料申请表</param>
        /// <param name="materialType">查询指定材料类型</param>
        /// <param name="materialName">查询指定材料名</param>
        /// <param name="materialMan">查询指定上报人名</param>
        /// <param name="projectName">查询指定工程名称</param>
        /// <param name="projectID">查询指定工程文件号</param>
        /// <param name="printStatus">打印状态选项：0-未打印 1-已打印</param>
        /// <param name="applyStatus">审批状态：0-上报 1-核查</param>
        /// <param name="planName">用水计划选项：-1 全部 0 无计划用水 1 计划用水</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">要查询的页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或者降序</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "MaterialManage/{UserId}/GetAppliedOrSupervisedMaterialApply?planName={planName}&queryType={queryType}&materialType={materialType}&materialName={materialName}&materialMan={materialMan}&projectName={projectName}&projectID={projectID}&printStatus={printStatus}&applyStatus={applyStatus}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<AppliedMaterial> GetAppliedOrSupervisedMaterialApply(string planName, string userId, string queryType, string materialType, string materialName, string materialMan, string projectName, string projectID, string printStatus, string applyStatus, int pageSize, int pageIndex, string sortFields, string direction);

        /// <summary>查询打印状态下材料备案信息
        /// </summary>
        /// <param name="userId">相关用户ID 对应于 I_LoginManAndCaseRole</param>
        /// <param name="printStatus">查询指定打印状态：已打印 未打印 空字符串查询全部</param>
        /// <param name="prjName">查询指定指定工程名</param>
        /// <param name="applyDate1">查询指定起止日期</param>
        /// <param name="applyDate2">查询指定截至日期</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">要查询的页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或者降序</param>
        /// <returns>材料信息列表对象</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "MaterialManage/{UserId}/GetAppliedOrSupervisedMaterialPrint?printStatus={printStatus}&prjName={prjName}&applyDate1={applyDate1}&applyDate2={applyDate2}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<AppliedMaterial> GetAppliedOrSupervisedMaterialPrint(string userId, string printStatus, string prjName, string applyDate1, string applyDate2, int pageSize, int pageIndex, string sortFields, string direction);
        #endregion
        //**************************************
        //工程管线施工期标段划分 
        //**************************************
        #region 工程管线施工期标段划分
        /// <summary>获取用户相关的主体工程列表
        /// </summary>
        /// <param name="userID">客户端登录名ID</param>
        /// <param name="projectName">工程名称，支持模糊检索</param>
        /// <param name="projectNo">工程编号，支持模糊检索</param>
        /// <param name="pageSize">页面尺寸</param>
        /// <param name="pageIndex">页面下标</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="activeName">按照状态获取项目信息</param>
        /// <returns>操作执行结果</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/BidSectionProject?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}")]
        Results<ProjectCaseInfo> GetBidSectionProject(string userID, string projectName, string projectNo, string pageSize, string pageIndex, string sortFields, string direction, string activeName);

        /// <summary>获取指定主体工程的标段划分总情况
        /// </summary>
        /// <param name="userID">客户端登录名ID</param>
        /// <param name="projectID">主体工程编号</param>
        /// <returns>操作执行结果</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/AllBidSection?projectID={projectID}")]
        Results<BidSectionCaseInfo> GetProjectAllBidSectionInfo(string userID, string projectID);

        /// <summary>为指定的主体工程编号增加指定数量的新的标段
        /// </summary>
        /// <param name="bci">包含编号数量及编制人</param>
        /// <returns>成功与否</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog), WebInvoke(Method = "POST", UriTemplate = "NewBidSection")]
        Results<int> InsertNewBidSectionForProject(BidSectionCaseInfo bci);

        /// <summary>删除工程对应的标段信息
        /// </summary>
        /// <param name="bci">要删除的标段编码信息</param>
        /// <returns>操作码</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog), WebInvoke(Method = "POST", UriTemplate = "DelBidSection")]
        Results<int> DeleteProjectBidSection(BidSectionCaseInfo bci);

        /// <summary>获取施工期新标段信息
        /// </summary>
        /// <param name="userID">登录客户端ID</param>
        /// <param name="activeName">环节名：标段组卷/标段确认审批/项目组卷/部门审批/中心批准/标段归档/主体工程归档(-2 全部)</param>
        /// <param name="projectName">名称</param>
        /// <param name="projectNo">编号</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">分页编码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方法</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "PipeLine/{userID}/BidMergedProject?projectName={projectName}&projectNo={projectNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&activeName={activeName}")]
        Results<ProjectCaseInfo> GetBidMergedProjects(string userID, string projectName, string projectNo, string pageSize,string pageIndex, string sortFields, string direction, string activeName);
        #endregion
        //***********************************
        //工程管线施工期进度管理
        //***********************************
        #region 工程管线施工期进度管理
        /// <summary>编辑施工期进度信息
        /// </summary>
        /// <param name="cpr">施工期进度信息</param>
        /// <returns>成功与否</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog), WebInvoke(Method = "POST", UriTemplate = "ConstructionProgress")]
        Results<int> EditConstructionProgress(ConstructionProgress cpr);

        /// <summary>删除施工期进度信息
        /// </summary>
        /// <param name="cpr">施工期进度信息</param>
        /// <returns>成功与否</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ConstructionProgress/DelProgress")]
        Results<int> DelConstructionProgress(ConstructionProgress cpr);

        /// <summary>获取施工期进度信息
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID</param>
        /// <returns>施工期进度实体类</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ConstructionProgress/Infos?projectID={projectID}&bidID={bidID}")]
        Results<ConstructionProgress> GetConstructionProgressInfos(string projectID, string bidID);

        /// <summary>获取施工期材料用量统计信息
        /// </summary>
        /// <param name="projectID">主体工程编号</param>
        /// <param name="bidID">标段编号</param>
        /// <returns>操作执行结果</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ConstructionMaterial/Lists?projectID={projectID}&bidID={bidID}")]
        Results<MaterialUsed> GetConstructionMaterialLists(string projectID, string bidID);
        #endregion
        //*********************************************
        //工程费用管理
        //*********************************************
        #region 工程费用管理
        /// <summary>获取工程支出费用表
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="payoutType">工程支出费用类别：1-工程进度款，2-预付款，3-质保金，4-工程变更款，5-工程索赔款，6-比选费用，7-其他支出费用</param>
        /// <param name="receiveDepartment">收款单位</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">分页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <returns>工程支出费用表</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ProjectFeeManage/GetPayoutFeeList?projectID={projectID}&payoutType={payoutType}&receiveDepartment={receiveDepartment}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        StatisticResults<PayoutFeeInfo> GetPayoutFeeList(string projectID, string payoutType, string receiveDepartment, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>增加或修改工程支出费用
        /// </summary>
        /// <param name="feeInfo">工程支出费用信息</param>
        /// <returns>返回状态码</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ProjectFeeManage/AddOrUpdateProjectPayoutFee")]
        Status AddOrUpdateProjectPayoutFee(PayoutFeeInfo feeInfo);

        /// <summary>删除工程支出费用
        /// </summary>
        /// <param name="feeId">费用ID</param>
        /// <returns>返回符合状态码</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ProjectFeeManage/DeleteProjectPayoutFee?feeId={feeId}")]
        int DeleteProjectPayoutFee(int feeId);

        /// <summary>获取工程收入费用表
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="incomeType">工程收入费用类别：1-设计费，2-咨询测绘费，3-现场勘察费，4-其他收入费用</param>
        /// <param name="payoutDepartment">支出单位</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">分页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序降序</param>
        /// <returns>工程收入费用表</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ProjectFeeManage/GetIncomeFeeList?projectID={projectID}&incomeType={incomeType}&payoutDepartment={payoutDepartment}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        StatisticResults<IncomeFeeInfo> GetIncomeFeeList(string projectID, string incomeType, string payoutDepartment, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>增加或修改工程收入费用
        /// </summary>
        /// <param name="feeInfo">工程收入费用信息</param>
        /// <returns>返回状态码</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "ProjectFeeManage/AddOrUpdateProjectIncomeFee")]
        Status AddOrUpdateProjectIncomeFee(IncomeFeeInfo feeInfo);

        /// <summary>删除工程收入费用
        /// </summary>
        /// <param name="feeId">费用ID</param>
        /// <returns>返回符合状态码</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ProjectFeeManage/DeleteProjectIncomeFee?feeId={feeId}")]
        int DeleteProjectIncomeFee(int feeId);
        #endregion
        //*****************************
        //工程管理代办工作表
        //*****************************
        #region 工程管理代办工作表
        /// <summary>获取项目管理待办工作
        /// </summary>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectCode">工程编号</param>
        /// <param name="operateMan">操作人</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="pageSize">分页尺寸</param>
        /// <param name="pageIndex">分页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">降序或顺序</param>
        /// <returns>项目管理待办工作表</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "WorkReport?projectName={projectName}&projectCode={projectCode}&operateMan={operateMan}&startTime={startTime}&endTime={endTime}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<WorkReport> GetProjectWorkReport(string projectName, string projectCode, string operateMan, string startTime, string endTime, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>插入或修改项目管理待办工作
        /// </summary>
        /// <param name="wpt">项目管理待办工作表</param>
        /// <returns>成功与否</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "POST", UriTemplate = "WorkReport")]
        Results<int> UpdateProjectWorkReport(WorkReport wpt);

        /// <summary>获取工程进度计划计划用水
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="bidID">标段编号，没有默认为0</param>
        /// <returns>工程进度与计划用水</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "WashAndProgress?projectID={projectID}&bidID={bidID}")]
        Results<string> GetProgressAndWashOfProject(string projectID, string bidID);

        /// <summary>工程管理待办工作表导出Excel
        /// </summary>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectCode">工程编号</param>
        /// <param name="operateMan">操作人</param>
        /// <param name="date">当前日期</param>
        /// <returns>操作状态</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "ExportWorkReportXls?projectName={projectName}&projectCode={projectCode}&operateMan={operateMan}&date={date}")]
        Results<string> ExportWorkReportToXls(string projectName, string projectCode, string operateMan, string date);

        /// <summary>获取工程管理待办工作操作人
        /// </summary>
        /// <returns>操作人表</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "WorkReportMan")]
        Results<string> GainWorkReportMen();

        /// <summary>删除工程管理待办工作表
        /// </summary>
        /// <param name="ID">记录ID</param>
        /// <returns>成功与否</returns>
        [OperationContract, CityOperationInterceptor(InterceptionType.RunAndOutputLog | InterceptionType.Transaction), WebInvoke(Method = "GET", UriTemplate = "DeleteWorkReport?ID={ID}")]
        Results<int> DeleteWorkReports(string ID);
        #endregion
    }
}
