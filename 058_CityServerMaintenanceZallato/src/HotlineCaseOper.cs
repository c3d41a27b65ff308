/*
 * Takes hotline work orders as Hotline objects and carries them into the workflow database.
 * GetHotlineInfo checks an order and stores its JSON in a staging table, or in a water-delivery
 * staging table reached through the ssDB connection. The pollers GetHotlineInfoForForRxCase,
 * GetHotlineInfoForFailCase and GetHotlineInfoForSS later read rows whose IsDeal is NULL, post
 * each one through FlowConfigOper and mark it done. UpdateHotlineInfo rewrites an existing order's
 * event and work-order rows; when the accepting department changes, it re-queues the order or
 * hands the running case to the new station's supervisors. GetStationByDepartment and
 * GetUndertakeMan turn departments into station groups and assignee lists, and GetDelayReplyInfo
 * records the decision on a delay request.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using TelnoDex;

namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// Holds only static methods and no fields, so every call works purely through its arguments,
    /// the database and the data dictionary.
    /// </summary>
    public class HotlineCaseOper
    {
        /// <summary>
        /// 热线修改单子
        /// </summary>
        /// <param name="hotline"></param>
        /// <returns></returns>
        public static bool UpdateHotlineInfo(Hotline hotline)
        {
            // The payload is logged before any check, so even rejected calls leave a record of
            // what was sent.
            Logger.Append(DateTime.Now, "热线修改单子信息", "UpdateHotlineInfo", 1, "热线修改单子信息详情", JsonConvert.SerializeObject(hotline), DBTool.GetClientIP());
            // oldStation, curActName and err are declared outside the try so the finally block can
            // report them; any non-blank err there turns the closing log entry into a failure
            // entry.
            string oldStation = "";
            string curActName = "";
            string err = "";
            try
            {
                if (string.IsNullOrEmpty(hotline.SerialNumber))
                {
                    throw new Exception("热线单子编号不能为空");
                }
                string tableName = "";
                string tableName1 = "";
                // The two arrays are parallel: index i pairs an event table with the work-order
                // table updated alongside it. The first event table whose lookup gives a positive
                // value is used and the loop stops, so array order decides which pair wins if a
                // serial number appears in more than one.
                string[] hotlineEvents = new string[] { "热线派单事件表", "检漏事件上报表", "巡线事件上报表" };
                string[] hotlineCases = new string[] { "热线维修工单表", "检漏维修工单表", "巡线维修工单表" };
                for (int i = 0; i < hotlineEvents.Length; i++)
                {
                    string table = hotlineEvents[i];
                    int count = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select * from " + table + " where 热线工单编号='" + SqlText(hotline.SerialNumber) + "'"));
                    if (count > 0)
                    {
                        tableName = table;
                        tableName1 = hotlineCases[i];
                        break;
                    }
                }
                // No pair found means the order is not known to this system; the exception goes to
                // the outer catch, which returns false.
                if (string.IsNullOrWhiteSpace(tableName))
                {
                    throw new Exception("热线编号为" + hotline.SerialNumber + "的单子在巡检系统不存在");
                }
                // Only orders created by the hotline flow itself get the dispatch-photo field,
                // which CreateTVs adds and starts downloading when this is true.
                bool isHotlineSelfCase = tableName == "热线派单事件表";
                // station is the comma-joined list of station groups derived from the accepting
                // department; blank means no supervisor with a station role was found for it.
                var station = GetStationByDepartment(hotline.Slzd);
                if (string.IsNullOrWhiteSpace(station))
                {
                    throw new Exception("巡检系统无法处理受理站点为" + hotline.Slzd + "的单子");
                }
                var valueList = CreateTVs(hotline, station, isHotlineSelfCase);
                var where = " where 热线工单编号='" + SqlText(hotline.SerialNumber) + "'";
                List<string> valueSql = new List<string>();
                // A field is kept only if the target table has that column, so one value list
                // serves two tables with different column sets.
                foreach (var item in valueList)
                {
                    if (DataBaseHelper.ExistColumn(tableName, item.FieldName, out err))
                    {
                        valueSql.Add(item.FieldName + "='" + SqlText(Convert.ToString(item.FieldValue)) + "'");
                    }
                }
                var setSql = "update " + tableName + " set " + string.Join(",", valueSql);

                List<string> valueSql1 = new List<string>();
                foreach (var item in valueList)
                {
                    if (DataBaseHelper.ExistColumn(tableName1, item.FieldName, out err))
                    {
                        valueSql1.Add(item.FieldName + "='" + SqlText(Convert.ToString(item.FieldValue)) + "'");
                    }
                }
                var setSql1 = "update " + tableName1 + " set " + string.Join(",", valueSql1);

                // The same where clause keys both tables on the hotline serial number.
                setSql += where;
                setSql1 += where;

            
                // Read before the transaction on purpose: setSql writes hotline.Slzd into 处理部门
                // when the event table has that column, so reading it afterwards would make old
                // and new values equal and skip the change handling below.
                oldStation = DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select 处理部门 from " + tableName + @"
                                    where 热线工单编号='" + SqlText(hotline.SerialNumber) + "'"));
                // Both statements go to ExecuteTransation together; its result r becomes the
                // method's return value, and a false result only puts the SQL text into err for
                // the closing log.
                bool r = DataBaseHelper.ExecuteTransation(new System.Collections.ArrayList() { setSql, setSql1 });
                if (!r)
                {
                    err = "Sql语句执行失败：" + setSql + ";" + setSql1;
                }
                // Errors from the department-change handling are caught here and only reach the
                // log; the return value still reflects whether the row updates succeeded.
                try
                {
                    // The comparison is between department names (the stored 处理部门 against Slzd),
                    // not station names; equal values mean the case stays where it is.
                    if (oldStation != hotline.Slzd)
                    {
                        // The event row's 事件编号 links to 工单流程状态表, which gives the workflow case
                        // number used to find the case's current step in FLOWDOINGCASE.
                        string caseNo = DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select T2.工单编号 from " + tableName + @" T1
                                            join [工单流程状态表] T2 on T1.事件编号=T2.事件编号
                                             where T1.热线工单编号='" + SqlText(hotline.SerialNumber) + @"'"));
                        string sql = @"select [案件名称], 活动名称,ID0 from [FLOWDOINGCASE]
                                             where [案件编号]='" + caseNo + "'";
                        DataTable dtStep = DataBaseHelper.ExecuteDataTable(sql);
                        if (dtStep == null || dtStep.Rows.Count == 0)
                        {
                            throw new Exception("gis系统未找到对应工单信息，请联系后台管理员,sql:" + sql);
                        }
                        // Only the first active step row is looked at; its activity name picks one
                        // of the two branches below, and any other activity leaves the case
                        // unchanged.
                        curActName = DBTool.ToString(dtStep.Rows[0]["活动名称"]);
                        // At the dispatch step the order is sent back through GetHotlineInfo,
                        // whose upsert stores the new data and clears IsDeal so the next poll
                        // dispatches it again.
                        if (curActName == "热线派单")
                        {
                            //工单修改了受理站点
                            GetHotlineInfo(hotline);
                        }
                        // At the supervisor-assignment step the running case is handed over
                        // instead: ID0 is the step id and 案件名称 the flow name GetUndertakeMan uses
                        // to find the activity.
                        if (curActName == "维修主管分派")
                        {
                            var dtFlow = DBTool.ToString(dtStep.Rows[0]["案件名称"]);
                            int stepId = DBTool.ToInt(dtStep.Rows[0]["ID0"]);
                            // undertakeMan has the form "activityId/userId,activityId/userId", as
                            // built by GetUndertakeMan.
                            var undertakeMan = GetUndertakeMan(dtFlow, station, hotline.Slzd);
                            if (string.IsNullOrWhiteSpace(undertakeMan))
                            {
                                throw new Exception("当前站点" + hotline.Slzd + "在gis系统中未找到对应的抢修主管，请联系后台管理员");
                            }
                            //当前工单环节在主管分派，移交给新站点的抢修主管
                            err = WorkFlowSupport.WFCaseHandOver(stepId, undertakeMan, 0, "热线站点变更为" + station);
                            // WFCaseHandOver reports failure as a non-empty string; it is logged
                            // with step id, assignees and direction, then rethrown to the catch
                            // below.
                            if (!string.IsNullOrEmpty(err))
                            {
                                Logger.Append(DateTime.Now, "WFCaseHandOver", "WFCaseHandOver", 1, "err", err + "[StepID:" + stepId + " Undertakeman:" + undertakeMan + " Direction:" + 0 + "]", DBTool.GetClientIP());
                                throw new Exception(err);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                }
                return r;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
            finally
            {
                // One closing entry is always written; any error text makes it a failure entry
                // that includes the old and new department and the current activity.
                if (!string.IsNullOrWhiteSpace(err))
                {
                    Logger.Append(DateTime.Now, "热线修改单子信息", "UpdateHotlineInfo", 1, "热线修改单子信息失败", "错误信息：" + err + "参数：" + JsonConvert.SerializeObject(hotline) + ";老站点：" + oldStation + ",新站点：" + hotline.Slzd + ",当前环节：" + curActName, DBTool.GetClientIP());
                }
                else
                {
                    Logger.Append(DateTime.Now, "热线修改单子信息", "UpdateHotlineInfo", 1, "热线修改单子信息成功", "参数：" + JsonConvert.SerializeObject(hotline) + ";老站点：" + oldStation + "新站点：" + hotline.Slzd + ",当前环节：" + curActName, DBTool.GetClientIP());
                }
            }
        }

        /// <summary>
        /// 热线派单
        /// </summary>
        /// <param name="hotline"></param>
        /// <returns></returns>
        public static bool GetHotlineInfo(Hotline hotline)
        {
            // _msg receives the database helper's error text; after the merge, a non-blank value
            // counts as failure even if rows were affected.
            string _msg = "";
            Logger.Append(DateTime.Now, "热线派单", "GetHotlineInfo", 1, "热线派单信息详情", JsonConvert.SerializeObject(hotline), DBTool.GetClientIP());
            try
            {
                if (string.IsNullOrWhiteSpace(hotline.SerialNumber))
                {
                    throw new Exception("热线编号不能为空");
                }
                if (string.IsNullOrWhiteSpace(hotline.Slzd))
                {
                    throw new Exception("处理站点不能为空");
                }
                if (!string.IsNullOrWhiteSpace(hotline.Slzd))
                {
                    // The exclusion list is a comma-separated data-dictionary value and must match
                    // a department exactly; such orders return false with a log entry rather than
                    // throwing, so they never reach the failure table.
                    string checkDepartmentStr = WorkFlowSupport.getDataDictValue("排除的受理站点");
                    if (!string.IsNullOrWhiteSpace(checkDepartmentStr) && checkDepartmentStr.Split(',').Contains(hotline.Slzd))
                    {
                        Logger.Append(DateTime.Now, "热线派单", "GetHotlineInfo", 1, "热线派单失败", "热线工单编号：" + hotline.SerialNumber + "失败原因：" + hotline.Slzd + "在巡检系统中不存在，无法处理", DBTool.GetClientIP());
                        return false;
                    }
                }
                // A blank station also returns false directly, so these orders are likewise kept
                // out of the failure table.
                var station = GetStationByDepartment(hotline.Slzd);
                if (string.IsNullOrWhiteSpace(station))
                {
                    Logger.Append(DateTime.Now, "热线派单", "GetHotlineInfo", 1, "热线派单失败", "热线工单编号：" + hotline.SerialNumber + "失败原因：巡检系统无法处理受理站点为" + hotline.Slzd + "的单子", DBTool.GetClientIP());
                    return false;
                }

                //判断是否是送水工单
                string fyqm = hotline.Fyqm;
                // An order whose Fyqm matches a node of the 送水反应区名 dictionary is a water-delivery
                // order and is staged in the ssDB database; every other order, including one with
                // blank Fyqm, falls through to the normal staging table.
                if (!string.IsNullOrWhiteSpace(fyqm))
                {
                    DataDict fyqmDict = WorkFlowSupport.getDataDict("送水反应区名").Find(item => item.NODENAME == fyqm);
                    if (fyqmDict != null)
                    {
                        string connectionString = ConnectionStringManager.GetConnString("ssDB");
                        Logger.Append(DateTime.Now, "热线送水", "GetHotlineInfo", 1, "热线派单送水", "热线工单编号：" + hotline.SerialNumber, DBTool.GetClientIP());
                        // At most three attempts; the first merge that reports an affected row
                        // returns true. If none does, the method logs and returns false without
                        // writing to the failure table.
                        for (int i = 0; i < 3; i++)
                        {
                            string jsonStr = JsonConvert.SerializeObject(hotline);
                            // Single quotes in the JSON are replaced by a typographic quote so the
                            // text can sit inside a SQL string literal; the stored payload
                            // therefore differs from the original wherever such quotes occurred.
                            if (jsonStr.Contains("'"))
                            {
                                jsonStr = jsonStr.Replace("'", "‘");
                            }
                            // An upsert keyed on the serial number: a new order is inserted, and a
                            // repeated one overwrites the stored JSON and resets IsDeal to NULL so
                            // the poller processes it again.
                            int n = DataBaseHelper.ExecuteNonQuery("merge into 热线送水数据记录表 A using (select '" + SqlText(hotline.SerialNumber) + "' as 热线工单编号,'" + jsonStr + @"' as 数据信息) B on
                                                (A.热线工单编号 = B.热线工单编号) when matched then update set A.IsDeal = NULL,A.数据信息 = B.数据信息
                                                when not matched then insert (热线工单编号,数据信息) values(热线工单编号,数据信息);", connectionString, out _msg);
                            if (n > 0)
                            {
                                return true;
                            }
                        }
                        Logger.Append(DateTime.Now, "热线送水", "GetHotlineInfo", 1, "热线派单送水失败", "热线工单编号：" + hotline.SerialNumber + ",数据：" + JsonConvert.SerializeObject(hotline), DBTool.GetClientIP());
                        return false;
                    }

                }
                // Normal orders are staged the same way in 热线派单数据记录表, which
                // GetHotlineInfoForForRxCase later hands to DispatchRxCase.
                string data = JsonConvert.SerializeObject(hotline);
                if (data.Contains("'"))
                {
                    data = data.Replace("'", "‘");
                }
                if (DataBaseHelper.ExecuteNonQuery(@"merge into 热线派单数据记录表 A using (select '" + SqlText(hotline.SerialNumber) + "' as 热线编号,'" + data + @"' as 热线工单信息) B on
                                                (A.热线编号 = B.热线编号) when matched then update set A.IsDeal = NULL,A.热线工单信息 = B.热线工单信息
                                                when not matched then insert (热线编号,热线工单信息) values(热线编号,热线工单信息);", out _msg) < 1 || !string.IsNullOrWhiteSpace(_msg))
                {
                    Logger.Append(DateTime.Now, "热线派单失败", "GetHotlineInfo", 1, "热线派单", JsonConvert.SerializeObject(hotline), DBTool.GetClientIP());
                    return false;
                }

                Logger.Append(DateTime.Now , "热线派单成功", "GetHotlineInfo", 1, "热线派单", JsonConvert.SerializeObject(hotline), DBTool.GetClientIP());
                return true;
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "热线派单", "GetHotlineInfo", 1, "热线派单失败",
                    "热线工单编号：" + hotline.SerialNumber + "失败原因：" + ex.Message, DBTool.GetClientIP());
                //加入兜底表
                if (DataBaseHelper.ExistTable("热线派单失败数据记录表"))
                {
                    // A row is added only when serial number and department are both present and
                    // no row with that serial exists yet, so repeated failures of one order leave
                    // a single entry, which GetHotlineInfoForFailCase retries later.
                    if (!string.IsNullOrWhiteSpace(hotline.SerialNumber) && !string.IsNullOrWhiteSpace(hotline.Slzd)
                       && string.IsNullOrWhiteSpace(DBTool.ToString(DataBaseHelper.ExecuteScalar(
                        "select 热线编号 from 热线派单失败数据记录表 where 热线编号 = '" + SqlText(hotline.SerialNumber) + "'"))))
                    {
                        DataBaseHelper.ExecuteNonQuery("insert into 热线派单失败数据记录表(热线编号,热线工单信息) values('" + SqlText(hotline.SerialNumber) + "', '"
                            + SqlText(JsonConvert.SerializeObject(hotline)) + "')");
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 获取当前节点下 承办人
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="delStation">处理站点</param>
        /// <param name="Slzd">受理部门</param>
        /// <returns></returns>
        public static string GetUndertakeMan(string flowName, string delStation, string Slzd)
        {
            // The activity depends on the flow: the water-delivery flow assigns at 主管转派, every
            // other flow at 维修主管分派.
            string actName = "维修主管分派";
            if (flowName == "送水流程")
            {
                actName = "主管转派";
            }
            // With a blank flowName the flow filter is left off, and top 1 takes the first node of
            // that name in any flow.
            var getActIdSql = @"select top 1 t.活动ID from FLOWNODE t
                                inner join FLOWCTRLTBL t1 on t.流程ID = t1.流程ID
                                where t.节点名称 = '" + actName + @"'";
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                getActIdSql += string.Format(" and t1.流程名称 = '{0}'", SqlText(flowName));
            }
            string err;
            // actID becomes the prefix of every assignee entry in the result.
            string actID = DBTool.ToString(DataBaseHelper.ExecuteScalar(getActIdSql, out err));

            // Users are matched by display name across three memberships: a station group (type 2)
            // named delStation, the 抢修主管 group (type 2), and a department group (type 1) named
            // Slzd. A user must hold all three to be returned.
            DataTable dtData = DataBaseHelper.ExecuteDataTable(
               @"select t.用户ID,t.名称,t.站点,t2.部门 from (
                                  select u.用户ID,u.名称,g.名称 站点 from FLOW_USERS u inner join FLOW_USER_ROLE r on u.用户ID=r.用户ID
                                  inner join FLOW_GROUPS g on r.机构ID=g.机构ID where g.名称 like '站点_%' and 类型=2
                                  )t
                                  inner join 
                                  (select u.名称,g.名称 角色 from FLOW_USERS u inner join FLOW_USER_ROLE r on u.用户ID=r.用户ID
                                  join FLOW_GROUPS g on r.机构ID=g.机构ID where g.名称='抢修主管' and 类型=2)t1 
                                  on t.名称 = t1.名称 
                                  inner  join 
                                    (select u.名称,g.名称 部门 from FLOW_USERS u inner join FLOW_USER_ROLE r on u.用户ID=r.用户ID
                                  inner join FLOW_GROUPS g on r.机构ID=g.机构ID where 类型=1)t2
                                  on t.名称=t2.名称" + $" where 1=1 and t.站点='{SqlText(delStation)}' and t2.部门='{SqlText(Slzd)}'", out err);
            // No match or any error text throws, so callers never get back a blank assignee list.
            if (dtData == null || err != "" || dtData.Rows.Count == 0)
            {
                throw new Exception("热线派单节点移交下一个节点时无承办人，请检查配置！");
            }
            List<string> userList = new List<string>();
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                DataRow dr = dtData.Rows[i];
                // Example: actID 12 and users 5 and 9 give "12/5,12/9", the value later passed as
                // Undertakeman or to WFCaseHandOver.
                userList.Add(actID + "/" + DBTool.ToString(dr["用户ID"]));
            }
            return string.Join(",", userList);
        }

        /// <summary>
        /// 回写小事件表、工单表处理部门字段
        /// </summary>
        /// <param name="tableNames"></param>
        /// <param name="department"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        private static bool SysDealDepartmentValue(List<string> tableNames, string department, string caseNo)
        {
            // Sets 处理部门 in each listed table for one work-order number. A blank department skips
            // every table and returns true; the first statement with a negative count or error
            // text returns false, leaving earlier tables already updated. Zero matched rows is not
            // treated as failure.
            string err = "";
            for (int i = 0; i < tableNames.Count; i++)
            {
                string tableName = tableNames[i];
                if (!string.IsNullOrWhiteSpace(department))
                {
                    if (DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 处理部门='{1}' where 工单编号='{2}'", tableName, SqlText(department), SqlText(caseNo)), out err) < 0
                    || err != "")
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 根据部门查询对应站点 部门：抢修主管角色
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        internal static string GetStationByDepartment(string info)
        {
            // 管网运行部 maps straight to 站点_管网部 with no database lookup; a null info throws at this
            // comparison, which callers' try blocks turn into a failure.
            if (info.Equals("管网运行部"))
            {
                return "站点_管网部";
            }
            // The 抢修主管 role and the department are both rows of FLOW_GROUPS, told apart by 类型 (2
            // for roles, 1 for departments). Each failed lookup logs under GetHotlineInfo's
            // labels, whoever the caller is, and returns blank.
            int jgId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(@"SELECT [机构ID] from [FLOW_GROUPS]  where 名称='抢修主管' and 类型=2"));
            if (jgId <= 0)
            {
                Logger.Append(DateTime.Now, "热线派单", "GetHotlineInfo", 1, "热线派单失败",
                    "抢修主管角色不存在", DBTool.GetClientIP());
                return "";
            }
            int bmId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(@"SELECT [机构ID] from [FLOW_GROUPS]  where 名称='" + SqlText(info) + "' and 类型=1"));

            if (bmId <= 0)
            {
                Logger.Append(DateTime.Now, "热线派单", "GetHotlineInfo", 1, "热线派单失败",
                    "受理部门不存在", DBTool.GetClientIP());
                return "";
            }
            // Intersects the memberships of the supervisor role and the department. ExecuteScalar
            // keeps a single user id, so when a department has several supervisors, the station
            // comes from one of them.
            int yhId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@" select T1.[用户ID] from 
                                         (
                                        select [用户ID] from [FLOW_USER_ROLE]
  
                                        where [机构ID] ={0} ) T1
                                inner join
                                        (
                                        select [用户ID] from [FLOW_USER_ROLE]
  
                                         where [机构ID] ={1} ) T2
                                 on T1.用户ID= T2.用户ID", jgId, bmId)));

            if (yhId <= 0)
            {
                Logger.Append(DateTime.Now, "热线派单", "GetHotlineInfo", 1, "热线派单失败",
                    "当前部门下没有角色为抢修主管的用户", DBTool.GetClientIP());
                return "";
            }

            //获取站点信息
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select T2.名称 from [FLOW_USER_ROLE] T1
                    inner join[FLOW_GROUPS] T2 on T1.机构ID = T2.机构ID
                    where[用户ID] = " + yhId + "  and T2.名称 like '站点_%'");

            // In LIKE, "_" matches any one character, so the filter accepts every group named 站点
            // followed by at least one more character.
            if (dt == null || dt.Rows.Count == 0)
            {
                Logger.Append(DateTime.Now, "热线派单", "GetHotlineInfo", 1, "热线派单失败",
                   "用户ID为" + yhId + "的抢修主管没有站点角色", DBTool.GetClientIP());
                return "";
            }
            List<string> stationlist = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                stationlist.Add(DBTool.ToString(dr["名称"]));
            }
            // Several station groups are joined with commas, for example "站点_A,站点_B"; callers
            // store this as the handling station and pass it on to GetUndertakeMan.
            return string.Join(",", stationlist);
        }


        /// <summary>
        /// 热线工单延期回复
        /// </summary>
        /// <param name="replyInfo">延期回复对象</param>
        /// <returns>返回回复结果</returns>
        public static bool GetDelayReplyInfo(HotDelay replyInfo)
        {
            Logger.Append(DateTime.Now, "热线延期批复", "GetDelayReplyInfo", 1, "热线延期批复信息详情", JsonConvert.SerializeObject(replyInfo), DBTool.GetClientIP());
            string _msg = "";
            try
            {
                if (string.IsNullOrWhiteSpace(replyInfo.SerialNumber))
                {
                    throw new Exception("热线编号不能为空");
                }
                if (string.IsNullOrWhiteSpace(replyInfo.Sdtg))
                {
                    throw new Exception("是否同意延期不能为空");
                }
                // The four event types map to their main tables through 工单事件配置表 in the default
                // database, and these tables are searched first for the pending request.
                DataTable eventTables = DataBaseHelper.ExecuteDataTable(@"  select 事件名称, 事件主表 from 工单事件配置表 where 事件名称 in ('巡线事件上报','检漏事件上报','热线派单','热线送水')", out _msg);
                if (eventTables == null)
                {
                    throw new Exception("工单事件配置表配置有误，请检查核对");
                }
                bool flag = false;
                DataTable dt = new DataTable();

                // Yqsj is formatted as "yyyy-MM-dd HH:mm:ss" so it can be compared exactly with
                // 延期时间; a request stored with a different time is not found.
                string time = Convert.ToDateTime(replyInfo.Yqsj).ToString("yyyy-MM-dd HH:mm:ss");
                for (int i = 0; i < eventTables.Rows.Count; i++)
                {
                    // For each main table, this fetches pending (待审核) requests linked through 工单编号
                    // that carry this hotline number and this exact time; the first table with a
                    // match wins and its rows stay in dt.
                    dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select  t1.* from {0} t join 工单延期申请表 t1 on t.工单编号=t1.工单编号 where 热线工单编号='{1}' and 延期状态='待审核' and 延期时间 = '{2}'", eventTables.Rows[i]["事件主表"].ToString(), SqlText(replyInfo.SerialNumber), time), out _msg);
                    if (dt == null)
                    {
                        throw new Exception("未找到待审核的延期信息，请查看延期信息是否存在！");
                    }
                    if (dt.Rows.Count > 0)
                    {
                        flag = true;//工单库有待处理的延期信息
                        break;
                    }
                }
                bool isSs = false;
                string _ssConnStr = ConnectionStringManager.GetConnString("ssDB");
                // The water-delivery database is searched only when the default one has no match,
                // using its own 工单事件配置表; a match there sets isSs, which sends every later update
                // to that database.
                if (!flag)
                {
                    //查询送水库
                    eventTables = DataBaseHelper.ExecuteDataTable(@"  select 事件名称, 事件主表 from 工单事件配置表 where 事件名称 in ('热线送水')", _ssConnStr, out _msg);
                    if (eventTables == null)
                    {
                        throw new Exception("工单事件配置表配置有误，请检查核对");
                    }
                    for (int i = 0; i < eventTables.Rows.Count; i++)
                    {
                        dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select  t1.* from {0} t join 工单延期申请表 t1 on t.工单编号=t1.工单编号 where 热线工单编号='{1}' and 延期状态='待审核' and 延期时间 = '{2}'", eventTables.Rows[i]["事件主表"].ToString(), SqlText(replyInfo.SerialNumber), time), _ssConnStr, out _msg);
                        if (dt == null)
                        {
                            throw new Exception("未找到待审核的延期信息，请查看延期信息是否存在！");
                        }
                        if (dt.Rows.Count > 0)
                        {
                            flag = true;//送水库有待处理的延期信息
                            isSs = true;
                            break;
                        }
                    }
                }
                // With no match in either database, the method fails before anything is written.
                if (!flag)
                {
                    throw new Exception("未找到待审核的延期信息，请查看延期信息是否存在！");
                }

                // Approval is either "同意" or "1"; any other non-blank value counts as rejection.
                bool state = replyInfo.Sdtg == "同意" || replyInfo.Sdtg == "1";
                string csql = "";
                if (state)
                {
                    csql = "update 工单延期申请表 set 延期状态 = '同意',审批意见 = '" + SqlText(replyInfo.Pfbz) + "'";
                    if (!string.IsNullOrWhiteSpace(replyInfo.Pfr))
                    {
                        csql += ",审批人='" + SqlText(replyInfo.Pfr) + "'";
                    }
                    // A blank approval time is filled with the current time on replyInfo itself,
                    // so the closing log shows the time actually written.
                    if (string.IsNullOrWhiteSpace(replyInfo.Pfsj))
                    {
                        replyInfo.Pfsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    if (!string.IsNullOrWhiteSpace(replyInfo.Pfsj))
                    {
                        csql += ",审批时间='" + SqlText(replyInfo.Pfsj) + "'";
                    }
                    // Only the first matching request row is updated, keyed by its ID.
                    csql += " where ID =" + DBTool.ToInt(dt.Rows[0]["ID"]) + " ";
                    int a = 0;
                    if (isSs)
                    {
                        a = DataBaseHelper.ExecuteNonQuery(csql, _ssConnStr, out _msg);
                    }
                    else
                    {
                        a = DataBaseHelper.ExecuteNonQuery(csql, out _msg);
                    }
                    if (a < 1 || !string.IsNullOrWhiteSpace(_msg))
                    {
                        throw new Exception("更新延期状态失败！"); ;
                    }

                    // On approval the deadline moves too: the time-limit record referenced by 时限ID
                    // takes the approved delay time as its expected completion time.
                    csql = " update 工单时限记录表 set 预计完成时间 = '" + dt.Rows[0]["延期时间"].ToString() + "' where ID = " + DBTool.ToInt(dt.Rows[0]["时限ID"]) + "";
                    int b = 0;
                    if (isSs)
                    {
                        b = DataBaseHelper.ExecuteNonQuery(csql, _ssConnStr, out _msg);
                    }
                    else
                    {
                        b = DataBaseHelper.ExecuteNonQuery(csql, out _msg);
                    }
                    if (b < 1 || !string.IsNullOrWhiteSpace(_msg))
                    {
                        throw new Exception("延期失败，更新工单时限记录表失败！"); ;
                    }
                    // In the water-delivery database the event table's 处理截至时间 is also set to the
                    // delay time.
                    if (isSs)
                    {
                        //同时更新主表处理截至时间
                        DataBaseHelper.ExecuteNonQuery("update 热线派单事件表 set 处理截至时间 = '" + dt.Rows[0]["延期时间"].ToString() + "' where 热线工单编号 = '" + SqlText(replyInfo.SerialNumber) + "'", _ssConnStr, out _msg);
                    }
                }
                else
                {
                    //不同意延期申请，更新延期表
                    csql = "update 工单延期申请表 set 延期状态 = '不同意',审批意见 = '" + SqlText(replyInfo.Pfbz) + "'";
                    if (!string.IsNullOrWhiteSpace(replyInfo.Pfr))
                    {
                        csql += ",审批人='" + SqlText(replyInfo.Pfr) + "'";
                    }
                    if (string.IsNullOrWhiteSpace(replyInfo.Pfsj))
                    {
                        replyInfo.Pfsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    if (!string.IsNullOrWhiteSpace(replyInfo.Pfsj))
                    {
                        csql += ",审批时间='" + SqlText(replyInfo.Pfsj) + "'";
                    }
                    csql += " where ID =" + DBTool.ToInt(dt.Rows[0]["ID"]) + " ";
                    int a = 0;
                    if (isSs)
                    {
                        a = DataBaseHelper.ExecuteNonQuery(csql, _ssConnStr, out _msg);
                    }
                    else
                    {
                        a = DataBaseHelper.ExecuteNonQuery(csql);
                    }
                    if (a < 1 || !string.IsNullOrWhiteSpace(_msg))
                    {
                        throw new Exception("更新延期状态失败！"); ;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _msg = ex.Message;
                return false;
            }
            finally
            {
                // One closing log entry is written either way; non-blank _msg marks it as a
                // failure.
                if (!string.IsNullOrWhiteSpace(_msg))
                {
                    Logger.Append(DateTime.Now, "热线延期回复", "UpdateHotlineInfo", 1, "热线延期回复失败", "错误信息：" + _msg + "参数：" + JsonConvert.SerializeObject(replyInfo), DBTool.GetClientIP());
                }
                else
                {
                    Logger.Append(DateTime.Now, "热线延期回复", "UpdateHotlineInfo", 1, "热线延期回复成功", "sql语句：" + _msg + "参数：" + JsonConvert.SerializeObject(replyInfo), DBTool.GetClientIP());
                }
            }
        }

        /// <summary>
        /// 获取热线传值
        /// </summary>
        /// <param name="hotline"></param>
        /// <param name="dealStion"></param>
        /// <param name="isHotlineSelfCase"></param>
        /// <returns></returns>
        private static List<TableValue> CreateTVs(Hotline hotline, string dealStion, bool isHotlineSelfCase)
        {
            // Builds the field list keyed by column name. UpdateHotlineInfo keeps only fields the
            // target table has, while the flow posts receive all of them. 处理站点 holds the derived
            // station list, and 处理部门 holds the raw department name.
            List<TableValue> valueList = new List<TableValue>();
            valueList.Add(new TableValue("热线工单编号", hotline.SerialNumber));
            valueList.Add(new TableValue("任务编号", hotline.TaskNumber));
            valueList.Add(new TableValue("登录站点", hotline.Dlzd));
            valueList.Add(new TableValue("受理登录员", hotline.Sldly));
            valueList.Add(new TableValue("接报日期", hotline.Jbsj));
            valueList.Add(new TableValue("联系电话", hotline.Lxdh));
            valueList.Add(new TableValue("反应类别", hotline.Fylb));
            valueList.Add(new TableValue("反应内容", hotline.Fynr));
            valueList.Add(new TableValue("反应形式", hotline.Fyxs));
            valueList.Add(new TableValue("紧急程度", hotline.Jjcd));
            valueList.Add(new TableValue("处理级别", hotline.Cljb));
            valueList.Add(new TableValue("发生日期", hotline.Fsrq));
            valueList.Add(new TableValue("发生地址", hotline.Fsdz));
            valueList.Add(new TableValue("反应单位", hotline.Fydw));
            valueList.Add(new TableValue("反应来源", hotline.Fyly));
            valueList.Add(new TableValue("反应人", hotline.Fyr));
            valueList.Add(new TableValue("客户编号", hotline.Khbh));
            valueList.Add(new TableValue("手机", hotline.Sj));
            valueList.Add(new TableValue("受理备注", hotline.Slbz));
            valueList.Add(new TableValue("反应区名", hotline.Fyqm));
            valueList.Add(new TableValue("处理截至时间", hotline.Jzsj));
            valueList.Add(new TableValue("爆管信息来源", hotline.bgxxly));
            valueList.Add(new TableValue("处理站点", dealStion));
            valueList.Add(new TableValue("处理部门", hotline.Slzd));
            // Passing true has a side effect: GetImgPathByUrl starts background downloads of the
            // order's photos.
            if (isHotlineSelfCase)
            {
                valueList.Add(new TableValue("热线分派照片", GetImgPathByUrl(hotline.fptp)));
            }
            return valueList;
        }

        /// <summary>
        /// 下载页面热线图片
        /// </summary>
        /// <param name="urls"></param>
        private static string GetImgPathByUrl(string urls)
        {
            // The photo value is a "|"-separated list of names relative to the 热线图片路径前缀 prefix
            // from the data dictionary; without that prefix nothing is downloaded and the field
            // stays blank.
            if (string.IsNullOrWhiteSpace(urls))
            {
                return "";
            }
            string basicUrl = WorkFlowSupport.getDataDictValue("热线图片路径前缀");
            if (string.IsNullOrWhiteSpace(basicUrl))
            {
                return "";
            }
            string[] imgUrlArr = urls.Split('|');
            List<string> imgUrlList = new List<string>();
            // One timestamp per call puts all photos of this call into the same folder; "hh" is
            // the hour on a 12-hour clock.
            string now = DateTime.Now.ToString("yyyyMMddhhmmss");
            foreach (var imgUrl in imgUrlArr)
            {
                if (!string.IsNullOrWhiteSpace(imgUrl))
                {
                    // Example: "a.jpg|b.jpg" returns "/热线图片/<now>/a.jpg,/热线图片/<now>/b.jpg", and
                    // each file is fetched from prefix + "/a.jpg" into the same relative path
                    // under buffile\OutFiles\UpLoadFiles.
                    var imgName = "/热线图片/" + now + "/" + imgUrl;
                    string uploadRoot = System.IO.Path.Combine(AppHome.BaseDirectory, @"buffile\OutFiles\UpLoadFiles\");
                    string localPath = uploadRoot + imgName;
                    // A name that resolves outside this call's timestamp folder, such as one
                    // containing "..\", is skipped: it is neither listed nor downloaded.
                    if (!IsInsideFolder(localPath, System.IO.Path.Combine(uploadRoot, "热线图片", now)))
                    {
                        continue;
                    }
                    imgUrlList.Add(imgName);
                    var url = basicUrl + "/" + imgUrl;
                    try
                    {
                        // Each download runs on its own thread and the method does not wait, so
                        // the returned paths may point at files not yet written; if a thread fails
                        // to start, the path is still listed.
                        Thread threadOne = new Thread(new ParameterizedThreadStart(DownLoadUrlImg));
                        // Url and local path are passed to the thread as a two-element array.
                        threadOne.Start(new string[] { url, localPath });
                    }
                    catch
                    {

                    }
                }

            }
            return string.Join(",", imgUrlList);
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks the prefix with a trailing separator
        /// added, so a sibling folder sharing a name prefix ("up\a" against "up\ab\x.jpg") does not
        /// count as inside. Case is ignored, and any path error gives false.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            try
            {
                string fullPath = Path.GetFullPath(path);
                string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Thread body for one image: expects a string array { url, localPath }, replaces any
        /// existing file and copies the response stream in 2 KB blocks.
        /// </summary>
        private static void DownLoadUrlImg(object o)
        {
            try
            {
                var arr = (string[])o;
                var url = arr[0];
                var name = arr[1];
                // The old file is removed before the request, so a failed download leaves no file
                // at that path; errors stay on this thread and never reach GetImgPathByUrl.
                if (File.Exists(name))
                {
                    File.Delete(name);
                }
                FileInfo file = new FileInfo(name);
                // The timestamp folder does not exist yet for the first photo of a call, so it is
                // created here.
                if (!file.Directory.Exists)
                {
                    file.Directory.Create();
                }
                //创建一个WebRequet对象实例
                var result = WebRequest.Create(url);
                //发送 并从网络上得到返回结果
                using (var responseResult = result.GetResponse())
                using (Stream stream = responseResult.GetResponseStream())
                using (FileStream fs = new FileStream(name, FileMode.Create))
                {
                    int batchSize = 1024 * 2;
                    int resultSize;
                    byte[] bytesArr = new byte[batchSize];
                    resultSize = stream.Read(bytesArr, 0, batchSize);
                    while (resultSize > 0)
                    {

                        fs.Write(bytesArr, 0, resultSize);
                        resultSize = stream.Read(bytesArr, 0, batchSize);

                    }
                }
            }
            catch
            {

            }
            return;
        }

        /// <summary>
        /// 获取送水的热线派单数据，提交工单
        /// </summary>
        /// <returns></returns>
        public static string GetHotlineInfoForSS()
        {
            // Reads, through the default connection, every staging row not yet processed, and
            // creates one water-delivery case per row.
            try
            {
                string err;
                foreach (DataRow dw in (DataBaseHelper.ExecuteDataTable(@"select * from 热线送水数据记录表 where IsDeal is NULL")).Rows)
                {
                    err = "";
                    string data = DBTool.ToString(dw["数据信息"]);
                    Logger.Append(DateTime.Now, "送水流程", "GetHotlineInfoForSS", 1, "开始",
                        "原始数据：" + data, DBTool.GetClientIP());
                    Hotline hotline = JsonConvert.DeserializeObject<Hotline>(data);
                    // station serves both as the case's handling station and as the 处理站点 field
                    // value.
                    string station = GetStationByDepartment(hotline.Slzd);
                    string caseCode = "";
                    string undertakeMan = "";
                    string dealStation = station;
                    string curEventName = "热线送水";
                    string curFlowName = "送水流程";
                    string curEventEdTable = "热线派单事件表";
                    string curEventSdTable = "热线维修工单表";

                    FlowInfoPostParam flowInfoPostParam = new FlowInfoPostParam();
                    // The assignee comes from the 主管转派 activity of 送水流程; GetUndertakeMan throws
                    // when nobody matches, which ends the whole run.
                    undertakeMan = GetUndertakeMan(curFlowName, dealStation, hotline.Slzd);

                    flowInfoPostParam.caseInfo.BizCode = "RX";
                    flowInfoPostParam.caseInfo.EventMainTable = curEventEdTable;
                    flowInfoPostParam.caseInfo.EventName = curEventName;
                    flowInfoPostParam.caseInfo.FlowName = curFlowName;
                    // As on DispatchRxCase's new-case path, IsCreate is 2 at node 热线派单 and no case
                    // number or step is given; the case is booked against the hotline event
                    // tables.
                    flowInfoPostParam.caseInfo.IsCreate = 2;
                    flowInfoPostParam.caseInfo.NodeName = "热线派单";
                    flowInfoPostParam.caseInfo.Station = dealStation;
                    flowInfoPostParam.caseInfo.Undertakeman = undertakeMan;
                    var valueList = CreateTVs(hotline, station, false);
                    flowInfoPostParam.flowNodeMeta.Values.AddRange(valueList);
                    FlowConfigOper postData = new FlowConfigOper();
                    string id = "";
                    // id receives the ID of the new event row, used below to read back the
                    // generated 工单编号.
                    int value = postData.PostFlowNodeData(flowInfoPostParam, out id, out err);
                    Logger.Append(DateTime.Now, "送水流程", "GetHotlineInfoForSS", 1, "流程上报",
                        "上报数据：" + JsonConvert.SerializeObject(flowInfoPostParam), DBTool.GetClientIP());
                    // A failure throws: rows handled before it stay marked, the message becomes
                    // the return value, and later rows wait for the next run.
                    if (value <= 0 || !string.IsNullOrWhiteSpace(err))
                    {
                        throw new Exception(err);
                    }
                    caseCode = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 工单编号 from {0} where ID={1}", curEventEdTable, id)));
                    //初次下载了工单
                    DataBaseHelper.ExecuteNonQuery("update 热线送水数据记录表 set IsDeal = 1 where 热线工单编号 = '" + SqlText(hotline.SerialNumber) + "'");

                    // Writes the accepting department into both hotline tables for the new work
                    // order.
                    SysDealDepartmentValue(new List<string> { curEventEdTable, curEventSdTable },
                        hotline.Slzd, caseCode);
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Copies users, groups and user-role links between two databases named by fully qualified
        /// names, so both must be reachable from the default connection. These are upserts only, so
        /// rows removed from the source remain in the copy. Users and groups are merged before the
        /// links that refer to them, and the link merge's matched branch writes back the same
        /// value, so it only adds links. Any error ends the run and returns its message.
        /// </summary>
        public static string SynscUserInfoForSS()
        {
            try
            {
                //同步用户信息到送水库
                DataBaseHelper.ExecuteNonQuery("merge into [WJWEB4Songshui].[dbo].[FLOW_USERS] N using (select * from [PELVENO].[dbo].FLOW_USERS) T" + @"
                                on (N.用户ID = T.用户ID) when matched then update set N.名称= T.名称,N.工号 = T.工号,N.备注=T.备注,N.PASSWORD=T.PASSWORD,
                                N.PHONE=T.PHONE,N.EMAIL=T.EMAIL,N.token=t.token,N.状态=T.状态,N.failNumber=T.failNumber,N.openTime=T.openTime,N.lastPwdModifyTime=T.lastPwdModifyTime
                                when not matched then insert([用户ID]" + @"
                                 ,[名称],[工号],[备注],[PASSWORD],[INDEXORDER],[USERIMGE],[COORDINATE],[PHONE],[EMAIL],[token],[tokenexpiration],
                                 [ddid] ,[wxid] ,[mark] ,[状态] ,[failNumber] ,[openTime] ,[lastPwdModifyTime],[qywxid]) values([用户ID]" + @"
                                ,[名称] ,[工号] ,[备注] ,[PASSWORD] ,[INDEXORDER] ,[USERIMGE] ,[COORDINATE] ,[PHONE] ,[EMAIL] ,[token] ,[tokenexpiration]
                                 ,[ddid] ,[wxid] ,[mark] ,[状态] ,[failNumber],[openTime] ,[lastPwdModifyTime],[qywxid]);");
                //同步角色和部门信息到送水库
                DataBaseHelper.ExecuteNonQuery(@"merge into [WJWEB4Songshui].[dbo].[FLOW_GROUPS] N using (select * from [PELVENO].[dbo].[FLOW_GROUPS]) T on (N.机构ID = T.机构ID)
                            when matched then update set N.名称=T.名称,N.类型=T.类型,N.编码=T.编码,N.描述=T.描述,N.级别=T.级别,N.VISIBLE=T.VISIBLE 
                            when not matched then insert ([机构ID],[名称],[类型],[编码],[描述],[级别],[备注],[PASSWORD],[INDEXORDER],[行政区划],[主管人],[城市],
                            [ECODE],[VISIBLE],[功能访问规则],[数据访问规则]) values([机构ID],[名称],[类型],[编码],[描述],[级别],[备注],[PASSWORD],[INDEXORDER],
                            [行政区划],[主管人],[城市],[ECODE],[VISIBLE],[功能访问规则],[数据访问规则]);");
                //同步用户和角色关系到送水库
                DataBaseHelper.ExecuteNonQuery(@"merge into [WJWEB4Songshui].[dbo].[FLOW_USER_ROLE] N using (select * from [PELVENO].[dbo].[FLOW_USER_ROLE]) T on (N.机构ID = T.机构ID
                                and N.用户ID=T.用户ID)  when matched then update set N.用户ID = T.用户ID when not matched then insert([用户ID]
                                ,[机构ID]) values([用户ID] ,[机构ID]);");
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        /// <summary>
        /// 获取之前因基础数据缺失未被派发的表数据，再次派发工单
        /// </summary>
        public static string GetHotlineInfoForFailCase()
        {
            try
            {
                string err;
                // The table name is passed with the rows so that DispatchRxCase marks each row
                // done in the table it came from.
                DispatchRxCase(DataBaseHelper.ExecuteDataTable(@"select * from 热线派单失败数据记录表 where IsDeal is NULL"), "热线派单失败数据记录表", out err);
                return err;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Same as GetHotlineInfoForFailCase, but for the normal staging table filled by
        /// GetHotlineInfo.
        /// </summary>
        public static string GetHotlineInfoForForRxCase()
        {
            try
            {
                string err;
                DispatchRxCase(DataBaseHelper.ExecuteDataTable(@"select * from 热线派单数据记录表 where IsDeal is NULL"), "热线派单数据记录表", out err);
                return err;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// For each staged row, decides whether the order continues an existing patrol or
        /// leak-detection case or starts a new hotline case, posts it through FlowConfigOper, marks
        /// the row done in table and writes back the department. An exception from any row stops
        /// the loop and reaches the caller, so the remaining rows wait for the next run.
        /// </summary>
        public static void DispatchRxCase(DataTable dt, string table, out string errMsg)
        {
            errMsg = "";
            foreach (DataRow dw in dt.Rows)
            {
                var info = DBTool.ToString(dw["热线工单信息"]);
                Hotline hotline = JsonConvert.DeserializeObject<Hotline>(info);
                if (!string.IsNullOrWhiteSpace(hotline.Slzd))
                {
                    string checkDepartmentStr = WorkFlowSupport.getDataDictValue("排除的受理站点");
                    if (!string.IsNullOrWhiteSpace(checkDepartmentStr) && checkDepartmentStr.Split(',').Contains(hotline.Slzd))
                    {
                        Logger.Append(DateTime.Now, "热线派单", "DispatchRxCase", 1, "热线派单失败",
                            "热线工单编号：" + hotline.SerialNumber + "失败原因：" + hotline.Slzd + "在巡检系统中不存在，无法处理", DBTool.GetClientIP());
                    }
                }
                var station = GetStationByDepartment(hotline.Slzd);
                if (string.IsNullOrWhiteSpace(station))
                {
                    Logger.Append(DateTime.Now, "热线派单", "DispatchRxCase", 1, "热线派单失败",
                    "热线工单编号：" + hotline.SerialNumber + "失败原因：巡检系统无法处理受理站点为" + hotline.Slzd + "的单子", DBTool.GetClientIP());
                }

                string caseCode = "";
                string eventCode = "";
                string undertakeMan = "";
                string dealStation = station;
                string curEventName = "热线派单";
                string curFlowName = "热线派单流程";
                string curEventEdTable = "热线派单事件表";
                string curEventSdTable = "热线维修工单表";
                FlowInfoPostParam flowInfoPostParam = new FlowInfoPostParam();
                // Khbh is looked up as an 事件编号 in the main tables of the patrol and leak-detection
                // flows that have a 热线派单 node; a valid event found there means the order answers
                // that earlier report.
                if (!string.IsNullOrWhiteSpace(hotline.Khbh))
                {
                    //检查工作流中客户编号是否已存在
                    DataTable dtCheck = DataBaseHelper.ExecuteDataTable(string.Format(@"select t.事件名称, t.事件主表, t2.流程名称, t2.节点名称, t2.表名
                            from 工单事件配置表 t join 工单事件流程配置表 t1
                            on t.业务类型 = t1.业务类型 and t.事件名称 = t1.事件名称
                            inner join 工单流程节点配置表 t2 on t1.流程名称 = t2.流程名称
                            where t2.流程名称 in('巡线上报处理流程', '检漏上报处理流程')
                            and t2.节点名称 = '热线派单'"), out errMsg);
                    if (dtCheck == null || errMsg != "")
                    {
                        throw new Exception("工单流程节点配置表或工单事件配置表配置错误");
                    }
                    for (int j = 0; j < dtCheck.Rows.Count; j++)
                    {
                        DataTable dt1 = DataBaseHelper.ExecuteDataTable(string.Format("select * from {0} where 事件编号='{1}' and 事件状态!='无效'", dtCheck.Rows[j]["事件主表"].ToString(), SqlText(hotline.Khbh)), out errMsg);
                        if (dt1 != null && dt1.Rows.Count != 0)
                        {
                            // More than one valid event with that code throws; exactly one
                            // switches the flow, tables, event name, case number, event code and
                            // station to that case.
                            if (dt1.Rows.Count > 1)
                            {
                                throw new Exception("热线工单编号:" + hotline.SerialNumber + "失败原因：该条热线工单编号对应了多条工单，请核对信息！");
                            }
                            if (dt1.Rows.Count == 1)
                            {
                                curFlowName = dtCheck.Rows[j]["流程名称"].ToString();
                                curEventEdTable = dtCheck.Rows[j]["事件主表"].ToString();
                                curEventSdTable = dtCheck.Rows[j]["表名"].ToString();
                                curEventName = dt1.Rows[0]["事件名称"].ToString();
                                caseCode = dt1.Rows[0]["工单编号"].ToString();
                                eventCode = dt1.Rows[0]["事件编号"].ToString();
                                dealStation = dt1.Rows[0]["处理站点"].ToString();
                                // When the existing case's station differs, its event row is moved
                                // to the new station and department, and dealStation changes only
                                // if exactly one row was updated.
                                if (!dealStation.Equals(station))
                                {
                                    int updateCount = DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 处理站点='{1}',处理部门='{4}' where 工单编号='{2}' and 事件编号='{3}'  and 事件状态!='无效'", curEventEdTable, SqlText(station), SqlText(caseCode), SqlText(eventCode), SqlText(hotline.Slzd)));
                                    if (updateCount == 1)
                                    {
                                        dealStation = station;
                                    }
                                }
                                // Clearing it also makes CreateTVs write an empty 客户编号.
                                hotline.Khbh = "";//重置热线编号为空，避免下面流程继续查询此参数
                                break;
                            }
                        }
                    }
                }

                // The assignee is resolved for whichever flow was chosen, with dealStation
                // possibly taken from the existing case.
                undertakeMan = GetUndertakeMan(curFlowName, dealStation, hotline.Slzd);
                if (curFlowName.Equals("热线派单流程"))
                {
                    // A valid hotline event with the same serial number already present gets the
                    // incoming task number on both its event row and its work-order row, and the
                    // repeat is logged.
                    string sq = $@"select count(*) from 热线派单事件表 where 热线工单编号='{SqlText(hotline.SerialNumber)}' 
                                    and (是否删除=0 or 是否删除 is null) and 事件状态<>'无效'";
                    if (DBTool.ToInt(DataBaseHelper.ExecuteScalar(sq)) > 0)
                    {
                        DataBaseHelper.ExecuteNonQuery(@"update 热线派单事件表 set 任务编号='" + SqlText(hotline.TaskNumber) + @"' 
                                                    where [热线工单编号]='" + SqlText(hotline.SerialNumber) + "'");
                        DataBaseHelper.ExecuteNonQuery(@"update [热线维修工单表] set 任务编号='" + SqlText(hotline.TaskNumber) + @"' 
                                                    where [热线工单编号]='" + SqlText(hotline.SerialNumber) + "'");
                        Logger.Append(DateTime.Now, "热线派单", "DispatchRxCase", 1, "热线重复派单",
                           "热线工单编号：" + hotline.SerialNumber, DBTool.GetClientIP());
                    }

                    // New hotline cases are posted with IsCreate 2 at node 热线派单 and no case
                    // number.
                    flowInfoPostParam.caseInfo.BizCode = "RX";
                    flowInfoPostParam.caseInfo.EventMainTable = curEventEdTable;
                    flowInfoPostParam.caseInfo.EventName = curEventName;
                    flowInfoPostParam.caseInfo.FlowName = curFlowName;
                    flowInfoPostParam.caseInfo.IsCreate = 2;
                    flowInfoPostParam.caseInfo.NodeName = "热线派单";
                    flowInfoPostParam.caseInfo.Station = dealStation;
                    flowInfoPostParam.caseInfo.Undertakeman = undertakeMan;
                }
                if (curFlowName.Equals("巡线上报处理流程") || curFlowName.Equals("检漏上报处理流程"))
                {
                    // Existing patrol or leak cases are advanced instead: the step id of their
                    // pending 热线派单 activity, Direction 1 and OperType 办理 identify the step to
                    // complete.
                    int stepId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select top 1 ID0 from FLOWDOINGCASE doing where  案件编号='{0}' and 活动名称 ='热线派单'", SqlText(caseCode)), out errMsg));
                    flowInfoPostParam.caseInfo.CaseNo = caseCode;
                    flowInfoPostParam.caseInfo.Direction = 1;
                    flowInfoPostParam.caseInfo.EventCode = eventCode;
                    flowInfoPostParam.caseInfo.EventMainTable = curEventEdTable;
                    flowInfoPostParam.caseInfo.EventName = curEventName;
                    flowInfoPostParam.caseInfo.FlowName = curFlowName;
                    flowInfoPostParam.caseInfo.NodeName = "热线派单";
                    flowInfoPostParam.caseInfo.OperType = "办理";
                    flowInfoPostParam.caseInfo.Station = dealStation;
                    flowInfoPostParam.caseInfo.StepID = stepId;
                    flowInfoPostParam.caseInfo.Undertakeman = undertakeMan;
                }
                // Photos are attached only for the hotline flow; 处理站点 gets the derived station,
                // not dealStation.
                var valueList = CreateTVs(hotline, station, curFlowName.Equals("热线派单流程"));
                flowInfoPostParam.flowNodeMeta.Values.AddRange(valueList);
                FlowConfigOper postData = new FlowConfigOper();
                string id1 = "";
                // id1 receives the ID of the posted event row; a non-positive result or any error
                // text aborts this row and the rest of the batch.
                int value = postData.PostFlowNodeData(flowInfoPostParam, out id1, out errMsg);
                if (value <= 0 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception(errMsg);
                }
                //初次下载了工单
                DataBaseHelper.ExecuteNonQuery("update " + table + " set IsDeal = '1' where 热线编号 = '" + SqlText(hotline.SerialNumber) + "'");
                // Only a new hotline case needs its 工单编号 read back by ID; a continued case already
                // has caseCode from the Khbh lookup.
                if (curFlowName.Equals("热线派单流程"))
                {
                    caseCode = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 工单编号 from {0} where ID={1}", curEventEdTable, id1)));
                }
                SysDealDepartmentValue(new List<string> { curEventEdTable, curEventSdTable },
              hotline.Slzd, caseCode);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a single-quoted SQL literal,
            // for example a'b becomes a''b; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
