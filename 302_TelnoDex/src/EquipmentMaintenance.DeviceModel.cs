/*
 * Answers equipment-maintenance queries and records task feedback by building SQL text inline and
 * running it through the shared DatabaseHelper.Instance. Most methods read one configuration table
 * filtered by business name, device name, parent device or level, then map the rows into lists or
 * models. Every public method reports through out statusCode and errMsg: it starts at "0000", and
 * early returns replace it with a code and message. Task feedback updates the task table first,
 * then the linked account row, where the plan type advances through GetPlanType, and then the
 * feedback-attachment and interface hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Linq.Expressions;

using Robot;
using DBTool = CityServer.Lawer.DBTool;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet;
using TelnoDex.DAL;
using TelnoDex.DAL.Xa;

using System.Data;

using TelnoDex;

namespace TelnoDex
{
    /// <summary>
    /// 设备养护类
    /// 增加功能需在此类中体现
    /// </summary>
    public partial class EquipmentMaintenance
    {
        #region 获取部门树

        /// <summary>
        /// 获取部门树
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<UserInfo> GetDepartTree(string bizName,string userID, out string statusCode, out string errMsg)
        {
            // The result is built in two passes: users of the configured maintenance role groups,
            // then, if the caller has stations, only those role users who also belong to a station
            // group.
            statusCode = "0000";
            errMsg = String.Empty;
            List<UserInfo> resultList = new List<UserInfo>();
            if (string.IsNullOrWhiteSpace(bizName))
            {
                errMsg = "业务名称未传入";
                statusCode = "1001";
                return resultList;
            }
            //根据养护业务名称查到养护责任单位的名称
            DataRow dr = GetTableInfo(bizName);
            // Commas are trimmed before the split, so ",A,B," gives ["A","B"]. A blank
            // configuration gives [""], which the next check turns into an early return with an
            // empty list.
            List<string> groupNames=dr["养护人员角色"].ToString().Trim(new Char[]{','}).Split(new Char[]{','}).ToList();
            if(groupNames.Count==0||groupNames==null||groupNames[0]==""){
                errMsg="没有配置养护人员角色或者养护人员角色配置有错误";
                return resultList;
            }
            List<string> tempList = new List<string>();
            for (int i = 0; i < groupNames.Count; i++)
            {
                // Each group name is wrapped in single quotes with embedded quotes doubled, so it
                // can sit inside the SQL IN list.
                tempList.Add("'"+groupNames[i].Replace("'", "''")+"'");
            }
            string tempStr =string.Join(",",tempList);
            string groupSql = string.Format("select distinct 机构ID from [FLOW_GROUPS]  where 名称 in ({0})",tempStr);
            DataTable groupDt = DatabaseHelper.Instance.ExecuteDataTable(groupSql, out errMsg);
            List<string> queryStr = new List<string>();
            Dictionary<string, bool> myDic = new Dictionary<string, bool>();
            for (int k = 0; k < groupDt.Rows.Count; k++)
            {
                // The organisation IDs are joined without quotes into the IN clause of the user
                // query below.
                queryStr.Add(groupDt.Rows[k]["机构ID"].ToString());
            }
            string sql = string.Format(@"select distinct users.名称 用户名,users.用户ID  from [FLOW_USERS] users 
                    left join [FLOW_USER_ROLE] role on users.用户ID = role.用户ID where role.机构ID in ({0})", string.Join(",", queryStr));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var item = new UserInfo()
                {
                    用户ID = dt.Rows[i]["用户ID"].ToString(),
                    用户名 = dt.Rows[i]["用户名"].ToString(),
                };
                resultList.Add(item);
                // myDic remembers every role-group user ID so the station pass can keep only users
                // found in both sets.
                myDic.Add(item.用户ID, true);
            }
            // tempList is reused for the station names, so it must be emptied before the
            // role-group names leak into the second IN list.
            tempList.Clear();
            //按站所拆分
            List<string> userStationArry = GetUserStations(userID, out statusCode, out errMsg);
            for (int i = 0; i < userStationArry.Count; i++)
            {
                tempList.Add("'"+userStationArry[i].Replace("'", "''")+"'");
            }
            tempStr = string.Join(",", tempList);
            // With no stations, the role-group list from the first query is returned unchanged.
            if (userStationArry.Count > 0)
            {
                groupSql = string.Format("select 机构ID from [FLOW_GROUPS]  where 名称 in ({0})", tempStr);
                groupDt = DatabaseHelper.Instance.ExecuteDataTable(groupSql, out errMsg);
                List<string> queryStr2 = new List<string>();
                for (int k = 0; k < groupDt.Rows.Count; k++)
                {
                    queryStr2.Add(groupDt.Rows[k]["机构ID"].ToString());
                }
                string sql2 = string.Format(@"select distinct users.名称 用户名,users.用户ID  from [FLOW_USERS] users 
                    left join [FLOW_USER_ROLE] role on users.用户ID = role.用户ID where role.机构ID in ({0})", string.Join(",", queryStr2));
                DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
                // The station pass replaces the list rather than adding to it. Example: role users
                // {1,2,3} and station users {2,3,4} give [2,3], in the order the station query
                // returned them.
                resultList.Clear();
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    var item = new UserInfo()
                    {
                        用户ID = dt1.Rows[i]["用户ID"].ToString(),
                        用户名 = dt1.Rows[i]["用户名"].ToString(),
                    };               
                
                    if (myDic.ContainsKey(item.用户ID)) {
                        resultList.Add(item);
                    }
                }

               
             }
            return resultList;
        }
        #endregion

        #region 回传任务反馈照片

        /// <summary>
        /// 回传任务反馈照片
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <param name="taskNO">任务编号</param>
        /// <param name="fbID">养护反馈附件ID</param>
        /// <param name="carePersonID">养护人员ID</param>
        /// <param name="carePersonName">养护人员名称</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void UpdateYHDeviceFBID(string bizName, string taskNO, string fbID, string carePersonID, string carePersonName, out string statusCode, out string errMsg)
        {
            try
            {
                // Everything sits inside the try, so any exception, including one thrown on
                // purpose in the loop, ends with status 1003 and the exception text.
                statusCode = "0000";
                errMsg = string.Empty;
                int t = 0;
                // t is reused for both parses, so fbID and carePersonID must each be a positive
                // integer. For example, fbID "0" or carePersonID "abc" gives status 2001 before
                // anything is read.
                if (string.IsNullOrWhiteSpace(taskNO) || !int.TryParse(fbID, out t) || !(t > 0) || string.IsNullOrWhiteSpace(carePersonName)
                 || string.IsNullOrWhiteSpace(carePersonID) || !int.TryParse(carePersonID, out t) || !(t > 0) || string.IsNullOrEmpty(bizName))
                {
                    statusCode = "2001";
                    errMsg = "参数传入错误";
                    return;
                }
                var sql = string.Empty;
                MaintenanceConfigMng taskCfg = new MaintenanceConfigMng();
                // The configuration is loaded by business name alone. It supplies the account
                // table, the task table and the plan-type rotation string that GetPlanType reads.
                taskCfg.InitConfig("", bizName, "", "", out statusCode, out errMsg);
                string accountTable = taskCfg.accountTable, taskTable = taskCfg.taskTable, taskPlanType = taskCfg.taskPlanType;
                string taskTableRelaColumn = "计划ID";
                // Task rows link to account rows through 计划ID when the task table has that column,
                // otherwise through 设备ID. Both subqueries below use whichever column is chosen
                // here.
                if (!DatabaseHelper.Instance.ExistColumn(taskTable, taskTableRelaColumn, out errMsg)) taskTableRelaColumn = "设备ID";

                //获取配置的养护反馈单 20150922 add
                sql = "SELECT TOP 1 设备反馈表 FROM 设备养护反馈配置表  with(nolock) WHERE 业务名称='" + bizName.Replace("'", "''") + "'";
                // Convert.ToString turns a missing row or a DB null into an empty string, so
                // fbTable is never null when it is handed to FeedbackOper.
                string fbTable = System.Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));

                // Several task numbers may come comma-separated and are handled one by one. They
                // are not trimmed, so "A, B" looks up " B".
                string[] taskNOs = taskNO.Split(',');
                foreach (string otaskNO in taskNOs)
                {
                    string safeTaskNO = otaskNO.Replace("'", "''");
                    // The previous 反馈ID is read before the update overwrites it. It decides below
                    // whether the account's plan type rotates (no earlier feedback) or stays as it
                    // is (re-feedback).
                    int frmStatus = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(string.Format("select 反馈ID from {0} where 任务编号='{1}'", taskTable, safeTaskNO)));
                    // The task is marked complete with the feedback ID, the feedback person, the
                    // current server time and the review state in one statement.
                    int rows = DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update {2} set 反馈ID={0},反馈人='{3}',是否完成=1, 完成时间=GETDATE(), 审核状态='已完成' where 任务编号='{1}'", fbID, safeTaskNO, taskTable, carePersonName.Replace("'", "''")), out errMsg);
                    // A database error or zero updated rows throws, which stops the loop. Task
                    // numbers processed earlier in this call keep their updates.
                    if (!string.IsNullOrEmpty(errMsg))
                        throw new Exception(errMsg);
                    if (!(rows > 0))
                        throw new Exception("更新任务表反馈信息失败");

                    // 任务反馈后将设备台帐上次巡检时间改成当前日期
                    sql = "select * from " + accountTable + " where ID in (select " + taskTableRelaColumn + " from " + taskTable + " where 任务编号 = '" + safeTaskNO + "')";
                    DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    DateTime lastYhTime=DateTime.MinValue;
                    DateTime yhTime=DateTime.MaxValue;

                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        DataRow row = dtTemp.Rows[0];
                        string accountID = row["ID"].ToString();
                        string tYhType = row["养护类型"].ToString();    //养护类型
                        string tYhCycle = row["养护周期"].ToString();   //养护周期

                        // A blank last-maintenance time becomes DateTime.MinValue, so it always
                        // passes the "earlier than now" check below.
                        DateTime tLastVisitTime = row["上次养护时间"].ToString() == ""? DateTime.MinValue: Convert.ToDateTime(row["上次养护时间"]);    //上次巡检时间

                        // The account update and attachment step run only when the stored last
                        // time is in the past. A future time skips both, but the interface step
                        // after this block still runs.
                        if (tLastVisitTime < DateTime.Now)
                        {

                            string newPlanType = string.Empty;
                            // Example: frmStatus 0 (first feedback) rotates the account's type
                            // from "a" to the next one in its cycle, while frmStatus 12 (feedback
                            // already given) writes "a" back unchanged.
                            if (frmStatus < 1)
                                newPlanType = GetPlanType(taskPlanType, tYhType, tYhCycle);
                            else
                                newPlanType = tYhType;
                            // The timestamp is written with DateTime.Now.ToString(), so its text
                            // format follows the current culture. The null-coalesce keeps Replace
                            // from failing if the plan type is null.
                            sql = string.Format("update {0} set 上次养护时间='{1}', 养护类型 = '{2}' where ID in (select {3} from {4} where 任务编号='{5}')", accountTable, System.DateTime.Now.ToString(), (newPlanType ?? string.Empty).Replace("'", "''"), taskTableRelaColumn, taskTable, safeTaskNO);
                            int ret = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                            // Any error text or a negative row count throws, and the outer catch
                            // then decides the final status code.
                            if (ret < 0 || errMsg != "")
                            {
                                statusCode = "1005";
                                throw new Exception(errMsg);
                            }
                            // FeedbackOper receives these values by position: account table,
                            // account ID, task table, the unescaped task number, feedback table,
                            // feedback ID.
                            string[] args = new string[] { accountTable, accountID, taskTable, otaskNO, fbTable, fbID };
                            //添加更新反馈附件方法
                            FeedbackOper oper = new FeedbackOper(bizName, args);
                            // The returned flag does not affect statusCode or errMsg.
                            string flag = oper.UpdateYHDeviceFBID();
                        }

                        //当完成巡检后，将巡检下次巡检时间更新
                        string interfaceDoc = FlowMethod.GetInterfaceDocByTableName(taskTable);
                        if (!string.IsNullOrWhiteSpace(interfaceDoc))
                        {
                            Interface.ModifyMaintenanceTasksAfterFeedback(interfaceDoc, accountTable, taskTable, tYhCycle, GetPlanType(taskPlanType, tYhType, tYhCycle),otaskNO,  out errMsg);
                        }    

                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including those raised with status 1005 above, ends with status
                // 1003 and the exception message.
                statusCode = "1003";
                errMsg = e.Message;
            }
        }

        /// <summary>
        /// Returns the plan type that follows planTypePer in a rotation. taskPlanType holds
        /// ';'-separated groups, each either a bare ','-separated list or "cycle:list". Example:
        /// "X:a,b,c;Y:d,e" with cycle "X" and current "c" wraps round to "a".
        /// </summary>
        private string GetPlanType(string taskPlanType, string planTypePer, string planCycle)
        {
            string retPlanType = string.Empty;

            try
            {
                List<PlanTypeInfo> retList = new List<PlanTypeInfo>();
                //052;季:061,064,067;半年度:062,065,066;年:068 
                if (!string.IsNullOrEmpty(taskPlanType))
                {
                    //split 由 ; 格式自动组装的字段
                    string[] cyclePlanTypeArr = taskPlanType.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (cyclePlanTypeArr != null)
                    {
                        for (int i = 0; i < cyclePlanTypeArr.Length; i++)
                        {
                            // :退出组装字段
                            string[] arrTitle = cyclePlanTypeArr[i].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                            // A group without a colon has no cycle name; only its list of types is
                            // kept.
                            if (arrTitle != null && arrTitle.Length == 1)
                            {
                                //010,020,030,040
                                string[] arrTemp = arrTitle[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (arrTemp != null)
                                {
                                    PlanTypeInfo eTypeInfo = new PlanTypeInfo();
                                    eTypeInfo.planTypeList.AddRange(arrTemp);
                                    retList.Add(eTypeInfo);
                                }
                            }
                            else
                            {
                                // A group with a colon uses the part before it as the cycle name
                                // and the part after it as the list. Any text after a second colon
                                // is ignored.
                                PlanTypeInfo eTypeInfo = new PlanTypeInfo();
                                eTypeInfo.cycleName = arrTitle[0];
                                string[] arrTemp = arrTitle[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (arrTemp != null)
                                {
                                    eTypeInfo.planTypeList.AddRange(arrTemp);
                                    retList.Add(eTypeInfo);
                                }
                            }

                        }
                    }
                }


                // No current type means there is nothing to rotate, so an empty string is
                // returned.
                if (string.IsNullOrEmpty(planTypePer) )
                {
                    retPlanType = string.Empty;
                    return retPlanType;
                }

                // Without a cycle the current type is kept, because the groups cannot be told
                // apart.
                if ( string.IsNullOrEmpty(planCycle) && !string.IsNullOrEmpty(planTypePer))
                {
                    retPlanType = planTypePer;
                    return retPlanType;
                }


                if (  !string.IsNullOrEmpty(planCycle) && !string.IsNullOrEmpty(planTypePer))
                {
                    // No parsed groups gives the current type back.
                    if (retList == null || retList.Count < 1)
                        retPlanType = planTypePer;
                    else
                        if (retList.Count == 1)
                        {
                            // With a single group the cycle name is ignored. Example: list "a,b"
                            // turns "a" into "b" and "b" into "a", while an unlisted "z" stays
                            // "z".
                            retPlanType = planTypePer;
                            for (int i = 0; i < retList[0].planTypeList.Count; i++)
                            {
                                if (planTypePer == retList[0].planTypeList[i])
                                {
                                    if (i == retList[0].planTypeList.Count - 1)
                                        retPlanType = retList[0].planTypeList[0];
                                    else
                                        retPlanType = retList[0].planTypeList[i + 1];
                                    break;
                                }
                            }
                        }
                        else
                        {

                            // With several groups, only the first group whose cycle name equals
                            // planCycle is searched. If no group matches, the current type is
                            // returned.
                            foreach (PlanTypeInfo item in retList)
                            {
                                retPlanType = planTypePer;
                                if (item.cycleName != planCycle)
                                    continue;

                                for (int i = 0; i < item.planTypeList.Count; i++)
                                {
                                    if (planTypePer == item.planTypeList[i])
                                    {
                                        if (i == item.planTypeList.Count - 1)
                                            retPlanType = item.planTypeList[0];
                                        else
                                            retPlanType = item.planTypeList[i + 1];
                                        break;
                                    }
                                }

                                // This break ends the search after the first matching cycle,
                                // whether or not the type was found in its list.
                                break;
                            }
                        }
                }
            }
            catch (Exception e)
            {
                // On an exception the method returns whatever retPlanType held at that point,
                // which may still be the empty string.
                string err = e.Message;
                return retPlanType;
            }

            return retPlanType;
        }

        /// <summary>
        /// 判断是否是月底最后一天
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private bool IsEndDayOfMonth(DateTime time)
        {
            // The first day of the next month minus one day gives the last day of time's month.
            // Using dateTime2.Year lets December roll into the next year. Example: Jan 30 gives
            // Jan 31, so false; Jan 31 gives Jan 31, so true.
            DateTime dateTime2 = time.AddMonths(1);
            dateTime2 = new DateTime(dateTime2.Year, dateTime2.Month, 1, 8, 0, 0);
            
            dateTime2 = dateTime2.AddDays(-1);   
            if (dateTime2.Day == time.Day)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 根据输入的时间，判断是否是春夏秋冬，应调整到进行修改的养护的时间点
        /// </summary>
        /// <param name="time"></param>
        /// <param name="outTime"></param>
        private void MakeTimeForGH(DateTime time, out DateTime outTime)
        {
            // The two sentinel dates map to DateTime.MinValue, so DateTime.MaxValue is never
            // shifted forward a month.
            if (time == DateTime.MinValue || time==DateTime.MaxValue)
            {
                outTime = DateTime.MinValue;
                return;
            }
            //为冬季的操作时间
            outTime = time;                                       
            // The windows are Apr 21 to Jun 20 and Sep 21 to Nov 20 of the date's own year, bounds
            // included. Dates outside both come back unchanged.
            DateTime spring = new DateTime(time.Year, 4, 21, 0, 0, 0);
            DateTime summer = new DateTime(time.Year, 6, 20, 23, 59, 59);
            DateTime fall = new DateTime(time.Year, 9, 21, 0, 0, 0);
            DateTime winter = new DateTime(time.Year, 11, 20, 23, 59, 59);

            if ((time >= spring && time <= summer) || (time >= fall && time <= winter))      //春夏、秋冬
            {
                // Month-end dates stay at month end. Apr 30 gives Jun 30 via AddMonths(2), then
                // Jun 1, then May 31, whereas AddMonths(1) alone would give May 30. The time of
                // day is kept.
                if (IsEndDayOfMonth(time))
                {
                    outTime = time.AddMonths(2);
                    outTime = new DateTime(outTime.Year, outTime.Month, 1, time.Hour, time.Minute, time.Second);   
                    outTime = outTime.AddDays(-1);  
                }
                else
                {
                    // Other dates in the windows move one calendar month, e.g. May 15 10:00
                    // becomes Jun 15 10:00.
                    outTime = time.AddMonths(1);

                }
            }
        }

        #endregion

        #region 返回配置表的台账表+任务表

        /// <summary>
        /// 返回配置表的台账表+任务表
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> BizTableName(string bizName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> tmpNames = new List<string>();
            // "where 1=1" lets the business-name condition be appended with a plain " and ...".
            string tmpStr = @"select * from [设备养护配置表] where 1=1";
            if (string.IsNullOrWhiteSpace(bizName))
            {
                errMsg = "没有传入业务名称";
                statusCode = "10001";
                return tmpNames;
            }
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                tmpStr += string.Format(" and 业务名称='{0}'", bizName.Replace("'", "''"));
            }

            // A null table or any error text gives status 1001 and an empty list.
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(tmpStr, out errMsg);

            if (dtData == null || errMsg != "")
            {
                statusCode = "1001";
                return tmpNames;
            }            
            // For each configuration row, the account table is added before the task table. Blank
            // names and names already listed are skipped, so a table shared by several rows
            // appears once.
            foreach (DataRow item in dtData.Rows)
            {
                string accountTable = item["设备台账表"].ToString();
                string taskTable = item["设备任务表"].ToString();
                if (!string.IsNullOrWhiteSpace(accountTable) && !tmpNames.Contains(accountTable))
                {
                    tmpNames.Add(accountTable);
                }
                if (!string.IsNullOrWhiteSpace(taskTable) && !tmpNames.Contains(taskTable))
                {
                    tmpNames.Add(taskTable);
                }
            }
            return tmpNames;
        }
         #endregion

        #region 获取是否准许业务主管退单

        /// <summary>
        /// 获取是否准许业务主管退单
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> IsShowDrawbackButt(string bizName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> tmpNames = new List<string>();
            string tmpStr = @"select * from [设备养护配置表] where 1=1";
            if (string.IsNullOrWhiteSpace(bizName))
            {
                errMsg = "没有传入业务名称";
                statusCode = "10001";
                return tmpNames;
            }
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                tmpStr += string.Format(" and 业务名称='{0}'", bizName.Replace("'", "''"));
            }

            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(tmpStr, out errMsg);

            if (dtData == null || errMsg != "")
            {
                statusCode = "1001";
                return tmpNames;
            }
            // One entry is added per matching row with a non-blank 能否退单 value. Duplicates are kept
            // and rows are not sorted.
            foreach (DataRow item in dtData.Rows)
            {
                string tempType = item["能否退单"].ToString();
                if (!string.IsNullOrWhiteSpace(tempType))
                {
                    tmpNames.Add(tempType);
                }
            }
            return tmpNames;
        }
        #endregion

        #region 获取设备关系配置表下符合条件的设备对象集

        /// <summary>
        /// 获取设备关系配置表下符合条件的设备对象集
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="parentDevice">父设备名称</param>
        /// <param name="level">设备级别</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>设备对象集</returns>
        public List<string> GetKindDeviceNames(string userID, string bizName, string parentDevice, string level, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> resultList = new List<string>();
            // Only the user ID is required. Every other filter is optional and left out of the SQL
            // when blank.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return resultList;
            }
            string qStr = "select 设备名称 from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                qStr = qStr+string.Format(" and 业务类型 = '{0}'", bizName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(parentDevice))
            {
                // Parent device is a substring match. Only quotes are escaped, so '%' or '_' in
                // the input also act as LIKE wildcards.
                qStr = qStr+string.Format(" and 父设备名称 like '%{0}%'", parentDevice.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                qStr = qStr+string.Format(" and 级别='{0}'", level.Replace("'", "''"));
            }
            // Ordering by 顺序 is added only if that column exists. Otherwise the database's row
            // order is used.
            if (DatabaseHelper.Instance.ExistColumn("设备关系配置表", "顺序", out errMsg))
            {
                qStr += string.Format(" order by 顺序");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(qStr, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                return resultList;
            }
            // Device names are de-duplicated, keeping the first occurrence in query order.
            foreach (DataRow item in dt.Rows)
            {
                string deviceName = item["设备名称"].ToString();
                if (!resultList.Contains(deviceName))
                {
                    resultList.Add(deviceName);
                }
            }
            return resultList;
        }
        #endregion

        /// <summary>
        /// Uses the same optional filters and 顺序 ordering as GetKindDeviceNames. Instead of
        /// de-duplicated names, it returns one DeviceRelationModel per matching row, duplicates
        /// included.
        /// </summary>
        public List<DeviceRelationModel> GetDeviceRelations(string userID, string bizName, string parentDevice, string level, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<DeviceRelationModel> resultList = new List<DeviceRelationModel>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return resultList;
            }
            string qStr = "select * from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                qStr = qStr + string.Format(" and 业务类型 = '{0}'", bizName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(parentDevice))
            {
                qStr = qStr + string.Format(" and 父设备名称 like '%{0}%'",parentDevice.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                qStr = qStr + string.Format(" and 级别='{0}'",level.Replace("'", "''"));
            }
            if (DatabaseHelper.Instance.ExistColumn("设备关系配置表", "顺序", out errMsg))
            {
                qStr += string.Format(" order by 顺序");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(qStr, out errMsg);
            if (dt == null || errMsg!="")
            {
                statusCode = "1001";
                return resultList;
            }
            foreach (DataRow row in dt.Rows)
            {
                var item = new DeviceRelationModel();
                item.DeviceName = DBTool.ToString(row["设备名称"]);
                item.ParentDeviceName = DBTool.ToString(row["父设备名称"]);
                item.AccountTable = DBTool.ToString(row["设备台账表"]);
                item.GisLayer = DBTool.ToString(row["GIS图层"]);
                item.BizName = DBTool.ToString(row["业务类型"]);
                // The level is converted through DBTool.ToInt, while all other columns go through
                // DBTool.ToString.
                item.Level = DBTool.ToInt(row["级别"]);
                item.HookCondition = DBTool.ToString(row["挂接条件"]);
                resultList.Add(item);
            }

            return resultList;
        }
        #region 获取业务类型下站所名称列表

        /// <summary>
        /// 获取业务类型下站所名称列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="level">级别</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>设施站所对象集</returns>
        public List<string> GetBizNameStationNameList(string userID, string bizName, string level, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> resultList = new List<string>();
            // Here the business name is required, unlike in the other lookups of this class.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或业务名称不能为空";
                return resultList;
            }
            string sql = string.Format("select * from 设备关系配置表 where 业务类型='{0}'",bizName.Replace("'", "''"));
            if (!string.IsNullOrWhiteSpace(level))
            {
                sql += string.Format(" and 级别='{0}'",level.Replace("'", "''"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg!="" || dt.Rows.Count==0)
            {
                // A query error or zero configuration rows gives status 1002, with the
                // configuration hint appended to any database message.
                statusCode = "1002";
                errMsg += "或未配置设备信息";
                return resultList;
            }
            sql = "";
            List<string> tables = new List<string>();
            // Each distinct account table is queried once, even if several device rows share it.
            foreach (DataRow item in dt.Rows)
            {
                string table = item["设备台账表"].ToString();
                if (!tables.Contains(table))
                {
                    tables.Add(table);
                }
            }
            // The per-table queries are joined with UNION ALL. Two tables give "select 名称 from T1
            // where ... union all select 名称 from T2 where ...". Rows with 是否删除 = 1 are excluded,
            // and null counts as not deleted.
            for (int i = 0; i < tables.Count; i++)
            {
                sql += string.Format("select 名称 from {0} where (是否删除 != 1 or 是否删除 is null)", tables[i]);
                if (i < tables.Count - 1)
                {
                    sql += string.Format(" union all ");
                }
            }
            DataTable dtNames = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtNames==null || errMsg!="")
            {
                statusCode = "1002";
                return resultList;
            }
            // UNION ALL keeps duplicates, so names are de-duplicated and blank names dropped here,
            // in query order.
            foreach (DataRow item in dtNames.Rows)
            {
                string name = item["名称"].ToString();
                if (!resultList.Contains(name) && !string.IsNullOrWhiteSpace(name))
                {
                    resultList.Add(name);
                }
            }
            return resultList;
        }
        #endregion
       
        #region 获取地下设施的字段配置表、台账表和管理处
        /// <summary>
        /// 获取地下设施的字段配置表、台账表和管理处
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="deviceName">设备名称</param>
        /// <param name="parentDevice"></param>
        /// <param name="bizName">业务类型</param>
        /// <param name="level"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>设备模型集</returns>
        public List<DeviceModel> GetSpecialDeviceModelList(string userID, string deviceName, string parentDevice, string bizName, string level, out string statusCode, out string errMsg)
        {
            // The filters narrow the relation configuration, which must resolve to exactly one
            // row. That row's account table and display columns drive everything that follows.
            statusCode = "0000";
            errMsg = "";
            List<DeviceModel> resultList = new List<DeviceModel>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型为空";
                return resultList;
            }
            string qStr = "select * from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(deviceName))
            {
                qStr += string.Format(" and 设备名称='{0}'", deviceName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(parentDevice))
            {
                qStr += string.Format("and 设备关系配置表.父设备名称 like '%{0}%'", parentDevice.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                qStr += string.Format(" and 业务类型='{0}'", bizName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                qStr += string.Format(" and 级别='{0}'", level.Replace("'", "''"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(qStr, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1002";
                return resultList;
            }
            else if (dt.Rows.Count == 0||dt.Rows.Count>1)
            {
                // Both zero and several matching rows count as misconfigured, because the later
                // queries need a single account table.
                statusCode = "1003";
                errMsg = "该类设备未正确配置";
                return resultList;
            }
            string realDevice = dt.Rows[0]["设备名称"].ToString();
            string accountTable = dt.Rows[0]["设备台账表"].ToString();
            string strCols = dt.Rows[0]["台账字段集"].ToString();
            string strShowCols = dt.Rows[0]["台账显示字段集"].ToString();
            string realParDevice = dt.Rows[0]["父设备名称"].ToString();
            string bizType = dt.Rows[0]["业务类型"].ToString();
            // The deleted-flag filters below need 是否删除, so an int column of that name is added to
            // the account table when it is missing.
            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "是否删除", out errMsg))
            {
                string[] tabAs1 = new string[] { accountTable };
                string[] colNn = new string[] { "是否删除" };
                string[] colTy = new string[] { "int" };
                if (!DatabaseHelper.Instance.InsertColumn(tabAs1, colNn, colTy, ref errMsg))
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return resultList;
                }
            }

            // Field definitions come from the field configuration table for this account table.
            string fieldSql = string.Format("select * from 工单表字段配置表 where 表名='{0}'", accountTable.Replace("'", "''"));
            strShowCols = strShowCols.Trim(new Char[] { ',' });
            string[] showFields = strShowCols.Split(new Char[] { ',' });
            // Example: a display list ",A,B," becomes "'A','B'" in the IN clause. Without a
            // display list, every configured field of the table is loaded.
            if (!string.IsNullOrEmpty(strShowCols))
            {
                //处理为可SQL语句的字符串
                string sqlFlag = "";
                foreach (string item in showFields)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        sqlFlag += string.Format(",'{0}'", item.Replace("'", "''"));
                    }
                }
                sqlFlag = sqlFlag.Trim(new Char[] { ',' });
                fieldSql += string.Format(" and 字段名 in ({0})", sqlFlag);
            }
            DataTable dtDatas = DatabaseHelper.Instance.ExecuteDataTable(fieldSql, out errMsg);
            // A query error or no configured fields gives status 1004.
            if (dtDatas == null || errMsg != "" || dtDatas.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg += "或未配置字段";
                return resultList;
            }
            List<FieldSchema> fields = new List<FieldSchema>();
            List<FieldSchema> showFlds = new List<FieldSchema>();
            foreach (DataRow item in dtDatas.Rows)
            {
                FieldSchema field = FlowConfigOper.GetFieldSchemaByDataRow(item, 0);
                fields.Add(field);
            }
            // showFlds starts as the full field list.
            showFlds = fields;
            if (!string.IsNullOrEmpty(strShowCols))
            {
                // With an empty display list, this block is skipped and every configured field
                // is kept.
                showFlds=new List<FieldSchema>();
                // The outer loop runs over the display names, so columns come out in display-list
                // order. A listed name with no field definition is skipped.
                foreach (string item in showFields)
                {
                    foreach (FieldSchema item2 in fields)
                    {
                        if (item == item2.FieldName)
                        {
                            showFlds.Add(item2);
                        }
                    }
                }
            }
            // Only undeleted account rows are returned. When a device name was given, they are
            // further restricted to rows whose 设备类型 matches it.
            string sql = string.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null) ", accountTable);
            if (!string.IsNullOrWhiteSpace(deviceName))
            {
                sql += string.Format(" and 设备类型='{0}'", deviceName.Replace("'", "''"));
            }
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt2 == null || errMsg != "")
            {
                statusCode = "1005";
                return resultList;
            }
            // The try covers only the row mapping. A field missing from the account table throws
            // here, giving status 1006 and the models built before the failure.
            try
            {
                foreach (DataRow row in dt2.Rows)
                {
                    var item = new DeviceModel()
                    {
                        DeviceName = realDevice,
                        ParentDevice = realParDevice,
                        AccountTable = accountTable,
                        ID = row["ID"].ToString(),
                        DeviceCode = row["编号"].ToString(),
                        BizName = bizType,
                    };
                    foreach (FieldSchema field in showFlds)
                    {
                        TableColumn col = new TableColumn();
                        col.FieldName = field.FieldName;
                        // Fields shaped as time or date are formatted as "yyyy-MM-dd HH:mm:ss".
                        // All other shapes go through DBTool.ToString.
                        switch (field.Shape)
                        {
                            case "时间":
                            case "日期":
                                col.FieldValue = DBTool.ToDateString(row[field.FieldName], "yyyy-MM-dd HH:mm:ss"); break;
                            default:
                                col.FieldValue = DBTool.ToString(row[field.FieldName]);
                                break;
                        }
                        item.WebRow.Add(col);
                    }
                    resultList.Add(item);
                }
            }
            catch (Exception ex)
            {
                statusCode = "1006";
                errMsg = ex.Message;
            }
            return resultList;
        }

        #endregion

        #region 查询台账表+相关操作记录表                   
       /// <summary>
        /// 获取设备模型对象属性值
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="deviceName">设备名称</param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceID">设备ID</param>
        /// <param name="bizName"></param>
        /// <param name="level"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>台账表+相关操作记录表</returns>
        public List<FlowTableInfo> GetDeviceModelProperties(string userID, string deviceName, string parentDevice, string deviceID, string bizName, string level, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";            
            List<FlowTableInfo> retList = new List<FlowTableInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "设备名称为空或用户不存在";
                return retList;
            }
            // Unlike GetSpecialDeviceModelList, several matching rows are allowed here, and only
            // the first one is used.
            string qStr = "select * from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(deviceName))
            {
                qStr += string.Format(" and 设备名称='{0}'", deviceName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                qStr += string.Format(" and 业务类型='{0}'", bizName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(parentDevice))
            {
                qStr += string.Format(" and 父设备名称 like '%{0}%'", parentDevice.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                qStr += string.Format(" and 级别='{0}'", level.Replace("'", "''"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(qStr, out errMsg);
            if (dt == null || errMsg!="")
            {
                statusCode = "1002";
                return retList;
            }
            else if (dt.Rows.Count == 0)
            {
                // Zero configuration rows give status 1003, while a query error gives 1002.
                statusCode = "1003";
                errMsg = "该类设备未正确配置";
                return retList;
            }            
            string realDevice = dt.Rows[0]["设备名称"].ToString();
            string accountTable = dt.Rows[0]["设备台账表"].ToString();
            string strCols = dt.Rows[0]["台账字段集"].ToString();
            string strShowCols = dt.Rows[0]["台账显示字段集"].ToString();
            string realParDevice = dt.Rows[0]["父设备名称"].ToString();
            string whereString = string.Format("fc.表名='{0}'", accountTable.Replace("'", "''"));
            // When 台账字段集 is set, the field query is limited to those field names. Otherwise every
            // configured field of the account table is used.
            if (!string.IsNullOrWhiteSpace(strCols))
            {               
                strCols = strCols.Trim(new Char[] { ',' });
                string[] arrColumns = strCols.Split(new Char[] { ',' });
            
                string sqlFlag = "";
                foreach (string item in arrColumns)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        sqlFlag += string.Format(",'{0}'", item.Replace("'", "''"));
                    }
                }
                sqlFlag = sqlFlag.Trim(new Char[] { ',' });
                whereString += string.Format(" and fc.字段名 in ({0})", sqlFlag);
            }
            // The inner join with information_schema.columns keeps only configured fields that
            // really exist in the account table. The LEFT JOIN adds the table alias and templates,
            // and fields are ordered by display order.
            string fieldSql = @"SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 
                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME 
                                     WHERE {0} ORDER BY 显示顺序 ASC";
            fieldSql = string.Format(fieldSql, whereString);
            //信息表字段查询
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(fieldSql, out errMsg);
            if (dtData == null || errMsg!="" || dtData.Rows.Count==0)
            {
                statusCode = "1002";
                errMsg += "或未查询到" + accountTable + "的配置字段";
                return retList;
            }
  

            //查询相关操作记录表
            var flowTableInfo = new FlowTableInfo();
            // The alias and templates are taken from the first field row. They come from the
            // table-level join, so every row of the same table carries the same values.
            TableMetaData itemTableMetaData = new TableMetaData()
            {
                TableName = accountTable,
                TableAlias = dtData.Rows[0]["表别名"].ToString(),
                ExportTemp = dtData.Rows[0]["导出模板"].ToString(),
                ShowTemp = dtData.Rows[0]["显示模板"].ToString(),
            };
            string accountCols = "";
            List<FieldSchema> fields = new List<FieldSchema>();
            // CorrectFields ends up as a comma list in display order, e.g. fields A and B give
            // "A,B".
            foreach (DataRow item in dtData.Rows)
            {
                FieldSchema field = FlowConfigOper.GetFieldSchemaByDataRow(item, 0);
                accountCols += string.Format(",{0}", field.FieldName);
                fields.Add(field);
            }
            itemTableMetaData.CorrectFields = accountCols.Trim(new Char[] { ',' });
            // The device's data is loaded by matching deviceID against the account table's ID
            // column, using the field schemas collected above. Any error text gives status 1003
            // and an empty list.
            FlowNodeMeta tableFlowNodeMeta = GetTableFlowNodeMeta("ID", deviceID, accountTable, fields, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return retList;
            }
            itemTableMetaData.FlowNodeMeta = tableFlowNodeMeta;
            flowTableInfo.TableMetaDatas.Add(itemTableMetaData);
            
            // On success the list holds exactly one FlowTableInfo, which describes the account
            // table.
            retList.Add(flowTableInfo);
             
            return retList;
         }
         
         #endregion
     }
}
