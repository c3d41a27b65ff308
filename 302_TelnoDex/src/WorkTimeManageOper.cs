/*
 * Reads and writes the WORKTIMESET work-time table, the 工单延期申请表 overtime-application table and the
 * 节假日申请表 holiday table by building SQL text and passing it to DatabaseHelper.Instance. Every
 * public method reports through the same out pair: statusCode starts as "0000" and is replaced by
 * a per-operation code on failure, with errMsg carrying the helper's or exception's message. The
 * list queries share one pattern: build a filtered select, count all matching rows into totalNum,
 * then optionally wrap the select in a paged query before filling the model list. String values
 * are escaped with SqlText, and comma-separated IDs are expanded with SqlInList, before being
 * formatted into the statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex
{
    //数据操作类
    public class WorkTimeManageOper
    {
        #region 历史库、当前库任务表操作
        /// <summary>
        /// 获取工作时间信息列表
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向（desc、asc）</param>
        /// <param name="totalNum">返回总记录数</param>
        /// <param name="statusCode">返回查询状态码</param>
        /// <param name="errMsg">返回查询失败的原因</param>
        /// <returns>查询的工作时间列表信息</returns>
        public List<WorkTimeModel> GetWorkTimeList(int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // The defaults mean success; only the failure branch below changes statusCode, so
            // callers receive "0000" with a possibly empty list when the table has no rows.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<WorkTimeModel> listInfo = new List<WorkTimeModel>();
            // The "where 1=1" base has no conditions of its own here; it is the same select that
            // is counted and then paged.
            string query = string.Format("select * from WORKTIMESET where 1=1");
            // The count runs on the unpaged select, so totalNum is the whole table size even when
            // only one page is returned.
            totalNum = DatabaseHelper.Instance.GetRecordCount(query, out errMsg);
            //去掉分页参数，查询全部
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Page bounds are one-based row positions; for pageSize 20 and pageIndex 3,
                // beginIndex is 41 and endIndex is 61, and both go to GetPagedQuerySql2 along with
                // the sort field and a descending flag.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                query = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, sortFields, beginIndex, endIndex, direction == "desc");
            }
            // When paging was skipped because a size, index or sort field was missing, this runs
            // the plain select and returns every row.
            var dt = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg);
            if (dt == null || errMsg != "")
            {
                // A null table or any message from the helper yields status "1004" and the empty
                // list built above.
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return listInfo;
            }

            // Each row is mapped by column name; TIMEID is converted with DBTool.ToInt and the
            // other columns with DBTool.ToString.
            foreach (DataRow dr in dt.Rows)
            {
                WorkTimeModel temp = new WorkTimeModel();
                temp.ID = DBTool.ToInt(dr["TIMEID"]);
                temp.StartTime = DBTool.ToString(dr["TIMESTART"]);
                temp.EndTime = DBTool.ToString(dr["TIMEEND"]);
                temp.Remark = DBTool.ToString(dr["Remark"]);
                listInfo.Add(temp);
            }
            return listInfo;
        }

        /// <summary>
        /// 删除工作时间信息
        /// </summary>
        /// <param name="ID">删除的ID</param>
        /// <param name="statusCode">返回编辑工单状态码</param>
        /// <param name="errMsg">返回编辑工单信息失败原因</param>
        /// <returns>成功则返回大于0值，反之则返回-1</returns>
        public int DeleteTaskTableInfo(int ID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int ret = 0;
            // Only zero is rejected up front; any other ID, including a negative one, goes to the
            // delete and is judged by the affected-row count.
            if (ID == 0)
            {
                statusCode = "1002";
                errMsg = "工作时间信息不存在";
                return -1;
            }
          
            // The ID is an int, so it is formatted into the statement as a bare number without
            // quotes.
            string sql =string.Format(" delete from WORKTIMESET where  TIMEID= {0}",ID);
            try
            {
                ret = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
              
            }
            catch (Exception ex)
            {
                // An exception leaves ret at 0, so control falls into the not-found branch below
                // with the exception text already appended to errMsg.
                errMsg = errMsg+ex.Message;
            }
            // Zero affected rows covers both a missing TIMEID and a failed call; either way the
            // caller gets -1 and status "1002".
            if (ret == 0)//删除失败
            {
                statusCode = "1002";
                errMsg =errMsg+ "工作时间信息不存在";
                return -1;
            }

            return ret;
        }

     
        /// <summary>
        /// 添加工作时间信息
        /// </summary>
        /// <param name="Info">工作时间信息</param>
        /// <param name="statusCode">返回编辑工单状态码</param>
        /// <param name="errMsg">返回编辑工单信息失败原因</param>
        /// <returns>成功则返回大于0值，反之则返回-1</returns>
        public int AddWorkTimeInfo(WorkTimeModel Info, out string statusCode, out string errMsg)
        {
            int ret = 0;
            statusCode = "0000";
            errMsg = "";
            // TIMEID is not in the column list and Info.ID is never read here, so the database
            // supplies the key.
            string sqlFormat = "insert into WORKTIMESET(TIMESTART,TIMEEND,Remark) values('{0}','{1}','{2}')";
           
            // Each value goes through SqlText so embedded single quotes are doubled; a null
            // StartTime, EndTime or Remark is formatted as an empty string, which stores '' rather
            // than NULL.
            string sql =string.Format( sqlFormat,SqlText(Info.StartTime),SqlText(Info.EndTime),SqlText(Info.Remark));
            ret = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);

            //添加成功
            if (ret > 0)
            {
                return ret;
            }
            else
            {

                // Any non-positive affected count is reported as status "1001" with a return of
                // -1.
                statusCode = "1001";
                errMsg = errMsg + errMsg;
                return -1;
            }
        }

        /// <summary>
        /// 编辑工作时间信息
        /// </summary>
        /// <param name="Info">工作时间信息</param>
        /// <param name="statusCode">返回编辑工单状态码</param>
        /// <param name="errMsg">返回编辑工单信息失败原因</param>
        /// <returns>成功则返回大于0值，反之则返回影响行数</returns>
        public int EditWorkTimeInfo(WorkTimeModel Info, out string statusCode, out string errMsg)
        {
            int ret = 0;
            statusCode = "0000";
            errMsg = "";

            //修改工作时间
            string sql = "update WORKTIMESET set TIMESTART = '{0}',TIMEEND = '{1}' ,Remark = '{2}' where TIMEID = {3}";

            // The row to update is chosen by Info.ID, and all three text columns are overwritten,
            // so a null Remark clears the existing remark to ''.
            sql = string.Format(sql, SqlText(Info.StartTime), SqlText(Info.EndTime),SqlText(Info.Remark), Info.ID);
            ret = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);

            if (ret > 0)
            {
                return ret;
            }
            //修改失败
            else
            {
                // Unlike add and delete, failure returns the raw affected count (0 or a negative
                // helper result), not -1, with status "2001".
                statusCode = "2001";
                errMsg = errMsg + errMsg;
                return ret;
            }
        }
        #endregion

        #region 工单延期操作
        /// <summary>
        /// 插入申请记录信息
        /// </summary>
        /// <param name="applyInfo">延期信息</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string setApplyOverTime(ApplyModel applyInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            try
            {
                // caseNo and timeID are required; throwing here sends control to the catch below,
                // which sets "1004" and returns "err".
                if (string.IsNullOrWhiteSpace(applyInfo.caseNo) || string.IsNullOrWhiteSpace(applyInfo.timeID))
                {
                    throw new Exception("工单编号或延期记录ID为空！");
                }
                // This call is made before the insert because the insert statement writes the
                // 申请人站点 column, passed here with table name, column name and type varchar(500).
                int result = DatabaseHelper.Instance.ColExistAndInsert("工单延期申请表", "申请人站点", "varchar(500)", ref errMsg);
                // Both conditions must hold to stop: a negative result with an empty errMsg still
                // proceeds to the insert.
                if (result < 0 && errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "申请人站点添加失败";
                    return "申请人站点添加失败";
                }
                // These named parameters carry the caller's values; the names must match the
                // @-placeholders produced in the statement below.
                DbParam[] dbParams = new DbParam[]{
                    DbParam.New("caseNo",applyInfo.caseNo),
                    DbParam.New("timeID",applyInfo.timeID),
                    DbParam.New("applyTime",applyInfo.applyTime),
                    DbParam.New("applyMan",applyInfo.applyMan),
                    DbParam.New("applyDepart",applyInfo.applyDepart),
                    DbParam.New("applyStation",applyInfo.applyStation),
                    DbParam.New("applyReason",applyInfo.applyReason),
                    DbParam.New("flowName",applyInfo.flowName),
                    DbParam.New("activeName",applyInfo.activeName)
                };
                // The placeholders fill columns in order, so @caseNo goes to 工单编号, @timeID to
                // 时限ID, the current time as a literal to 申请时间, and @applyTime (the caller's
                // applyTime) to 延期时间; 延期状态 is fixed to '已申请' for every new application.
                string querySql = string.Format("insert into 工单延期申请表 (工单编号,时限ID,申请时间,延期时间,申请人,申请人部门,申请人站点,申请原因,延期状态,流程名称,延期节点) values(@{0},@{1},'{2}',@{3},@{4},@{5},@{6},@{7},'已申请',@{8},@{9})", "caseNo", "timeID", DateTime.Now.ToString(), "applyTime", "applyMan", "applyDepart", "applyStation", "applyReason", "flowName", "activeName");
                int ret = DatabaseHelper.Instance.ExecuteNonQuery(querySql, ref errMsg, dbParams);

                // A non-empty errMsg counts as failure even when a row was inserted.
                if (ret < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception("插入申请记录失败！");
                }
                // The string result is "" on success and "err" on failure; statusCode and errMsg
                // carry the details.
                return "";

            }
            catch (Exception ex)
            {
                // The exception message replaces anything the helper had written to errMsg.
                statusCode = "1004";
                errMsg = ex.Message;
                return "err";
            }
        }

        /// <summary>
        /// 获取不同角色下的站点
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private DataTable GetStationByUserId(string userId, out string errMsg)
        {
            // In SQL LIKE the underscore matches any single character, so the pattern accepts any
            // group name containing 站点 followed by at least one more character.
            string sSql = string.Format("select b.名称 as 站点 from FLOW_USER_ROLE a, FLOW_GROUPS b where a.机构ID = b.机构ID and a.用户ID = '{0}' and b.名称 like '%站点_%'", SqlText(userId));
            return DatabaseHelper.Instance.ExecuteDataTable(sSql, out errMsg);
        }
        /// <summary>
        /// 获取延期
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="applyInfo"></param>
        /// <param name="applyStates"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ApplyModel> GetApplyOverTimeInfo(string userId, int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string applyInfo, string applyStates, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ApplyModel> list = new List<ApplyModel>();
            string query = string.Format("select * from 工单延期申请表 where 1=1 ");
            DataTable stations = null;
            if (!string.IsNullOrEmpty(userId))
            {
                // The station lookup only happens when a user is given; without a userId no
                // station filter is added and all applications are visible.
                stations = GetStationByUserId(userId, out errMsg);
                if (errMsg != "")
                {
                    statusCode = "3001";
                    errMsg = errMsg + errMsg;
                    return list;
                }
                List<string> lstStation = new List<string>();
                // Applications with no recorded station are always included for the user; if the
                // user belongs to no station groups, this is the only condition.
                lstStation.Add("申请人站点 is null");
                foreach (DataRow dr in stations.Rows)
                {
                    string station = DBTool.ToString(dr["站点"]);
                    // For a user in groups named 站点_1 and 站点_2, the filter becomes (申请人站点 is null
                    // or 申请人站点 like '%站点_1%' or 申请人站点 like '%站点_2%').
                    lstStation.Add("申请人站点 like '%" + SqlText(station) + "%'");
                }
                // The OR list is wrapped in parentheses so it combines with the later AND
                // conditions as a single term.
                query += " and (" + string.Join(" or ", lstStation) + ")";
            }
            if (!string.IsNullOrEmpty(applyStates))
            {
                query += string.Format(" and 延期状态 = '{0}'", SqlText(applyStates));
            }
            // The date range applies only when both bounds are given; a single bound is ignored,
            // and BETWEEN includes both ends.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))//时限日期筛选
            {
                query += string.Format(" and 申请时间 between '{0}' and  '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrEmpty(applyInfo))
            {
                // One keyword is matched as a substring against case number, applicant, department
                // and reason, any of which is enough for the row to pass.
                query += string.Format(" and (工单编号 like '%{0}%' or 申请人 like '%{0}%' or 申请人部门 like '%{0}%' or 申请原因 like '%{0}%')", SqlText(applyInfo));
            }
            // totalNum reflects all filters but not paging, so it is the number of matching
            // applications across every page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(query, out errMsg);
            //去掉分页参数，查询全部
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same one-based bounds as GetWorkTimeList; pageSize 10 and pageIndex 1 give 1 and
                // 11.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                query = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, sortFields, beginIndex, endIndex, direction == "desc");
            }
            var dt = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "3001";
                errMsg = errMsg + errMsg;
                return list;
            }

            foreach (DataRow dr in dt.Rows)
            {
                ApplyModel temp = new ApplyModel();
                // The ID column is read as a string, so ApplyModel.ID keeps whatever text the
                // database value converts to.
                temp.ID = DBTool.ToString(dr["ID"]);
                temp.caseNo = DBTool.ToString(dr["工单编号"]);
                temp.timeID = DBTool.ToString(dr["时限ID"]);
                temp.applyTime = DBTool.ToString(dr["申请时间"]);
                temp.delayTime = DBTool.ToString(dr["延期时间"]);
                temp.applyMan = DBTool.ToString(dr["申请人"]);
                temp.applyDepart = DBTool.ToString(dr["申请人部门"]);
                temp.applyReason = DBTool.ToString(dr["申请原因"]);
                temp.applyStates = DBTool.ToString(dr["延期状态"]);
                temp.activeName = DBTool.ToString(dr["延期节点"]);
                temp.flowName = DBTool.ToString(dr["流程名称"]);

                // Rows inserted before the station column existed, or without a station, come back
                // as whatever DBTool.ToString gives for a null value.
                temp.applyStation = DBTool.ToString(dr["申请人站点"]);
                list.Add(temp);
            }
            return list;
        }

        /// <summary>
        /// 审批延期申请
        /// </summary>
        /// <param name="ID">申请记录ID，多个以逗号分隔</param>
        /// <param name="replyName">审批人</param>
        /// <param name="isAgree">是否同意（1为同意）</param>
        /// <param name="oPinion">审批意见</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string AgreeApplyDelay(string ID, string replyName, string isAgree, string oPinion, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string now = DBTool.ToDateString(DateTime.Now);
            try
            {
                // Both the ID list and the decision are required; only the exact value "1" means
                // approval, and any other non-blank value is treated as a refusal.
                if (string.IsNullOrWhiteSpace(ID) || string.IsNullOrWhiteSpace(isAgree))
                {
                    throw new Exception("申请记录不存在！");
                }

                //检查“工单延期申请表”表是否存在“审批人”字段，不存在则创建
                if (!DatabaseHelper.Instance.ExistColumn("工单延期申请表", "审批人", out errMsg))
                {
                    // The approver column is added on demand because the updates below write 审批人.
                    string sql = "alter Table dbo.工单延期申请表 add 审批人 varchar(50) null ";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                }
                //检查“工单延期申请表”表是否存在“审批时间”字段，不存在则创建
                if (!DatabaseHelper.Instance.ExistColumn("工单延期申请表", "审批时间", out errMsg))
                {
                    // Likewise 审批时间 must exist before the status updates set it to the current
                    // date string.
                    string sql = "alter Table dbo.工单延期申请表 add 审批时间 datetime null ";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                }

                string querySql = "";

                if (isAgree == "1")//同意延期
                {
                    // The time-limit IDs and requested dates are read before the status update so
                    // each approved application can be applied to 工单时限记录表 afterwards.
                    querySql = string.Format("select 时限ID,延期时间 from 工单延期申请表 where ID in ({0})", SqlInList(ID));
                    DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
                    // An ID list that matches no rows fails here, before any status is changed.
                    if (dataTable.Rows.Count < 1 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception("获取延期记录失败！");
                    }
                    // Every listed application is marked '同意' with the same opinion, approver and
                    // timestamp; with IDs "12, 15" the WHERE clause becomes ID in ('12','15').
                    querySql = string.Format("update 工单延期申请表 set 延期状态 = '同意',审批意见 = '{1}',审批人='{2}',审批时间='{3}' where ID in ({0})", SqlInList(ID), SqlText(oPinion), SqlText(replyName),now);
                    int ret = DatabaseHelper.Instance.ExecuteNonQuery(querySql, out errMsg);
                    if (ret < 1 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception("更新延期状态失败！");
                    }
                    querySql = "";
                    // One update per approved row is appended into a single batch, so the 预计完成时间
                    // of each linked time-limit record becomes that application's 延期时间.
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        querySql += string.Format(" update 工单时限记录表 set 预计完成时间 = '{0}' where ID = '{1}'", SqlText(dr["延期时间"].ToString()), SqlText(dr["时限ID"].ToString()));
                    }
                    // The whole batch is one call; an affected count below 1 or any message is
                    // reported as "延期失败！".
                    int ret1 = DatabaseHelper.Instance.ExecuteNonQuery(querySql, out errMsg);
                    if (ret1 < 1 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception("延期失败！");
                    }
                }
                else //不同意延期
                {
                    // Refusal only changes the application rows; 工单时限记录表 is left untouched.
                    querySql = string.Format("update 工单延期申请表 set 延期状态 = '不同意',审批意见 = '{1}',审批人='{2}',审批时间='{3}' where ID in ({0})", SqlInList(ID), SqlText(oPinion), SqlText(replyName), now);
                    int ret = DatabaseHelper.Instance.ExecuteNonQuery(querySql, out errMsg);
                    if (ret < 1 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        throw new Exception("更新延期状态失败！");
                    }

                }


                return "";

            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
                return "err";
            }
        }

        /// <summary>
        /// Adds or removes one holiday date depending on isChecked: "0" deletes rows for that date,
        /// any other value inserts it unless it already exists; a null dateInfo returns "" with
        /// status "0000", and the string result is the helper's errMsg, "" or "err".
        /// </summary>
        public string SetHolidays(string isChecked, Holiday dateInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            try
            {
                if (dateInfo == null)
                {
                    return "";
                }
                string sql = "";
                if (isChecked == "0")
                {
                    // The delete matches on the raw date string and returns whatever message the
                    // helper wrote, with statusCode left at "0000".
                    sql = "delete 节假日申请表 where 节假日期='" + SqlText(dateInfo.date) + "'";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                    return errMsg;
                }
                sql = "select count(*) from 节假日申请表 where 节假日期='" + SqlText(dateInfo.date) + "'";

                // An existing row for the date ends the call without inserting, so repeated
                // requests for one date never create duplicates.
                if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg)) > 0)
                {
                    return errMsg;
                }
                // The stored date is normalised through DBTool.ToDateString, while the name is
                // stored as given.
                sql = "insert into 节假日申请表 (节假名称, 节假日期) values ('" + SqlText(dateInfo.holiday) + "','" + SqlText(DBTool.ToDateString(dateInfo.date)) + "')";
                int ret = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);

                if (ret < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception("插入申请记录失败！");
                }
                return "";

            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
                return "err";
            }
        }

        /// <summary>
        /// Returns the holidays whose date falls in the inclusive range, each date normalised with
        /// DBTool.ToDateString; on failure it returns null rather than an empty list, with status
        /// "1004".
        /// </summary>
        public List<Holiday> GetHolidays(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Holiday> holidays = new List<Holiday>();
            try
            {
                string sql = "";
                // The range filter is built only when both bounds are non-blank.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql = string.Format("select * from 节假日申请表 where 节假日期 between '{0}' and '{1}'", SqlText(dateFrom), SqlText(dateTo));
                }
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

                if ( dataTable ==null || !string.IsNullOrWhiteSpace(errMsg))
                {
                    // Any failure here is reported with the message "插入申请记录失败！" even though this
                    // method only reads.
                    throw new Exception("插入申请记录失败！");
                }
                foreach (DataRow dr in dataTable.Rows )
                {
                    Holiday holi = new Holiday();
                    holi.date = DBTool.ToDateString(dr["节假日期"]);
                    holi.holiday = DBTool.ToString(dr["节假名称"]);
                    holidays.Add(holi);

                }
                
            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
                return null;
            }
            return holidays;
        }

        /// <summary>
        /// Deletes every holiday row whose date equals one of the given dates, in a single
        /// statement; a null or empty list returns "" without touching the database.
        /// </summary>
        public string ClearHolidays(List< Holiday> datas, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            try
            {
                if (datas == null || datas.Count ==0)
                {
                    return "";
                }
                List<string> conList = new List<string>();

              
                foreach (Holiday h in datas)
                {
                    // Each date becomes an equality test; two dates d1 and d2 produce ( 节假日期 ='d1'
                    // or 节假日期 ='d2') in the final statement.
                    conList.Add(" 节假日期 ='" + SqlText(h.date) + "'");
                }
                string condition = string.Join(" or ", conList);
                string sql = "";
                sql = "delete 节假日申请表 where (" + condition + ")";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                // The helper's message is returned directly, and statusCode stays "0000" unless an
                // exception is thrown.
                return errMsg;

            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
                return "err";
            }
        }
        #endregion

        //转义SQL字符串中的单引号
        private static string SqlText(string value)
        {
            // Doubling single quotes keeps a value inside its quoted SQL literal; O'Brien becomes
            // O''Brien, and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        //将逗号分隔的ID转为带引号的SQL列表
        private static string SqlInList(string ids)
        {
            // Null or empty input is returned unchanged, so the IN clause gets no items.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            // Each comma-separated part is trimmed, escaped and quoted; "3, 7" becomes '3','7',
            // and an empty part such as in "3,,7" becomes ''.
            return string.Join(",", ids.Split(',').Select(s => "'" + SqlText(s.Trim()) + "'"));
        }

    }
}
