/*
 * Defines the WCF service contract through which clients manage patrol staff, phones, departments,
 * live and historical positions, plan types and plan records, area plans, anomalies and
 * statistics. Because the interface carries ServiceContract and every member carries
 * OperationContract, each method is exposed as a remote operation, and its out parameters travel
 * back in the reply message together with the return value. Most operations report status through
 * a returned ErrorMsg and hand their data back through out parameters, while GetCurLoction,
 * GetHisLoction and GetHisError return their data directly. Many plan operations take a table name
 * as their first argument, so one operation serves every plan-type table instead of one operation
 * per type. GetHisLoction and GetHisError return dictionaries keyed by DateTime, so two entries
 * with the same timestamp cannot both appear in a result.
 */
#region 命名空间

using System;
using System.Collections.Generic;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;

#endregion

namespace Peldavia.MapGISCitySvr.PatrolService
{
    #region IPatrolService 接口

    /// <summary>
    /// 服务接口
    /// </summary>
    [ServiceContract]
    public interface IPatrolService
    {
        #region 巡检人员处理

        #region 添加巡检人员

        /// <summary>
        /// 添加巡检人员信息
        /// </summary>
        /// <param name="pmen">巡检人员实体类</param>
        /// <param name="ploginname">用户登录名</param>
        /// <param name="ppwd">用户登录密码</param>
        /// <param name="deptid">用户所属部门id</param>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg AddPatrolMen(PatrolMenMod pmen, string ploginname, string ppwd, int deptid);
        #endregion

        #region 巡检人员头像处理

        /// <summary>
        /// The photo is identified only by the user's login name and a guid string, and no image
        /// bytes or stream appear in the signature. The outcome therefore reaches the caller solely
        /// through the returned ErrorMsg, and the contract leaves the identifier's format to the
        /// implementation.
        /// </summary>
        [OperationContract]
        ErrorMsg UploadPatrolManPhoto(string userlogname, string userguid);
        /// <summary>
        /// Looks the photo up by login name alone and returns a path string through the out
        /// parameter, never the image contents. Under WCF the out value is serialized into the
        /// reply next to the ErrorMsg, so the caller gets both from a single call and should check
        /// the ErrorMsg before using the path.
        /// </summary>
        [OperationContract]
        ErrorMsg DownloadPatrolManPhoto(string userlogname, out string path);
        #endregion

        #region 编辑巡检人员信息

        /// <summary>
        /// 编辑巡检人员信息
        /// </summary>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg EditPatrolMen(PatrolMenMod pmen);

        #endregion

        #region 删除巡检人员信息

        /// <summary>
        /// 删除巡检人员信息
        /// </summary>
        /// <param name="nPTMen_ID">巡检人员ID</param>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg DelPatrolMen(int nPTMen_ID);

        #endregion

        #region 获取巡检人员列表

        /// <summary>
        /// 获取巡检人员列表
        /// </summary>
        /// <returns>返回巡检人员实体集List</returns>
        [OperationContract]
        ErrorMsg GetPatrolMen(out List<PatrolMenMod> patrolmens);
        #endregion

        #region 根据巡检员ID获取巡检员

        /// <summary>
        /// 根据巡检员ID获取巡检员
        /// </summary>
        /// <param name="nPTMen_ID">巡检员ID</param>
        /// <param name="patrolmen">巡检员</param>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg GetPatrolMen_BY_ID(int nPTMen_ID, out PatrolMenMod patrolmen);

        #endregion

        #endregion

        #region 电话处理

        #region 添加电话

        /// <summary>
        /// 添加电话信息
        /// </summary>
        /// <param name="phone">电话实体类</param>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg AddPhone(PhoneMod phone);

        #endregion

        #region 编辑电话

        /// <summary>
        /// 编辑电话信息
        /// </summary>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg EditPhone(PhoneMod phone);

        #endregion

        #region 删除电话

        /// <summary>
        /// 删除电话
        /// </summary>
        /// <param name="nPhoneId">电话编号</param>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg DelPhone(int nPhoneId);

        #endregion

        #region 获取电话

