/*
 * Data-access routines that splice caller values into raw SQL, with single quotes doubled, and
 * report results through out parameters: statusCode is "0000" on success and errMsg carries the
 * reason on failure. Each method first finds the ledger table for a 业务名称 in 设备养护配置表 and then
 * queries or updates that table. GetEquipmentList merges every matching ledger into one paged
 * list. GetPatrolTaskList runs a row count and GetPatrolTask at the same time over the same task
 * SQL, and GetPatrolTask fills the caller's list.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Robot;

namespace CityServer.ZalnoVio.DAL
{
    using CityServer.ZalnoVio.Model;
    using System.Threading.Tasks;

    public class AccountOper
    {
        /// <summary>
        /// Writes a new 设备编号 for each "ID-业务名称" entry: the record's 安装日期 as yyyyMMdd followed by a
        /// three-digit sequence number. The first failing entry stops the loop with status "1001".
        /// Entries updated before it keep their new numbers.
        /// </summary>
        public void GenerateGisNumber(List<string> bizInfo,out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // An empty list leaves statusCode at "0000" and only sets errMsg, so a caller must
            // check errMsg to see this case.
            if (bizInfo.Count<=0)
            {
                statusCode = "0000";
                errMsg = "参数有误，请检查！";
                return;
            }
            foreach (string info in bizInfo)
            {
                // Only the first two '-'-separated parts are used. An entry without '-' makes the
                // [1] index throw.
                string rId = info.Split('-')[0];
                string bizName = info.Split('-')[1];
                string Sql = "";
                string gisNum = "";
                //获取设备台账表
                Sql = "select 设备台账表 from 设备养护配置表 t where 业务名称 = '"+bizName.Replace("'", "''")+"'";
                Object obj = DataBaseHelper.ExecuteScalar(Sql);
                string tableName = DBTool.ToString(obj);
                if (string.IsNullOrWhiteSpace(tableName))
                {
                    statusCode = "1001";
                    errMsg = info + " 获取设备台账表失败！";
                    return;
                }
                //获取安装日期
                Sql = "select 安装日期 from " + tableName + " where ID = '" + rId.Replace("'", "''") + "'";
                obj = DataBaseHelper.ExecuteScalar(Sql);
                string date = DBTool.ToString(obj);
                // A missing or unparseable 安装日期 falls back to today's date instead of failing the
                // entry.
                try
                {
                    date = System.Convert.ToDateTime(date).ToString("yyyyMMdd");
                }
                catch 
                {
                    date = System.DateTime.Now.ToString("yyyyMMdd");
                }
                //获取序号
                Sql = "select count(*) from " + tableName + " where (设备编号 is not NULL or 设备编号 <> '') ";
                obj = DataBaseHelper.ExecuteScalar(Sql);
                // The sequence is the table-wide count of rows matching the 设备编号 condition plus
                // one, not a per-date count. For example, a count of 12 gives "013". From 999 on,
                // D3 no longer pads and the number grows to four or more digits.
                int xuhao = DBTool.ToInt(obj)+1;
                string xh = $"{xuhao:D3}";
                gisNum = date + xh;
                //修改gis编号
                Sql = "update " + tableName + " set 设备编号 = '" + gisNum + "' where ID = '" + rId.Replace("'", "''") + "'";
                int res = DataBaseHelper.ExecuteNonQuery(Sql);
                // Fewer than one affected row means no record has that ID in the ledger.
                if(res < 1)
                {
                    statusCode = "1001";
                    errMsg = info + " 修改设备编号失败！";
                    return;
                }
            }
        }
        /// <summary>
        /// Builds one UNION ALL query with a branch for each ledger table configured for the
        /// comma-separated emType names. It counts the rows, pages them by 设备编号 if asked, and maps
        /// the rows to EquipModal. When no ledger matches, it returns an empty list with totalNum
        /// 0.
        /// </summary>
        public List<EquipModal> GetEquipmentList(int pageSize, int pageIndex, string bizName, string emType, string emInfo, string status, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EquipModal> res = new List<EquipModal>();
            // An empty emType becomes IN (''), which matches only configuration rows whose 业务名称 is
            // blank.
            string sql = "select 设备台账表 from [设备养护配置表]  where 业务名称  in (" + string.Join(",", emType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))).ToArray()) + ")";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            string u = "";
            int index = 0;
            foreach (DataRow row in dt.Rows)
            {
                index++;
                // Every ledger table must have all nine selected columns in a compatible order for
                // UNION ALL to succeed. Rows with 是否删除 = '1' are left out.
                u += $"select 设备编号,设备名称,设备序号,所在水站,安装地点,状态,规格型号,业务名称,安装日期 from {row["设备台账表"]} where (是否删除 is null  or 是否删除 <> '1')";
                if (string.IsNullOrWhiteSpace(emInfo) == false)
                {
                    string info = emInfo.Replace("'", "''");
                    u += " and (设备名称 like '%" + info + "%' or 设备编号 like '%" + info + "%' or 安装地点 like '%" + info + "%')";
                }
                if (string.IsNullOrWhiteSpace(status) == false)
                {
                    u += " and 状态 =  '" + status.Replace("'", "''") + "'";
                }
                if (string.IsNullOrWhiteSpace(bizName) == false)
                {
                    u += " and 所在水站 like '%" + bizName.Replace("'", "''") + "%'";
                }
                // Each branch is also narrowed to the requested 业务名称 values, so a ledger row only
                // appears under the names asked for.
                if (string.IsNullOrWhiteSpace(emType) == false)
                {
                    u += " and 业务名称  in (" + string.Join(",", emType.Split(',').Select(a => $"'{a.Replace("'", "''")}'").ToArray()) + ")";
                }
                // The counter adds the " union all " joiner only between branches, never after the
                // last one.
                if (index < dt.Rows.Count)
                {
                    u += " union all ";
                }
            }
            if (u == "")
            {
                return res;
            }
            // The total is counted on the unpaged union, so it covers all pages.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(u, ref errMsg);//数据总数
            if (pageSize > 0 && pageIndex > 0)
            {
                // For example, pageSize 10 and pageIndex 3 give start 21 and end 31. If either
                // value is not positive, every row is returned unpaged.
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * (pageIndex) + 1;
                u = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(u, "设备编号", start, end, true);
            }
            DataTable tbTemp = Robot.DatabaseHelper.Instance.ExecuteDataTable(u, ref errMsg);
            // errMsg is shared by reference between the count and the query, so an error from
            // either one ends up here as "EX1001".
            if (tbTemp == null || errMsg != "")
            {
                statusCode = "EX1001";
                errMsg = "获取设备信息失败:" + errMsg;
                return res;
            }
            foreach (DataRow row in tbTemp.Rows)
            {
                EquipModal modal = new EquipModal();
                modal.waterStation = DBTool.ToString(row["所在水站"]);
                // emType and bizName are both filled from 业务名称.
                modal.emType = DBTool.ToString(row["业务名称"]);
                modal.emCode = DBTool.ToString(row["设备编号"]);
                modal.emName = DBTool.ToString(row["设备名称"]);
                modal.status = DBTool.ToString(row["状态"]);
                modal.modalType = DBTool.ToString(row["规格型号"]);
                modal.bizName = DBTool.ToString(row["业务名称"]);
                modal.date = DBTool.ToDateString(row["安装日期"]);
                // Keeps only the text before the first space, which drops any time part.
                modal.date = modal.date.Split(' ')[0];
                modal.address = DBTool.ToString(row["安装地点"]);
                modal.equipXH = DBTool.ToString(row["设备序号"]);
                res.Add(modal);
            }
            return res;
        }
        /// <summary>
        /// Lists one row per task and device point for tasks that have started and are not flagged
        /// deleted. The filters are applied only when their arguments are non-blank. The status
        /// filter recognises only "已完成" and "未完成"; any other value applies no completion filter.
        /// </summary>
        public List<PatrolTaskModal> GetPatrolTaskList(string sTime, string eTime, int pageSize, int pageIndex, string waterStation, string equipType, string emInfo, string status, string executor, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PatrolTaskModal> res = new List<PatrolTaskModal>();

            string condition = "";
            // A point counts as complete once 设备管理_设备巡查反馈表_1 has any row for it. The filter sits
            // inside the left-joined subquery, so a task whose points are all filtered out still
            // returns one row with null point columns.
            if (status == "已完成")
            {
                condition = " where exists (select 0 from 设备管理_设备巡查反馈表_1 t1 where 任务设备点ID = t.ID) ";
            }
            else if (status == "未完成")
            {
                condition = " where not exists (select 0 from 设备管理_设备巡查反馈表_1 t1 where 任务设备点ID = t.ID) ";
            }
            //所有任务
            string taskSql = @"select 
                                A.任务编号,A.任务开始时间,A.任务结束时间,A.执行人,B.ID as equipPointId,B.设备类别 as 所在水站,B.设备业务名称 as 设备大类,B.设备ID,B.设备记录表 
                            from 设备管理_养护任务表 A 
                            left join (select ID,设备类别,设备业务名称,设备ID,设备记录表,任务ID from 设备管理_养护任务设备点表 t " + condition + @") B on A.ID = B.任务ID 
                            where (A.是否删除 is null or A.是否删除 <> '1') 
                            and 任务开始时间 < getdate()";
            if (string.IsNullOrWhiteSpace(waterStation) == false)
            {
                taskSql += " and B.设备类别 like '%" + waterStation.Replace("'", "''") + "%'";
            }
            if (string.IsNullOrWhiteSpace(equipType) == false)
            {
                taskSql += " and B.设备业务名称 like '%" + equipType.Replace("'", "''") + "%'";
            }
            if (string.IsNullOrWhiteSpace(executor) == false)
            {
                taskSql += " and A.执行人 like '%" + executor.Replace("'", "''") + "%'";
            }
            if (string.IsNullOrWhiteSpace(emInfo) == false)
            {
                taskSql += " and (A.任务编号 like '%" + emInfo.Replace("'", "''") + "%')";
            }
            if (string.IsNullOrWhiteSpace(sTime) == false && string.IsNullOrWhiteSpace(eTime) == false)
            {
                // The time filter applies only when both bounds are given. Both comparisons are
                // strict.
                taskSql += " and A.任务开始时间 > '" + sTime.Replace("'", "''") + "' and A.任务结束时间 < '" + eTime.Replace("'", "''") + "' ";
            }
            int total = 0;
            // Runs the count and the row fetch at once. Iteration 0 writes only total, and
            // iteration 1 writes only res. Parallel.For returns after both finish, so total is
            // complete when it is read.
            Parallel.For(0, 2, (i) =>
            {
                if (i == 0)
                {
                    //获取总数
                    string msg = "";
                    total = DataBaseHelper.GetRecordCount(taskSql,out msg);
                }
                else
                {
                    GetPatrolTask(res, taskSql, pageSize, pageIndex);
                }
            });

            totalNum = total;
            return res;
        }

        /// <summary>
        /// Wraps sql to add num, the count of feedback rows per device point, and pages the result
        /// by 任务开始时间. It then resolves 巡查分类 and 设备编号 through two lookup dictionaries and appends
        /// the rows to res. When pageSize and pageIndex are both 0 it adds nothing; other
        /// non-positive pairs fetch all rows.
        /// </summary>
        public void GetPatrolTask(List<PatrolTaskModal> res,string sql,int pageSize, int pageIndex)
        {
            sql = @"select t.*,isnull(t1.num,0)num from (
                        " + sql + @"
                     )t
                     left join (select 任务设备点ID,count(ID)num from 设备管理_设备巡查反馈表_1 group by 任务设备点ID) t1 on t.equipPointId = t1.任务设备点ID";
            if (pageSize > 0 && pageIndex > 0)
            {
                int start = (pageSize) * (pageIndex - 1) + 1;
                int end = (pageSize) * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "任务开始时间", start, end, true);
            }
            else if (pageSize == 0 && pageIndex == 0)
            {
                return;
            }
            // Maps 业务名称 to a second map from ledger ID to 设备编号. Every configured ledger is read in
            // a single union query.
            Dictionary<string, Dictionary<string, string>> equipDic = new Dictionary<string, Dictionary<string, string>>();
            List<string> strList = new List<string>();
            //获取找到设备台账表相关信息
            DataTable equipTable = DataBaseHelper.ExecuteDataTable("select distinct 设备台账表,业务名称 from [设备养护配置表]");
            foreach (DataRow item in equipTable.Rows)
            {
                string key = item["业务名称"].ToString();
                string tableName = item["设备台账表"].ToString();
                // Blank names and blank tables are skipped. When a 业务名称 appears more than once,
                // the first table read is used.
                if (!equipDic.ContainsKey(key) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(tableName))
                {
                    strList.Add("select 设备编号,ID,'" + key + "' 业务名称 from " + tableName);
                    equipDic.Add(key, new Dictionary<string, string>());
                }
            }
            //获取设备编号对应关系
            if (strList.Count > 0)
            {
                // Each branch tags its rows with its own 业务名称 as a literal, so every row can be
                // routed back to the right inner map. UNION removes duplicate rows.
                DataTable RelationTable = DataBaseHelper.ExecuteDataTable(string.Join(" union ", strList));
                foreach (DataRow item in RelationTable.Rows)
                {
                    Dictionary<string, string> innerDic = new Dictionary<string, string>();
                    innerDic.Add(item["ID"].ToString(), item["设备编号"].ToString());
                    string key = item["业务名称"].ToString();
                    if (!equipDic.ContainsKey(key))
                    {
                        equipDic.Add(item["tableName"].ToString(), innerDic);
                    }
                    else
                    {
                        // Dictionary.Add throws on a repeated key, so one ledger ID appearing with
                        // two different 设备编号 values for the same 业务名称 throws here.
                        equipDic[key].Add(item["ID"].ToString(), item["设备编号"].ToString());
                    }
                }
            }

            DataTable taskTable = DataBaseHelper.ExecuteDataTable(sql);

            //获取设备记录相关信息
            Dictionary<string, Dictionary<string, string>> patrolDic = new Dictionary<string, Dictionary<string, string>>();
            // The second lookup maps a 设备记录表 name to a map from record ID to 巡查分类. It is built
            // only for the tables referenced by this page's rows.
            strList = new List<string>();
            foreach (DataRow item in taskTable.Rows)
            {
                string key = (item["设备记录表"].ToString());
                if (!patrolDic.ContainsKey(key) && !string.IsNullOrEmpty(key))
                {
                    string temp = "select distinct ID,巡查分类,'" + key + "' tableName from " + key;
                    strList.Add(temp);
                    patrolDic.Add(key, new Dictionary<string, string>());
                }
            }
            //获取关系
            if (strList.Count > 0)
            {
                DataTable RelationTable = DataBaseHelper.ExecuteDataTable(string.Join(" union ", strList));
                foreach (DataRow item in RelationTable.Rows)
                {
                    Dictionary<string, string> innerDic = new Dictionary<string, string>();
                    innerDic.Add(item["ID"].ToString(), item["巡查分类"].ToString());
                    string key = item["tableName"].ToString();
                    if (!patrolDic.ContainsKey(key))
                    {
                        patrolDic.Add(item["tableName"].ToString(), innerDic);
                    }
                    else
                    {
                        patrolDic[key].Add(item["ID"].ToString(), item["巡查分类"].ToString());
                    }
                }
            }
            foreach (DataRow row in taskTable.Rows)
            {
                PatrolTaskModal modal = new PatrolTaskModal();
                modal.taskNo = DBTool.ToString(row["任务编号"]);
                modal.startTime = DBTool.ToDateString(row["任务开始时间"]);
                modal.endTime = DBTool.ToDateString(row["任务结束时间"]);
                modal.executor = DBTool.ToString(row["执行人"]);
                modal.executor=modal.executor.Trim(',');
                modal.waterStation = DBTool.ToString(row["所在水站"]);
                modal.equipType = DBTool.ToString(row["设备大类"]);
                int num = int.Parse(row["num"].ToString());
                // num comes from the isnull(...,0) join, so a point with no feedback rows is
                // marked "未完成".
                modal.taskStatus = num > 0 ? "已完成" : "未完成";
                modal.bizname = "";
                // A missing table or ID throws KeyNotFoundException. The exception is swallowed,
                // so bizname stays "".
                try
                {
                    string tableName = row["设备记录表"].ToString();
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        modal.bizname = patrolDic[tableName][row["设备ID"].ToString()];
                    }
                    else
                    {
                        modal.bizname = "";
                    }
                }
                catch (Exception)
                {
                }
                modal.equipPointId = DBTool.ToString(row["equipPointId"]);
                modal.equipNo = "";
                // The ledger number is looked up by 设备大类 and then 设备ID. Any lookup failure leaves
                // equipNo "".
                try
                {
                    string tableName = row["设备ID"].ToString();
                    modal.equipNo = "";
                    if (!string.IsNullOrEmpty(tableName) && !string.IsNullOrEmpty(modal.equipType))
                    {
                        modal.equipNo = equipDic[modal.equipType][row["设备ID"].ToString()];
                    }
                }
                catch (Exception)
                {
                }
                res.Add(modal);
            }
        }
    }
}
