using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using AldeLia;
using RalveNia.DAL.Common_Model.Security;
using CityServer.LogManager;

namespace TelnoDex
{
    /// <summary>
    /// 将动态库中的程序和接口解耦
    /// </summary>
    public class CaseManagerInjection : MarshalByRefObject
    {
        #region 事件相关

        /// <summary>
        /// 事件上报前置操作
        /// </summary>
        /// <param name="param">事件上报传入参数</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">自动生成的事件编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public virtual bool BeforeEventReport(EventInfoPostParam param, string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 事件上报后置操作
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public virtual bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 事件编辑后置操作
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public virtual bool AfterEventEdit(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 事件撤销前置操作
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <param name="uid">当前用户账号</param>
        /// <returns></returns>
        public virtual bool BeforeDrawbackEvent(string eventCode, string eventName, string eventMainTable,string uid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 事件撤销后置操作
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="uid">当前用户账号</param>
        public virtual void AfterDrawbackEvent(string eventCode, string eventName, string eventMainTable,string uid)
        {
        }

        /// <summary>
        /// 事件删除前置操作
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public virtual bool BeforeDeleteEventData(string eventCode, string eventName, string eventMainTable, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 事件删除后置操作
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        public virtual void AfterDeleteEventData(string eventCode, string eventName, string eventMainTable)
        {
        }

        /// <summary>
        /// 编辑事件状态前置操作
        /// </summary>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">事件编号（EVENTCODE）</param>
        /// <param name="eventStatus">事件状态值</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public virtual bool BeforeEditEventState(string eventMainTable, string eventCode, string eventStatus, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 编辑事件状态后置操作
        /// </summary>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">事件编号（EVENTCODE）</param>
        /// <param name="eventStatus">事件状态</param>
        /// <param name="reason">应是未通过原因</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public virtual bool AfterEditEventState(string eventMainTable, string eventCode, string eventStatus, string reason, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        #endregion

        #region 案件流转相关

        /// <summary>
        /// 案件创建前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public virtual bool BeforeCreate(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";

            return true;
        }

        /// <summary>
        /// 案件创建后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        public virtual void AfterCreate(FlowInfoPostParam param)
        {
        }

        /// <summary>
        /// 保存流程节点信息前执行
        /// </summary>
        /// <param name="param">流程相关参数</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public virtual bool BeforeSaveFlowNodeData(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";

            return true;
        }

        /// <summary>
        /// 保存流程节点信息后执行
        /// </summary>
        /// <param name="param">流程相关参数</param>
        public virtual void AfterSaveFlowNodeData(FlowInfoPostParam param)
        {
        }

        /// <summary>
        /// 案件移交前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public virtual bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";

            return true;
        }

        /// <summary>
        /// 案件移交后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        public virtual void AfterHandover(FlowInfoPostParam param)
        {
        }

        /// <summary>
        /// 案件（流程）撤回前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public virtual bool BeforeHandback(CaseInfo param, out string errMsg)
        {
            errMsg = "";

            return true;
        }

        /// <summary>
        /// 案件（流程）撤回后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        public virtual void AfterHandback(CaseInfo param)
        {
        }

        /// <summary>
        /// 案件（流程）撤销前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public virtual bool BeforeDrawBack(CaseInfo param, out string errMsg)
        {
            errMsg = "";

            return true;
        }

        /// <summary>
        /// 案件（流程）撤销后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        public virtual void AfterDrawBack(CaseInfo param, out string errMsg)
        {
            errMsg = "";
        }

        /// <summary>
        /// 归档前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public virtual bool BeforeFinish(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";

            return true;
        }

        /// <summary>
        /// 归档后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        public virtual void AfterFinish(FlowInfoPostParam param)
        {
        }

        #endregion

        #region 添加、编辑、删除前后置操作

