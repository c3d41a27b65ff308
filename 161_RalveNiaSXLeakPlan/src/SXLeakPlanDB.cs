/*
 * Reads and writes leak-detection plans, tasks, task points, task files, send plans and the
 * workflow case tables behind them, and returns query results as DataTables. Instance methods
 * build SQL text with named placeholders, collect the values in a string dictionary, bind them
 * through AddParameters and run them on the shared Enterprise Library Database in mDB. Paged
 * queries first run a count(*) over the filtered SELECT and then wrap the same SELECT in a CTE
 * that skips earlier pages with TOP and NOT IN. Deleting plans, send plans and tasks clears a flag
 * column (ISEXIST, IsValid, Valid) that the select methods filter on, rather than removing rows.
 * The static methods use DatabaseDAL.DatabaseHelper.PatrolDBInstance instead of mDB, build literal
 * SQL through QuoteLiteral and ToLiteralList, and report results through statusCode and errMsg out
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using ZalraVia.Commons.Lang;
using ZalraVia.QuickDataBase;
using RalveNia.Utility;

namespace RalveNia.SXLeakPlan
{
    /// <summary>
    /// Each instance method creates its own DbCommand and disposes it before returning, so an
    /// instance keeps no per-call state beyond mDB and can serve calls one after another.
    /// </summary>
    public class SXLeakPlanDB
    {
        /// <summary>
        /// Database used by every instance method; the static methods never touch it because they
        /// have no instance and go through PatrolDBInstance instead.
        /// </summary>
        Database mDB = null;
        DbOper dboper = new DbOper();
        /// <summary>
        /// Takes the Database from a DbOper created together with this object, so mDB is set before
        /// any query method can run.
        /// </summary>
        public SXLeakPlanDB()
        {
            mDB = dboper.MDB;
        }

        //为命令添加字符串参数
        private void AddParameters(DbCommand dbCommand, Dictionary<string, string> parameters)
        {
            // Every value is bound as DbType.String, including those compared with numeric or date
            // columns, and a null value is sent as an empty string rather than as a database NULL.
            foreach (KeyValuePair<string, string> item in parameters)
            {
                // Keys must already include the leading "@" because they are used as parameter
                // names exactly as stored in the dictionary.
                mDB.AddInParameter(dbCommand, item.Key, DbType.String, item.Value ?? string.Empty);
            }
        }

        //将逗号分隔的列表转换为参数占位符，并加入参数集合
        private static string BuildListParameters(string prefix, string values, Dictionary<string, string> parameters)
        {
            // values must not be null, because Split is called on it directly; items are not
            // trimmed, so "1, 2" binds "1" and " 2". An empty string still yields one item and one
            // placeholder.
            string[] items = values.Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // For prefix "PlanID" and values "5,8,9" the names become @PlanID0, @PlanID1 and
                // @PlanID2 and the method returns "@PlanID0,@PlanID1,@PlanID2" for use inside an
                // IN list. Reusing a prefix on the same dictionary makes Dictionary.Add throw
                // ArgumentException.
                names[i] = "@" + prefix + i;
                parameters.Add(names[i], items[i]);
            }
            return string.Join(",", names);
        }

        //转换为SQL字符串常量
        private static string QuoteLiteral(string value)
        {
            // Wraps the text in single quotes and doubles each embedded quote, so O'Neil becomes
            // 'O''Neil'; null becomes the two-character literal ''.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        //将逗号分隔的列表转换为SQL常量列表
        private static string ToLiteralList(string values)
        {
            // A null list is treated as empty, which produces one item and therefore a single
            // quoted empty literal.
            string[] items = (values ?? string.Empty).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                long number;
                // Each item is trimmed only for the number test: "12, abc" becomes "12,' abc'",
                // because a numeric item is written bare as a long while any other item keeps its
                // original spacing inside quotes.
                items[i] = long.TryParse(items[i].Trim(), out number) ? number.ToString() : QuoteLiteral(items[i]);
            }
            return string.Join(",", items);
        }

        //获取常规检漏计划的流程ID
        public int GetNormalFlowID()
        {
            // flowID starts as a one-element array but is replaced by whatever FillFieldToArray
            // returns before it is read.
            string[] flowID = { "0" };
            int rtn = -1;

            // Looks up the active flow (流程状态=1) whose name is the fixed regular-plan name; the
            // name is embedded in the SQL text, so there are no parameters.
            string sql = "SELECT 流程ID from FLOWCTRLTBL where 流程名称 = '检漏常规计划' and 流程状态=1";

            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                DataSet mDataSet = new DataSet();
                // The command runs twice: ExecuteNonQuery stores its count in rtn, and LoadDataSet
                // runs the same SELECT again to fill the table that is read below.
                rtn = mDB.ExecuteNonQuery(dbCommand);
                mDB.LoadDataSet(dbCommand, mDataSet, "SXGetLeakPlan");
                flowID = ArrayHelper.FillFieldToArray(mDataSet, "流程ID");

                // A null or empty result returns 0 from inside the using block, so 0 stands for no
                // matching active flow.
                if (flowID == null || flowID.Length < 1) return 0;
            }

            // Only the first value is used when several active flows share the name; a value such
            // as "7" becomes 7, and non-numeric text makes Convert.ToInt32 throw FormatException.
            return Convert.ToInt32(flowID[0]);
        }
        //获取临时检漏计划的流程ID
        public int GetTempFlowID()
        {
            // Same steps as GetNormalFlowID, differing only in the flow name searched for.
            string[] flowID = { "0" };
            int rtn = -1;

            // Temporary-plan flow lookup, also limited to active flows; as in GetNormalFlowID, a
            // missing flow yields 0.
            string sql = "SELECT 流程ID from FLOWCTRLTBL where 流程名称 = '检漏临时计划' and 流程状态=1";

            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                DataSet mDataSet = new DataSet();
                rtn = mDB.ExecuteNonQuery(dbCommand);
                mDB.LoadDataSet(dbCommand, mDataSet, "SXGetLeakPlan");
                flowID = ArrayHelper.FillFieldToArray(mDataSet, "流程ID");

                if (flowID == null || flowID.Length < 1) return 0;
            }

            return Convert.ToInt32(flowID[0]);
        }
        //删除检漏任务关联文件
        public int DeleteTaskFiles(long TaskID)
        {
            // Returns the number of deleted file rows, or -1 only if ExecuteNonQuery is never
            // reached.
            int rtn = -1;

            // TaskID is a long, so concatenating it writes only digits and an optional minus sign
            // into the SQL.
            string sql = "delete from SX_LEAK_TASK_FILE where TaskID =" + TaskID;

            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                rtn = mDB.ExecuteNonQuery(dbCommand);
            }

            return rtn;

        }
        //插入检漏任务关联文件
        public int AppendTaskFiles(long TaskID, string[] FileName, string[] TaskFiles)
        {
            // FileName and TaskFiles are paired by index; TaskFiles must be at least as long as
            // FileName or the loop throws IndexOutOfRangeException.
            int rtn = -1;

            string sql = "";
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // One timestamp is taken before the loop, so every file inserted in this call gets the
            // same CreateTime, written as text in year/month/day 24-hour form.
            string sDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            // Builds a single batch with one INSERT per file, executed in one round trip; with two
            // files the SQL holds two statements using @Name0/@FilePath0 and @Name1/@FilePath1.
            for (int i = 0; i < FileName.Length; i++)
            {
                // Name and path go through numbered parameters, while TaskID and the date are
                // written into the text; the numeric suffix keeps each statement's parameter names
                // distinct within the batch.
                sql += "insert into SX_LEAK_TASK_FILE (TaskID, Name, FilePath, CreateTime) values(" + TaskID + ",@Name" + i + ",@FilePath" + i + ",'" + sDate + "');";
                parameters.Add("@Name" + i, FileName[i]);
                parameters.Add("@FilePath" + i, TaskFiles[i]);
            }

            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommand, parameters);
                rtn = mDB.ExecuteNonQuery(dbCommand);
            }

            return rtn;
        }
        //插入到检漏任务点里
        public int InsertTaskPoint(string planID, string taskID)
        {
            // The batch runs three statements in order: it copies the plan's key points into
            // SX_LEAK_TASK_POINT with IsArrive '0', then resets ArriveSum and sets TotalSum from a
            // per-task count of points, then turns any NULL TotalSum into 0. The left join gives
            // NULL when the task has no points, which is why the third statement exists; that
            // statement has no task filter and touches every task whose TotalSum is NULL.
            int rtn = 1;
            //先插入检漏任务点
            string sql = @"
                insert into SX_LEAK_TASK_POINT (Position,IsArrive, TaskID) 
                    (select Position, '0' as IsArrive, @TaskID as TaskID from SX_LEAK_PLAN_KEYPOINT where PlanID=@PlanID) ;
                update SX_LEAK_TASK set ArriveSum = 0, TotalSum = t2.总数量
                    from SX_LEAK_TASK t1 left join                 
                    (select count(*) as 总数量, TaskID from SX_LEAK_TASK_POINT group by TaskID) t2 on t1.ID = t2.TaskID
                    where ID = @TaskID;
                update SX_LEAK_TASK set TotalSum = 0 where TotalSum is null;
            ";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("@PlanID", planID);
            // planID and taskID are strings bound as text, and @TaskID is used both as an inserted
            // value and as the filter of the update.
            parameters.Add("@TaskID", taskID);

            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommand, parameters);
                rtn = mDB.ExecuteNonQuery(dbCommand);
            }

            return rtn;
        }

        //修改检漏计划任务，发起计划的时候修改，因为设置ID的时候无法保存任务ID，所以这里不需要考虑关联
        public int UpdateTask(long TaskID, string CaseNO, string TaskName, string STime, string ETime, string depart, string userID, string userName, string createTime, string anlyDesc = "")
        {
            // rtn stays -1 only if an exception prevents ExecuteNonQuery from returning; otherwise
            // it is the affected row count.
            int rtn = -1;

            // Also sets Valid = 1, which makes the task visible to the case queries that require
            // SX_LEAK_TASK.Valid = 1; TaskID is concatenated as a number while every other field
            // is bound as a string.
            string sql = "update SX_LEAK_TASK set Valid = 1, CaseNo=@CaseNo,Name=@TaskName,StartTime=@STime,EndTime=@ETime,Depart=@Depart,UserID=@UserID,UserName=@UserName,CreateTime=@CreateTime,AnlyDesc=@AnlyDesc where ID=" + TaskID;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("@CaseNo", CaseNO);
            parameters.Add("@TaskName", TaskName);
            parameters.Add("@STime", STime);
            parameters.Add("@ETime", ETime);
            parameters.Add("@Depart", depart);
            parameters.Add("@UserID", userID);
            parameters.Add("@UserName", userName);
            parameters.Add("@CreateTime", createTime);
            parameters.Add("@AnlyDesc", anlyDesc);

            // The command is disposed in the finally block, which matches what a using block does
            // in the other methods.
            DbCommand dbCommand = mDB.GetSqlStringCommand(sql);
            try
            {
                AddParameters(dbCommand, parameters);
                rtn = mDB.ExecuteNonQuery(dbCommand);
            }
            finally
            {
                if (dbCommand != null) { dbCommand.Dispose(); }
            }
            return rtn;
        }
        /// <summary>
        /// 查询计划
        /// </summary>
        /// <param name="PlanName">名称，模糊查询</param>
        /// <param name="UserID">创建计划人ID</param>
        /// <param name="STime">开始时间</param>
        /// <param name="ETime">截止时间</param>
        /// <param name="PlanType">计划类型</param>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="totalnum">查询总数</param>
        /// <returns>查询结果</returns>
        public DataTable SelectPlans(string PlanName, string UserID, string STime, string ETime, string PlanType, int pageNumber, int pageSize, out int totalnum)
        {
            // Each optional filter appends a condition and its parameter together, so the SQL text
            // and the dictionary always refer to the same names.
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // The two grouped subqueries give each plan its key-point count (pointnum) and
            // region-line count (areanum); because they are left joins, a plan with none of either
            // gets NULL rather than being dropped, and only plans with ISEXIST=1 are listed.
            string sql = "select t1.*,t2.areanum,t3.pointnum from SX_LEAK_PLAN t1 " +
                " left join (select PlanID,count(*) pointnum from SX_LEAK_PLAN_KEYPOINT group by PlanID) t3 on t1.ID= t3.PlanID " +
                " left join (select PlanID,count(PlanID) as areanum from SX_LEAK_PLAN_REG_LINE group by PlanID) t2 on t1.ID= t2.PlanID " +
                " where t1.ISEXIST=1";
            // Name matching is a substring LIKE built in SQL from the bound value, so "pipe"
            // matches any name containing it.
            if (!string.IsNullOrWhiteSpace(PlanName))
            {
                sql += " and Name Like '%' + @PlanName + '%'";
                parameters.Add("@PlanName", PlanName);
            }
            if (!string.IsNullOrWhiteSpace(UserID))
            {
                sql += " and UserID = @UserID";
                parameters.Add("@UserID", UserID);
            }
            if (!string.IsNullOrWhiteSpace(STime))
            {
                sql += " and CreateTime >= @STime";
                parameters.Add("@STime", STime);
            }
            if (!string.IsNullOrWhiteSpace(ETime))
            {
                sql += " and CreateTime <= @ETime";
                parameters.Add("@ETime", ETime);
            }
            if (!string.IsNullOrWhiteSpace(PlanType))
            {
                // PlanType "0" selects plans of type 0, 2 or NULL and binds no parameter.
                if (PlanType == "0")//发起计划界面查看，要显示临时发起的计划，临时发起计划类型是0或者null
                {
                    sql += " and (PlanType = 0 or PlanType = 2 or PlanType is null)";
                }
                else
                {
                    // Any other value selects that type plus type 2, so "1" returns plans of type
                    // 1 and type 2; type 2 plans therefore appear under every PlanType filter.
                    sql += " and  (PlanType = 2 or PlanType = @PlanType)";
                    parameters.Add("@PlanType", PlanType);
                }
            }

            // Counts the rows of the fully filtered query, so totalnum reflects all pages, not
            // just the one returned.
            string strTCount = "select count(*) from (" + sql + ") t3";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(strTCount))
            {
                AddParameters(dbCommmand, parameters);
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }

            // pageNumber must be at least 1 so the inner TOP is not negative; with pageNumber 3
            // and pageSize 10 the inner query picks the 20 newest IDs and the outer query takes
            // the next 10, giving rows 21 to 30 by CreateTime descending. pageNumber 1 gives TOP
            // 0, which excludes nothing.
            sql = "with temp as  (" + sql + ") select top " + pageSize + " * from temp where ID not IN ( select top " + (pageNumber - 1) * pageSize + " ID from temp ORDER BY CreateTime DESC) ORDER BY CreateTime DESC";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                // The count command and the page command each get their own parameters from the
                // same dictionary, since a parameter belongs to the command it was added to.
                AddParameters(dbCommmand, parameters);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SelectPlans");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        //更新计划类型，批量
        public int EditPlansType(string PlanIDs, string PlanType)
        {
            // PlanIDs must not be null because BuildListParameters splits it without a check; an
            // empty string becomes one empty-string ID.
            int rtn = -1;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The ID placeholders are generated before @PlanType is added, and their names all
            // start with @PlanID, so they cannot collide with @PlanType in the dictionary.
            string sql = "update SX_LEAK_PLAN set PlanType = @PlanType where ID in (" + BuildListParameters("PlanID", PlanIDs, parameters) + ")";
            parameters.Add("@PlanType", PlanType);

            DbCommand dbCommand = mDB.GetSqlStringCommand(sql);
            try
            {
                AddParameters(dbCommand, parameters);
                rtn = mDB.ExecuteNonQuery(dbCommand);
            }
            finally
            {
                if (dbCommand != null) { dbCommand.Dispose(); }
            }
            return rtn;
        }
        /// <summary>
        /// 查询检漏计划，按班组查询
        /// </summary>
        /// <param name="PlanName">名称，模糊查询</param>
        /// <param name="UserID">创建计划人ID</param>
        /// <param name="STime">开始时间</param>
        /// <param name="ETime">截止时间</param>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="totalnum">查询总数</param>
        /// <returns>查询结果</returns>
        public DataTable SelectPlansByGroup(string PlanName, string UserID, string STime, string ETime, int pageNumber, int pageSize, out int totalnum)
        {
            // Same count-then-page pattern as SelectPlans, but without the PlanType filter, and
            // only areanum is selected from the joined counts.
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            //这个SQL设置人物的时候有用到，根据人员ID查询相关计划，权限到班组就行了，一个班组里面做的任务，班组里面所有人都能看到
            string sql = "select t1.*,t2.areanum from SX_LEAK_PLAN t1 " +
                " left join (select PlanID,count(*) pointnum from SX_LEAK_PLAN_KEYPOINT group by PlanID) t3 on t1.ID= t3.PlanID " +
                " left join (select PlanID,count(PlanID) as areanum from SX_LEAK_PLAN_REG_LINE group by PlanID) t2 on t1.ID= t2.PlanID " +
                " where t1.ISEXIST=1";
            // Conditions are appended in the same order as in SelectPlans, and the same parameter
            // names are used for the same filters.
            if (!string.IsNullOrWhiteSpace(PlanName))
            {
                sql += " and Name Like '%' + @PlanName + '%'";
                parameters.Add("@PlanName", PlanName);
            }
            if (!string.IsNullOrWhiteSpace(UserID))
            {
                // UserID does not filter by creator directly: the inner subquery finds every
                // organization (机构ID) the user holds a role in, the outer one finds every user
                // with a role in any of those organizations, and plans created by any of them are
                // kept. A user who is in no organization matches no plans.
                sql += " and UserID in " +
                    " (select distinct FLOW_USERS.用户ID from FLOW_USERS,FLOW_USER_ROLE where FLOW_USER_ROLE.机构ID in " +
                    " (select distinct FLOW_GROUPS.机构ID from FLOW_GROUPS,FLOW_USER_ROLE,FLOW_USERS " +
                    " where FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID and FLOW_USER_ROLE.用户ID = FLOW_USERS.用户ID " +
                     "and FLOW_USERS.用户ID = @UserID) and FLOW_USER_ROLE.用户ID = FLOW_USERS.用户ID)";
                parameters.Add("@UserID", UserID);
            }
            if (!string.IsNullOrWhiteSpace(STime))
            {
                sql += " and CreateTime >= @STime";
                parameters.Add("@STime", STime);
            }
            if (!string.IsNullOrWhiteSpace(ETime))
            {
                sql += " and CreateTime <= @ETime";
                parameters.Add("@ETime", ETime);
            }

            string strTCount = "select count(*) from (" + sql + ") t3";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(strTCount))
            {
                AddParameters(dbCommmand, parameters);
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }

            sql = "with temp as  (" + sql + ") select top " + pageSize + " * from temp where ID not IN ( select top " + (pageNumber - 1) * pageSize + " ID from temp ORDER BY CreateTime DESC) ORDER BY CreateTime DESC";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommmand, parameters);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SelectPlans");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }

        //根据案件编号查询对应的发送方案的计划方案
        public DataTable SelectSubPlans(string strCaseNo, int pageNumber, int pageSize, out int totalnum)
        {
            // totalnum is set before the null check so the out parameter is assigned on the early
            // return too.
            totalnum = 0;
            if (strCaseNo == null) return null;
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;

            // Sub-plans are tied to the case through their task: t1.TaskID must match a task whose
            // CaseNo equals the argument, and t2 adds the number of region-line sub rows per
            // sub-plan, NULL when there are none.
            string sql = "select t3.ID as TaskID, t1.ID,t1.Name, t1.Position,t1.UserName, t1.UserID,t1.CreateTime,t1.Advise1,t2.Num from SX_LEAK_PLAN_SUB t1 " +
                " left join  (select PlanID, count(PlanID) as Num from SX_LEAK_PLAN_REG_LINE_SUB group by PlanID) t2 on t1.ID = t2.PlanID, SX_LEAK_TASK t3" +
                " where t3.ID = t1.TaskID and t3.CaseNo = @CaseNo";

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                // The whole matching set is loaded into one table; totalnum keeps the 0 set above.
                mDB.AddInParameter(dbCommmand, "@CaseNo", DbType.String, strCaseNo);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetLeakSubPlan");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        //查询发送方案
        public DataTable SelectSendPlans(string Depart, string Region, string Position,
            int pageNumber, int pageSize, out int totalnum)
        {
            // Only send plans with IsValid = 1 are listed, so rows hidden by DeleteSendPlans never
            // appear here.
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            //管线范围
            string sql = "select * from SX_LEAK_TASK_SEND_PLAN t1 where t1.IsValid = 1";
            // Department, region and position are each substring matches; a blank or
            // whitespace-only argument adds no condition.
            if (!string.IsNullOrWhiteSpace(Depart))
            {
                sql += " and t1.Depart like '%' + @Depart + '%'";
                parameters.Add("@Depart", Depart);
            }
            if (!string.IsNullOrWhiteSpace(Region))
            {
                sql += " and t1.Region like '%' + @Region + '%'";
                parameters.Add("@Region", Region);
            }
            if (!string.IsNullOrWhiteSpace(Position))
            {
                sql += " and t1.Position like '%' + @Position + '%'";
                parameters.Add("@Position", Position);
            }
            // Count and page share the filtered SQL and the parameter dictionary, as in
            // SelectPlans.
            string strTCount = "select count(*) from (" + sql + ") t3";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(strTCount))
            {
                AddParameters(dbCommmand, parameters);
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }

            // Paging relies on the send-plan table having ID and CreateTime columns; with
            // pageNumber 2 and pageSize 15 it returns rows 16 to 30 by CreateTime descending.
            sql = "with temp as  (" + sql + ") select top " + pageSize + " * from temp where ID not IN ( select top " + (pageNumber - 1) * pageSize + " ID from temp ORDER BY CreateTime DESC) ORDER BY CreateTime DESC";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommmand, parameters);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXSelectSendPlans");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        //查询准备派发的发送方案
        public DataTable SelectSendedPlans(string Depart, string Region, 
            string Position,string strGroup,string STime,string ETime,
            int pageNumber, int pageSize, out int totalnum)
        {
            // Reads the dispatched copies in SX_LEAK_TASK_SEND_PLAN_SUB, the table CopySendPlans
            // inserts into, again limited to IsValid = 1.
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            //管线范围
            string sql = "select * from SX_LEAK_TASK_SEND_PLAN_SUB t1 where t1.IsValid = 1";
            if (!string.IsNullOrWhiteSpace(Depart))
            {
                sql += " and t1.Depart like '%' + @Depart + '%'";
                parameters.Add("@Depart", Depart);
            }
            if (!string.IsNullOrWhiteSpace(Region))
            {
                sql += " and t1.Region like '%' + @Region + '%'";
                parameters.Add("@Region", Region);
            }
            if (!string.IsNullOrWhiteSpace(Position))
            {
                sql += " and t1.Position like '%' + @Position + '%'";
                parameters.Add("@Position", Position);
            }
            // The group filter is an exact match on UndertakeGroupID, unlike the LIKE filters
            // above it.
            if (!string.IsNullOrWhiteSpace(strGroup))
            {
                sql += " and t1.UndertakeGroupID =@Group";
                parameters.Add("@Group", strGroup);
            }
            // Start and end times bound DispatchTime, the time CopySendPlans writes, while paging
            // below still orders by CreateTime.
            if (!string.IsNullOrWhiteSpace(STime))
            {
                sql += " and DispatchTime >= @STime";
                parameters.Add("@STime", STime);
            }
            if (!string.IsNullOrWhiteSpace(ETime))
            {
                sql += " and DispatchTime <= @ETime";
                parameters.Add("@ETime", ETime);
            }
            string strTCount = "select count(*) from (" + sql + ") t3";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(strTCount))
            {
                AddParameters(dbCommmand, parameters);
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }

            // Page rows are chosen by CreateTime descending, so the time range filters on dispatch
            // time but does not change the page order.
            sql = "with temp as  (" + sql + ") select top " + pageSize + " * from temp where ID not IN ( select top " + (pageNumber - 1) * pageSize + " ID from temp ORDER BY CreateTime DESC) ORDER BY CreateTime DESC";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommmand, parameters);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXSelectSendedPlans");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }

        //根据案件编号查询计划流程信息
        public DataTable GetPlanFlows(string strCaseNo, int pageNumber, int pageSize, out int totalnum)
        {
            // A null case number returns null with totalnum 0; an empty string is still queried.
            totalnum = 0;
            if (strCaseNo == null) return null;
            //查询案件信息
            string sql = @"SELECT 
            LANDFLOWGLOB.ID0,
            LANDFLOWGLOB.案件编号,
            LANDFLOWGLOB.案件名称,
            LANDFLOWGLOB.承办时间,
            LANDFLOWGLOB.办结时间,
            LANDFLOWGLOB.移交方向,
            LANDFLOWGLOB.承办意见,
            case when 办结时间 is not null then FLOW_USERS.名称 
            when 办结时间 is null then '' else '' end as 承办人,
            FLOWNODE.节点名称 as 当前操作,
            case when 办结时间 is not null then '已办' 
            when 办结时间 is null then '在办' else '' end as 办理状态 
            from LANDFLOWGLOB,FLOWNODE,FLOW_USERS 
            where LANDFLOWGLOB.承办人ID = FLOW_USERS.用户ID and FLOWNODE.活动ID = LANDFLOWGLOB.活动ID 
            and LANDFLOWGLOB.案件编号 = @CaseNo and LANDFLOWGLOB.已办事件 is not null 
            and LANDFLOWGLOB.现状标志 = 0 
            union
            SELECT LANDFLOWGLOB.ID0,
            LANDFLOWGLOB.案件编号,
            LANDFLOWGLOB.案件名称,
            LANDFLOWGLOB.承办时间,
            LANDFLOWGLOB.办结时间,
            LANDFLOWGLOB.移交方向,
            LANDFLOWGLOB.承办意见,
            '' as 承办人,
            FLOWNODE.节点名称 as 当前操作,
            '在办' as 办理状态
            from LANDFLOWGLOB,FLOWNODE,FLOW_USERS
            where LANDFLOWGLOB.承办人ID = FLOW_USERS.用户ID
            and FLOWNODE.活动ID = LANDFLOWGLOB.活动ID
            and LANDFLOWGLOB.ID0 = 
            (select max(LANDFLOWGLOB.ID0) 
            from LANDFLOWGLOB
            where LANDFLOWGLOB.案件编号 = @CaseNo and LANDFLOWGLOB.现状标志 = 1)";

            DataSet mDataSet = new DataSet();
            DataTable returetable = null;

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                // @CaseNo is referenced in both halves of the UNION and once in the subquery, yet
                // one parameter serves all three uses. The first half lists finished steps (现状标志 =
                // 0 with 已办事件 set), naming the handler and marking 已办 once 办结时间 is set; the second
                // half adds the single newest row with 现状标志 = 1 as 在办 with no handler name. UNION
                // also removes duplicate rows across the two halves.
                mDB.AddInParameter(dbCommmand, "@CaseNo", DbType.String, strCaseNo);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetLeakPlanFlow");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }

        /// <summary>
        /// Lists the pending workflow items (FLOWDOINGCASE) assigned to one user whose case is a
        /// valid leak task, one page at a time with the total count in totalnum. A null user ID
        /// returns null with totalnum 0.
        /// </summary>
        public DataTable SelectDoingCase(string strUserID, int pageNumber, int pageSize, out int totalnum)
        {
            totalnum = 0;
            if (strUserID == null) return null;

            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            string strQ, strF, sqlTem;

            // strQ holds only the select list, so the same FROM/WHERE in strF can serve both the
            // count and the page query.
            strQ = @"SELECT FLOWDOINGCASE.ID0,SX_LEAK_TASK.CaseNo as 案件编号,FLOWDOINGCASE.流程名称,FLOWNODE.节点名称 as 活动名称,FLOWNODE.节点类型,SX_LEAK_TASK.Name as 案件名称,FLOWDOINGCASE.前承办人,SX_LEAK_TASK.StartTime as 开始时间,SX_LEAK_TASK.EndTime as 结束时间,SX_LEAK_TASK.ArriveSum as 到位总数,SX_LEAK_TASK.TotalSum as 总数,FLOWDOINGCASE.承办时间,FLOWDOINGCASE.承办意见,FLOWDOINGCASE.活动ID,FLOWDOINGCASE.流程ID,FLOWDOINGCASE.承办人ID,FLOWDOINGCASE.移交方向,SX_LEAK_TASK.Depart as 分公司,SX_LEAK_TASK.ID as TaskID,SX_LEAK_TASK.UserName,SX_LEAK_TASK.AnlyDesc,FLOW_USERS.名称 as 承办人";
            // Rows require a matching node for the same activity and flow, a valid task with the
            // same case number, and the handler's user record, and are limited to items whose
            // handler is @UserID.
            strF = @" from SX_LEAK_TASK,FLOWDOINGCASE,FLOWNODE,FLOW_USERS where SX_LEAK_TASK.CaseNo = FLOWDOINGCASE.案件编号 and FLOWNODE.活动ID = FLOWDOINGCASE.活动ID and FLOWNODE.流程ID = FLOWDOINGCASE.流程ID and SX_LEAK_TASK.Valid = 1 and FLOW_USERS.用户ID = FLOWDOINGCASE.承办人ID and FLOWDOINGCASE.承办人ID =@UserID";
            // The count uses strF alone, so it counts exactly the rows the page query draws from.
            sqlTem = "select count(*)" + strF;
            // Pages by ID0 rather than ID and orders by 承办时间 descending; pageNumber 2 with
            // pageSize 20 skips the 20 most recent items and returns the next 20.
            string sql2 = "with temp as  (" + strQ + strF + ") select top " + pageSize + " * from temp where ID0 not IN ( select top " + (pageNumber - 1) * pageSize + " ID0 from temp ORDER BY 承办时间 desc) ORDER BY 承办时间 desc";

            // Both commands bind @UserID separately because each command has its own parameter
            // collection.
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sqlTem))
            {
                mDB.AddInParameter(dbCommmand, "@UserID", DbType.String, strUserID);
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }


            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql2))
            {
                mDB.AddInParameter(dbCommmand, "@UserID", DbType.String, strUserID);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetDoingCase");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        /// <summary>
        /// Lists steps the user has finished on valid leak tasks, newest by 办结时间 first, paged with
        /// the same CTE pattern.
        /// </summary>
        public DataTable SelectDoneCase(string strUserID, int pageNumber, int pageSize, out int totalnum)
        {
            totalnum = 0;
            if (strUserID == null) return null;

            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            string strQ, strF, sqlTem;

            // 已办事件2 and ID02 come from t2, the later step whose PRESTEP is this step and which is
            // itself finished; both are NULL when no such step exists yet.
            strQ = @"SELECT t1.ID0,SX_LEAK_TASK.CaseNo as 案件编号,FLOWCTRLTBL.流程名称,FLOWNODE.节点名称 as 活动名称,SX_LEAK_TASK.ID as TaskID,SX_LEAK_TASK.Name as 案件名称,SX_LEAK_TASK.StartTime as 开始时间,SX_LEAK_TASK.EndTime as 结束时间,SX_LEAK_TASK.AnlyDesc,SX_LEAK_TASK.ArriveSum as 到位总数,SX_LEAK_TASK.TotalSum as 总数,t1.办结时间,t1.活动ID,t1.流程ID,t1.承办人ID,t1.历史标志,t2.已办事件 as 已办事件2,t2.ID0 as ID02,SX_LEAK_TASK.Depart as 分公司";
            // The left join's condition on t2.已办事件 sits in the ON clause, so t1 rows are kept even
            // when the next step is unfinished; t1 itself must be a finished (已办事件 set, 现状标志 = 0)
            // step handled by @UserID.
            strF = @" from SX_LEAK_TASK,FLOWCTRLTBL,FLOWNODE,LANDFLOWGLOB t1 left join LANDFLOWGLOB t2 on t1.ID0 = t2.PRESTEP and t2.已办事件 is not null where SX_LEAK_TASK.CaseNo = t1.案件编号 and FLOWCTRLTBL.流程ID = t1.流程ID and FLOWNODE.活动ID = t1.活动ID and FLOWNODE.流程ID = t1.流程ID and SX_LEAK_TASK.Valid = 1 and t1.现状标志 = 0 and t1.承办人ID = @UserID and t1.已办事件 is not null";
            sqlTem = "select count(*)" + strF;
            // Ordering and exclusion both use 办结时间 and ID0, so page boundaries follow completion
            // time.
            string sql2 = "with temp as  (" + strQ + strF + ") select top " + pageSize + " * from temp where ID0 not IN ( select top " + (pageNumber - 1) * pageSize + " ID0 from temp ORDER BY 办结时间 desc) ORDER BY 办结时间 desc";

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sqlTem))
            {
                mDB.AddInParameter(dbCommmand, "@UserID", DbType.String, strUserID);
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }


            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql2))
            {
                mDB.AddInParameter(dbCommmand, "@UserID", DbType.String, strUserID);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetDoingCase");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        /// <summary>
        /// Lists finished cases for all users: the SQL has no user condition and binds no
        /// parameters, so strUserID does not change the result.
        /// </summary>
        public DataTable SelectOverCase(string strUserID, int pageNumber, int pageSize, out int totalnum)
        {
            totalnum = 0;
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            //已办结
            string sql = @"SELECT LANDFLOWGLOB.ID0,SX_LEAK_TASK.CaseNo as 案件编号,FLOWNODE.节点名称 as 活动名称,SX_LEAK_TASK.Name as 案件名称,SX_LEAK_TASK.StartTime as 开始时间,SX_LEAK_TASK.EndTime as 结束时间,SX_LEAK_TASK.ArriveSum as 到位总数,SX_LEAK_TASK.TotalSum as 总数,LANDFLOWGLOB.办结时间,LANDFLOWGLOB.活动ID,LANDFLOWGLOB.流程ID,LANDFLOWGLOB.承办人ID,SX_LEAK_TASK.Depart as 分公司,SX_LEAK_TASK.AnlyDesc,LANDFLOWGLOB.历史标志";
            // A row counts as finished when 历史标志 = 1, 现状标志 = 1 and 已办事件 is set, and its task must
            // be valid.
            string strTable = " from SX_LEAK_TASK,LANDFLOWGLOB,FLOWNODE where SX_LEAK_TASK.CaseNo = LANDFLOWGLOB.案件编号 and FLOWNODE.活动ID = LANDFLOWGLOB.活动ID and FLOWNODE.流程ID = LANDFLOWGLOB.流程ID and SX_LEAK_TASK.Valid = 1 and LANDFLOWGLOB.历史标志 = 1 and LANDFLOWGLOB.现状标志 = 1 and LANDFLOWGLOB.已办事件 is not null";

            string sqlTem = "select count(*)" + strTable;
            // Pages are ordered by 结束时间, which is the task's EndTime alias, not by the workflow's
            // completion time.
            sql = "with temp as  (" + sql + strTable + ") select top " + pageSize + " * from temp where ID0 not IN ( select top " + (pageNumber - 1) * pageSize + " ID0 from temp ORDER BY 结束时间 desc) ORDER BY 结束时间 desc";

            // The count command has no parameters, matching the parameterless SQL.
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sqlTem))
            {
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetDoingCase");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        /// <summary>
        /// Marks the user's 计划执行 steps for a case by setting 保留字段1 to '1'; SelectUndertakemen only
        /// lists rows where 保留字段1 is NULL, so a marked handler drops out of that list. Returns the
        /// number of rows updated.
        /// </summary>
        public int UpdateRemainField(string caseNo, string userID)
        {
            // The subquery restricts the update to rows for a valid task, at the node named 计划执行,
            // for the given case and handler; rows at other nodes keep their value.
            string sql = @"update LANDFLOWGLOB set 保留字段1='1' 
                where ID0 in (
                    SELECT
                    LANDFLOWGLOB.ID0
                    from SX_LEAK_TASK,LANDFLOWGLOB,FLOWNODE
                    where
                    SX_LEAK_TASK.CaseNo = LANDFLOWGLOB.案件编号
                    and FLOWNODE.活动ID = LANDFLOWGLOB.活动ID
                    and FLOWNODE.流程ID = LANDFLOWGLOB.流程ID
                    and SX_LEAK_TASK.Valid = 1
                    and FLOWNODE.节点名称 = '计划执行'
                    and LANDFLOWGLOB.案件编号 = @CaseNo and LANDFLOWGLOB.承办人ID = @UserID" +
                ")";
            // Null arguments are bound as empty strings, which then match only rows whose case
            // number or handler ID is empty.
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                mDB.AddInParameter(dbCommmand, "@CaseNo", DbType.String, caseNo ?? string.Empty);
                mDB.AddInParameter(dbCommmand, "@UserID", DbType.String, userID ?? string.Empty);
                return mDB.ExecuteNonQuery(dbCommmand);
            }
        }
        /// <summary>
        /// Returns the handlers of a case's 计划执行 steps that UpdateRemainField has not yet marked,
        /// with their start time, name and the task's planned start and end.
        /// </summary>
        public DataTable SelectUndertakemen(string caseNo)
        {
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;

            // The join to FLOW_USERS drops steps whose handler has no user record, and rows are
            // returned in whatever order the database yields since there is no ORDER BY.
            string sql = @"SELECT
            LANDFLOWGLOB.承办人ID,
            LANDFLOWGLOB.承办时间,
            FLOW_USERS.名称,
            SX_LEAK_TASK.StartTime,
            SX_LEAK_TASK.EndTime
            from SX_LEAK_TASK,LANDFLOWGLOB,FLOWNODE,FLOW_USERS
            where
            SX_LEAK_TASK.CaseNo = LANDFLOWGLOB.案件编号
            and FLOWNODE.活动ID = LANDFLOWGLOB.活动ID
            and FLOWNODE.流程ID = LANDFLOWGLOB.流程ID
            and SX_LEAK_TASK.Valid = 1
            and FLOWNODE.节点名称 = '计划执行'
            and LANDFLOWGLOB.承办人ID = FLOW_USERS.用户ID
            and LANDFLOWGLOB.保留字段1 is null
            and LANDFLOWGLOB.案件编号 = @CaseNo";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                mDB.AddInParameter(dbCommmand, "@CaseNo", DbType.String, caseNo ?? string.Empty);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetDoingCase");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        public DataTable SelectTaskFiles(string taskID)
        {
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;

            string sql = @"SELECT
            ID,Name,FilePath
            from SX_LEAK_TASK_FILE
            where
            TaskID = @TaskID";
            // taskID is bound as a string and compared with TaskID, and a null taskID becomes an
            // empty string.
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                // Returns every file row of the task as ID, Name and FilePath, or an empty table
                // when none match.
                mDB.AddInParameter(dbCommmand, "@TaskID", DbType.String, taskID ?? string.Empty);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetDoingCase");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        /// <summary>
        /// Returns the file only when both its ID and its task match, so a file ID from another
        /// task yields an empty table.
        /// </summary>
        public DataTable SelectOneTaskFile(string taskID,string FileID)
        {
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;

            string sql = @"SELECT
            ID,Name,FilePath
            from SX_LEAK_TASK_FILE
            where
            ID = @FileID and TaskID = @TaskID";
            // Both IDs are bound as strings, with null turned into an empty string before binding.
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                mDB.AddInParameter(dbCommmand, "@FileID", DbType.String, FileID ?? string.Empty);
                mDB.AddInParameter(dbCommmand, "@TaskID", DbType.String, taskID ?? string.Empty);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetDoingCase");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }
        /// <summary>
        /// Lists one row per valid leak case, taken from the case's newest workflow step, with
        /// filters on department, creator, task name, flow name, case start time and finish flag,
        /// paged by 承办时间.
        /// </summary>
        public DataTable SelectCaseCurNod(string depart, string createUserID, string staskName, string plantype,
            string StartTime, string EndTime, string isFinish, int pageNumber, int pageSize, out int totalnum)
        {
            totalnum = 0;
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            //已办结
            string sql2 = @" SELECT
            LANDFLOWGLOB.ID0,
            SX_LEAK_TASK.CaseNo as 案件编号,
            FLOWCTRLTBL.流程名称,
            FLOWNODE.节点名称 as 活动名称,
            SX_LEAK_TASK.Name as 案件名称,
            SX_LEAK_TASK.StartTime as 开始时间,
            SX_LEAK_TASK.EndTime as 结束时间,
            SX_LEAK_TASK.ID as TaskID,
            case when FLOW_CASEINFO.办结时间 is not null then FLOW_CASEINFO.办结时间
            else LANDFLOWGLOB.承办时间 end as 承办时间,
            LANDFLOWGLOB.活动ID,
            LANDFLOWGLOB.流程ID,
            LANDFLOWGLOB.承办人ID,
            SX_LEAK_TASK.Depart as 分公司,
            SX_LEAK_TASK.UserName,
            SX_LEAK_TASK.AnlyDesc,
            FLOW_CASEINFO.开始时间 as 上报时间,
            FLOW_CASEINFO.办结时间 as 完成时间,
            LANDFLOWGLOB.历史标志";
            // Lines starting with -- are SQL comments that end at the next newline, so they
            // disable only their own line. The filters appended below attach after the closing
            // parenthesis of the last line, which is not commented, and therefore stay active.
            string strTable = @"
            from SX_LEAK_TASK,LANDFLOWGLOB,FLOWNODE,FLOW_CASEINFO,FLOWCTRLTBL
            where
            SX_LEAK_TASK.CaseNo = LANDFLOWGLOB.案件编号
            and FLOWCTRLTBL.流程ID = LANDFLOWGLOB.流程ID
            and FLOWNODE.活动ID = LANDFLOWGLOB.活动ID
            and FLOWNODE.流程ID = LANDFLOWGLOB.流程ID
            and SX_LEAK_TASK.Valid = 1
            --and LANDFLOWGLOB.历史标志 = 1
            --and LANDFLOWGLOB.现状标志 = 0
            --and FLOWNODE.节点名称 = '计划分派'
            --and LANDFLOWGLOB.已办事件 is not null
            and LANDFLOWGLOB.案件编号 = FLOW_CASEINFO.案件编号
            and LANDFLOWGLOB.ID0 in 
            (select MAX(ID0) from LANDFLOWGLOB,SX_LEAK_TASK
            where LANDFLOWGLOB.案件编号 = SX_LEAK_TASK.CaseNo
            --and LANDFLOWGLOB.已办事件 is not null
            group by LANDFLOWGLOB.案件编号)";
            // depart, creator, task name and plan type use IsNullOrEmpty, so a whitespace-only
            // value still adds a condition, while the time and finish filters below use
            // IsNullOrWhiteSpace.
            if (!string.IsNullOrEmpty(depart))
            {
                strTable += " and SX_LEAK_TASK.Depart =@Depart";
                parameters.Add("@Depart", depart);
            }
            if (!string.IsNullOrEmpty(createUserID))
            {
                strTable += " and SX_LEAK_TASK.UserID =@CreateUserID";
                parameters.Add("@CreateUserID", createUserID);
            }
            if (!string.IsNullOrEmpty(staskName))
            {
                strTable += " and SX_LEAK_TASK.Name like '%' + @TaskName + '%'";
                parameters.Add("@TaskName", staskName);
            }
            // plantype is compared with the flow name in FLOWCTRLTBL, not with
            // SX_LEAK_PLAN.PlanType.
            if (!string.IsNullOrEmpty(plantype))
            {
                strTable += " and FLOWCTRLTBL.流程名称 = @PlanType";
                parameters.Add("@PlanType", plantype);
            }
            if (!string.IsNullOrWhiteSpace(StartTime))
            {
                strTable += " and FLOW_CASEINFO.开始时间 >= @StartTime";
                parameters.Add("@StartTime", StartTime);
            }
            if (!string.IsNullOrWhiteSpace(EndTime))
            {
                strTable += " and FLOW_CASEINFO.开始时间 <= @EndTime";
                parameters.Add("@EndTime", EndTime);
            }
            // isFinish filters on 历史标志 of the newest step, and the value is bound as text like
            // every other parameter.
            if (!string.IsNullOrWhiteSpace(isFinish))
            {
                strTable += " and LANDFLOWGLOB.历史标志 = @IsFinish";
                parameters.Add("@IsFinish", isFinish);
            }
            string sqlTem = "select count(*)" + strTable;
            // 承办时间 in the result takes FLOW_CASEINFO.办结时间 when it is set and the step's own 承办时间
            // otherwise, and both ordering and page exclusion use that combined value.
            sql2 = "with temp as  (" + sql2 + strTable + ") select top " + pageSize + " * from temp where ID0 not IN ( select top " + (pageNumber - 1) * pageSize + " ID0 from temp ORDER BY 承办时间 desc) ORDER BY 承办时间 desc";

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sqlTem))
            {
                AddParameters(dbCommmand, parameters);
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql2))
            {
                AddParameters(dbCommmand, parameters);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetDoingCase");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }

        /// <summary>
        /// 2019/05/09 重写条件查询，加入检漏 实时定位的开始结束时间
        /// </summary>
        public DataTable SelectCaseCurNod2(string depart, string createUserID, string staskName, string plantype,
            string StartTime, string EndTime, string isFinish, int pageNumber, int pageSize, out int totalnum)
        {
            // Same purpose and filters as SelectCaseCurNod, with arrival counts and the task's
            // real-time start and end taken from LEAKTASKTIME_SX.
            totalnum = 0;
            DataSet mDataSet = new DataSet();
            DataTable returetable = null;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            //已办结
            string sql2 = @" SELECT
            t1.ID0,
            SX_LEAK_TASK.CaseNo as 案件编号,
            t1.流程名称,
            t1.节点名称 as 活动名称,
            SX_LEAK_TASK.Name as 案件名称,
            SX_LEAK_TASK.StartTime as 开始时间,
            SX_LEAK_TASK.EndTime as 结束时间,
            SX_LEAK_TASK.ID as TaskID,
            SX_LEAK_TASK.ArriveSum as 到位总数,
            SX_LEAK_TASK.TotalSum as 总数,
            case when t1.办结时间 is not null then t1.办结时间
            else t1.承办时间 end as 承办时间,
            t1.活动ID,
            t1.流程ID,
            t1.承办人ID,
            SX_LEAK_TASK.Depart as 分公司,
            SX_LEAK_TASK.UserName,
            SX_LEAK_TASK.AnlyDesc,
            t1.开始时间 as 上报时间,
            t1.办结时间 as 完成时间,
            t1.历史标志,
            LEAKTASKTIME_SX.STARTTIME,
            LEAKTASKTIME_SX.ENDTIME ";
            // t1 is the newest LANDFLOWGLOB row per case number, with node, flow name and case
            // start time attached by left joins, so a step with no matching node, flow or
            // case-info row is kept with NULLs. The left join to LEAKTASKTIME_SX keeps tasks with
            // no time row and repeats a task once per time row when there are several.
            string strTable = @"
            from SX_LEAK_TASK left join LEAKTASKTIME_SX on SX_LEAK_TASK.ID = LEAKTASKTIME_SX.TASKID,
            (select LANDFLOWGLOB.*,FLOWCTRLTBL.流程名称,FLOWNODE.节点名称,FLOW_CASEINFO.开始时间
            from LANDFLOWGLOB left join FLOWNODE on LANDFLOWGLOB.活动ID = FLOWNODE.活动ID and LANDFLOWGLOB.流程ID = FLOWNODE.流程ID
            left join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID 
            left join FLOW_CASEINFO on LANDFLOWGLOB.案件编号 = FLOW_CASEINFO.案件编号
            where 
            LANDFLOWGLOB.ID0 in
            (
            select MAX(LANDFLOWGLOB.ID0)
            from LANDFLOWGLOB
            group by LANDFLOWGLOB.案件编号
            )) as t1

            where 
            SX_LEAK_TASK.CaseNo = t1.案件编号
            and SX_LEAK_TASK.Valid = 1
            ";
            // The filters mirror SelectCaseCurNod but refer to columns of t1; each starts with "
            // and" so it can follow the trailing newline of strTable.
            if (!string.IsNullOrEmpty(depart))
            {
                strTable += " and SX_LEAK_TASK.Depart =@Depart";
                parameters.Add("@Depart", depart);
            }
            if (!string.IsNullOrEmpty(createUserID))
            {
                strTable += " and SX_LEAK_TASK.UserID =@CreateUserID";
                parameters.Add("@CreateUserID", createUserID);
            }
            if (!string.IsNullOrEmpty(staskName))
            {
                strTable += " and SX_LEAK_TASK.Name like '%' + @TaskName + '%'";
                parameters.Add("@TaskName", staskName);
            }
            // The plan type is matched against t1.流程名称, the flow name carried into the derived
            // table.
            if (!string.IsNullOrEmpty(plantype))
            {
                strTable += " and t1.流程名称 = @PlanType";
                parameters.Add("@PlanType", plantype);
            }
            if (!string.IsNullOrWhiteSpace(StartTime))
            {
                strTable += " and t1.开始时间 >= @StartTime";
                parameters.Add("@StartTime", StartTime);
            }
            if (!string.IsNullOrWhiteSpace(EndTime))
            {
                strTable += " and t1.开始时间 <= @EndTime";
                parameters.Add("@EndTime", EndTime);
            }
            if (!string.IsNullOrWhiteSpace(isFinish))
            {
                strTable += " and t1.历史标志 = @IsFinish";
                parameters.Add("@IsFinish", isFinish);
            }
            // The count starts with "select count(*)" and the FROM text begins on a new line, so
            // the two join without a missing space.
            string sqlTem = "select count(*)" + strTable;
            sql2 = "with temp as  (" + sql2 + strTable + ") select top " + pageSize + " * from temp where ID0 not IN ( select top " + (pageNumber - 1) * pageSize + " ID0 from temp ORDER BY 承办时间 desc) ORDER BY 承办时间 desc";

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sqlTem))
            {
                AddParameters(dbCommmand, parameters);
                totalnum = Convert.ToInt32(mDB.ExecuteScalar(dbCommmand));
            }

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql2))
            {
                AddParameters(dbCommmand, parameters);
                mDB.LoadDataSet(dbCommmand, mDataSet, "SXGetDoingCase");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    returetable = mDataSet.Tables[0];
                }
            }

            return returetable;
        }

        //删除所有派发计划
        public int DeletePlans(string PlanID)
        {
            // Returns -1 without touching the database when PlanID is blank; otherwise it returns
            // the number of plans marked.
            int rtn = -1;
            if (string.IsNullOrWhiteSpace(PlanID))
                return rtn;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Sets ISEXIST = 0 instead of deleting; SelectPlans and SelectPlansByGroup only list
            // ISEXIST = 1, so the plans vanish from them while their rows stay. "3,4" marks plans
            // 3 and 4 through @PlanID0 and @PlanID1.
            string sql = "update SX_LEAK_PLAN set ISEXIST=0 where ID in (" + BuildListParameters("PlanID", PlanID, parameters) + ")";

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommmand, parameters);
                rtn = mDB.ExecuteNonQuery(dbCommmand);
            }

            return rtn;
        }
        //删除已经分派的计划方案
        public int DeleteSubPlans(string TaskID)
        {
            // A blank TaskID returns -1 before any SQL runs.
            int rtn = -1;
            if (string.IsNullOrWhiteSpace(TaskID))
                return rtn;
            // Unlike the other deletes, this removes the sub-plan rows outright.
            string sql = "delete from SX_LEAK_PLAN_SUB where TaskID = @TaskID";

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                mDB.AddInParameter(dbCommmand, "@TaskID", DbType.String, TaskID);
                rtn = mDB.ExecuteNonQuery(dbCommmand);
            }

            return rtn;
        }

        //删除发送方案
        public int DeleteSendPlans(string PlanID)
        {
            // A blank list returns -1 without running anything.
            int rtn = -1;
            if (string.IsNullOrWhiteSpace(PlanID))
                return rtn;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Sets IsValid = 0, which hides the send plans from SelectSendPlans; copies already
            // made in SX_LEAK_TASK_SEND_PLAN_SUB keep their own flag.
            string sql = "update SX_LEAK_TASK_SEND_PLAN set IsValid=0 where ID in (" + BuildListParameters("PlanID", PlanID, parameters) + ")";

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommmand, parameters);
                rtn = mDB.ExecuteNonQuery(dbCommmand);
            }
            return rtn;
        }
        //更新指派计划任务名称
        public int UpdateTask(string strTaskID, string taskName, string startTime, string endTime, string anlyDesc)
        {
            // Returns 0 for a blank task ID or when the start is later than the end; equal times
            // are accepted.
            if (string.IsNullOrWhiteSpace(strTaskID))
                return 0;
            // Convert.ToDateTime throws FormatException for text it cannot parse, and turns a null
            // string into DateTime.MinValue.
            if (Convert.ToDateTime(startTime) > Convert.ToDateTime(endTime))
                return 0;
            string sql = "update SX_LEAK_TASK set StartTime=@StartTime,EndTime=@EndTime,Name=@TaskName,AnlyDesc=@AnlyDesc where ID = @TaskID";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The parsed dates are written back with DateTime.ToString(), so the stored text
            // follows the current culture's format rather than the caller's.
            parameters.Add("@StartTime", Convert.ToDateTime(startTime).ToString());
            parameters.Add("@EndTime", Convert.ToDateTime(endTime).ToString());
            parameters.Add("@TaskName", taskName);
            parameters.Add("@AnlyDesc", anlyDesc);
            parameters.Add("@TaskID", strTaskID);
            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommand, parameters);
                return mDB.ExecuteNonQuery(dbCommand);
            }
        }
        //更新流程时间
        public int UpdateTaskTime(string strCaseNo, string startTime, string endTime)
        {
            // All three arguments must be non-blank and the start must not be after the end;
            // otherwise 0 is returned without a query.
            if (string.IsNullOrWhiteSpace(startTime))
                return 0;
            if (string.IsNullOrWhiteSpace(endTime))
                return 0;
            if (string.IsNullOrWhiteSpace(strCaseNo))
                return 0;
            if (Convert.ToDateTime(startTime) > Convert.ToDateTime(endTime))
                return 0;
            // Updates by case number, so every task row sharing that CaseNo gets the new times.
            string sql = "update SX_LEAK_TASK set StartTime=@StartTime,EndTime=@EndTime where CaseNo = @CaseNo";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("@StartTime", Convert.ToDateTime(startTime).ToString());
            parameters.Add("@EndTime", Convert.ToDateTime(endTime).ToString());
            parameters.Add("@CaseNo", strCaseNo);
            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommand, parameters);
                return mDB.ExecuteNonQuery(dbCommand);
            }
        }
        //更新方案处置意见
        public int UpdatePlanAdvice(string strPlanID, string strAdvice)
        {
            // Both the plan ID and the advice must be non-blank, so this method cannot clear
            // Advise1 to empty.
            if (string.IsNullOrWhiteSpace(strPlanID) || string.IsNullOrWhiteSpace(strAdvice))
                return 0;
            string sql = "update SX_LEAK_PLAN_SUB set Advise1 =@Advice where id = @PlanID";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("@Advice", strAdvice);
            parameters.Add("@PlanID", strPlanID);
            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommand, parameters);
                return mDB.ExecuteNonQuery(dbCommand);
            }
        }
        //删除检漏任务
        public int DeleteTask(string strCaseNo)
        {
            // A blank case number returns 0 before any SQL runs.
            if (string.IsNullOrWhiteSpace(strCaseNo))
                return 0;
            // Sets Valid = 0, so the case drops out of every query here that requires
            // SX_LEAK_TASK.Valid = 1; UpdateTask with a long ID sets it back to 1.
            string sql = "update SX_LEAK_TASK set Valid=0 where CaseNo = @CaseNo";
            using (DbCommand dbCommand = mDB.GetSqlStringCommand(sql))
            {
                mDB.AddInParameter(dbCommand, "@CaseNo", DbType.String, strCaseNo);
                return mDB.ExecuteNonQuery(dbCommand);
            }
        }
        //完成了一个计划的复制
        public long CopyPlans(string PlanID, string TaskID="0")
        {
            // Returns -1 for a blank PlanID; otherwise the value comes from the stored procedure.
            long rtn = -1;
            if (string.IsNullOrWhiteSpace(PlanID))
            {
                return -1;
            }
            // Calls the stored procedure InsertSXLeakPlan with PlanID and TskID; TaskID defaults
            // to "0" when the caller omits it.
            using (DbCommand dbCommmand = mDB.GetStoredProcCommand("InsertSXLeakPlan"))
            {
                mDB.AddInParameter(dbCommmand, "PlanID", DbType.String, PlanID);
                mDB.AddInParameter(dbCommmand, "TskID", DbType.String, TaskID);
                // Convert.ToInt64 turns a null scalar into 0 and throws InvalidCastException for
                // DBNull, so the procedure is expected to select a value.
                rtn = Convert.ToInt64(mDB.ExecuteScalar(dbCommmand));
            }
            return rtn;
        }
        //派发的发送方案
        public long CopySendPlans(string strPlanIDs, string strDispathID, string strDispathName,
            string strGroupID, string strGroupName)
        {
            // A blank plan ID returns -1 without inserting.
            if (string.IsNullOrWhiteSpace(strPlanIDs))
            {
                return -1;
            }
            string sDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

            // The INSERT has no column list, so the select list must match the column order of
            // SX_LEAK_TASK_SEND_PLAN_SUB; the dispatcher, dispatch time and group come from
            // parameters and the other columns are copied from the source row.
            string strSQL = "insert into SX_LEAK_TASK_SEND_PLAN_SUB select PipeLineNo,ArriveDate,Depart,Region,Diameter,Material,Position," +
                "@DispathID,@DispathName,@DispatchTime,@GroupID,@GroupName,UserName,UserID,CreateTime,IsValid from SX_LEAK_TASK_SEND_PLAN where ID = @PlanID";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("@DispathID", strDispathID);
            parameters.Add("@DispathName", strDispathName);
            parameters.Add("@DispatchTime", sDate);
            parameters.Add("@GroupID", strGroupID);
            parameters.Add("@GroupName", strGroupName);
            // The whole string is bound as one @PlanID value, so a comma-separated list is not
            // split here the way DeletePlans splits it.
            parameters.Add("@PlanID", strPlanIDs);
            using (DbCommand dbCommand = mDB.GetSqlStringCommand(strSQL))
            {
                AddParameters(dbCommand, parameters);
                mDB.ExecuteNonQuery(dbCommand);
            }

            // Returns 1 whenever the insert completes without throwing, whether or not a source
            // row matched.
            return 1;

        }
        /// <summary>
        /// Stores a real-time start and end for one or more tasks in LEAKTASKTIME_SX and reports
        /// the outcome through statusCode, errMsg and the return value (-1 on failure, affected
        /// rows on success).
        /// </summary>
        public static int InsertRealTime(string taskIDs, string startTime, string endTime, string remark, out string statusCode, out string errMsg)
        {
            // The table check runs first, so a missing table is reported even when taskIDs is
            // blank; any non-empty errMsg from the check also counts as failure.
            if (!DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExistTable("LEAKTASKTIME_SX", out errMsg)||errMsg!="")
            {
                // Enum "D4" and "D5" formatting writes the enum's numeric value zero-padded, so a
                // value of 7 would give "0007" for statusCode and "00007" inside errMsg.
                statusCode = StatusType.TableNotExist.ToString("D4");
                errMsg = "EX" + StatusType.TableNotExist.ToString("D5") + ": 表结构不完整，请更新表结构(LEAKTASKTIME_SX is expected)";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(taskIDs))
            {
                statusCode = StatusType.CaseNoNotExist.ToString("D4");
                errMsg = "EX" + StatusType.CaseNoNotExist.ToString("D5") + ": 案件编号不能为空(unexpected caseNo)";
                return -1;
            }
            string sql = "";
            // One INSERT is built per comma-separated ID and all run as one batch; "101,102"
            // produces two statements with the same start and end.
            string[] lstCases = taskIDs.Split(',');
            for (int i = 0; i < lstCases.Length; i++)
            {
                // ToLiteralList on a single item writes it bare if it parses as a long and quoted
                // otherwise, while both times are always quoted.
                sql += "insert into LEAKTASKTIME_SX (TASKID,STARTTIME,ENDTIME) values (" + ToLiteralList(lstCases[i]) + "," + QuoteLiteral(startTime) + "," + QuoteLiteral(endTime) + ");";
            }

            int effected = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQueryMul(sql, out errMsg);
            // A negative count or any error message yields failure; on success errMsg is reset to
            // empty and the row count is returned.
            if (effected < 0 || errMsg != "")
            {
                statusCode = StatusType.ReadDBExMsg.ToString("D4");
                errMsg = "EX" + StatusType.ReadDBExMsg.ToString("D5") + ": 保存检漏任务完成时间失败(an ex occured when operate DB)";
                return -1;
            }
            else {
                statusCode = StatusType.Successful.ToString("D4");
                errMsg = "";
                return effected;
            }
            
        }
        /// <summary>
        /// 新接口的方法(获取指定班组的用户名)
        /// </summary>
        public DataTable GetUsers(string Depts="")
        {
            // Lists distinct users holding a role in organizations of 类型 = 1, with the
            // organization ID, so a user in two such organizations appears once per organization.
            string sql = "select distinct t1.名称,t1.用户ID,t2.机构ID from FLOW_USERS t1, FLOW_USER_ROLE t2, FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Depts is a comma-separated ID list turned into @Dept0, @Dept1, and so on; a blank
            // value returns users of all type-1 organizations.
            if (!string.IsNullOrWhiteSpace(Depts))
            {
                sql += "and t2.机构ID in (" + BuildListParameters("Dept", Depts, parameters) + ")";
            }


            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                AddParameters(dbCommmand, parameters);
                DataSet mDataSet = new DataSet();
                mDB.LoadDataSet(dbCommmand, mDataSet, "users");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    return mDataSet.Tables[0];
                }
                return null;
            }
        }
        /// <summary>
        /// 获取操作人班组成员
        /// </summary>
        /// <param name="UserID">操作人ID</param>
        /// <returns>班组成员</returns>
        public DataTable GetGoupUsers(string UserID="")
        {
            // A blank user ID returns null without querying.
            if (string.IsNullOrWhiteSpace(UserID))
                return null;
            //根据用户信息查找班组成员，先找到班组ID在通过班组ID关联用户表，发起的班组里都人员可以看到计划及相关任务
            string sql = "select FLOW_USERS.用户ID,FLOW_USERS.名称 from FLOW_USERS where FLOW_USERS.用户ID in" +
                "(select distinct FLOW_USERS.用户ID from FLOW_USERS,FLOW_USER_ROLE where FLOW_USER_ROLE.机构ID in " +
                " (select FLOW_GROUPS.机构ID from FLOW_GROUPS,FLOW_USER_ROLE,FLOW_USERS " +
                "where FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID and FLOW_USER_ROLE.用户ID = FLOW_USERS.用户ID " +
                "and FLOW_USERS.用户ID = @UserID) and FLOW_USER_ROLE.用户ID = FLOW_USERS.用户ID)";

            // Returns every user who shares at least one organization with the given user, the
            // user included, using the same two-level subquery as SelectPlansByGroup but without a
            // type filter on the organizations.
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                mDB.AddInParameter(dbCommmand, "@UserID", DbType.String, UserID);
                DataSet mDataSet = new DataSet();
                mDB.LoadDataSet(dbCommmand, mDataSet, "users");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    return mDataSet.Tables[0];
                }
                return null;
            }
        }
        //根据机构名称得到机构下的所有用户
        public DataTable GetUsersByDepart(string DeptsName = "")
        {
            // Starts from the same type-1 organization user list as GetUsers.
            string sql = "select distinct t1.名称,t1.用户ID,t2.机构ID from FLOW_USERS t1, FLOW_USER_ROLE t2, FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1";
            // The flag is computed once so the SQL text and the parameter binding always agree:
            // @DeptName is only added when the query mentions it.
            bool filterByName = !string.IsNullOrWhiteSpace(DeptsName);
            if (filterByName)
            {
                sql += "and t3.名称 = @DeptName";
            }


            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                // When no name is given, the command has no parameters and all users of type-1
                // organizations are returned.
                if (filterByName)
                {
                    mDB.AddInParameter(dbCommmand, "@DeptName", DbType.String, DeptsName);
                }
                DataSet mDataSet = new DataSet();
                mDB.LoadDataSet(dbCommmand, mDataSet, "users");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    return mDataSet.Tables[0];
                }
                return null;
            }
        }
        /// <summary>
        /// 获取所有检漏班组名称
        /// </summary>
        public DataTable GetGroup()
        {
            // Groups are picked by a substring of their name, so any organization whose name
            // contains that text is included; no parameters are needed.
            string sql = "select 名称,机构ID from FLOW_GROUPS where 名称 like '%检漏班组%'";

            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                DataSet mDataSet = new DataSet();
                mDB.LoadDataSet(dbCommmand, mDataSet, "groups");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    return mDataSet.Tables[0];
                }
                return null;
            }
        }
        /// <summary>
        /// 根据案件编号查询任务信息
        /// </summary>
        public DataTable GetTaskInfoByCaseNO(string strCaseNo)
        {
            // Returns one row per workflow step of the case, so the flow name and task fields
            // repeat for each step; a null case number is bound as an empty string.
            string sql = "select t3.流程名称,t2.Name as 计划名称,t2.StartTime as 开始时间,t2.EndTime as 结束时间 " +
                "from LANDFLOWGLOB t1, SX_LEAK_TASK t2, FLOWCTRLTBL t3 " +
                "where t1.案件编号 = t2.CaseNo and t1.流程ID = t3.流程ID and t1.案件编号 = @CaseNo";
            using (DbCommand dbCommmand = mDB.GetSqlStringCommand(sql))
            {
                mDB.AddInParameter(dbCommmand, "@CaseNo", DbType.String, strCaseNo ?? string.Empty);
                DataSet mDataSet = new DataSet();
                mDB.LoadDataSet(dbCommmand, mDataSet, "NewTable");
                if (mDataSet != null && mDataSet.Tables.Count > 0)
                {
                    return mDataSet.Tables[0];
                }
                return null;
            }
        }

        /// <summary>
        /// 添加RTX信息，
        /// </summary>
        public int RtxInsertMsg(string UserIDs, string Msg)
        {
            // Any exception in lookup or insert, including a null UserIDs list failing in Split,
            // is caught and returned as 0.
            try
            {
                Dictionary<string, string> userParameters = new Dictionary<string, string>();
                // UserIDs is a comma-separated list turned into @UserID0, @UserID1, and so on to
                // look up each user's 工号.
                string sql = "select 工号 from FLOW_USERS where 用户ID in (" + BuildListParameters("UserID", UserIDs, userParameters) + ")";
                DataTable tab;
                using (DbCommand selectCommand = mDB.GetSqlStringCommand(sql))
                {
                    AddParameters(selectCommand, userParameters);
                    DataSet mDataSet = new DataSet();
                    mDB.LoadDataSet(selectCommand, mDataSet, "NewTable");
                    tab = mDataSet.Tables[0];
                }
                string sqlexec = "";
                string sqltime = DateTime.Now.ToString();
                // One timestamp, formatted with the current culture, is shared by every message
                // row inserted in this call.
                for (int i = 0; i < tab.Rows.Count; i++)
                {
                    string str = tab.Rows[i]["工号"].ToString();
                    int rtxNo = 0;
                    // A 工号 that is not an integer is skipped, so users without a numeric number
                    // get no message.
                    if (!int.TryParse(str, out rtxNo))
                        continue;
                    // Statements are separated only by spaces and share the @Msg and @AddTime
                    // parameters; three valid numbers produce three INSERTs in one batch.
                    sqlexec += "insert into RTXINFO (RTXNO, RTXMSG, STATE, ADDTIME) values(" + rtxNo + ",@Msg,0,@AddTime)  ";
                }
                // The returned value is ExecuteNonQuery's count for the whole batch.
                using (DbCommand dbCommand = mDB.GetSqlStringCommand(sqlexec))
                {
                    mDB.AddInParameter(dbCommand, "@Msg", DbType.String, Msg ?? string.Empty);
                    mDB.AddInParameter(dbCommand, "@AddTime", DbType.String, sqltime);
                    return mDB.ExecuteNonQuery(dbCommand);
                }
            }
            catch (Exception)
            {
                // A failure gives the same 0 as a batch that affected no rows.
                return 0;
            }

        }
        #region 迁移自车载app,同步至微信小程序
        /// <summary>
        /// Returns active areas (AREATYPE = 0, ISEXIT = 1) through PatrolDBInstance; on failure
        /// statusCode is set to ReadDBExMsg and errMsg keeps the helper's message.
        /// </summary>
        public static DataTable GetArea(out string statusCode, out string errMsg)
        {
            string sqlCommand = @"select ID,AREANAME from PATROL_PLANAREA where AREATYPE = 0 and ISEXIT = 1";
            DataTable  dataTable=DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlCommand,out errMsg);

            // A null table or any non-empty error message both count as failure.
            if (dataTable==null||errMsg!="")
            {
                statusCode = StatusType.ReadDBExMsg.ToString("D4");
                return null;
            }
            statusCode = StatusType.Successful.ToString("D4");
            return dataTable;
        }
        /// <summary>
        /// Lists distinct users with any role, optionally limited to one organization.
        /// </summary>
        public static DataTable GetUsersByDept(int deptID, out string statusCode, out string errMsg)
        {
            string sqlCommand = @"select distinct t1.用户ID,t1.名称 from FLOW_USERS t1,FLOW_USER_ROLE t2 
                    where t1.用户ID = t2.用户ID ";
            // A deptID of 0 or less adds no filter and returns users of all organizations; a
            // positive int is written into the SQL as digits.
            if (deptID > 0)
            {
                sqlCommand += "and t2.机构ID = " + deptID;
            }

            DataTable dataTable = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlCommand, out errMsg);
            if (dataTable == null || errMsg != "")
            {
                statusCode = StatusType.ReadDBExMsg.ToString("D4");
                return null;
            }
            statusCode = StatusType.Successful.ToString("D4");
            return dataTable;
        }
        /// <summary>
        /// Returns each distinct leak-point pipe diameter once, sorted, with the same status
        /// handling as GetArea.
        /// </summary>
        public static DataTable GetRadius(out string statusCode, out string errMsg)
        {
            string sqlCommand = @"select distinct 漏点管径 from JIANLOUDETAIL order by 漏点管径";
            DataTable dataTable = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlCommand, out errMsg);

            if (dataTable == null || errMsg != "")
            {
                statusCode = StatusType.ReadDBExMsg.ToString("D4");
                return null;
            }
            statusCode = StatusType.Successful.ToString("D4");
            return dataTable;
        }
        /// <summary>
        /// Returns each distinct material once, in no guaranteed order because there is no ORDER
        /// BY.
        /// </summary>
        public static DataTable GetMaterial(out string statusCode, out string errMsg)
        {
            string sqlCommand = @"select distinct 材质 from JIANLOUDETAIL";
            DataTable dataTable = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlCommand, out errMsg);

            if (dataTable == null || errMsg != "")
            {
                statusCode = StatusType.ReadDBExMsg.ToString("D4");
                return null;
            }
            statusCode = StatusType.Successful.ToString("D4");
            return dataTable;
        }
        /// <summary>
        /// Finds leak events reported by the given users, filters them by time, diameter and
        /// material in SQL, then assigns each event to the first area polygon containing its
        /// coordinate and drops events outside every area. total is the count after that filtering,
        /// and paging happens afterwards in memory.
        /// </summary>
        public static DataTable GetEventList(string startTime,string endTime,string areaID,string radius,string material ,string userID,
            bool paged, int pageNumber, int pageSize, out int total, out string errMsg)
        {
            // userID is a comma-separated reporter list written as literals; a blank list becomes
            // a single empty quoted literal. 区域 starts empty and is filled by the area match
            // below.
            string sqlCommand = @"select t1.REPORT_TIME 上报时间,'' 区域,t1.EVENTADDR 地点,t2.漏点管径 管径,t2.材质 管材,t1.REPORTER 检漏人员,t2.坐标 
                from EVENTINFO t1,JIANLOUDETAIL t2
                where t1.EVENT_ID = t2.EVENT_ID and t1.REPORTERID in (" + ToLiteralList(userID) + ")";
            if (!string.IsNullOrWhiteSpace(startTime))
            { 
                // Times are written as quoted literals and compared with REPORT_TIME, both bounds
                // inclusive.
                sqlCommand+= " and t1.REPORT_TIME >= " + QuoteLiteral(startTime);
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sqlCommand += " and t1.REPORT_TIME <= " + QuoteLiteral(endTime);
            }
            // The diameter is quoted as text and compared with <=, so the comparison depends on
            // how the database converts it against the column.
            if (!string.IsNullOrWhiteSpace(radius))
            {
                sqlCommand += " and t2.漏点管径 <= " + QuoteLiteral(radius);
            }
            if (!string.IsNullOrWhiteSpace(material))
            {
                sqlCommand += " and t2.材质 = " + QuoteLiteral(material);
            }
            sqlCommand += " order by t1.REPORT_TIME desc";

            DataTable dataTableOri = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlCommand, out errMsg);
            if (dataTableOri == null || errMsg != "")  {
                total = 0;
                return null;
            }

            // Loads the area polygons, restricted to the given area IDs when areaID is not blank;
            // an empty list means every active area takes part in the match.
            sqlCommand = "select AREARANGE,AREANAME from PATROL_PLANAREA where AREATYPE = 0 and ISEXIT = 1";
            if (!string.IsNullOrWhiteSpace(areaID)) {
                sqlCommand += " and ID in (" + ToLiteralList(areaID) + ")";
            }
            DataTable dataTableArea = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlCommand, out errMsg);
            if (dataTableArea == null || errMsg != "")
            {
                total = 0;
                return null;
            }

            // Walks backwards so RemoveAt(i) only shifts rows that have already been visited.
            for (int i = dataTableOri.Rows.Count - 1; i >= 0; i--)
            {
                try
                {
                    bool findArea = false;
                    // The coordinate must be "x,y"; a missing comma or non-numeric part throws,
                    // and the catch below removes that event.
                    Point point = new Point(Convert.ToDouble(dataTableOri.Rows[i]["坐标"].ToString().Split(',')[0]), Convert.ToDouble(dataTableOri.Rows[i]["坐标"].ToString().Split(',')[1]));
                    for (int j = 0; j < dataTableArea.Rows.Count; j++) 
                    {
                        List<Point> lstP = new List<Point>();
                        string strText = dataTableArea.Rows[j]["AREARANGE"].ToString();
                        // Drops the first 12 characters of AREARANGE and then cuts at the first
                        // "]]]", leaving the inner list of coordinate pairs; text shorter than
                        // that, or without "]]]", throws and removes the event.
                        strText = strText.Substring(12);
                        strText = strText.Substring(0, strText.IndexOf("]]]"));//拼接范围文本
                        // "1,2],[3,4],[5,6" becomes "1,2|3,4|5,6" and splits into three points;
                        // pieces without a comma are skipped.
                        strText = strText.Replace("],[", "|");//拼接范围文本
                        foreach (var item in strText.Split('|'))
                        {
                            if (!item.Contains(","))
                            {
                                continue;
                            }
                            lstP.Add(new Point(Convert.ToDouble(item.Split(',')[0]), Convert.ToDouble(item.Split(',')[1])));
                        }
                        // Areas are checked in table order and the first one containing the point
                        // wins, so overlapping areas give the event the earlier area's name.
                        findArea = GraphicUtil.IsPolygonContainPoint(point, lstP);
                        if (findArea) {
                            dataTableOri.Rows[i]["区域"] = dataTableArea.Rows[j]["AREANAME"];
                            break;
                        }
                    }
                    
                    // An event inside no listed area is removed, which includes every event when
                    // the area query returns no rows.
                    if (!findArea) {
                        dataTableOri.Rows.RemoveAt(i);
                    }

                }
                catch (Exception)
                {
                    // A parse error in the event's coordinate or in any area's range removes the
                    // event instead of failing the whole call.
                    dataTableOri.Rows.RemoveAt(i);
                }
            }

            // total counts events left after area matching, before paging.
            total = dataTableOri.Rows.Count;

            if (paged)
            {
                // Keeps only indexes from (pageNumber - 1) * pageSize up to pageNumber * pageSize
                // - 1; pageNumber 2 with pageSize 10 keeps rows 10 to 19, and walking backwards
                // keeps the indexes of rows not yet visited stable.
                for (int i = dataTableOri.Rows.Count - 1; i >= 0; i--)
                {
                    //对事件进行分页
                    if (!(i >= (pageNumber - 1) * pageSize && i < pageNumber * pageSize))
                        dataTableOri.Rows.RemoveAt(i);
                }
            }

            return dataTableOri;
        }
        #endregion
    }
}