        /// <summary>
        /// 获取电话列表
        /// </summary>
        /// <param name="phones">获取的电话实体List</param>
        /// <returns>errmsg错误信息</returns>
        [OperationContract]
        ErrorMsg GetPhone(out List<PhoneMod> phones);

        #endregion

        #region 电话设置

        /// <summary>
        /// 设置巡检员电话
        /// </summary>
        /// <param name="nPTMen_ID">巡检员ID</param>
        /// <param name="nPhoneId">电话编号</param>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg SetPatrolPhone(int nPTMen_ID, int nPhoneId);

        #endregion

        #endregion

        #region 获取当前登录用户巡检部门
        /// <summary>
        /// 获取当前登录用户巡检部门
        /// </summary>
        /// <param name="userID">当前登录用户ID</param>
        /// <param name="depts">获取的部门实体List</param>
        /// <returns>errmsg错误信息</returns>
        [OperationContract]
        ErrorMsg GetCurrentUserDept(int userID, out List<DeptMod> depts);
        #endregion

        #region 获取当前巡检人员所属部门
        /// <summary>
        /// 获取当前巡检人员所属部门
        /// </summary>
        /// <param name="depts">获取的部门名称List</param>
        /// <returns>errmsg错误信息</returns>
        [OperationContract]
        ErrorMsg GetAllPatrolDept(out List<string> depts);
        #endregion

        #region 获取巡检员 --------

        #region 根据部门获取巡检员

        #region 根据部门获取巡检员

        #region 获取当前部门已分配巡检员

        /// <summary>
        /// 获取当前部门已分配巡检员
        /// </summary>
        /// <param name="userID">当前登录用户Id</param>
        /// <param name="patrolmen">返回的当前登录用户所在部门巡检员List</param>
        /// <returns>操作结果（失败返回0，成功返回1）</returns>
        [OperationContract]
        ErrorMsg GetUsedPatrolMen(int userID, out List<PatrolMenMod> patrolmen);
        #endregion

        #endregion

        #endregion
        
        #endregion

        #region 地图实时位置更新

        #region 得到当前地图实时位置轨迹
        /// <summary>
        /// 得到当前地图实时位置轨迹
        /// </summary>
        /// <param name="curLocations">包含所有巡检员的实体对象</param>
        /// <returns>errmsg错误信息</returns>
        [OperationContract]
        ErrorMsg GetAllCurLocation(out List<CurLocationMod> curLocations);
        #endregion

        #region 根据员工ID 得到当前位置
        /// <summary>
        /// 根据员工ID 得到当前位置
        /// </summary>
        /// <param name="PTManID">员工ID</param>
        /// <returns>返回当前位置</returns>
        [OperationContract]
        string GetCurLoction(int PTManID);
        #endregion

        #region 获取巡检轨迹
        /// <summary>
        /// 获取巡检轨迹
        /// </summary>
        /// <param name="PTManID">员工ID</param>
        /// <param name="startTime">轨迹开始时间</param>
        /// <param name="endTime">轨迹结束时间</param>
        /// <param name="type">0--巡检轨迹；1--外勤轨迹</param>
        /// <returns>返回按时间排列的轨迹位置</returns>
        [OperationContract]
        Dictionary<DateTime, string> GetHisLoction(int PTManID, DateTime startTime, DateTime endTime,int type);
        
        #endregion

        #region 发送通知到指定人员手机 model为3
        /// <summary>
        /// The surrounding region ties this notification to model value 3. The whole PatrolMessage
        /// object is sent as one parameter, so that type must be serializable by WCF, and any field
        /// added to it becomes part of this operation's message. Only an ErrorMsg comes back, so
        /// the caller receives no data about the delivered message beyond that status.
        /// </summary>
        [OperationContract]
        ErrorMsg SendPatrolMessage(PatrolMessage message);
        #endregion

        #region 获取巡检轨迹的的异常时间段
        /// <summary>
        /// 根据员工ID
        /// </summary>
        /// <param name="PTManID">巡检员ID</param>
        /// <param name="startTime">查询开始时间</param>
        /// <param name="endTime">查询结束时间</param>
        /// <returns>返回巡检轨迹的异常时间段</returns>
        [OperationContract]
        Dictionary<DateTime, DateTime> GetHisError(int PTManID, DateTime startTime, DateTime endTime);

