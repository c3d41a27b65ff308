/*
 * Service entry points that each build a fresh AssignWorkManage, or a BizOper for clustering, call
 * one method on it and repackage its out values into a Status or Results envelope. No state is
 * shared between calls, so every operation is independent of call order. The handlers cover
 * fast-dispatch repair types, repair-person scoring, work-order statistics with their exports,
 * department lookups and trace clustering. Paging values arrive as strings for the repair-type
 * queries but as ints for the statistics list, and both exports return a single string in getMe.
 */
using CityServer.MelraVel.DAL;
using CityServer.MelraVel.Model;
using CityServer.Lawer;
using TelnoDex;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Collections.Generic;
using System.Linq;


namespace CityServer.MelraVel
{
    /// <summary>
    /// 检修和节点车功能
    /// </summary>
    public class REST : IREST
    {
        #region 测试方法
        /// <summary>
        /// Returns either the first 名称 from FLOW_USERS or, when the query reports an error, the
        /// error text itself, so the caller gets a string in both cases and cannot tell them apart
        /// by type.
        /// </summary>
        public string test()
        {
            string errMsg = "";
            string re = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errMsg));
            if (errMsg != "")
            {
                return errMsg;
            }
            return re;
        }
        #endregion

        #region 快速派单类型录入方法

        /// <summary>
        /// 快速派单类型批量
        /// </summary>
        /// <param name="eventid">事件编号</param>
        /// <param name="userName">用户名</param>
        /// <param name="AssignTypeModal">派单类型</param>
        /// <returns></returns>
        public Status AddAssignType(string eventid, string userName, List<AssignTypeModal> AssignTypeModal)
        {
            Status say = new Status();
            string errMgs = "";
            // C# requires the callee to assign every out argument, so this "0000" is always
            // replaced by AssignWorkManage's value before it reaches the Status; the same holds
            // for the initial values in the methods below.
            string statusCode = "0000";

            AssignWorkManage oper = new AssignWorkManage();
            // The list parameter shares its name with the AssignTypeModal type; here it refers to
            // the argument.
            oper.AddAssignType(eventid, userName, AssignTypeModal, out errMgs, out statusCode);

            say.statusCode = statusCode;
            say.errMsg = errMgs;
            return say;
        }

        /// <summary>
        /// 删除原来的快速派单类型然后添加
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="eventNo"></param>
        /// <param name="userName"></param>
        /// <param name="assignTypes"></param>
        /// <returns></returns>
        public Status ClearAndAddAssignType(string eventId, string eventNo, string userName, List<AssignTypeModal> assignTypes)
        {
            Status say = new Status();
            string errMsg = "";
            string statusCode = "0000";

            AssignWorkManage manage = new AssignWorkManage();
            // Clearing and re-adding both happen inside this single AssignWorkManage call; this
            // method only relays its statusCode and errMsg.
            manage.ClearAndAddAssignType(eventId, eventNo, userName, assignTypes, out errMsg, out statusCode);

            say.statusCode = statusCode;
            say.errMsg = errMsg;
            return say;
        }

        /// <summary>
        /// 获取所有的维修类型
        /// </summary>
        /// <returns></returns>
        public Results<AssignTypeModal> GetRepairTypeList(string eventNo, string pageSize, string pageIndex)
        {

            Results<AssignTypeModal> rsl = new Results<AssignTypeModal>();
            string statusCode = "";
            string errMsg = "";
            int pSize = 0;
            int pIndex = 0;
            int totalRcdNum = 0;
            // TryParse leaves 0 on failure, so a missing or non-numeric page value is passed on as
            // 0; for example pageSize "20" with pageIndex "x" gives pIndex 0 and pSize 20.
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            AssignWorkManage oper = new AssignWorkManage();
            // The manager takes index before size, the reverse of this method's own parameter
            // order.
            rsl.getMe = oper.GetRepairTypeList(eventNo, pIndex, pSize, out totalRcdNum, out statusCode, out errMsg); ;
            rsl.totalRcdNum = totalRcdNum;
            rsl.say.errMsg = errMsg;
            rsl.say.statusCode = statusCode;
            return rsl;
        }

        /// <summary>
        /// 根据事件编号获取快速派单类型
        /// </summary>
        /// <param name="eventNo"></param>
        /// <returns></returns>
        public Results<AssignTypeModal> GetRepairTypesByEventNo(string eventNo, string pageSize, string pageIndex)
        {

            Results<AssignTypeModal> rsl = new Results<AssignTypeModal>();
            string statusCode = "";
            string errMsg = "";
            int pSize = 0;
            int pIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            AssignWorkManage oper = new AssignWorkManage();
            // Same parsing, zero fallback and index-before-size order as GetRepairTypeList; only
            // the manager method differs.
            rsl.getMe = oper.GetRepairTypesByEventNo(eventNo, pIndex, pSize, out totalRcdNum, out statusCode, out errMsg); ;
            rsl.totalRcdNum = totalRcdNum;
            rsl.say.errMsg = errMsg;
            rsl.say.statusCode = statusCode;
            return rsl;
        }

        #endregion


        /// <summary>
        /// 更新维修人员评分
        /// </summary>
        /// <param name="id"></param>
        /// <param name="person"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public Status UpdateRepairScore(string id, string person, float score)
        {
            Status say = new Status();
            string errMgs = "";
            string statusCode = "0000";

            AssignWorkManage oper = new AssignWorkManage();
            // score arrives as float and is passed unchanged, while id and person stay strings,
            // unlike the int id in BaseModel.
            oper.UpdateRepairScore(id, person, score, out errMgs, out statusCode);

            say.statusCode = statusCode;
            say.errMsg = errMgs;
            return say;
        }

        /// <summary>
        /// 批量更新维修人员评分
        /// </summary>
        /// <param name="scoreList"></param>
        /// <param name="person"></param>
        /// <returns></returns>
        public Status BatchUpdateRepairScore(string person, List<BaseModel> scoreList)
        {
            Status say = new Status();
            string errMgs = "";
            string statusCode = "0000";

            AssignWorkManage oper = new AssignWorkManage();
            // Each BaseModel entry carries only an id and a score, so the batch is a list of
            // id/score pairs with one person value for the whole call.
            oper.BatchUpdateRepairScore(person, scoreList, out errMgs, out statusCode);

            say.statusCode = statusCode;
            say.errMsg = errMgs;
            return say;
        }

        /// <summary>
        /// 获取事件编号对应的所有维修人员
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Results<RepairPersonModal> GetRepairPersonList(string caseNo)
        {
            Results<RepairPersonModal> rsl = new Results<RepairPersonModal>();
            string statusCode = "";
            string errMsg = "";
            AssignWorkManage oper = new AssignWorkManage();
            // No paging parameters are passed and totalRcdNum is not set here, unlike the
            // repair-type queries.
            rsl.getMe = oper.GetRepairPersonList(caseNo, out statusCode, out errMsg); ;
            rsl.say.errMsg = errMsg;
            rsl.say.statusCode = statusCode;
            return rsl;
        }

        /// <summary>
        /// 更新事件编号对应工单编号对应的维修人员评分以及总评
        /// </summary>
        /// <param name="person"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public Status UpdateRepairPersonScore(string person, List<RepairPersonModal> score)
        {
            Status say = new Status();
            string errMgs = "";
            string statusCode = "0000";

            AssignWorkManage oper = new AssignWorkManage();
            // Each RepairPersonModal supplies its own repairPerson and score, while person is a
            // single value for the whole call.
            oper.UpdateRepairPersonScore(person, score, out errMgs, out statusCode);

            say.statusCode = statusCode;
            say.errMsg = errMgs;
            return say;
        }
        #region 工单查询、导出功能

        /// <summary>
        /// 获取工单量统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<WorkSore> GetWorkSoreList(int pageSize, int pageIndex, string department, string dateFrom, string dateTo, string timeType)
        {
            Results<WorkSore> rsl = new Results<WorkSore>();
            string statusCode = "";
            string errMsg = "";
            AssignWorkManage oper = new AssignWorkManage();
            int totalNum;
            // Paging values come in as ints and are passed size first, unlike the string-paged
            // repair-type queries; totalNum is copied into totalRcdNum.
            rsl.getMe = oper.GetWorkSoreList(pageSize, pageIndex, department, dateFrom, dateTo, timeType, out statusCode, out errMsg, out totalNum);
            rsl.say.errMsg = errMsg;
            rsl.totalRcdNum = totalNum;
            rsl.say.statusCode = statusCode;
            return rsl;
        }

        /// <summary>
        /// 导出工单量统计
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<string> ExportWorkSore(string department, string dateFrom, string dateTo, string timeType)
        {
            Results<string> rsl = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            AssignWorkManage oper = new AssignWorkManage();
            // Uses the same filters as GetWorkSoreList without paging; the returned string is
            // appended to getMe even when statusCode reports a failure.
            string reUrl = oper.ExportWorkSore(department, dateFrom, dateTo, timeType, out statusCode, out errMsg);
            rsl.say.statusCode = statusCode;
            rsl.say.errMsg = errMsg;
            rsl.getMe.Add(reUrl);
            return rsl;
        }

        /// <summary>
        /// 获取工单统计条目信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="isChange"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public Results<WorkSoreItem> GetWorkSoreItemInfo(string dateFrom, string dateTo, string isChange, string name, string timeType)
        {
            Results<WorkSoreItem> rsl = new Results<WorkSoreItem>();
            string statusCode = "";
            string errMsg = "";
            AssignWorkManage oper = new AssignWorkManage();
            // isChange and name are passed through as strings for AssignWorkManage to interpret;
            // unlike the list query, no total count is reported.
            rsl.getMe = oper.GetWorkSoreItemInfo(dateFrom, dateTo, isChange, name, timeType, out statusCode, out errMsg);
            rsl.say.errMsg = errMsg;
            rsl.say.statusCode = statusCode;
            return rsl;
        }

        /// <summary>
        /// 导出工单统计项目
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="isChange"></param>
        /// <param name="name"></param>
        /// <param name="jobNum"></param>
        /// <returns></returns>
        public Results<string> ExportWorkSoreItemInfo(string dateFrom, string dateTo, string isChange, string name, string jobNum, string timeType)
        {
            Results<string> rsl = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            AssignWorkManage oper = new AssignWorkManage();
            // Adds jobNum to the GetWorkSoreItemInfo filters and, like ExportWorkSore, hands back
            // one string in getMe whatever the status.
            string reUrl = oper.ExportWorkSoreItemInfo(dateFrom, dateTo, isChange, name, jobNum, timeType, out statusCode, out errMsg);
            rsl.say.statusCode = statusCode;
            rsl.say.errMsg = errMsg;
            rsl.getMe.Add(reUrl);
            return rsl;
        }

        /// <summary>
        /// 获取工单统计巡线工量统计信息
        /// </summary>
        /// <param name="worknum"></param>
        /// <returns></returns>
        public Results<WorkSoreNum> GetWorkSoreNumInfo(string worknum)
        {
            Results<WorkSoreNum> rsl = new Results<WorkSoreNum>();
            string statusCode = "";
            string errMsg = "";
            AssignWorkManage oper = new AssignWorkManage();
            // worknum alone selects the per-class totals, whose sendScore and realScore are floats
            // in WorkSoreNum.
            rsl.getMe = oper.GetWorkSoreNumInfo(worknum, out statusCode, out errMsg);
            rsl.say.errMsg = errMsg;
            rsl.say.statusCode = statusCode;
            return rsl;
        }

        /// <summary>
        /// 获取级别值对应的代码及名称
        /// </summary>
        /// <returns></returns>
        public Results<LevelCode> GetDepartment(string level, string faterCode)
        {
            Results<LevelCode> rsl = new Results<LevelCode>();
            string statusCode = "";
            string errMsg = "";
            AssignWorkManage oper = new AssignWorkManage();
            // level and faterCode are forwarded as given; no check is made here for empty values.
            rsl.getMe = oper.GetDepartment(level, faterCode, out statusCode, out errMsg);
            rsl.say.errMsg = errMsg;
            rsl.say.statusCode = statusCode;
            return rsl;
        }

        #endregion

        #region 聚类 轨迹

        /// <summary>
        /// 坐标聚类
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public ResultData<ClusterPointNew> ClusterTrace(int userID, string startTime, string endTime)
        {
            BizOper oper = new BizOper();
            // The BizOper result is returned as is, so status and errors follow ResultData's own
            // shape rather than the Status/Results envelope used above.
            return oper.ClusterTrace(userID, startTime, endTime);
        }

        #endregion
    }



}
