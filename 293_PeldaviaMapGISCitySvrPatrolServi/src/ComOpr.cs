using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DALFactory;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.BLL
{
    /// <summary>
    /// Every method here hands its arguments straight to the shared data-layer object and returns
    /// its result unchanged. Return codes, null results and exceptions therefore come from the data
    /// layer, not from this class.
    /// </summary>
    public class ComOpr
    {
        // IDAL.IComOpr类型的dalComOpr变量得到了为抽象工厂，也就是只定义了方法没有具体实现，这样就可以不与具体实现类耦合了
        private static readonly IComOpr dalComOpr = Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DALFactory.DataAccess.CreateComOpr();
        /// <summary>
        /// This builds a new ComOpr on each read, so callers get no shared instance. That costs
        /// nothing, because the only state is the static data-layer field, which every instance
        /// uses.
        /// </summary>
        public static ComOpr Instance
        {
            get
            {
                return new ComOpr();
            }
        }

        /// <summary>
        /// 上报巡检员位置 
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="position"></param>
        /// <returns>-1：无权限 0：更新失败  1：更新成功</returns>

        public int ReportPosition(int userID, string position)
        {
            // The position string is not parsed or checked here, so its format is whatever the
            // data layer expects.
            return dalComOpr.ReportPosition(userID, position);
        }

        /// <summary>
        /// 更新手机状态为在线
        /// </summary>
        /// <param name="userID"></param>
        /// <returns>-1：无权限 0：登陆失败  1：登陆成功</returns>
        public int UpdatePhoneState(int userID)
        {
            // The existing return notes speak of a login, but this call only passes the user ID
            // through to the phone-state update.
            return dalComOpr.UpdatePhoneState(userID);
        }
        /// <summary>
        /// 获取短消息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<MessageMod> GetShortMsg(int userID)
        {
            return dalComOpr.GetShortMsg(userID);
        }

        #region   人员管理
        /// <summary>
        /// 添加巡检人员
        /// </summary>
        /// <param name="pmen"></param>
        /// <returns>新巡检员ID</returns>
        public int AddPatrolMen(PatrolMenMod pmen)
        {
            // The returned integer is the new patrol staff ID. The value it takes on failure is
            // set by the data layer.
            return dalComOpr.AddPatrolMen(pmen);
        }

        /// <summary>
        /// 删除巡检人员
        /// </summary>
        /// <param name="nPTMen_ID"></param>
        /// <returns>-1：无权限 0：失败  1:成功</returns>
        public int DelPatrolMen(int nPTMen_ID)
        {
            return dalComOpr.DelPatrolMen(nPTMen_ID);
        }

        /// <summary>
        /// 获得巡检人员集合
        /// </summary>
        /// <returns></returns>
        public List<PatrolMenMod> GetPatrolMen()
        {
            return dalComOpr.GetPatrolMen();
        }

        /// <summary>
        /// 通过ID获得巡检员
        /// </summary>
        /// <param name="nPTMen_ID"></param>
        /// <returns></returns>
        public PatrolMenMod GetPatrolMen_BY_ID(int nPTMen_ID)
        {
            // This name differs from the data-layer call, which is an overload of GetPatrolMen
            // taking an ID. Renaming it here would break callers of this layer, not the data
            // layer.
            return dalComOpr.GetPatrolMen(nPTMen_ID);
        }


        /// <summary>
        /// Phone add, delete and list calls pass through with no checks. IDs and result codes have
        /// the same meaning they have in the data layer.
        /// </summary>
        public int AddPhone(PhoneMod phone)
        {
            return dalComOpr.AddPhone(phone);
        }

        public int DelPhone(int nPhoneId)
        {
            return dalComOpr.DelPhone(nPhoneId);
        }

        public List<PhoneMod> GetPhone()
        {
            return dalComOpr.GetPhone();
        }
        /// <summary>
        /// 给巡检人设置手机
        /// </summary>
        /// <param name="nPTMen_ID"></param>
        /// <param name="nPhoneId"></param>
        /// <returns></returns>
        public int SetPatrolPhone(int nPTMen_ID, int nPhoneId)
        {
            // This only forwards the staff ID and phone ID pair. Whether a phone may be bound to
            // several staff is decided below this layer.
            return dalComOpr.SetPatrolPhone(nPTMen_ID, nPhoneId);
        }

        #endregion
        #region 路径管理

        /// <summary>
        /// 获得巡检人的当前位置
        /// </summary>
        /// <returns></returns>
        public List<CurLocationMod> GetAllCurLocation()
        {
            return dalComOpr.GetAllCurLocation();
        }

        /// <summary>
        /// 获取巡检员轨迹
        /// </summary>
        /// <param name="nPTMen_ID"></param>
        /// <returns></returns>
        public string GetCurLoction(int nPTMen_ID)
        {
            // This takes a single staff ID and returns one string, while GetHisLoction returns
            // time-keyed entries for a time window.
            return dalComOpr.GetCurLoction(nPTMen_ID);
        }

        /// <summary>
        /// 获取轨迹
        /// </summary>
        /// <param name="nPTMen_ID"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Dictionary<DateTime, string> GetHisLoction(int nPTMen_ID, DateTime startTime, DateTime endTime, int type)
        {
            // The result is keyed by DateTime, so two track entries with the same timestamp cannot
            // both appear in it. The meaning of type is set by the data layer.
            return dalComOpr.GetHisLoction(nPTMen_ID, startTime, endTime, type);
        }


        #endregion
        #region 巡检管理
        /// <summary>
        /// 添加巡检计划类型
        /// </summary>
        /// <param name="patrolPlanTypeMod"></param>     
        /// <returns>新计划类型ID</returns>
        public int AddPatrolPlanType(PatrolPlanTypeMod patrolPlanTypeMod)
        {
            return dalComOpr.AddPatrolPlanType(patrolPlanTypeMod);
        }
        /// <summary>
        /// 获取巡检人计划类型
        /// </summary>
        /// <returns>计划类型列表</returns>
        public List<PatrolPlanTypeMod> GetPatrolPlanType()
        {
            return dalComOpr.GetPatrolPlanType();
        }
        /// <summary>
        /// 添加断种
        /// </summary>
        /// <param name="PatrolPlanTypeID"></param>
        /// <param name="PatrolPlanClassName"></param>
        /// <param name="FatherIDs"></param>
        /// <param name="Extendable"></param>
        /// <returns></returns>
        public int AddPatrolPlanClass(int PatrolPlanTypeID, string PatrolPlanClassName, string FatherIDs, int Extendable)
        {
            // FatherIDs is passed on as one string, so callers must format several parent IDs the
            // way the data layer expects.
            return dalComOpr.AddPatrolPlanClass(PatrolPlanTypeID, PatrolPlanClassName, FatherIDs, Extendable);
        }
        /// <summary>
        /// 获取断种
        /// </summary>
        /// <returns></returns>
        public List<PatrolPlanClassMod> GetPatrolPlanClass()
        {
            return dalComOpr.GetPatrolPlanClass();
        }
        /// <summary>
        /// 新建巡检计划区
        /// </summary>
        /// <param name="PlanTableName">区域业务表名称</param>
        /// <param name="PlanClassID">区类型ID</param>
        /// <param name="PatrolManID">巡检人ID</param>
        /// <param name="PlanCreator">区创建者</param>
        /// <param name="PlanStartTime">区开始时间</param>
        /// <param name="PlanEndTime">区截至时间</param>
        /// <returns></returns>
        public int SetPatrolPlan(string PlanTableName, int PlanClassID, int PatrolManID, string PlanCreator, DateTime PlanStartTime, DateTime PlanEndTime)
        {
            // The table name is passed as given, so callers choose which business table the plan
            // belongs to.
            return dalComOpr.SetPatrolPlan(PlanTableName, PlanClassID, PatrolManID, PlanCreator, PlanStartTime, PlanEndTime);
        }
        /// <summary>
        /// 设置计划反馈信息
        /// </summary>
        /// <param name="PlanTableName"></param>
        /// <param name="PlanClassID"></param>
        /// <param name="PatrolFeedBackName"></param>
        /// <param name="FatherIDs"></param>
        /// <param name="Extendable"></param>
        /// <param name="ValueType"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public int SetPatrolFeedBack(string PlanTableName, int PlanClassID, string PatrolFeedBackName, string FatherIDs, int Extendable, string ValueType, string DefaultValue)
        {
            // ValueType and DefaultValue are plain strings. No check is made here that the default
            // fits the value type.
            return dalComOpr.SetPatrolFeedBack(PlanTableName, PlanClassID, PatrolFeedBackName, FatherIDs, Extendable, ValueType, DefaultValue);
        }

        /// <summary>
        /// 获取巡检计划
        /// </summary>
        /// <param name="PPCName"></param>
        /// <returns></returns>
        public List<PatrolPlanMod> GetPatrolPlan(string PPCName)
        {
            return dalComOpr.GetPatrolPlan(PPCName);
        }
#if PATROL_PLAN_RANGES
        // The plan ranges and their points below stand on procedures of the Oracle DAL only (PT_P_ADDPTPL...): the SQL Server
        // DAL holds none of them and no job calls them, so they stay out of the build (see README).
        /// <summary>
        /// 设置巡检计划
        /// </summary>
        /// <param name="PpcID"></param>
        /// <param name="PPLPTMenID"></param>
        /// <param name="PPLCreator"></param>
        /// <param name="PPLStartTime"></param>
        /// <param name="PPLEndTime"></param>
        /// <returns></returns>
        public int AddPatrolPlan(int PpcID, int PPLPTMenID, string PPLCreator, string PPLStartTime, string PPLEndTime)
        {
            // Start and end times are strings here but DateTime in SetPatrolPlan. Callers must
            // format them the way the data layer parses them, and the order of start before end is
            // not checked here.
            return dalComOpr.AddPatrolPlan(PpcID, PPLPTMenID, PPLCreator, PPLStartTime, PPLEndTime);
        }
        /// <summary>
        /// 更新巡检计划区
        /// </summary>
        /// <param name="PplID"></param>
        /// <param name="PpcID"></param>
        /// <param name="PplIfOpen"></param>
        /// <param name="PplStartTime"></param>
        /// <param name="PplEndTime"></param>
        /// <returns></returns>
        public int UpdatePatrolPlan(int PplID, int PpcID, int PplIfOpen, string PplStartTime, string PplEndTime)
        {
            // PplIfOpen is an integer flag forwarded as is. Its accepted values are set by the
            // data layer.
            return dalComOpr.UpdatePatrolPlan(PplID, PpcID, PplIfOpen, PplStartTime, PplEndTime);
        }
        /// <summary>
        /// 分配巡检范围
        /// </summary>
        /// <param name="PplID"></param>
        /// <param name="PpcID"></param>
        /// <param name="PplPTMenID"></param>
        /// <returns></returns>
        public int AssignPatrolPlan(int PplID, int PpcID, int PplPTMenID)
        {
            return dalComOpr.AssignPatrolPlan(PplID, PpcID, PplPTMenID);
        }
        /// <summary>
        /// 删除巡检范围 
        /// </summary>
        /// <param name="PplID"></param>
        /// <param name="PpcID"></param>
        /// <returns></returns>
        public int DelPatrolPlan(int PplID, int PpcID)
        {
            return dalComOpr.DelPatrolPlan(PplID, PpcID);
        }
        /// <summary>
        /// 设置巡检点计划
        /// </summary>
        /// <param name="PplID"></param>
        /// <param name="PpcID"></param>
        /// <param name="patrolPoint"></param>
        /// <returns></returns>
        public int AddPatrolPointPlan(int PplID, int PpcID, PatrolPointMod patrolPoint)
        {
            // Both plan IDs and the point object go to the data layer without a null check on the
            // point.
            return dalComOpr.AddPatrolPointPlan(PplID, PpcID, patrolPoint);
        }
        /// <summary>
        /// 获取巡检点计划反馈
        /// </summary>
        /// <param name="PpntID"></param>
        /// <param name="PpcID"></param>
        /// <returns></returns>
        public PatrolPointFeedBack GetPatrolPointPlanFeedBack(int PpntID, int PpcID)
        {
            return dalComOpr.GetPatrolPointPlanFeedBack(PpntID, PpcID);
        }
#endif
#if PATROL_POINTS
        // The valves', lines' and fire plugs' points, their feedback and their plans below stand on the SQL Server DAL only: the
        // Oracle DAL holds none of them and no job calls them, so they stay out of the build (see README).
        /// <summary>
        /// 获取阀门清单列表
        /// </summary>
        /// <returns></returns>
        public List<PatrolValvesMod> GetPatrolValvesList()
        {
            return dalComOpr.GetPatrolValvesList();
        }
        /// <summary>
        /// 添加巡检点
        /// </summary>
        /// <param name="info"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public int AddPatrolPoint(PatrolPointInfo info, string tableName)
        {
            // The same call serves several point tables, chosen by the table name the caller
            // supplies.
            return dalComOpr.AddPatrolPoint(info, tableName);
        }
        /// <summary>
        /// 删除巡检点
        /// </summary>
        /// <param name="pointid"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public int DelPatrolPoint(int pointid, string tableName)
        {
            return dalComOpr.DelPatrolPoint(pointid, tableName);
        }
        /// <summary>
        /// 修改阀门巡检点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public int UpdatePatrolValvePoint(PatrolPointInfo point)
        {
            return dalComOpr.UpdatePatrolValvePoint(point);
        }
        /// <summary>
        /// 获取巡检线清单
        /// </summary>
        /// <returns></returns>
        public List<PatrolLineMod> GetPatrolLineList()
        {
            return dalComOpr.GetPatrolLineList();
        }
        /// <summary>
        /// 修改巡检线
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public int UpdatePatrolLinePoint(PatrolLineInfo line)
        {
            return dalComOpr.UpdatePatrolLinePoint(line);
        }
        /// <summary>
        /// 填加消防栓记录
        /// </summary>
        /// <param name="firePlug"></param>
        public int AddFirePlugPoint(PatrolFirePlugInfo firePlug)
        {
            return dalComOpr.AddFirePlugPoint(firePlug);
        }
        /// <summary>
        /// 获取消防栓列表
        /// </summary>
        /// <returns></returns>
        public List<PatrolFirePlugMod> GetFirePlugList()
        {
            return dalComOpr.GetFirePlugList();
        }
        /// <summary>
        /// 修改消防栓记录
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int UpdateFirePlugPoint(PatrolFirePlugInfo info)
        {
            return dalComOpr.UpdateFirePlugPoint(info);
        }

        /// <summary>
        /// The detail lookup and update, and the same pair for fire plugs further down, return what
        /// the data layer returns, with no retry here.
        /// </summary>
        public PointBackDetail GetPointBackDetailByID(int pointID)
        {
            return dalComOpr.GetPointBackDetailByID(pointID);
        }

        public bool UpdatePointBackDetail(PointBackDetail detail)
        {
            return dalComOpr.UpdatePointBackDetail(detail);
        }

        public bool UpdateValvePatrolInfoMedia(int pointID, byte[] content)
        {
            // The media bytes are forwarded whole, so the full content sits in memory in this
            // layer.
            return dalComOpr.UpdateValvePatrolInfoMedia(pointID, content);
        }

        public FirePlugBackDetail GetFirePlugBackDetailByID(int fireID)
        {
            return dalComOpr.GetFirePlugBackDetailByID(fireID);
        }

        public bool UpdateFirePlugBack(FirePlugBackDetail detail)
        {
            return dalComOpr.UpdateFirePlugBack(detail);
        }
        /// <summary>
        /// 获取计划类型列表
        /// </summary>
        /// <returns></returns>
        public List<PatrolPlanTypeMod> Get67PatrolPlanType()
        {
            // This is a separate data-layer call from GetPatrolPlanType, even though both return
            // plan type lists.
            return dalComOpr.Get67PatrolPlanType();
        }

        /// <summary>
        /// 2009-07-10添加接口：分配巡检点计划
        /// </summary>
        /// <param name="plan">任务综合实体</param>
        public bool AssignPointPlans(AssignPointPlan plan)
        {
            // These two assignment calls return bool, while most other writes here return int
            // codes. Callers must not test them against -1 or 0.
            return dalComOpr.AssignPointPlans(plan);
        }


        /// <summary>
        /// 2009-07-10添加接口：分配巡检线任务
        /// </summary>
        /// <param name="plan"></param>
        /// <returns></returns>
        public bool AssignLinePlans(AssignLinePlan plan)
        {
            return dalComOpr.AssignLinePlans(plan);
        }
#endif
        /// <summary>
        /// 发送巡检短信
        /// </summary>
        /// <param name="message">短信实体</param>
        /// <returns></returns>
        public int SendPatrolMessage(PatrolMessage message)
        {
            return dalComOpr.SendPatrolMessage(message);
        }
        /// <summary>
        /// 获取统计巡检员巡检情况
        /// </summary>
        /// <param name="start">巡检开始时间</param>
        /// <param name="end">巡检结束时间</param>
        /// <returns></returns>
        public List<PatrolManStatistics> GetPatrolManStatistics(DateTime start, DateTime end)
        {
            // The start to end window is passed without checking that start comes before end.
            return dalComOpr.GetPatrolManStatistics(start, end);
        }
        /// <summary>
        /// 修改手机
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public int EditPhone(PhoneMod phone)
        {
            return dalComOpr.EditPhone(phone);
        }
        /// <summary>
        /// 修改巡检员
        /// </summary>
        /// <param name="pmen"></param>
        /// <returns></returns>
        public bool EditPatrolMen(PatrolMenMod pmen)
        {
            return dalComOpr.EditPatrolMen(pmen);
        }
        /// <summary>
        /// 通过ID获取巡检员是否处于巡检状态
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool GetPatrolState(int p)
        {
            // The parameter is a patrol staff ID. True means that staff member is currently
            // patrolling, as the data layer reports it.
            return dalComOpr.GetPatrolState(p);
        }

        
        /// <summary>
        /// The result is keyed by DateTime, so each key time maps to one other time and duplicate
        /// key times cannot both be kept.
        /// </summary>
        public Dictionary<DateTime, DateTime> GetHisError(int PTManID, DateTime startTime, DateTime endTime)
        {
            return dalComOpr.GetHisError(PTManID, startTime, endTime);
        }

        /// <summary>
        /// 根据操作码获取操作结果（0表示成功，-1为没有权限，2存储过程执行发生异常，-2表示被删除了）
        /// </summary>
        /// <param name="oprstr">操作码</param>
        /// <returns>0：成功，-1：没有权限，2：存储过程执行发生异常，1：发生系统异常</returns>
        public int GetOpeResult(string oprstr)
        {
            // The codes listed in the summary and in the returns note differ for the value 1 and
            // for -2, so callers should check the data layer before relying on either list.
            return dalComOpr.GetOpeResult(oprstr);
        }

        /// <summary>
        /// 获取XML字符串
        /// </summary>
        /// <param name="oprstr">操作码</param>
        /// <returns>XML字符串</returns>
        public string GetXmlDataSet(string oprstr)
        {
            // The operation code goes through unchanged, and the XML layout is whatever the data
            // layer produces.
            return dalComOpr.GetXmlDataSet(oprstr);
        }

        #endregion

        #region 巡检新业务

        /// <summary>
        /// The new-business calls below take table names from the caller and pass them straight on.
        /// The choice of table is made entirely by the caller and the data layer.
        /// </summary>
        public List<K9PatrolMetaType> GetPatrolMetaTypes()
        {
            return dalComOpr.GetPatrolMetaTypes();
        }

        public List<TableColumn> GetTableColumns(string TableName)
        {
            return dalComOpr.GetTableColumns(TableName);
        }

        public List<PatrolPieceModel> GetPlanListFromTable(string TableName)
        {
            return dalComOpr.GetPlanListFromTable(TableName);
        }

        public string GetPlanListItemFromTableByID(string TableName, int id)
        {
            return dalComOpr.GetPlanListItemFromTableByID(TableName, id);
        }

        public List<PTMTTBL> GetMetaTypePlans()
        {
            return dalComOpr.GetMetaTypePlans();
        }

        public List<TableColumn> GetRowPlanDetail(string tableName, int id)
        {
            return dalComOpr.GetRowPlanDetail(tableName, id);
        }

        public List<FeedBackRow> GetRowPlanFeedBack(string tableName, int id)
        {
            return dalComOpr.GetRowPlanFeedBack(tableName, id);
        }

        public List<FeedBackRow> GetPlanFeedBack(string tableName, int id)
        {
            return dalComOpr.GetPlanFeedBack(tableName, id);
        }

        public int ImportRowPlanToTable(string tableName, string receivedPlans)
        {
            // The received plans arrive as one string, and their format is parsed below this
            // layer.
            return dalComOpr.ImportRowPlanToTable(tableName, receivedPlans);
        }

        public int DeleteRowPlanFromTable(string tableName, List<int> rowPlanIDs, string AreaType)
        {
            // Row IDs come as a list. What an empty list does is decided by the data layer.
            return dalComOpr.DeleteRowPlanFromTable(tableName, rowPlanIDs, AreaType);
        }

        public int AssignPointRowPlan(string tableName, AssignPointPlan pointPlan)
        {
            return dalComOpr.AssignPointRowPlan(tableName, pointPlan);
        }

        public int InsertLinePlanRow(LinePlanRow linePlan, List<LinePoint> LinePoints)
        {
            // The line row and its points are forwarded together in one call, so whether both are
            // written as a unit depends on the data layer.
            return dalComOpr.InsertLinePlanRow(linePlan, LinePoints);
        }

        public List<LinePoint> GetLinePoints(string tableName, int lineID)
        {
            return dalComOpr.GetLinePoints(tableName, lineID);
        }

        public List<EventLink> GetCaseLinks(string tableName, int planItemID)
        {
            return dalComOpr.GetCaseLinks(tableName, planItemID);
        }

        public List<EventLinkWord> GetAllEventLinkWords(string tableName)
        {
            return dalComOpr.GetAllEventLinkWords(tableName);
        }

        public string GetPointPlanEventLinkInfos(string tableName, int planItemID)
        {
            return dalComOpr.GetPointPlanEventLinkInfos(tableName, planItemID);
        }

        public bool DropPlanTypeByName(string tableName, bool conjunct)
        {
            // The conjunct flag is forwarded as is. What it adds to dropping the named type is
            // decided below this layer.
            return dalComOpr.DropPlanTypeByName(tableName, conjunct);
        }

        public int ModifyFlowDescription(FlowNameCode flowNameCode, string operCode)
        {
            return dalComOpr.ModifyFlowDescription(flowNameCode, operCode);
        }

        public int CreateAreaPlan(PatrolArea area)
        {
            return dalComOpr.CreateAreaPlan(area);
        }

        public List<PatrolArea> GetAreaPlanList()
        {
            return dalComOpr.GetAreaPlanList();
        }

        public int AssignAreaPlan(List<PatrolArea> areas)
        {
            // Several areas are assigned in one call, and the returned integer is the data layer's
            // own result.
            return dalComOpr.AssignAreaPlan(areas);
        }

        public int UpdateAreaPlan(PatrolArea area)
        {
            return dalComOpr.UpdateAreaPlan(area);
        }

        public int DeleteAreaPlan(List<int> areaIDs)
        {
            return dalComOpr.DeleteAreaPlan(areaIDs);
        }

        public List<PatrolAbnormity> GetAbnormities(string abType, DateTime endTime)
        {
            return dalComOpr.GetAbnormities(abType, endTime);
        }

        public int DeleteAbnormity(int abID)
        {
            return dalComOpr.DeleteAbnormity(abID);
        }

        public int ManageAbnormity(PatrolAbnormity abnormity)
        {
            return dalComOpr.ManageAbnormity(abnormity);
        }

        /// <summary>
        /// 上报事件信息
        /// </summary>
        /// <returns>false 失败 true 成功</returns>
        public bool addEvent(string CASENO, string username, string roadname, string content, int userID, string position, string pipeID0, string tableName)
        {
            // Only a bool comes back, so callers cannot tell why an event report failed. Photos go
            // separately through updateEventMedia, keyed by the same case number.
            return dalComOpr.addEvent(CASENO, username, roadname, content, userID, position, pipeID0, tableName);
        }

        /// <summary>
        /// 上传事件多媒体信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="FirstPics"></param>
        /// <returns></returns>
        public bool updateEventMedia(string caseNo, byte[] FirstPics)
        {
            return dalComOpr.updateEventMedia(caseNo, FirstPics);
        }

        /// <summary>
        /// 创建表_流程代码关系
        /// </summary>
        /// <returns></returns>
        public int ExecuteCreateProcess(string newTypeName, string baseTypeName, string areaType, string equipName, int layerId, bool hasChildren, bool isFeedBack, List<EventLinkWord> linkWords, List<FeedBackRow> feedBacks, List<TableColumn> tableColumns)
        {
            // All ten arguments are forwarded in order. The lists may be passed as given,
            // including empty ones, and their handling happens below this layer.
            return dalComOpr.ExecuteCreateProcess(newTypeName, baseTypeName, areaType, equipName, layerId, hasChildren, isFeedBack, linkWords, feedBacks, tableColumns);
        }

        /// <summary>
        /// 生成并存储轨迹删除分割线
        /// </summary>
        /// <param name="patrolerID">巡检员ID</param>
        /// <param name="points">分割线点</param>
        /// <returns>成功则返回True</returns>
        public bool CommitTraceDelete(int patrolerID, List<TracePoint> points)
        {
            // The traced points are passed as one list for the given staff member.
            return dalComOpr.CommitTraceDelete(patrolerID, points);
        }

        public List<PatrolPieceModel> GetPlanListFromTableByPatrolManID(string tableName, string patrolmanid)
        {
            // The staff ID is a string here, unlike the int IDs used elsewhere in this class.
            return dalComOpr.GetPlanListFromTableByPatrolManID(tableName, patrolmanid);
        }

        /// <summary>
        /// 上传巡检人的照片
        /// </summary>
        /// <param name="userlogname"></param>
        /// <param name="userguid"></param>
        /// <returns></returns>

        public int UploadPatrolManPhoto(string userlogname, string userguid)
        {
            // This forwards only the login name and guid, not the photo bytes.
            return dalComOpr.UploadPatrolManPhoto(userlogname, userguid);
        }

        /// <summary>
        /// 下载巡检人的照片
        /// </summary>
        /// <param name="userlogname">巡检人登陆名</param>
        /// <returns></returns>

        public string DownloadPatrolManPhoto(string userlogname)
        {
            return dalComOpr.DownloadPatrolManPhoto(userlogname);
        }

        #endregion
    }
}