        #endregion

        #endregion

        #region 执行事件上报表发布过程

        /// <summary>
        /// 得到数据库类型 目前只支持四种数据库 ORACLE，OLEDB，SQLSERVER，ODBC
        /// </summary>
        /// <param name="DataBaseType">定义输出参数DataBaseType为传入的数据库类型</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetDataBaseType(out String DataBaseType);

        /// <summary>
        /// 得到Sql语句包装结果
        /// </summary>
        /// <param name="oprstr">表示要操作的sql串</param>
        /// <param name="OpeResult">定义传入的结果输出为OpeResult</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetOpeResult(String oprstr, out Int32 OpeResult);

        /// <summary>
        /// 得到Sql语句包装XML DataSet结果
        /// </summary>
        /// <param name="oprstr">要执行的Sql语句</param>
        /// <param name="XmlDataSet">定义输出XML存储结果</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetXmlDataSet(String oprstr, out String XmlDataSet);

        /// <summary>
        /// 执行创建过程
        /// </summary>
        /// <param name="newTypeName">定义输入的新类型名称</param>
        /// <param name="baseTypeName">定义输入的从哪个表派生</param>
        /// <param name="areaType">定义输入的属于什么组织</param>
        /// <param name="equipName">定义要关联的设备名称</param>
        /// <param name="layerId">定义要关联的图层标识ID</param>
        /// <param name="hasChildren">定义是否生成子表</param>
        /// <param name="isFeedBack">定义新类型是否有反馈项</param>
        /// <param name="linkWords">定义要添加的连接词集合</param>
        /// <param name="feedBacks">定义要添加的反馈项集合</param>
        /// <param name="tableColumns">定义要添加的字段集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg ExecuteCreateProcess(string newTypeName, string baseTypeName,
            string areaType, string equipName, int layerId, bool hasChildren, bool isFeedBack,
            List<EventLinkWord> linkWords, List<FeedBackRow> feedBacks, List<TableColumn> tableColumns);

        /// <summary>
        /// 获取巡逻计划任务类型
        /// </summary>
        /// <param name="K9MetaTypes">输出巡逻计划任务类型集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetPatrolMetaTypes(out List<K9PatrolMetaType> K9MetaTypes);

        /// <summary>
        /// 获取指定表的字段集合
        /// </summary>
        /// <param name="tableName">传入的表名</param>
        /// <param name="Columns">输出字段集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetTableColumns(string tableName, out List<TableColumn> Columns);
        
        #region 巡检任务部分操作

        /// <summary>
        /// 获取所有的工作计划列表来自指定的表名
        /// </summary>
        /// <param name="tableName">传入的工作计划的表名</param>
        /// <param name="pieces">输出工作计划表单记录集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetPlanListFromTable(string tableName, out List<PatrolPieceModel> pieces);

        /// <summary>
        /// 获取所有的工作计划列表来自指定的表名
        /// </summary>
        /// <param name="tableName">传入的工作计划的表名</param>
        /// <param name="patrolmanid">传入的巡检员Id</param>
        /// <param name="pieces">输出工作计划表单记录集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetPlanListFromTableByPatrolManID(string tableName, string patrolmanid, out List<PatrolPieceModel> pieces);

        /// <summary>
        /// 获取巡检工作计划简要字段列表
        /// </summary>
        /// <param name="tableName">巡检工作计划表名</param>
        /// <param name="id">要查询的巡检工作计划的ID</param>
        /// <param name="ItemDetail">输出巡检工作计划简要字段列表</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetPlanListItemFromTableByID(string tableName, int id, out string ItemDetail);

        /// <summary>
        /// 获取巡检工作计划类型
        /// </summary>
        /// <param name="metaTypePlans">输出巡检工作计划类型列表</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetMetaTypePlans(out List<PTMTTBL> metaTypePlans);