        /// <summary>
        /// 表插入行前执行本方法
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="nodeMeta">流程节点对象</param>
        /// <param name="eventTableName">事件表名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="operUid">用户UID</param>
        public virtual bool BeforeTableInsert(string tableName, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 表插入行后执行本方法
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">新添加的记录的ID</param>
        /// <param name="nodeMeta">流程节点对象</param>
        /// <param name="eventTableName">事件表名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="operUid">用户UID</param>
        public virtual bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 表编辑行前执行本方法
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="key">主键名</param>
        /// <param name="value">主键值</param>
        /// <param name="nodeMeta">流程节点对象</param>
        /// <param name="operUid">当前登录用户UID</param>
        public virtual bool BeforeTableEdit(string tableName, string key, string value, FlowNodeMeta nodeMeta, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 表编辑行后执行本方法
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="key">主键名</param>
        /// <param name="value">主键值</param>
        /// <param name="nodeMeta">流程节点对象</param>
        /// <param name="operUid">当前登录用户UID</param>
        public virtual bool AfterTableEdit(string tableName, string key, string value, FlowNodeMeta nodeMeta, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 表删除行前执行本方法
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="operUid"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public virtual bool BeforeTableDelete(string tableName, string id, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 表删除行后执行本方法
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="operUid"></param>
        public virtual bool AfterTableDelete(string tableName, string id, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        #endregion

        #region 登录相关
        /// <summary>
        /// 用户登录检查
        /// </summary>
        /// <param name="loginType"></param>
        /// <param name="ul"></param>
        /// <returns></returns>
        public virtual CheckType LoginCheck(string loginType, UserLogin ul, out string userInfo, out string msg)
        {
            userInfo = "";
            msg = "";
            return CheckType.TRUE;
        }
        #endregion

        #region 获取下一办理人相关

        /// <summary>
        /// 获取下一办理人树之前
        /// </summary>
        /// <param name="step">步骤信息</param>
        /// <param name="flowName">流程名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="stepID">当前正在执行的步骤ID</param>
        /// <param name="direction">1：查询同环节下一部门；2：查询下一环节的部门；3：查询下一环节的办理人</param>
        /// <param name="station">目标环节</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <param name="tvs">参数列表</param>
        /// <returns></returns>
        public virtual bool BeforeGetHandoverTree(ref MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 获取下一办理人树后
        /// </summary>
        /// <param name="node">树结构</param>
        /// <param name="step">步骤实例</param>
        /// <param name="flowName">流程名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="stepID">步骤ID</param>
        /// <param name="direction">1：查询同环节下一部门；2：查询下一环节的部门；3：查询下一环节的办理人</param>
        /// <param name="station">环节ID</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <param name="tvs">参数列表</param>
        /// <returns></returns>
        public virtual bool AfterGetHandoverTree(ref TreeNodeSerializable node, MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        #endregion

        #region 移动端相关

        /// <summary>
        /// 获取区属单位节点树之前执行
        /// </summary>
        /// <param name="node">区属单位节点树</param>
        /// <param name="values">节点参数列表</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">当前登录人ID</param>
        /// <param name="station">发起环节</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>true:执行后续操作 false: 不执行后续操作</returns>
        public virtual bool BeforeGetSecondNodeMenTreeByStation(ref TreeNodeSerializable node, List<TableValue> values, string flowName, string userID, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 获取区属单位节点树之后执行
        /// </summary>
        /// <param name="node">区属单位节点树</param>
        /// <param name="values">节点参数列表</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">当前登录人ID</param>
        /// <param name="station">发起环节</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        public virtual void AfterGetSecondNodeMenTreeByStation(ref TreeNodeSerializable node, List<TableValue> values, string flowName, string userID, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
        }

        #endregion

        #region 自动生成编号
        /// <summary>
        /// 创建案件编号
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>案件编号</returns>
        public virtual string CreateCustormCaseNo(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            return "";
        }

        /// <summary>
        /// 创建事件编号
        /// </summary>
        /// <param name="param">事件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public virtual bool CreateCustormEventNo(EventInfoPostParam param,out string eventCode, out string errMsg)
        {
            errMsg = "";
            eventCode = "";
            return false;
        }
        #endregion


        #region 维护管理相关

        /// <summary>
        /// 维护反馈前执行
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bizName"></param>
        /// <param name="accountTable"></param>
        /// <param name="taskTable"></param>
        /// <param name="feedBackTable"></param>
        /// <param name="taskCode"></param>
        /// <param name="carePersonID"></param>
        /// <returns></returns>
        public virtual bool BeforeMaintenanceFeedback(FeedbackData data, string bizName, string accountTable, string taskTable, string feedBackTable, string taskCode, string carePersonID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 维护反馈后执行
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bizName"></param>
        /// <param name="accountTable"></param>
        /// <param name="taskTable"></param>
        /// <param name="feedBackTable"></param>
        /// <param name="taskCode"></param>
        /// <param name="carePersonID"></param>
        /// <returns></returns>
        public virtual bool AfterMaintenanceFeedback(FeedbackData data, string bizName, string accountTable, string taskTable, string feedBackTable, string taskCode, string carePersonID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return true;
        }
        #endregion

        #region 附件相关

        /// <summary>
        /// 案件附件前执行
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public virtual bool BeforeWFCaseDeposit(CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 案件附件后执行
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <param name="errMsg"></param>
        public virtual void AfterWFCaseDeposit(CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
        }

        /// <summary>
        /// 生成维护工单后执行
        /// </summary>
        /// <param name="accouctId">设施ID</param>
        /// <param name="bizName">专业</param>
        /// <param name="planType">计划类型</param>
        /// <param name="maintainCycle">维护周期</param>
        /// <param name="taskId">生成工单ID</param>
        /// <param name="taskTable">生产的工单表</param>
        /// <param name="errMsg"></param>
        public virtual void AfterMaintanceTaskCreate(
            string bizName, long accouctId, string planType, string accoutTableName, string maintainCycle,string planStartTime,string planEndTime,
            long taskId, string taskTable, out string errMsg)
        {
            errMsg = "";
        }

        /// <summary>
        /// 生成维护工单前执行
        /// </summary>
        /// <param name="id"></param>
        /// <param name="businessName"></param>
        /// <param name="errMsg"></param>
        public virtual bool BeforeMaintanceTaskCreate(int id, string businessName, out string errMsg )
        {
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 重新生成后继工单后执行
        /// </summary>
        /// <param name="accountTable">维护台账表</param>
        /// <param name="taskTable">生成任务表</param>
        /// <param name="Cycle">维护周期</param>
        /// <param name="planType">计划类型</param>
        /// <param name="TaskCode">生成任务表编号</param>
        /// <param name="errMsg">异常信息</param>
        public virtual void ModifyMaintenanceTasksAfterFeedback(string accountTable, string taskTable, string Cycle, string planType, string TaskCode, out string errMsg)
        {
            errMsg = "";
        }

        #endregion

        #region 其他

        /// <summary>
        /// (养护单位)养护生产工单前执行
        /// </summary>
        /// <param name="userID">当前登录人</param>
        /// <param name="bizName">专业代码</param>
        /// <param name="taskTable">任务表</param>
        /// <param name="list">待生产工单集合</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public virtual bool BeforeCreateStationYHTasks(string userID, string bizName, string taskTable, ref List<StationTaskInfo> list, out string errMsg)
        {
            errMsg = "";
            return true;
        }

        /// <summary>
        /// (养护单位)养护生产工单后执行
        /// </summary>
        /// <param name="userID">当前登录人</param>
        /// <param name="bizName">专业代码</param>
        /// <param name="taskTable">任务表</param>
        /// <param name="list">待生产工单集合</param>
        /// <param name="errMsg">异常信息</param>
        public virtual void AfterCreateStationYHTasks(string userID, string bizName, string taskTable, List<StationTaskInfo> list, out string errMsg)
        {
            errMsg = "";
        }

        /// <summary>
        /// 案件阅读前执行
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <param name="errMsg"></param>
        public virtual bool BeforeReadCase(CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 案件阅读后执行
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <param name="errMsg"></param>
        public virtual void AfterReadCase(CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
        }

        /// <summary>
        /// 自定义步骤环节传值
        /// </summary>
        /// <param name="param">传入参数</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>设置是否产生步骤实例：true不产生，false产生</returns>
        public virtual bool CustomPostFlowNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return false;
        }

        /// <summary>
        /// 自定义当前步骤退回
        /// </summary>
        /// <param name="caseInfo">案件相关属性</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public virtual bool CustomCaseHandBack(CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
            return false;
        }

        /// <summary>
        /// 热线登记导入以前执行
        /// </summary>
        /// <param name="data">上传文件的数据</param>
        /// <param name="eventName">导入表</param>
        /// <param name="flowName">流程名</param>
        /// <param name="values">可能会转换后的值</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>true:导入数据 false:不导入数据</returns>
        public virtual bool BeforeHotlineImport(List<TableValue> data, string eventName, string flowName, out List<TableValue> values, out string errMsg)
        {
            errMsg = "";
            values = new List<TableValue>();
            return true;
        }

        /// <summary>
        /// 热线登记导入以后执行
        /// </summary>
        /// <param name="data">上传文件的数据</param>
        /// <param name="eventName">导入表</param>
        /// <param name="flowName">流程名</param>
        public virtual void AfterHotlineImport(List<TableValue> data, string eventName, string flowName)
        {
        }

        /// <summary>
        /// 设施反馈完返回第二次的设施号
        /// </summary>
        /// <param name="flowNodeMeta">当前环节</param>
        /// <param name="feedbackTable">反馈表</param>
        /// <param name="feedbackId">反馈表编号</param>
        /// <param name="accountTable">台账表</param>
        /// <param name="deviceId">设施编号</param>
        /// <param name="userID">当前登录人ID</param>
        public virtual void AfterDeviceFeedBackData(FlowNodeMeta flowNodeMeta,
            string feedbackTable, string feedbackId, string accountTable,
            string deviceId, string userID)
        {
        }
        #endregion

    }

    /// <summary>
    /// Static entry points the server calls. Every method here resolves a fresh hook object through
    /// GetInjection and forwards its arguments unchanged, so the add-on's overrides decide each
    /// result. No instance is cached: each call loads the assembly by name and scans and constructs
    /// again, so a derived class keeps no state between calls through this type.
    /// </summary>
    public static class Interface
    {
        /// <summary>
        /// Returns the first type in the named assembly that derives from CaseManagerInjection,
        /// created with its public parameterless constructor. Only the file name without extension
        /// is used, so "Site.dll", "bin\\Site.dll" and "Site" all resolve the same way, through the
        /// runtime's normal assembly probing and not by path.
        /// </summary>
        public static CaseManagerInjection GetInjection(string dllName)
        {
            Assembly assem;
            // The parts are built into this one assembly: the hooks a name gives are the subclass in
            // the namespace of that name ("CityServer.GARRENIX.dll": CityServer.GARRENIX.PatrolInterface).
            Type own = OwnInjection(Path.GetFileNameWithoutExtension(dllName));
            if (own != null)
            {
                return (CaseManagerInjection)Activator.CreateInstance(own);
            }
            // Assembly.Load takes a display name, so a directory or extension left in dllName
            // would make the load fail. A null dllName makes Path.GetFileNameWithoutExtension
            // return null, and Assembly.Load then throws.
            assem = Assembly.Load(Path.GetFileNameWithoutExtension(dllName));
            // A part built into this one program (named in the MergedAssemblies setting) is the types of its namespace.
            string part = assem.GetName().Name.Equals(Path.GetFileNameWithoutExtension(dllName), StringComparison.OrdinalIgnoreCase) ? null : Path.GetFileNameWithoutExtension(dllName);
            // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot be
            // loaded, even a type that does not derive from the base, so a single broken
            // dependency stops every hook.
            foreach (Type t in assem.GetTypes())
            {
                // IsSubclassOf is false for CaseManagerInjection itself. It is true for indirect
                // subclasses and for abstract ones, and CreateInstance on an abstract type throws.
                // When several subclasses exist, the pick follows GetTypes order, which the
                // runtime does not guarantee.
                if (t.IsSubclassOf(typeof(CaseManagerInjection)) && (part == null || t.Namespace == part))
                {
                    // The derived type needs a public parameterless constructor. An exception
                    // thrown inside that constructor reaches the caller wrapped in
                    // TargetInvocationException.
                    return (CaseManagerInjection)Activator.CreateInstance(t);
                }
            }
            // An assembly with no subclass throws instead of falling back to the default hooks, so
            // every call that names this dllName fails.
            throw new NotImplementedException("接口DLL中没有派生自 CaseManagerInjection 的对象。");
        }

        private static Type OwnInjection(string name)
        {
            Type[] types;
            try
            {
                types = typeof(CaseManagerInjection).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types;
            }
            foreach (Type t in types)
            {
                if (t != null && t.Namespace == name && t.IsSubclassOf(typeof(CaseManagerInjection)))
                {
                    return t;
                }
            }
            // A DLL whose one hook class stands in a namespace under its name (033's CityServer.SelveLia.Device.dll:
            // CityServer.SelveLia.Device.Interface.PatrolInterface).
            Type[] under = types.Where(t => t != null && t.Namespace != null && t.Namespace.StartsWith(name + ".") && t.IsSubclassOf(typeof(CaseManagerInjection))).ToArray();
            return under.Length == 1 ? under[0] : null;
        }

        #region 事件相关

        /// <summary>
        /// 事件上报前置操作
        /// </summary>
        /// <param name="param">事件上报传入参数</param>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">自动生成的事件编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public static bool BeforeEventReport(EventInfoPostParam param, string dllName, string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            // The default override returns true with status "0000". A false result or another
            // status code comes only from the add-on.
            return GetInjection(dllName).BeforeEventReport(param, eventName, eventMainTable, eventCode, out statusCode, out  errMsg);
        }

        /// <summary>
        /// 事件上报后置操作
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">自动生成的事件编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public static bool AfterEventReport(string dllName, string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            return GetInjection(dllName).AfterEventReport(eventName, eventMainTable, eventCode, out statusCode, out  errMsg);
        }

        /// <summary>
        /// 事件编辑后置操作
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">自动生成的事件编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public static bool AfterEventEdit(string dllName, string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            return GetInjection(dllName).AfterEventEdit(eventName, eventMainTable, eventCode, out statusCode, out  errMsg);
        }
        /// <summary>
        /// 事件撤销前置操作
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>true:继续执行 false:向客户端返回执行失败</returns>
        public static bool BeforeDrawbackEvent(string dllName, string eventCode, string eventName, string eventMainTable, string uid, out string statusCode, out string errMsg)
        {
            return GetInjection(dllName).BeforeDrawbackEvent(eventCode, eventName, eventMainTable, uid, out statusCode, out errMsg);
        }

        /// <summary>
        /// 事件撤销后置操作
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="uid">当前登录用户UID</param>
        public static void AfterDrawbackEvent(string dllName, string eventCode, string eventName, string eventMainTable,string uid)
        {
            GetInjection(dllName).AfterDrawbackEvent(eventCode, eventName, eventMainTable,uid);
        }

        /// <summary>
        /// 事件删除前置操作
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>true:继续执行 false:向客户端返回执行失败</returns>
        public static bool BeforeDeleteEventData(string dllName, string eventCode, string eventName, string eventMainTable, out string statusCode, out string errMsg)
        {
            return GetInjection(dllName).BeforeDeleteEventData(eventCode, eventName, eventMainTable, out statusCode, out errMsg);
        }


        /// <summary>
        /// 事件删除后置操作
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表名称</param>
        public static void AfterDeleteEventData(string dllName, string eventCode, string eventName, string eventMainTable)
        {
            GetInjection(dllName).AfterDeleteEventData(eventCode, eventName, eventMainTable);
        }
        /// <summary>
        /// 编辑事件状态前置操作
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">事件编号（EVENTCODE）</param>
        /// <param name="eventStatus">事件状态值</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public static bool BeforeEditEventState(string dllName, string eventMainTable, string eventCode, string eventStatus, out string statusCode, out string errMsg)
        {
            // Same as the one-line forwarders: a new instance for this single call.
            CaseManagerInjection injection = GetInjection(dllName);
            return injection.BeforeEditEventState(eventMainTable, eventCode, eventStatus, out statusCode, out errMsg);
        }

        /// <summary>
        /// 编辑事件状态后置操作
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="eventMainTable">事件主表名称</param>
        /// <param name="eventCode">事件编号（EVENTCODE）</param>
        /// <param name="eventStatus">事件状态值</param>
        /// <param name="reason">应是未通过原因</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public static bool AfterEditEventState(string dllName, string eventMainTable, string eventCode, string eventStatus, string reason, out string statusCode, out string errMsg)
        {
            return GetInjection(dllName).AfterEditEventState(eventMainTable, eventCode, eventStatus, reason, out statusCode, out errMsg);
        }

        #endregion

        #region 案件流转相关

        /// <summary>
        /// 案件创建前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public static bool BeforeCreate(string dllName, FlowInfoPostParam param, out string errMsg)
        {
            return GetInjection(dllName).BeforeCreate(param, out errMsg);
        }

        /// <summary>
        /// 案件创建后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        public static void AfterCreate(string dllName, FlowInfoPostParam param)
        {
            GetInjection(dllName).AfterCreate(param);
        }

        /// <summary>
        /// 保存流程节点信息前执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="param">流程相关参数</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public static bool BeforeSaveFlowNodeData(string dllName, FlowInfoPostParam param, out string errMsg)
        {
            return GetInjection(dllName).BeforeSaveFlowNodeData(param, out errMsg);
        }

        /// <summary>
        /// 保存流程节点信息后执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="param">流程相关参数</param>
        public static void AfterSaveFlowNodeData(string dllName, FlowInfoPostParam param)
        {
            GetInjection(dllName).AfterSaveFlowNodeData(param);
        }
        /// <summary>
        /// 案件移交前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public static bool BeforeHandover(string dllName, FlowInfoPostParam param, out string errMsg)
        {
            // This assignment has no lasting effect: the out argument in the next call always
            // overwrites errMsg.
            errMsg = "";
            return GetInjection(dllName).BeforeHandover(param, out errMsg);
        }

        /// <summary>
        /// 案件移交后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        public static void AfterHandover(string dllName, FlowInfoPostParam param)
        {
            GetInjection(dllName).AfterHandover(param);
        }

        /// <summary>
        /// 案件（流程）撤回前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public static bool BeforeHandback(string dllName, CaseInfo param, out string errMsg)
        {
            return GetInjection(dllName).BeforeHandback(param, out errMsg);
        }

        /// <summary>
        /// 案件（流程）撤回后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        public static void AfterHandback(string dllName, CaseInfo param)
        {
            GetInjection(dllName).AfterHandback(param);
        }

        /// <summary>
        /// 案件（流程）撤销前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public static bool BeforeDrawBack(string dllName, CaseInfo param, out string errMsg)
        {
            return GetInjection(dllName).BeforeDrawBack(param, out errMsg);
        }

        /// <summary>
        /// 案件（流程）撤销后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        public static void AfterDrawBack(string dllName, CaseInfo param, out string errMsg)
        {
            GetInjection(dllName).AfterDrawBack(param, out errMsg);
        }

        /// <summary>
        /// 归档前置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public static bool BeforeFinish(string dllName, FlowInfoPostParam param, out string errMsg)
        {
            return GetInjection(dllName).BeforeFinish(param, out errMsg);
        }

        /// <summary>
        /// 归档后置操作
        /// </summary>
        /// <param name="param">案件参数信息</param>
        public static void AfterFinish(string dllName, FlowInfoPostParam param)
        {
            GetInjection(dllName).AfterFinish(param);
        }

        #endregion
        #region 添加、编辑、删除前后置操作

        /// <summary>
        /// 表插入行前执行本方法
        /// </summary>
        /// <param name="dllName">接口DLL名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="nodeMeta">流程节点对象</param>
        /// <param name="eventTableName">事件表名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="operUid">当前登录用户UID</param>
        public static void BeforeTableInsert(string dllName, string tableName, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, out string statusCode, out string errMsg, string operUid = "")
        {
            // The bool returned by the hook is discarded, so this wrapper cannot stop the insert.
            // A caller can see a refusal only through statusCode or errMsg.
            GetInjection(dllName).BeforeTableInsert(tableName, nodeMeta, eventTableName, eventCode, operUid, out statusCode, out errMsg);
        }

        /// <summary>
        /// 表插入行后执行本方法
        /// </summary>
        /// <param name="dllName">接口DLL名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="id">新添加的记录的ID</param>
        /// <param name="nodeMeta">流程节点对象</param>
        /// <param name="eventTableName">事件表名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="operUid">当前登录用户UID</param>
        public static void AfterTableInsert(string dllName, string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, out string statusCode, out string errMsg, string operUid = "")
        {
            // The hook's bool result is dropped here. Only statusCode and errMsg carry the outcome
            // back.
            GetInjection(dllName).AfterTableInsert(tableName, id, nodeMeta, eventTableName, eventCode, operUid, out statusCode, out errMsg);
        }

        /// <summary>
        /// 表编辑行前执行本方法
        /// </summary>
        /// <param name="dllName">接口DLL名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="key">主键名</param>
        /// <param name="value">主键值</param>
        /// <param name="nodeMeta">流程节点对象</param>
        /// <param name="operUid">当前登录用户UID</param>
        public static void BeforeTableEdit(string dllName, string tableName, string key, string value, FlowNodeMeta nodeMeta, out string statusCode, out string errMsg, string operUid = "")
        {
            // The result is ignored, as in BeforeTableInsert. A refusal is visible only through
            // statusCode or errMsg.
            GetInjection(dllName).BeforeTableEdit(tableName, key, value, nodeMeta, operUid, out statusCode, out errMsg);
        }

        /// <summary>
        /// 表编辑行后执行本方法
        /// </summary>
        /// <param name="dllName">接口DLL名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="key">主键名</param>
        /// <param name="value">主键值</param>
        /// <param name="nodeMeta">流程节点对象</param>
        /// <param name="operUid">当前登录用户UID</param>
        public static void AfterTableEdit(string dllName, string tableName, string key, string value, FlowNodeMeta nodeMeta, out string statusCode, out string errMsg, string operUid = "")
        {
            // The hook's bool is dropped. Callers get only statusCode and errMsg.
            GetInjection(dllName).AfterTableEdit(tableName, key, value, nodeMeta, operUid, out statusCode, out errMsg);
        }

        /// <summary>
        /// 表删除行前执行本方法
        /// </summary>
        /// <param name="dllName">接口DLL名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="id">主键值</param>
        /// <param name="operUid">当前登录用户UID</param>
        public static bool BeforeTableDelete(string dllName, string tableName, string id, out string statusCode, out string errMsg, string operUid = "")
        {
            // Unlike the insert and edit wrappers, the delete-before wrapper returns the hook's
            // bool to the caller.
            return GetInjection(dllName).BeforeTableDelete(tableName, id, operUid, out statusCode, out errMsg);
        }

        /// <summary>
        /// 表删除行后执行本方法
        /// </summary>
        /// <param name="dllName">接口DLL名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="id">主键值</param>
        /// <param name="operUid">当前登录用户UID</param>
        public static void AfterTableDelete(string dllName, string tableName, string id, out string statusCode, out string errMsg, string operUid = "")
        {
            // The bool from AfterTableDelete is discarded.
            GetInjection(dllName).AfterTableDelete(tableName, id, operUid, out statusCode, out errMsg);
        }
        #endregion
        #region 登录相关
        /// <summary>
        /// 用户登录检查
        /// </summary>
        /// <param name="dllName"></param>
        /// <param name="loginType"></param>
        /// <param name="ul"></param>
        /// <returns></returns>
        public static CheckType LoginCheck(string dllName, string loginType, UserLogin ul, out string userInfo, out string msg)
        {
            // This value is always replaced by the hook's out argument. It only satisfies definite
            // assignment in case code is later added before the call.
            userInfo = "";
            // The default hook returns CheckType.TRUE with empty userInfo and msg, so without an
            // override every login check passes.
            return GetInjection(dllName).LoginCheck(loginType, ul, out userInfo, out msg);
        }
        #endregion

        #region 获取下一办理人相关

        /// <summary>
        /// 获取下一办理人树之前
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="step">步骤信息</param>
        /// <param name="flowName">流程名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="stepID">当前正在执行的步骤ID</param>
        /// <param name="direction">1：查询同环节下一部门；2：查询下一环节的部门；3：查询下一环节的办理人</param>
        /// <param name="station">目标环节</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <param name="tvs">参数列表</param>
        /// <returns></returns>
        public static bool BeforeGetHandoverTree(string dllName, ref MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            // step is passed by ref, so any MwCaseStep the add-on assigns replaces the caller's
            // variable. tvs stays null when the caller omits it, and overrides must allow for
            // that.
            return GetInjection(dllName).BeforeGetHandoverTree(ref step, flowName, nodeName, stepID, direction, station, out statusCode, out errMsg, tvs);
        }

        /// <summary>
        /// 获取下一办理人树后
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="node">树结构</param>
        /// <param name="step">步骤实例</param>
        /// <param name="flowName">流程名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="stepID">步骤ID</param>
        /// <param name="direction">1：查询同环节下一部门；2：查询下一环节的部门；3：查询下一环节的办理人</param>
        /// <param name="station">环节ID</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <param name="tvs">参数列表</param>
        public static void AfterGetHandoverTree(string dllName, ref TreeNodeSerializable node, MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            // This wrapper returns void, so the hook's bool result is lost. Any tree the add-on
            // assigns to node still flows back to the caller through ref.
            GetInjection(dllName).AfterGetHandoverTree(ref node, step, flowName, nodeName, stepID, direction, station, out statusCode, out errMsg, tvs);
        }

        #endregion

        #region 移动端相关

        /// <summary>
        /// 获取区属单位节点树之前执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="node">区属单位节点树</param>
        /// <param name="values">节点参数列表</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">当前登录人ID</param>
        /// <param name="station">发起环节</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>true:执行后续操作 false: 不执行后续操作</returns>
        public static bool BeforeGetSecondNodeMenTreeByStation(string dllName, ref TreeNodeSerializable node, List<TableValue> values, string flowName, string userID, string station, out string statusCode, out string errMsg)
        {
            // A false result means the caller should not run the steps that follow. node is passed
            // by ref, so the hook can supply the tree itself.
            return GetInjection(dllName).BeforeGetSecondNodeMenTreeByStation(ref node, values, flowName, userID, station, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取区属单位节点树之后执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="node">区属单位节点树</param>
        /// <param name="values">节点参数列表</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">当前登录人ID</param>
        /// <param name="station">发起环节</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        public static void AfterGetSecondNodeMenTreeByStation(string dllName, ref TreeNodeSerializable node, List<TableValue> values, string flowName, string userID, string station, out string statusCode, out string errMsg)
        {
            // node flows back by ref, so the add-on can replace the tree built by the server.
            GetInjection(dllName).AfterGetSecondNodeMenTreeByStation(ref node, values, flowName, userID, station, out statusCode, out errMsg);
        }

        #endregion

        #region 自动生成编号

        /// <summary>
        /// 创建案件编号
        /// </summary>
        /// <param name="param">案件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>案件编号</returns>
        public static string CreateCustormCaseNo(string dllName, FlowInfoPostParam param, out string errMsg)
        {
            // The default returns an empty string. The caller must treat "" as no custom case
            // number.
            return GetInjection(dllName).CreateCustormCaseNo(param, out errMsg);
        }

        /// <summary>
        /// 创建事件编号
        /// </summary>
        /// <param name="param">事件参数信息</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>是否成功</returns>
        public static bool CreateCustormEventNo(string dllName, EventInfoPostParam param, out string eventCode, out string errMsg)
        {
            // The default returns false with an empty eventCode. false means no custom number was
            // produced, so the caller's own numbering should apply.
            return GetInjection(dllName).CreateCustormEventNo(param, out eventCode, out errMsg);
        }
        #endregion

        #region 维护管理相关

        /// <summary>
        /// 维护反馈前执行
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bizName"></param>
        /// <param name="accountTable"></param>
        /// <param name="taskTable"></param>
        /// <param name="feedBackTable"></param>
        /// <param name="taskCode"></param>
        /// <param name="carePersonID"></param>
        /// <returns></returns>
        public static bool BeforeMaintenanceFeedback(string dllName, FeedbackData data, string bizName, string accountTable, string taskTable, string feedBackTable, string taskCode, string carePersonID, out string statusCode, out string errMsg)
        {
            // The default allows the feedback with status "0000".
            return GetInjection(dllName).BeforeMaintenanceFeedback(data, bizName, accountTable, taskTable, feedBackTable, taskCode, carePersonID, out statusCode, out errMsg);
        }

        /// <summary>
        /// 维护反馈后执行
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bizName"></param>
        /// <param name="accountTable"></param>
        /// <param name="taskTable"></param>
        /// <param name="feedBackTable"></param>
        /// <param name="taskCode"></param>
        /// <param name="carePersonID"></param>
        /// <returns></returns>
        public static bool AfterMaintenanceFeedback(string dllName, FeedbackData data, string bizName, string accountTable, string taskTable, string feedBackTable, string taskCode, string carePersonID, out string statusCode, out string errMsg)
        {
            // The bool result is passed through, so the caller decides what a false means after
            // the feedback has been saved.
            return GetInjection(dllName).AfterMaintenanceFeedback(data, bizName, accountTable, taskTable, feedBackTable, taskCode, carePersonID, out statusCode, out errMsg);
        }
        #endregion

        #region 附件相关

        /// <summary>
        /// 案件附件前执行
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool BeforeWFCaseDeposit(string dllName, CaseInfo caseInfo, out string errMsg)
        {
            // The default returns true, so the deposit proceeds unless the add-on refuses it.
            return GetInjection(dllName).BeforeWFCaseDeposit(caseInfo, out errMsg);
        }

        /// <summary>
        /// 案件附件后执行
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <param name="errMsg"></param>
        public static void AfterWFCaseDeposit(string dllName, CaseInfo caseInfo, out string errMsg)
        {
            // The hook returns void. Any error is reported only through errMsg.
            GetInjection(dllName).AfterWFCaseDeposit(caseInfo, out errMsg);
        }

        /// <summary>
        /// 生成维护工单后执行
        /// </summary>
        /// <param name="accouctId">设施ID</param>
        /// <param name="bizName">专业</param>
        /// <param name="planType">计划类型</param>
        /// <param name="maintainCycle">维护周期</param>
        /// <param name="taskId">生成工单ID</param>
        /// <param name="taskTable">生产的工单表</param>
        /// <param name="errMsg"></param>
        public static void AfterMaintanceTaskCreate(string dllName, long accouctId, string bizName, string planType, string accoutTableName, string maintainCycle,string planBeginTime,string planEndTime,
            long taskId, string taskTable, out string errMsg)
        {
            // The order differs between the two signatures: here accouctId comes before bizName,
            // but the hook takes bizName first. This call swaps them back. planBeginTime maps to
            // the hook's planStartTime.
            GetInjection(dllName).AfterMaintanceTaskCreate(bizName, accouctId, planType, accoutTableName, maintainCycle, planBeginTime, planEndTime, taskId, taskTable, out errMsg);
        }
        /// <summary>
        /// 生成维护工单前执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="id"></param>
        /// <param name="businessName"></param>
        /// <param name="errMsg"></param>
        public static bool BeforeMaintanceTaskCreate(string dllName, int id,  string businessName, out string errMsg)
        {
            // The default returns true, so the task is created unless the add-on refuses.
            return GetInjection(dllName).BeforeMaintanceTaskCreate(id, businessName, out errMsg);
        }
        /// <summary>
        /// 重新生成后继工单后执行
        /// </summary>
        /// <param name="accountTable">维护台账表</param>
        /// <param name="taskTable">生成任务表</param>
        /// <param name="Cycle">维护周期</param>
        /// <param name="planType">计划类型</param>
        /// <param name="TaskCode">生成任务表编号</param>
        /// <param name="errMsg">异常信息</param>
        public static void ModifyMaintenanceTasksAfterFeedback(string dllName, string accountTable, string taskTable, string Cycle, string planType, string TaskCode, out string errMsg)
        {
            // The default leaves the follow-up tasks unchanged and sets errMsg to empty.
            GetInjection(dllName).ModifyMaintenanceTasksAfterFeedback(accountTable, taskTable, Cycle, planType, TaskCode, out errMsg);
        }
        #endregion

        #region 其他

        /// <summary>
        /// (养护单位)养护生产工单前执行
        /// </summary>
        /// <param name="userID">当前登录人</param>
        /// <param name="bizName">专业代码</param>
        /// <param name="taskTable">任务表</param>
        /// <param name="list">待生产工单集合</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public static bool BeforeCreateStationYHTasks(string dllName, string userID, string bizName, string taskTable, ref List<StationTaskInfo> list, out string errMsg)
        {
            // list is passed by ref, so the add-on can filter or replace the set of tasks to
            // create before the caller goes on.
            return GetInjection(dllName).BeforeCreateStationYHTasks(userID, bizName, taskTable, ref list, out errMsg);
        }

        /// <summary>
        /// (养护单位)养护生产工单后执行
        /// </summary>
        /// <param name="userID">当前登录人</param>
        /// <param name="bizName">专业代码</param>
        /// <param name="taskTable">任务表</param>
        /// <param name="list">待生产工单集合</param>
        /// <param name="errMsg">异常信息</param>
        public static void AfterCreateStationYHTasks(string dllName, string userID, string bizName, string taskTable, List<StationTaskInfo> list, out string errMsg)
        {
            // Receives the list left by the before-hook, passed by value. Reassigning the list
            // here does not reach the caller, but changes to its items or contents do.
            GetInjection(dllName).AfterCreateStationYHTasks(userID, bizName, taskTable, list, out errMsg);
        }

        /// <summary>
        /// 案件阅读前执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="caseInfo"></param>
        /// <param name="errMsg"></param>
        public static bool BeforeReadCase(string dllName, CaseInfo caseInfo, out string errMsg)
        {
            // A new instance per call, the same as GetInjection everywhere else.
            CaseManagerInjection injection = GetInjection(dllName);
            return injection.BeforeReadCase(caseInfo, out errMsg);
        }
        /// <summary>
        /// 案件阅读后执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="caseInfo"></param>
        /// <param name="errMsg"></param>
        public static void AfterReadCase(string dllName, CaseInfo caseInfo, out string errMsg)
        {
            // No state is shared with the BeforeReadCase call, because each one creates its own
            // instance.
            CaseManagerInjection injection = GetInjection(dllName);
            injection.AfterReadCase(caseInfo, out errMsg);
        }

        /// <summary>
        /// 自定义步骤环节传值
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="param">传入参数</param>
        /// <param name="statusCode">状态码，成功0000</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>设置是否产生步骤实例：true不产生，false产生</returns>
        public static bool CustomPostFlowNodeData(string dllName, FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            // The return value is inverted from most hooks: true suppresses creation of the step
            // instance. The default false lets the server create it.
            return GetInjection(dllName).CustomPostFlowNodeData(param, out statusCode, out errMsg);
        }

        /// <summary>
        /// 自定义当前步骤退回
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="caseInfo">案件相关属性</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public static bool CustomCaseHandBack(string dllName, CaseInfo caseInfo, out string errMsg)
        {
            // The default returns false, which by the pattern of the other custom hooks leaves the
            // standard handback to the server.
            return GetInjection(dllName).CustomCaseHandBack(caseInfo, out errMsg);
        }


        /// <summary>
        /// 热线登记导入以前执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="data">上传文件的数据</param>
        /// <param name="eventName">导入表</param>
        /// <param name="flowName">流程名</param>
        /// <param name="values">可能会转换后的值</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>true:导入数据 false:不导入数据</returns>
        public static bool BeforeHotlineImport(string dllName, List<TableValue> data, string eventName, string flowName, out List<TableValue> values, out string errMsg)
        {
            // The default returns true with an empty, non-null values list. Callers should not
            // read an empty values list as the converted data without checking it.
            return GetInjection(dllName).BeforeHotlineImport(data, eventName, flowName, out values, out errMsg);
        }

        /// <summary>
        /// 热线登记导入以后执行
        /// </summary>
        /// <param name="dllName">接口DLL名</param>
        /// <param name="data">上传文件的数据</param>
        /// <param name="eventName">导入表</param>
        /// <param name="flowName">流程名</param>
        public static void AfterHotlineImport(string dllName, List<TableValue> data, string eventName, string flowName)
        {
            // There is no return value or out parameter, so the hook cannot report a failure
            // except by throwing.
            GetInjection(dllName).AfterHotlineImport(data, eventName, flowName);
        }

        /// <summary>
        /// 设施反馈完返回第二次的设施号
        /// </summary>
        /// <param name="dllName"></param>
        /// <param name="flowNodeMeta">当前环节</param>
        /// <param name="feedbackTable">反馈表</param>
        /// <param name="feedbackId">反馈表编号</param>
        /// <param name="accountTable">台账表</param>
        /// <param name="deviceId">设施编号</param>
        /// <param name="userId">当前登录人ID</param>
        public static void AfterDeviceFeedBackData(string dllName, FlowNodeMeta flowNodeMeta,
            string feedbackTable, string feedbackId, string accountTable,
            string deviceId, string userId)
        {
            // Fire-and-forget. Any exception from the add-on, including a failed assembly load,
            // propagates to the caller.
            GetInjection(dllName).AfterDeviceFeedBackData(flowNodeMeta, feedbackTable, feedbackId, accountTable, deviceId, userId);
        }

        #endregion
    }
}
