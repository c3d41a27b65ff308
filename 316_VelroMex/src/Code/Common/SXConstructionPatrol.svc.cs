/*
 * Serves construction-project patrol data from a database: a paged, searchable project list for a
 * user, turning a user's focus on a project on or off, a project's patrol feedback records, and
 * the names of projects under construction. The list call queries projects joined with the user's
 * focus rows and maps the rows into Construction objects. It then works out each project's
 * distance from the caller, pages either in SQL for focus order or in memory after sorting for
 * distance order, and finally flags projects that have feedback today. A call that succeeds
 * reports 200; otherwise it reports -100 with the error message.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using VelroMex.Code.Entity;
using System.Collections.Generic;
using System.Data;

namespace VelroMex.Code.Common
{
    public class SXConstructionPatrol : ISXConstructionPatrol
    {
        /// <summary>
        /// Table names are spliced into SQL with string.Format because identifiers cannot be bound
        /// as parameters; user values go through DbParam instead.
        /// </summary>
        private const string ProjectTableName = "工程台账表";
        private const string ProjectFeedBackTableName = "日常巡检记录表";

        /// <summary>
        /// 提供一个简单的断点调试。
        /// </summary>
        /// <returns></returns>
        public string DoWork()
        {
            // Returns a fixed reply with no database access, so it can show that the service is
            // reachable.
            return "DoWork";
        }


        /// <summary>
        /// 获取工程巡查表数据.
        /// </summary>
        /// <param name="userId">当前用户ID.</param>
        /// <param name="position">当前位置.</param>
        /// <param name="searchInfo">搜索关键字.</param>
        /// <param name="pageIndex">分步集 页码从1开始.</param>
        /// <param name="pageSize">分步集 一页条数.</param>
        /// <param name="sortType">排序方式 "关注"表示按关注排序,"距离"表示按距离排序.</param>
        /// <param name="projectState">工程状态 施工中.</param>
        /// <returns></returns>
        public Results<Construction> getConstructionsList(string userId, string position,
            string searchInfo, int pageIndex, int pageSize, string sortType, string projectState)
        {
            Results<Construction> results = new Results<Construction>();
            results.say.errMsg = "";
            // Starts as a failure; only the full success path sets 200, so every early return and
            // every catch reports -100.
            results.say.statusCode = "-100";

            try
            {
                // An empty sort type falls back to focus order; any value other than 关注 or 距离 gets
                // no paging at all and returns every matching row.
                if (string.IsNullOrEmpty(sortType))
                {
                    sortType = "关注";
                }
                string error = "";
                string strSql;
                List<DbParam> paras = new List<DbParam>();
                paras.Add(new DbParam("userId", userId));
                // The user filter is in the LEFT JOIN's ON clause, so every project is kept and
                // FOCUS_ID is filled only where this user has a focus row.
                strSql = string.Format(@"select F.id as FOCUS_ID, P.* from {0} P left join FOCUS_PROJECT F on F.user_id = @userId AND  P.ID = F.project_id", ProjectTableName);
                // Records whether WHERE has been written, so that the state filter joins with AND
                // instead.
                bool flag = false;
                if (!string.IsNullOrEmpty(searchInfo))
                {
                    flag = true;
                    paras.Add(DbParam.New("searchInfo", searchInfo));
                    strSql += " where (P.工程编码 like '%'+ @searchInfo + '%' or P.工程名称 like '%'+ @searchInfo + '%')";

                }
                // A state made only of whitespace is ignored here, whereas the search term is
                // skipped only when it is empty.
                if (!string.IsNullOrWhiteSpace(projectState))
                {
                    paras.Add(DbParam.New("projectState", projectState));
                    strSql += (flag ? " AND" : " WHERE") + " P.工程状态 = @projectState";
                }
                
                // Counted before paging is applied, so totalRcdNum reflects all matching rows
                // rather than one page.
                var recordCount = DatabaseHelper.Instance.GetRecordCount(strSql, ref error, paras);
                
                if (pageIndex > 0 && pageSize > 0 && sortType == "关注")
                {
                    // For pageIndex 2 and pageSize 10 this gives Fromindex 11 and ToIndex 21;
                    // ordering by FOCUS_ID DESC puts focused projects first, since SQL Server
                    // sorts NULLs last in descending order.
                    int Fromindex = pageSize * (pageIndex - 1) + 1;
                    int ToIndex = pageSize * (pageIndex) + 1;
                    strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, "FOCUS_ID DESC,工程编码", Fromindex, ToIndex, false);
                }
                DataTable rows = DatabaseHelper.Instance.ExecuteDataTable(strSql, out error, paras);
                if (!string.IsNullOrEmpty(error))
                {
                    results.say.errMsg = error;
                    return results;
                }
                List<Construction> constructions = new List<Construction>();

                // A failure while mapping keeps the rows mapped so far and records the message,
                // and processing goes on to the distance and feedback steps.
                try
                {
                    foreach (DataRow row in rows.Rows)
                    {
                        Construction c = new Construction();
                        c.projectId = DBTool.ToInt(row["ID"]);
                        c.projectNo = DBTool.ToString(row["工程编码"]);
                        c.projectName = DBTool.ToString(row["工程名称"]);
                        c.projectType = DBTool.ToString(row["工程类型"]);
                        c.projectManager = DBTool.ToString(row["管理组织"]);
                        c.projectBuilder = DBTool.ToString(row["建设单位"]);
                        c.projectAddr = DBTool.ToString(row["工程地址"]);
                        c.projectStation = DBTool.ToString(row["所属站点"]);
                        c.position = DBTool.ToString(row["坐标"]);
                        c.responsiblePerson = DBTool.ToString(row["劳务责任人"]);
                        c.constructionWorker = DBTool.ToString(row["施工员"]);
                        c.projectDept = DBTool.ToString(row["项目部"]);
                        // Marks the project as focused when the joined focus id is non-empty.
                        c.hasFocus = DBTool.ToString(row["FOCUS_ID"]) != "";
                        constructions.Add(c);
                    }

                }
                catch (Exception ex)
                {
                    results.say.errMsg = ex.Message;
                }
                // Distances must exist before sorting; a caller position that cannot be parsed
                // throws and ends in the outer catch with -100.
                calculateDistance(position, constructions);

                if (sortType == "距离")
                {
                    // Distance order is applied in memory over every matching row, and then the
                    // requested page is cut from the sorted list.
                    sortBySposition(constructions);
                    if (pageIndex > 0 && pageSize > 0)
                    {
                        // Example: with 25 rows and pageSize 10, pageIndex 3 gives fromindex 20
                        // and trims pageSize to 5; pageIndex 4 gives fromindex 25 and an empty
                        // page, and Math.Min keeps GetRange within range.
                        int fromindex = Math.Min(pageSize * (pageIndex - 1), constructions.Count);
                        if ((fromindex + pageSize) > constructions.Count)
                        {
                            pageSize = constructions.Count - fromindex;
                        }
                        constructions = constructions.GetRange(fromindex, pageSize);
                    }
                }

                // Projects without a usable position carry double.MaxValue so that they sort last;
                // only after sorting and paging is that value turned into -1 for the caller.
                foreach (var construction in constructions)
                {
                    if (construction.distance==double.MaxValue)
                    {
                        construction.distance = -1;
                    }
                }
                // Runs last, so the flag is set only on the projects being returned.
                setIsTodayFeedBack(constructions);
                results.say.statusCode = "200";
                results.getMe.AddRange(constructions);
                results.totalRcdNum = recordCount;
                return results;
            }
            catch (Exception ex)
            {
                results.say.statusCode = "-100";
                results.say.errMsg = ex.Message;
                return results;
            }
        }

        //添加当日是否有过反馈的属性
        private void setIsTodayFeedBack(List<Construction> constructions)
        {
            string error;
            string sqlstr;
            // Counts today's feedback records per project across the whole table, using SQL
            // Server's datediff against getdate, with no filter on the listed projects.
            sqlstr = string.Format(@"select count(工程ID) as num,工程ID from {0} T where  datediff(day,T.巡检时间,getdate())=0 GROUP BY 工程ID  "
                                    , ProjectFeedBackTableName);
            var dataTable = DatabaseHelper.Instance.ExecuteDataTable(sqlstr, out error);
            // On a query error or a missing table, the projects are left unflagged and the list
            // call still succeeds.
            if (!string.IsNullOrEmpty(error) || dataTable == null)
            {
                return;
            }

            foreach (Construction construction in constructions)
            {
                // Scans every feedback row for each project, so the cost grows with projects times
                // today's feedback groups; a match only ever sets the flag to true.
                foreach (DataRow dr in dataTable.Rows)
                {
                    if (construction.projectId == DBTool.ToInt(dr["工程ID"]))
                    {
                        construction.isTodayFeedBack = true;
                    }
                }
            }
        }

        private void calculateDistance(string position, List<Construction> constructions)
        {
            Random random = new Random();
            // With no caller position, distances are left as they were, and the later -1 step only
            // changes double.MaxValue values.
            if (string.IsNullOrEmpty(position))
            {
                return;
            }
            // Expects two comma-separated numbers; fewer than two parts throws
            // IndexOutOfRangeException and non-numeric parts throw FormatException.
            string[] positionTmp = position.Split(',');
            double[] positions = new double[2] { double.Parse(positionTmp[0]), double.Parse(positionTmp[1]) };
            foreach (var construction in constructions)
            {
                // A JSON value containing "rings" is treated as a polygon; only the first ring is
                // used, and the distance is to its nearest vertex, not its nearest edge.
                if (construction.position.Contains("rings"))
                {
                    Rings rings = Newtonsoft.Json.JsonConvert.DeserializeObject<Rings>(construction.position);
                    double min = double.MaxValue;
                    foreach (List<double> point in rings.rings[0])
                    {
                        // Example: a caller at (0,0) and ring points (3,4) and (6,8) give 5 and
                        // 10, so min ends at 5; an empty ring leaves double.MaxValue.
                        double distance = Distance(positions[0], positions[1], point[0], point[1]);
                        if (distance < min || min == double.MaxValue)
                        {
                            min = distance;
                        }
                    }
                    construction.distance = min;
                }
                else if (!string.IsNullOrEmpty(construction.position))
                {
                    // A plain "x,y" position gives the straight distance to that single point.
                    string[] positionTmp1 = construction.position.Split(',');
                    double[] mapPosition = new double[2] { double.Parse(positionTmp1[0]), double.Parse(positionTmp1[1]) };
                    double distance = Distance(mapPosition[0], mapPosition[1], positions[0], positions[1]);
                    construction.distance = distance;
                }
                else
                {
                    construction.distance = double.MaxValue;
                }
            }
        }

        //根据位置对成果进行排序
        private void sortBySposition(List<Construction> constructions)
        {
            // Selection sort in place by ascending distance: each pass finds the smallest
            // remaining distance and swaps it into position i; equal distances may change their
            // relative order.
            for (int i = 0; i < constructions.Count - 1; i++)
            {
                int k = i;
                for (int j = i + 1; j < constructions.Count; j++)
                {
                    if (constructions[j].distance < constructions[k].distance)
                    {
                        k = j;
                    }
                }
                var temp = constructions[i];
                constructions[i] = constructions[k];
                constructions[k] = temp;
            }
        }

        private double Distance(double x, double y, double a, double b)
        {
            double x1 = x;
            double y1 = y;
            double a1 = a;
            double b1 = b;
            // Plain Euclidean distance in the units of the coordinates, not a geodesic one; (0,0)
            // to (3,4) gives 5.
            double distance = Math.Sqrt(Math.Pow(x1 - a1, 2) + Math.Pow(y1 - b1, 2));
            return distance;
        }

        /// <summary>
        /// 改变关注状态 有则删除 无则新增.
        /// </summary>
        /// <param name="userId">用户ID.</param>
        /// <param name="projectID">工程ID.</param>
        /// <returns></returns>
        public ResultWithoutData updateFocusState(string userId, string projectID, int isFocus)
        {
            var re = new ResultWithoutData();
            string error = null;
            try
            {
                // An isFocus of -1 counts as missing; values other than 0 and 1 fall through to
                // 参数错误 with -100.
                if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(projectID) || isFocus == -1)
                {
                    re.ResultMessage = "参数缺失";
                    return re;
                }
                if (isFocus == 1)
                {
                    List<DbParam> focusParas = new List<DbParam> { new DbParam("projectID", projectID), new DbParam("userId", userId) };
                    // MERGE inserts only when no row exists for this user and project, so focusing
                    // twice leaves a single row and still reports success.
                    string strSql = @"MERGE INTO FOCUS_PROJECT  tt 
                    USING (select @projectID project_id ,@userId user_id ) st
                     ON  ( st.project_id=tt.project_id and st.user_id=tt.user_id)
                     WHEN NOT MATCHED THEN  INSERT (user_id,project_id)
                         VALUES (st.user_id,st.project_id);";
                    var count= DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref error, focusParas);
                    if (!string.IsNullOrEmpty(error))
                    {
                        re.ResultMessage = "关注失败：" + error;
                        return re;
                    }
                    else
                    {
                        re.ResultCode = 200;
                        re.ResultMessage = "关注成功";
                    }

                }
                else if (isFocus == 0)
                {
                    DbParam param1 = new DbParam("userId", userId);
                    DbParam param2 = new DbParam("projectID", projectID);
                    List<DbParam> paras = new List<DbParam> { param1, param2 };
                    string strSql = $@"delete from FOCUS_PROJECT  where user_id=@userId and project_id = @projectID;";
                    var count = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref error, paras);
                    // A delete that touches no rows counts as a failure, so unfocusing a project
                    // that was not focused returns the failure message with an empty detail.
                    if (!string.IsNullOrEmpty(error) || count <= 0)
                    {
                        re.ResultMessage = "取消关注失败：" + error;
                        return re;
                    }
                    else
                    {
                        re.ResultCode = 200;
                        re.ResultMessage = "已取消关注";
                    }
                }
                else
                {
                    re.ResultCode = -100;
                    re.ResultMessage = "参数错误 ";
                }
            }
            catch (Exception ex)
            {
                re.ResultCode = -100;
                re.ResultMessage = $"服务器错误：{ex.Message}";
            }

            return re;
        }

        /// <summary>
        /// 获取反馈列表.
        /// </summary>
        /// <param name="projectId">工程ID.</param>
        /// <returns></returns>
        public ResultData<ConstructionFeedBack> getFeedBackList(int projectId)
        {
            var re = new ResultData<ConstructionFeedBack>();
            try
            {

                List<DbParam> list = new List<DbParam>();
                // The parameter named projectNo carries the numeric project id and is compared
                // against 工程ID.
                list.Add(DbParam.New("projectNo", projectId));
                // Returns the newest records first, by descending id.
                string strSql = String.Format("select * from {0} where 工程ID = @projectNo order by id desc", ProjectFeedBackTableName);
                string serror;
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out serror, list);
                if (!string.IsNullOrEmpty(serror))
                {
                    re.ResultCode = -100;
                    re.ResultMessage = "查询失败：" + serror;
                    return re;
                }
                else if (dt == null || dt.Rows.Count == 0)
                {
                    // An empty result is reported as -100 with a message rather than as success
                    // with an empty list.
                    re.ResultCode = -100;
                    re.ResultMessage = "暂无反馈记录";
                    return re;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    ConstructionFeedBack model = new ConstructionFeedBack();
                    model.ID = DBTool.ToString(dr["ID"]);
                    model.patrolTime = DBTool.ToString(dr["巡检时间"]);
                    model.patrolMan = DBTool.ToString(dr["巡检人"]);
                    model.patrolDescription = DBTool.ToString(dr["现场描述"]);

                    re.DataList.Add(model);
                }

                re.ResultCode = 200;
            }
            catch (Exception ex)
            {
                re.ResultCode = -100;
                re.ResultMessage = ex.Message;
                // After an exception the list is reset to empty, so callers never see partial
                // records.
                re.DataList = new List<ConstructionFeedBack>();
            }
            return re;
        }

        /// <summary>
        /// 获取所有正在施工的工程名称.
        /// </summary>
        /// <returns></returns>
        public ResultData<string> getAllProjectNameList()
        {
            var re = new ResultData<string>();
            try
            {
                // Only projects whose state is exactly 在建工程 are returned; this filter is fixed and
                // not taken from the caller.
                string strSql = String.Format(@"select 工程名称 from {0} where 工程状态= '在建工程'", ProjectTableName);
                string serror;
                var dt= DatabaseHelper.Instance.ExecuteDataTable(strSql,out serror);
                if (!string.IsNullOrEmpty(serror))
                {
                    re.ResultCode = -100;
                    re.ResultMessage = "查询失败：" + serror;
                    return re;
                }
                else if (dt == null || dt.Rows.Count == 0)
                {
                    // Finding no matching projects gives -100 with the same message text as the
                    // feedback lookup.
                    re.ResultCode = -100;
                    re.ResultMessage = "暂无反馈记录";
                    return re;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    re.DataList.Add(DBTool.ToString(dr["工程名称"]));
                }

                re.ResultCode = 200;
            }
            catch (Exception ex)
            {
                re.ResultCode = -100;
                // Unlike getFeedBackList, an exception here leaves DataList null, so callers must
                // check for null.
                re.DataList = null;
                re.ResultMessage = "查询失败:" + ex.Message;
            }
            return re;
        }
    }
}
