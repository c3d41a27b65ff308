/*
 * Builds and runs the patrol-plan list query and imports plan position points from an uploaded
 * Excel file, all against the database reached through DatabaseHelper.Instance. FetchPlanlist
 * first makes sure the schema has the columns it filters on. It then appends one " and ..."
 * condition per non-empty argument to a single SQL string, counts the matches, and wraps the same
 * string with a per-plan task count and optional paging before mapping rows to PlanInfo.
 * SetIsAbleReCreate then marks plans that already have tasks. ExportEquipmentList saves the upload
 * to a unique folder and must call ImportExcelFile before deleting that folder; it then maps the
 * combined sheet rows to PlanPointInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 巡检计划及任务生成模块
    /// </summary>
    public partial class MyPlan
    {
        /// <summary>
        /// 获取计划列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="myUser"></param>
        /// <param name="name"></param>
        /// <param name="regName"></param>
        /// <param name="filter"></param>
        /// <param name="cycleName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="datePlanFrom"></param>
        /// <param name="datePlanTo"></param>
        /// <param name="station"></param>
        /// <param name="creator"></param>
        /// <param name="patroler"></param>
        /// <param name="description"></param>
        /// <param name="useflag"></param>
        /// <param name="sqlWhere"></param>
        /// <returns></returns>
        public static ResultsEx<PlanInfo> FetchPlanlist(int pageIndex, int pageSize, string SXisFlag, string sortFields, string direction, string myUser, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string datePlanFrom, string datePlanTo, string station, string creator, string patroler, string description, string useflag, string sqlWhere, string sysType = "", string isSend = "", string fanxunLevel = "",string encryption = "",string patrolType="")
        {
            // Every path out of the try block returns this object, and failures are reported in
            // its say fields rather than thrown.
            ResultsEx<PlanInfo> results = new ResultsEx<PlanInfo>();  //构造一个ResultsEx返回对象

            // The requested page is echoed back even when paging is skipped further down and all
            // rows are returned.
            results.currentPageIndex = pageIndex;  //设置返回对象的当前页为用户请求的页码
            string err = "";

            // Every query below filters on plans.PatrolType, so the column must exist first. This
            // check sits outside the try block, so an exception from it reaches the caller instead
            // of becoming a 1004 result.
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "PatrolType", out err))
            {
                // 自动添加补全字段
                DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_PLAN" },
                    new string[] { "PatrolType" }, new string[] { "VarChar(50)" }, ref err);
            }

            //SQL服务器
            try
            {
                //获取已有字段并进行补充
                JudgeTableFields();

                // Set from the filtered query before it is wrapped for task counts and paging, so
                // it is the total across all pages.
                int totalCount = 0; //结果记录总数

                // The same string is used both for the record count and, later, as the inner query
                // of the paged select, so the two always share identical filters. Each filter
                // below appends " and ..." to the where clause, which keeps only rows whose
                // IsExist is at least 1.
                string recordCountQueryStr = @"select 
                   plans.ID
                  ,plans.Name
                  ,plans.CycleID
                  ,plans.AreaID
                  ,plans.FilterIDs
                  ,plans.FilterNames
                  ,plans.TolenceTime
                  ,plans.Travel
                  ,plans.Creator
                  ,plans.Station
                  ,plans.CreateTime
                  ,plans.StartTime
                  ,plans.EndTime
                  ,plans.StartMonth
                  ,plans.StartWeek
                  ,plans.StartWeekday
                  ,plans.UserIDs
                  ,plans.UserNames
                  ,plans.SeedID
                  ,plans.Description
                  ,plans.UseFlag
                  ,plans.time1
                  ,plans.time2
                  ,plans.NeedFeedBack 
                  ,plans.WeekEndTask
                  ,area.Name as AreaName
                  ,cycle.Name as CycleName
                  ,{0}
                from 
	                CIV_PATROL_PLAN plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1
                ";
                // string.Format is applied while the text is still only the template, so braces
                // inside later user values cannot break it. When isSend is "2" the real
                // fangxunLevel column is selected. Otherwise an empty literal with the same alias
                // keeps dr["fangxunLevel"] valid during row mapping.
                if (isSend == "2")
                    recordCountQueryStr = string.Format(recordCountQueryStr, "plans.fangxunLevel");
                else
                    recordCountQueryStr = string.Format(recordCountQueryStr, "'' as fangxunLevel");

                // Substring search across four columns. The value is trimmed and single quotes are
                // doubled, so O'Neil becomes O''Neil inside the literal.
                if (!string.IsNullOrEmpty(description))
                    recordCountQueryStr += string.Format(" and (plans.FilterNames like '%{0}%' or plans.Name like '%{0}%' or area.Name like '%{0}%' or plans.description like '%{0}%')", description.Trim().Replace("'", "''"));

                // The value is wrapped in commas because the column holds comma-delimited lists.
                // Filter A matches ",A,B," but not ",AB,".
                if (!string.IsNullOrEmpty(filter))
                    recordCountQueryStr += " and area.FilterName like '%," + filter.Replace("'", "''") + ",%'";

                // Exact match on the joined cycle's name, not on plans.CycleID.
                if (!string.IsNullOrEmpty(cycleName))
                    recordCountQueryStr += " and cycle.Name = '" + cycleName.Replace("'", "''") + "'";

                if (!string.IsNullOrEmpty(creator))
                    recordCountQueryStr += " and plans.Creator = '" + creator.Replace("'", "''") + "'";

                // Same comma-wrapped matching as the filter, applied to the delimited UserNames
                // list.
                if (!string.IsNullOrEmpty(patroler))
                    recordCountQueryStr += " and plans.UserNames like '%," + patroler.Replace("'", "''") + ",%'";

                // An explicit station argument replaces the per-user station restriction in the
                // else branch; the two are never applied together.
                if (!string.IsNullOrEmpty(station))
                {
                    // Each comma-separated station becomes its own pattern, and the patterns are
                    // OR-ed together. For example, "S1,S2" gives (plans.Station like '%,S1,%' or
                    // plans.Station like '%,S2,%').
                    if (station.Contains(","))
                    {
                        List<string> lists = new List<string>();
                        for (int i = 0; i < station.Split(',').Length; i++)
                            lists.Add("plans.Station like '%," + station.Split(',')[i].Replace("'", "''") + ",%'");
                        recordCountQueryStr += " and (" + string.Join(" or ", lists.ToArray()) + ") ";
                    }
                    else
                    {
                        // A single station uses the same comma-wrapped pattern as one element of
                        // the list case.
                        recordCountQueryStr += " and plans.Station like '%," + station.Replace("'", "''") + ",%'";
                    }
                }
                else
                {
                    //应用多站点共享需要过滤
                    ResultsEx<string> mysStations = FetchPlanStationList(myUser, sysType);
                    // If the user's station list is null or empty, no station condition is added
                    // at all. Otherwise the group starts with 1=0, so it matches nothing until an
                    // OR term is appended; if every entry is empty, the result is no rows.
                    if (mysStations != null && mysStations.getMe.Count > 0)
                    {
                        recordCountQueryStr += " and (1=0";
                        foreach (string strStation in mysStations.getMe)
                        {
                            // Empty entries are skipped because they would produce the pattern
                            // '%,,%'.
                            if (string.IsNullOrEmpty(strStation))
                                continue;
                            recordCountQueryStr += " or plans.Station like '%," + strStation.Replace("'", "''") + ",%'";
                        }
                        recordCountQueryStr += ")";
                    }
                }

                // UseFlag, IsSend and fangxunLevel filters are plain string comparisons; the first
                // two are exact matches and the last is a substring match.
                if (!string.IsNullOrEmpty(useflag))
                    recordCountQueryStr += " and plans.UseFlag = '" + useflag.Replace("'", "''") + "'";
                if (!string.IsNullOrEmpty(isSend))
                    recordCountQueryStr += " and plans.IsSend = '" + isSend.Replace("'", "''") + "'";
                // The parameter is named fanxunLevel, but it is compared against the fangxunLevel
                // column.
                if (!string.IsNullOrEmpty(fanxunLevel))
                    recordCountQueryStr += " and plans.fangxunLevel like '%" + fanxunLevel.Replace("'", "''") + "%'";
                //计划时间
                if (!string.IsNullOrWhiteSpace(datePlanFrom))
                    recordCountQueryStr += string.Format(" and plans.EndTime >= '{0}'", datePlanFrom.Replace("'", "''"));
                // Together with the datePlanFrom condition, this keeps plans whose
                // StartTime–EndTime span overlaps the requested window. datePlanFrom is passed
                // through as text, while datePlanTo is parsed first.
                if (!string.IsNullOrWhiteSpace(datePlanTo))
                {
                    try
                    {
                        // An unparsable datePlanTo throws here, and the empty catch simply drops
                        // the condition instead of failing the query.
                        DateTime dt = Convert.ToDateTime(datePlanTo);
                        // The parsed value is written back with DateTime.ToString, so its text
                        // follows the server's current culture.
                        recordCountQueryStr += string.Format(" and plans.StartTime < '{0}'", dt.ToString());
                    }
                    catch (Exception)
                    {

                    }
                    
                }
                //创建时间
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    // dateFrom is inserted as the caller's raw text, with only quotes doubled and
                    // no parsing.
                    recordCountQueryStr += string.Format(" and plans.CreateTime >= '{0}'", dateFrom.Replace("'", "''"));
                }
                // A date-only dateTo parses to midnight, so with <= any plan created later that
                // same day is excluded. An unparsable value drops the condition silently.
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    try
                    {
                        DateTime dt = Convert.ToDateTime(dateTo);
                        recordCountQueryStr += string.Format(" and plans.CreateTime <= '{0}'", dt.ToString());
                    }
                    catch (Exception)
                    {

                    }
                }

                // sqlWhere is appended as a complete condition, so it must be valid SQL against
                // the joined plans, area and cycle aliases.
                if (!string.IsNullOrWhiteSpace(sqlWhere))
                {
                    // An empty encryption flag means sqlWhere arrives as plain text and is used
                    // unchanged.
                    if (string.IsNullOrWhiteSpace(encryption))
                    {
                        recordCountQueryStr += string.Format(" and {0}", sqlWhere);
                    }
                    else
                    {
                        // Otherwise sqlWhere is Base64 text. The bytes are turned into a string
                        // with the system default code page and then URL-decoded, in that order,
                        // before use.
                        byte[] bytes = Convert.FromBase64String(sqlWhere);
                        sqlWhere = System.Text.Encoding.Default.GetString(bytes);  //默认是GB2312
                        sqlWhere = System.Web.HttpUtility.UrlDecode(sqlWhere);
                        // Every occurrence of the string these two bytes form as UTF-8 is replaced
                        // with an ordinary space before the condition is appended.
                        byte[] bt = new byte[] { 194, 160 };
                        string aa = System.Text.Encoding.GetEncoding("UTF-8").GetString(bt);
                        sqlWhere = sqlWhere.Replace(aa, " ");
                        recordCountQueryStr += string.Format(" and {0}", sqlWhere);
                    }
                    
                }
                else
                {
                    // Without a custom condition, rows that have a 计划分类 value are hidden, but only
                    // on databases where that column exists; elsewhere nothing is added.
                    if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "计划分类", out err))
                    {
                        recordCountQueryStr += " and 计划分类 is null";
                    }
                }

                //是否只查询POI计划
                if (!string.IsNullOrWhiteSpace(patrolType))
                {
                    // A given patrolType keeps only plans of exactly that type.
                    recordCountQueryStr += " and plans.PatrolType ='" + patrolType.Replace("'", "''") + "'";
                }
                else
                {
                    // Without a patrolType, only untyped plans (empty or NULL) are listed, so
                    // typed plans never mix into the default list.
                    recordCountQueryStr += " and (plans.PatrolType ='' or plans.PatrolType is NULL)";
                }

                // Any error text goes into err and is not checked here. The later ExecuteDataTable
                // call overwrites err and raises its own failure.
                totalCount = DatabaseHelper.Instance.GetRecordCount(recordCountQueryStr, ref err);
                results.totalRcdNum = totalCount;  //设置返回对象的记录总数属性

                // 在原sql语句上加上每条计划的任务数量，先不包含查询条件
                string TaskNumQueryStr = @"select planID,count(*) as taskNum from CIV_PATROL_TASK where IsExist >= 1 group by planID";
                // A left join keeps plans that have no tasks; their taskNum is NULL. The task
                // count uses none of the plan filters and counts every task whose IsExist is at
                // least 1.
                recordCountQueryStr = string.Format(@"select t1.*, t2.taskNum from ({0}) t1 left join ({1}) t2 on t1.ID = t2.planID", recordCountQueryStr, TaskNumQueryStr);

                // Paging needs both sizes positive and a sort field; otherwise every matching row
                // is returned. For pageIndex 3 and pageSize 20, startIndex is 41 and endIndex is
                // 61, and both are handed to GetPagedQuerySql2 with the descending flag.
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int startIndex = pageSize * (pageIndex - 1) + 1;
                    int endIndex = pageSize * (pageIndex) + 1;
                    //按名称排序false,升序;按时间排序true,降序
                    recordCountQueryStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(recordCountQueryStr, sortFields, startIndex, endIndex, direction == "desc");
                }
                // Runs the final wrapped, and possibly paged, statement.
                DataTable planlistDt = DatabaseHelper.Instance.ExecuteDataTable(recordCountQueryStr, out err);
                // This exception is caught below, so the caller receives status 1004 with the SQL
                // text and error in errMsg.
                if (planlistDt == null || err != "")
                    throw new Exception("sql语句：" + recordCountQueryStr + "查询失败" + err);



                //获取计划与计划ID的任务的关联情况
                List<int> planIds = new List<int>();
                // items and planIds are filled in the same order, so index i in one matches index
                // i in the other.
                List<PlanInfo> items = new List<PlanInfo>();
                // Each row is copied field by field. Delimited list columns are trimmed of their
                // edge commas, and numeric columns are parsed leniently.
                foreach (DataRow dr in planlistDt.Rows)
                {
                    PlanInfo item = new PlanInfo();

                    // int.TryParse assigns 0 when parsing fails, so an empty or non-numeric ID
                    // yields 0, not the -1 initialiser; the same holds for every TryParse below.
                    int planID = -1;
                    int.TryParse(dr["ID"].ToString(), out planID);
                    item.ID = planID;
                    item.Name = dr["Name"].ToString();
                    int cycleID = -1;
                    int.TryParse(dr["CycleID"].ToString(), out cycleID);
                    item.CycleID = cycleID;
                    item.CycleName = dr["CycleName"].ToString();
                    int areaID = -1;
                    int.TryParse(dr["AreaID"].ToString(), out areaID);
                    item.AreaID = areaID;
                    // Trim(',') turns the stored form ",A,B," into "A,B" for display.
                    item.AreaName = dr["AreaName"].ToString().Trim(',');
                    item.FilterIDs = dr["FilterIDs"].ToString();
                    item.FilterNames = dr["FilterNames"].ToString().Trim(',');
                    item.TolenceTime = dr["TolenceTime"].ToString();
                    item.Travel = dr["Travel"].ToString();
                    item.CreatorName = dr["Creator"].ToString();
                    item.Station = dr["Station"].ToString();
                    item.CreateTime = DBTool.ToDateString(dr["CreateTime"].ToString());
                    item.StartTime = DBTool.ToDateString(dr["StartTime"].ToString());
                    item.EndTime = DBTool.ToDateString(dr["EndTime"].ToString());
                    
                    item.StartMonth = dr["StartMonth"].ToString();
                    item.StartWeek = dr["StartWeek"].ToString();
                    item.StartWeekday = dr["StartWeekday"].ToString();
                    item.UserIDs = dr["UserIDs"].ToString().Trim(',');
                    item.UserNames = dr["UserNames"].ToString().Trim(',');
                    item.Description = dr["Description"].ToString();
                    item.time1 = DBTool.ToDateString(dr["time1"]);
                    item.time2 = DBTool.ToDateString(dr["time2"]);
                    item.NeedFeedBack = DBTool.ToString(dr["NeedFeedBack"]);
                    item.WeekEndTask = DBTool.ToString(dr["WeekEndTask"]);
                    int seedID = -1;
                    int.TryParse(dr["SeedID"].ToString(), out seedID);
                    item.SeedID = seedID;
                    int useFlagValue = -1;
                    int.TryParse(dr["UseFlag"].ToString(), out useFlagValue);
                    item.UseFlag = useFlagValue;
                    // Plans without tasks have a NULL taskNum from the left join, and DBTool.ToInt
                    // converts it.
                    item.TaskNum = DBTool.ToInt(dr["taskNum"]);
                    // Holds the real column value only when isSend was "2"; otherwise it is the
                    // empty literal selected in its place.
                    item.fangxunLevel = DBTool.ToString(dr["fangxunLevel"]);
                    items.Add(item);
                    planIds.Add(item.ID);
                }

                // Runs only after every row is mapped, because it needs the full ID list for a
                // single IN query.
                SetIsAbleReCreate(SXisFlag, planIds, items);

                // getMe is assigned only on success; on failure it keeps whatever ResultsEx was
                // constructed with.
                results.getMe = items;
            }
            catch (Exception ex)
            {
                // A single code covers every failure inside the try block, from SQL building
                // through row mapping and flagging.
                results.say.statusCode = "1004";
                results.say.errMsg = ex.Message;
            }

            return results;//输出数据到客户端
        }


        /// <summary>
        /// 重新生成任务时，需要在此列表中只显示未生成过任务的计划
        /// 查询出与任务有关联关系的计划，并设置isFlag标识
        /// </summary>
        /// <param name="SXisFlag">是否需要设置标识</param>
        /// <param name="planIds">计划ID列表</param>
        /// <param name="planList">计划列表</param>
        private static void SetIsAbleReCreate(string SXisFlag, List<int> planIds, List<PlanInfo> planList)
        {
            // Flags are computed only when SXisFlag is exactly "1"; any other value leaves isFlag
            // untouched on every plan.
            if (!"1".Equals(SXisFlag))
                return;

            // Returning early on an empty list avoids building the invalid clause "in ()".
            if (planIds == null || planIds.Count == 0)
                return;

            // The IDs are integers, so joining needs no quoting. For example, [3,7,9] becomes
            // "3,7,9".
            string planIdStr = string.Join(",", planIds);

            // Only tasks whose isExist equals exactly 1 count here, unlike the >= 1 used for
            // taskNum. StartTime and EndTime are selected but only ID is read.
            string existsProceedTaskSql = @" select a.ID, b.StartTime,b.EndTime from CIV_PATROL_PLAN a
                                         join CIV_PATROL_TASK b on a.ID=b.PlanID 
                                         where a.ID  in (" + planIdStr + ") and b.isExist=1";
            // No error output is collected, so a failed query yields no flags rather than an error
            // result.
            DataTable existsProceedTaskTable = DatabaseHelper.Instance.ExecuteDataTable(existsProceedTaskSql);

            if (existsProceedTaskTable != null)
            {
                foreach (PlanInfo pi in planList)
                {
                    // Each plan is matched against the in-memory task rows by ID. One matching
                    // task is enough to set isFlag to 1, and plans with none keep their default.
                    DataRow[] drSet = existsProceedTaskTable.Select(string.Format(" ID={0}", pi.ID));
                    if (drSet == null || drSet.Length == 0)
                        continue;
                    pi.isFlag = 1;
                }
            }
        }

        /// <summary>
        /// 自动增加表字段
        /// 设备反馈配置表
        /// 工单设备反馈配置表
        /// </summary>
        public static void JudgeTableFields()
        {
            // A data-dictionary value of "0" switches off all schema changes below; any other
            // value, including empty, lets them run.
            string autoGenTableFields = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("自动添加字段");
            if (autoGenTableFields == "0")
                return;
            // err is reused by every check and statement and is never inspected, so a failed ALTER
            // is silent and is retried on the next call.
            string err = "";
            string sql = "";

            //-------  工单设备反馈配置表添加是否删除字段-----------
            // 添加“是否删除”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.工单设备反馈配置表", "是否删除", out err))
            {
                // Each block checks first and then adds a nullable column, so repeated calls
                // change nothing once the schema is complete and existing rows need no default.
                sql = @"alter Table dbo.工单设备反馈配置表 add 是否删除 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加“顺序”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.工单设备反馈配置表", "顺序", out err))
            {
                sql = @"alter Table dbo.工单设备反馈配置表 add 顺序 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加“分组类型”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.工单设备反馈配置表", "分组类型", out err))
            {
                sql = @"alter Table dbo.工单设备反馈配置表 add 分组类型 varchar(50) null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加“站点”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.工单设备反馈配置表", "站点", out err))
            {
                sql = @"alter Table dbo.工单设备反馈配置表 add 站点 varchar(200) null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            //触发异常值
            if (!DatabaseHelper.Instance.ExistColumn("dbo.工单设备反馈配置表", "触发异常值", out err))
            {
                sql = @"alter Table dbo.工单设备反馈配置表 add 触发异常值 varchar(50) null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加“触发事件”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.工单设备反馈配置表", "触发事件", out err))
            {
                sql = @"alter Table dbo.工单设备反馈配置表 add 触发事件 varchar(200) null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }




            // 添加“计划结束时间”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_PLAN", "EndTime", out err))
            {
                // FetchPlanlist selects EndTime, time1, time2, NeedFeedBack and WeekEndTask by
                // name, so these additions must succeed before its query can run.
                sql = @"alter Table dbo.CIV_PATROL_PLAN add EndTime datetime null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }

            // 添加“季节开始时间”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_PLAN", "time1", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_PLAN add time1 datetime null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加“季节结束时间”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_PLAN", "time2", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_PLAN add time2 datetime null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加“是否需要回传”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_PLAN", "NeedFeedBack", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_PLAN add NeedFeedBack int null";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加“是否周末任务”字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_PLAN", "WeekEndTask", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_PLAN add WeekEndTask int null";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }


            //------------  表格、位置测量点表  CIV_PATROL_PLAN_POINT 巡检路线坐标，可根据坐标属性，查询对应坐标（路名、村庄名等） -----------------
            if (!DatabaseHelper.Instance.ExistTable("CIV_PATROL_PLAN_POINT", out err))
            {
                // Created only when missing, with an identity ID starting at 1 and no other
                // constraints.
                sql = @"CREATE TABLE [dbo].[CIV_PATROL_PLAN_POINT](
        	            [ID] [int] IDENTITY(1,1) NOT NULL,
        	            [PlanID] [int] NULL,
        	            [LayerName] [varchar](50) NULL,
        	            [GisLayer] [varchar](50) NULL,
        	            [FieldName] [varchar](50) NULL,
        	            [FieldValue] [varchar](50) NULL,
        	            [Position] [nvarchar](max) NULL,
        	            [Remark] [varchar](300) NULL
                    )";
                // Runs as a single statement on the reused sql variable; any failure text is left
                // in err.
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            //- -------  为任务路径点表添加字段    ---------
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_TASK_POINT", "Class", out err))
            {
                // The task-point table gets Class, three Remark columns and IsCheck, each checked
                // separately.
                sql = @"alter Table dbo.CIV_PATROL_TASK_POINT add Class int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_TASK_POINT", "Remark", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_TASK_POINT add Remark varchar(200) null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_TASK_POINT", "Remark1", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_TASK_POINT add Remark1 varchar(200) null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_TASK_POINT", "Remark2", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_TASK_POINT add Remark2 varchar(200) null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_TASK_POINT", "Remark3", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_TASK_POINT add Remark3 varchar(200) null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_TASK_POINT", "IsCheck", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_TASK_POINT add IsCheck int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            //- -------  关键点表   ---------
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_KEYPOINT", "Class", out err))
            {
                // Only the Class column is checked here. When it is missing, all three columns are
                // added in one multi-statement batch through ExecuteNonQueryMul.
                sql = @"alter Table dbo.CIV_PATROL_KEYPOINT add Class int null;";
                sql += @"alter Table dbo.CIV_PATROL_KEYPOINT add LayerName varchar(50) null;";
                sql += @"alter Table dbo.CIV_PATROL_KEYPOINT add Remark varchar(200) null;";
                DatabaseHelper.Instance.ExecuteNonQueryMul(sql, ref err);
            }
            // 添加TotalFBSum 防损任务路径上的反馈点数量字段
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_TASK", "TotalFBSum", out err))
            {
                // The task table gains TotalFBSum and TaskState, and the area table gains Area,
                // each with the same check-then-add pattern.
                sql = @"alter Table dbo.CIV_PATROL_TASK add TotalFBSum int null";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加任务状态字段TaskState
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_TASK", "TaskState", out err))
            {
                sql = @"alter Table dbo.CIV_PATROL_TASK add TaskState varchar(10) null";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // 添加面积字段Area
            if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_PATROL_AREA", "Area", out err))
            {
                // Area is added as a nullable float column.
                sql = @"alter Table dbo.CIV_PATROL_AREA add Area float null";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
        }

        /// <summary>
        /// 导入 计划位置点excel
        /// 导入Excel转DataTable处理
        /// </summary>
        /// <param name="stream">上传的文件流</param>
        /// <returns></returns>
        public static ResultsEx<PlanPointInfo> ExportEquipmentList(System.IO.Stream stream)
        {
            // Every return path hands back this object; error cases set statusCode and errMsg and
            // null getMe.
            ResultsEx<PlanPointInfo> results = new ResultsEx<PlanPointInfo>();
            try
            {
                // Reads the uploaded part named "filedata" from the multipart request stream.
                CityServer.Lawer.HttpMultipartParser parser = new CityServer.Lawer.HttpMultipartParser(stream, "filedata");
                // The text before the first dot plus a new GUID gives each upload its own folder,
                // so two uploads of the same file cannot collide. For example, "points.v2.xlsx"
                // becomes "points" followed by the GUID.
                string companyname = Path.GetFileName(parser.Filename).Split('.')[0] + System.Guid.NewGuid();

                //没有文件夹先建立文件夹
                string fileSavePath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + @"EquipmentData\" + companyname;
                if (!Directory.Exists(fileSavePath))
                {
                    Directory.CreateDirectory(fileSavePath);
                }
                // The file keeps its original name, so its extension later decides which workbook
                // reader ImportExcelFile uses.
                fileSavePath += "\\" + Path.GetFileName(parser.Filename); //附件二进制存储路径
                //先存储文件在服务器上，读取文件后进行删除
                using (FileStream fs = new FileStream(fileSavePath, FileMode.Create, FileAccess.Write))
                {
                    // The file must be fully written and closed by the using block before
                    // ImportExcelFile opens it for reading.
                    fs.Write(parser.FileContents, 0, parser.FileContents.Length);
                    fs.Flush();
                }


                DataTable data = null;
                //创建DataTable
                data = new DataTable();
                ResultsEx<DataTable> result = new ResultsEx<DataTable>();
                //调用导入Excel的函数 导入到DataTable中
                if (fileSavePath != null)
                {
                    // Runs before the folder is deleted below, because ImportExcelFile reads from
                    // this path.
                    result = ImportExcelFile(fileSavePath);
                }
                // 删除服务器上的文件
                fileSavePath = fileSavePath.Substring(0, fileSavePath.LastIndexOf("\\"));
                if (Directory.Exists(fileSavePath))
                {
                    try
                    {
                        Directory.Delete(fileSavePath, true);
                    }
                    catch (Exception) { }
                }

                // Errors from ImportExcelFile are passed through with their own status codes.
                if (result.say.errMsg != "")
                {
                    results.say.errMsg = result.say.errMsg;
                    results.say.statusCode = result.say.statusCode;
                    results.getMe = null;
                    return results;
                }
                // ImportExcelFile produces at most one table that combines all sheets. An
                // extension other than .xls or .xlsx yields an empty list, which ends here as "no
                // records" with 1003.
                data = result.getMe.Count > 0 ? result.getMe[0] : null;
                if (data == null)
                {
                    results.say.errMsg = "导入数据没有记录";
                    results.say.statusCode = "1003";
                    results.getMe = null;
                    return results;
                }

                //一、解析 数据
                string x = "横座标";
                // These names match the normalised headers that ImportExcelFile writes for
                // coordinate columns.
                string y = "纵座标";
                // Besides the coordinates, every import needs the 编号 and 位置 columns; if either is
                // missing the import stops with 1003.
                if (!data.Columns.Contains("编号") || !data.Columns.Contains("位置"))
                {
                    results.say.errMsg = "导入的Excel表缺编号或者位置字段";
                    results.say.statusCode = "1003";
                    results.getMe = null;
                    return results;
                }
                // Each spreadsheet row becomes one point, keyed by its 编号 value and labelled with
                // the name of the sheet it came from.
                foreach (DataRow dr in data.Rows)
                {
                    try
                    {
                        PlanPointInfo pi = new PlanPointInfo();
                        // The sheet name written into column 0 by ImportExcelFile serves as both
                        // the GIS layer and the layer name.
                        pi.GisLayer = DBTool.ToString(dr["sheetName"]);
                        pi.LayerName = DBTool.ToString(dr["sheetName"]);
                        pi.FieldName = "编号";
                        pi.FieldValue = DBTool.ToString(dr["编号"]);
                        // One row with an empty x or y stops the whole import with 1002 and
                        // discards the points already collected.
                        if (string.IsNullOrWhiteSpace(DBTool.ToString(dr[x])) || string.IsNullOrWhiteSpace(DBTool.ToString(dr[y])))
                        {
                            results.say.errMsg = "有记录坐标值为空，未导入，请检查";
                            results.say.statusCode = "1002";
                            results.getMe = null;
                            return results;
                        }
                        // Position is stored as "x,y" text; cells of 512.3 and 208.1 give
                        // "512.3,208.1".
                        pi.Position = DBTool.ToString(dr[x]) + "," + DBTool.ToString(dr[y]);
                        pi.Remark = DBTool.ToString(dr["位置"]);

                        // Points are added in sheet order, then row order within each sheet.
                        results.getMe.Add(pi);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Success leaves statusCode and errMsg at whatever ResultsEx was constructed with.
                return results;
            }
            catch (Exception ex)
            {
                // Catches any exception from parsing, saving or importing the file and returns it
                // as status 1002.
                results.say.errMsg = ex.Message;
                results.say.statusCode = "1002";
                results.getMe = null;
                return results;
            }
        }


        /// <summary>
        /// 导入Excel转DataTable处理
        /// </summary>
        /// <param name="filePath">excel文件的路径</param>
        /// <returns></returns>
        public static ResultsEx<DataTable> ImportExcelFile(string filePath)
        {
            // If the extension is neither .xls nor .xlsx, getMe comes back empty with no error
            // message.
            ResultsEx<DataTable> results = new ResultsEx<DataTable>();

            // The extension is lower-cased before comparison, so ".XLS" also takes this branch.
            if (System.IO.Path.GetExtension(filePath).ToLower() == ".xls")
            {
                // This empty workbook is replaced by the one loaded from the file, or the
                // exception is rethrown.
                NPOI.HSSF.UserModel.HSSFWorkbook hssfworkbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
                //读取Excel文件
                try
                {
                    using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        hssfworkbook = new NPOI.HSSF.UserModel.HSSFWorkbook(file);
                    }
                }
                catch (Exception)
                {
                    // The exception is rethrown unchanged, so the caller's catch turns it into an
                    // error result.
                    throw;
                }
                // One table collects every sheet. Column 0 holds the sheet name, and the
                // spreadsheet columns follow from index 1.
                DataTable dtTable = new DataTable();
                dtTable.Columns.Add("sheetName");
                for (int sheetIndex = 0; sheetIndex < hssfworkbook.NumberOfSheets; sheetIndex++)
                {
                    NPOI.SS.UserModel.ISheet sheet = hssfworkbook.GetSheetAt(sheetIndex);
                    string sheetName = sheet.SheetName;
                    System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
                    // The first MoveNext positions the enumerator on each sheet's first row, which
                    // is treated as a header and never copied as data.
                    rows.MoveNext();
                    NPOI.HSSF.UserModel.HSSFRow headerRow = (NPOI.HSSF.UserModel.HSSFRow)rows.Current;
                    if (sheetIndex == 0)
                    {
                        // Columns come from the first sheet's header only; sheetIndex is 0 here,
                        // so GetRow reads row 0. Later sheets must use the same column order.
                        for (int j = 0; j < sheet.GetRow(sheetIndex).LastCellNum; j++)
                        {
                            // Header variants for x and y are normalised to 横座标 and 纵座标 so that
                            // the caller can look them up by fixed names.
                            string columnName = headerRow.GetCell(j).ToString();
                            //替换横坐标纵坐标用的字符
                            if (columnName == "x坐标" || columnName == "X坐标" || columnName == "横坐标" || columnName == "横座标" || columnName == "X座标" || columnName == "x座标")
                                columnName = "横座标";
                            else if (columnName == "y坐标" || columnName == "Y坐标" || columnName == "纵坐标" || columnName == "纵座标" || columnName == "Y座标" || columnName == "y座标")
                                columnName = "纵座标";
                            dtTable.Columns.Add(columnName);
                        }
                        // The template is rejected only when both coordinate columns are missing.
                        // Having just one of them passes here and is caught later by the caller's
                        // empty-value check.
                        if (!dtTable.Columns.Contains("横座标") && !dtTable.Columns.Contains("纵座标"))
                        {
                            results.say.errMsg = "导入模板有误,没有横座标纵座标";
                            results.say.statusCode = "1001";
                            results.getMe = null;
                            return results;
                        }
                    }
                    // Each later row is copied cell by cell, with cell i going to column i + 1. A
                    // row with more cells than the header has columns would fail on that index.
                    while (rows.MoveNext())
                    {
                        headerRow = (NPOI.HSSF.UserModel.HSSFRow)rows.Current;
                        DataRow dataRow = dtTable.NewRow();
                        dataRow[0] = sheetName;
                        for (int i = 0; i < headerRow.LastCellNum; i++)
                        {
                            NPOI.SS.UserModel.ICell cell = headerRow.GetCell(i);

                            if (cell == null)
                            {
                                // Empty cells in the middle of a row are written explicitly, so
                                // later cells still land in their own columns.
                                dataRow[i + 1] = null;
                            }
                            else
                            {
                                // NPOI's ToString gives the cell's text representation, so every
                                // value arrives as a string whatever the cell type.
                                dataRow[i + 1] = cell.ToString();
                            }
                        }
                        dtTable.Rows.Add(dataRow);

                    }
                }
                // The combined table is the only element added.
                results.getMe.Add(dtTable);

            }
            else if (System.IO.Path.GetExtension(filePath).ToLower() == ".xlsx")
            {
                // Same procedure as the .xls branch, using NPOI's XSSF types for the newer file
                // format.
                NPOI.XSSF.UserModel.XSSFWorkbook xssfworkbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                //读取Excel文件
                try
                {
                    using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        xssfworkbook = new NPOI.XSSF.UserModel.XSSFWorkbook(file);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                DataTable dtTable = new DataTable();
                dtTable.Columns.Add("sheetName");
                for (int sheetIndex = 0; sheetIndex < xssfworkbook.NumberOfSheets; sheetIndex++)
                {
                    NPOI.SS.UserModel.ISheet sheet = xssfworkbook.GetSheetAt(sheetIndex);

                    string sheetName = sheet.SheetName;
                    System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
                    rows.MoveNext();
                    NPOI.XSSF.UserModel.XSSFRow headerRow = (NPOI.XSSF.UserModel.XSSFRow)rows.Current;
                    if (sheetIndex == 0)
                    {
                        // Columns again come from the first sheet's row 0 only, with the same
                        // coordinate-header normalisation.
                        for (int j = 0; j < sheet.GetRow(sheetIndex).LastCellNum; j++)
                        {
                            string columnName = headerRow.GetCell(j).ToString();
                            //替换横坐标纵坐标用的字符
                            if (columnName == "x坐标" || columnName == "X坐标" || columnName == "横坐标" || columnName == "横座标" || columnName == "X座标" || columnName == "x座标")
                                columnName = "横座标";
                            else if (columnName == "y坐标" || columnName == "Y坐标" || columnName == "纵坐标" || columnName == "纵座标" || columnName == "Y座标" || columnName == "y座标")
                                columnName = "纵座标";
                            dtTable.Columns.Add(columnName);
                        }
                        // The same rejection rule applies: only when both coordinate columns are
                        // absent.
                        if (!dtTable.Columns.Contains("横座标") && !dtTable.Columns.Contains("纵座标"))
                        {
                            results.say.errMsg = "导入模板有误,没有横座标纵座标";
                            results.say.statusCode = "1001";
                            results.getMe = null;
                            return results;
                        }
                    }


                    while (rows.MoveNext())
                    {
                        headerRow = (NPOI.XSSF.UserModel.XSSFRow)rows.Current;
                        DataRow dataRow = dtTable.NewRow();
                        dataRow[0] = sheetName;
                        // As in the .xls branch, cell i is written to column i + 1 because column
                        // 0 holds the sheet name.
                        for (int i = 0; i < headerRow.LastCellNum; i++)
                        {
                            NPOI.SS.UserModel.ICell cell = headerRow.GetCell(i);
                            if (cell == null)
                            {
                                dataRow[i + 1] = null;
                            }
                            else
                            {
                                dataRow[i + 1] = cell.ToString();
                            }
                        }
                        dtTable.Rows.Add(dataRow);

                    }
                }
                // The .xlsx result is again a single combined table.
                results.getMe.Add(dtTable);

            }
            // Reached for both formats, and also for unsupported extensions with an empty getMe.
            return results;
        }
    }
}