        /// <summary>
        /// 从指定表中获取巡检工作计划记录详情
        /// </summary>
        /// <param name="tableName">传入的工作计划记录的表名</param>
        /// <param name="id">传入的工作计划记录ID</param>
        /// <param name="rowPlanDetail">输出工作计划记录详情</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetRowPlanDetail(string tableName, int id, out List<TableColumn> rowPlanDetail);

        /// <summary>
        /// 获取巡检工作计划事件的反馈描述列表
        /// </summary>
        /// <param name="tableName">指定的巡检工作计划事件表名</param>
        /// <param name="id">指定的巡检工作计划事件ID</param>
        /// <param name="feedBackDetail">输出的巡检计划记录的反馈描述列表</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetRowPlanFeedBack(string tableName, int id, out List<FeedBackRow> feedBackDetail);

        /// <summary>
        /// 获取巡检计划的反馈描述列表
        /// </summary>
        /// <param name="tableName">指定的巡检工作计划事件表名</param>
        /// <param name="id">指定的巡检工作计划事件ID</param>
        /// <param name="feedBackDetail">输出的巡检计划事件的反馈描述列表</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetPlanFeedBack(string tableName, int id, out List<FeedBackRow> feedBackDetail);

        /// <summary>
        /// 导入巡检工作计划记录（主要实现移动端导入）
        /// </summary>
        /// <param name="tableName">要导入的巡检工作计划表名</param>
        /// <param name="receivedPlans">定义巡检工作计划记录串（数据格式如下所示）
        /// _$_子网格行间分隔符 _$$_子网格列间分隔符
        /// -$-父网格行间分隔符 -$$-父网格列间分隔符
        /// 例如：
        ///                                    姓名_$_甲_$_1_$$_男-$-插入时间_$_2013-3-27_$_1_$$_9:26:55
        ///                                    姓名_$_乙_$_2_$$_女-$-插入时间_$_2013-3-27_$_2_$$_9:26:55
        ///                                    姓名_$_丙_$_3_$$_男-$-插入时间_$_2013-3-27_$_3_$$_9:26:55
        /// </param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg ImportRowPlanToTable(string tableName, string receivedPlans);

        /// <summary>
        /// 删除指定工作计划表中的指定的工作计划记录
        /// </summary>
        /// <param name="tableName">指定的工作计划表名</param>
        /// <param name="rowPlanIDs">指定的工作计划记录ID列表</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg DeleteRowPlanFromTable(string tableName, List<int> rowPlanIDs, string AreaType);

        /// <summary>
        /// 指派点工作计划记录
        /// </summary>
        /// <param name="tableName">指派工作计划表名</param>
        /// <param name="pointPlan">指派点计划实体</param>
        /// <param name="changedRowCount">输出实际影响的记录个数</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg AssignPointRowPlan(string tableName, AssignPointPlan pointPlan, out int changedRowCount);

        /// <summary>
        /// 获取当前登录用户流程ID与流程名称集合
        /// </summary>
        /// <param name="userID">当前登录用户的ID</param>
        /// <param name="flows">输出获取到的流程ID与流程名称集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetFlowNameCodeList(int userID, out List<FlowNameCode> flows);

        /// <summary>
        /// 插入线工作计划表的计划记录
        /// </summary>
        /// <param name="linePlan">定义线工作计划表的计划记录实体</param>
        /// <param name="LinePoints">定义线工作计划表的计划记录节点集合</param>
        /// <param name="pointCount">输出实际插入的记录点个数</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg InsertLinePlanRow(LinePlanRow linePlan, List<LinePoint> LinePoints, out int pointCount);

        /// <summary>
        /// 获取指定的巡检工作计划表名的线计划表记录节点集合
        /// </summary>
        /// <param name="tableName">传入的工作计划表名</param>
        /// <param name="lineID">传入的线计划记录ID</param>
        /// <param name="linePoints">输出的线计划记录节点集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetLinePoints(string tableName, int lineID, out List<LinePoint> linePoints);

        /// <summary>
        /// 获取所有事件连接词的记录列表
        /// </summary>
        /// <param name="tableName">输入的要获取连接词的事件的表名</param>
        /// <param name="linkWords">输出所有的连接词列表</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetAllEventLinkWords(string tableName, out List<EventLinkWord> linkWords);

        /// <summary>
        /// 获取事件的连接词记录列表
        /// </summary>
        /// <param name="tableName">输入的要获取连接词的事件的表名</param>
        /// <param name="planItemID">输入的要获取连接词的事件的ID</param>
        /// <param name="eventLinks">输出指定事件下的连接词记录集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetCaseLinks(string tableName, int planItemID, out List<EventLink> eventLinks);

        /// <summary>
        /// 获取点工作计划表中的事件连接词有关的删除、改、添加字符串信息
        /// </summary>
        /// <param name="tableName">输入的要获取连接词有关的删除、改、添加字符串信息的事件的表名</param>
        /// <param name="planItemID">输入的要获取连接词有关的删除、改、添加字符串信息的事件的ID</param>
        /// <param name="linkInfos">获取点工作计划表中的事件连接词有关的删除、改、添加字符串</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetPointPlanEventLinkInfos(string tableName, int planItemID, out string linkInfos);

        /// <summary>
        /// 删除计划类型
        /// </summary>
        /// <param name="tableName">定义要删除的计划类型名称，实际表为光盘表名</param>
        /// <param name="conjunct">定义是否删除相关的所有表 true为完全删除 false为不完全删除</param>
        /// <param name="IsDroped">输出是否成功删除 true为删除成功 false为删除失败</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg DropPlanTypeByName(string tableName, bool conjunct, out bool IsDroped);

        /// <summary>
        /// 修改流程的描述
        /// </summary>
        /// <param name="flowNameCode">修改后流程实体</param>
        /// <param name="operCode">操作编码</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg ModifyFlowDescription(FlowNameCode flowNameCode, string operCode);

        /// <summary>
        /// 创建区域工作计划
        /// </summary>
        /// <param name="area">要添加的区域工作计划Model</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg CreateAreaPlan(PatrolArea area);

        /// <summary>
        /// 获取区域工作计划列表
        /// </summary>
        /// <param name="areas">获取到的区域工作计划Model集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetAreaPlanList(out List<PatrolArea> areas);

        /// <summary>
        /// 区域工作计划任务派发
        /// </summary>
        /// <param name="areas">要派发的区域工作计划Model集合</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg AssignAreaPlan(List<PatrolArea> areas);

        /// <summary>
        /// 区域工作计划中的区域编辑
        /// </summary>
        /// <param name="area">要编辑的区域工作计划Model</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg UpdateAreaPlan(PatrolArea area);

        /// <summary>
        /// 删除区域工作计划任务中的区域
        /// </summary>
        /// <param name="areaIDs">要删除的区域工作计划的ID列表</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg DeleteAreaPlan(List<int> areaIDs);

        #region 巡检任务异常处理

        /// <summary>
        /// 获取所有异常
        /// </summary>
        /// <param name="abnormities">返回异常列表</param>
        /// <param name="abType">异常类型</param>
        /// <param name="endTime">获取小于该时间的异常任务信息</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetAbnormities(out List<PatrolAbnormity> abnormities, string abType, DateTime endTime);

        /// <summary>
        /// 删除异常
        /// </summary>
        /// <param name="abID">异常ID</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg DeleteAbnormity(int abID);

        /// <summary>
        /// 处理异常
        /// </summary>
        /// <param name="abnormity">异常实体</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg ManageAbnormity(PatrolAbnormity abnormity);

        #endregion

        #region 巡检人员统计

        /// <summary>
        /// 获取巡检人员统计信息
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="statistics">返回结果集实体</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg GetPatrolManStatistics(DateTime start, DateTime end, out List<PatrolManStatistics> statistics);

        #endregion

        #region 提交轨迹删除记录
        /// <summary>
        /// 提交轨迹删除记录
        /// </summary>
        /// <param name="patrolerID">巡检员ID</param>
        /// <param name="points">轨迹点集</param>
        /// <returns>返回ErrorMsg类型的错误消息结构体</returns>
        [OperationContract]
        ErrorMsg CommitTraceDelete(int patrolerID, List<TracePoint> points);
        #endregion

        #endregion

        #endregion
    }
    #endregion
}
