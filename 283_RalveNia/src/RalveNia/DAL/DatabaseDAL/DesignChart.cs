/*
 * Reads and writes design chart records in the DESIGNDCHARTINFO table through the shared business
 * DatabaseHelper instance, building each SQL statement as a string with single quotes doubled by
 * SqlEscape. Insert and update methods return affected row counts from ExecuteNonQuery, or -1 when
 * their argument is null or the ID is negative. Query methods either map a single row by hand
 * (GetChartInfo) or convert every row with Mapper.ToEnity into a list. Paged listing and record
 * counting take caller-built WHERE text or full SQL, so callers such as a paged grid pair
 * getDesignCharts with GetRecordCount using the same condition.
 */
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// Stateless data access class: every method fetches DatabaseHelper.BusinessDBInstance itself,
    /// so no field or call order is shared between methods.
    /// </summary>
    public class DesignChart : IDesignChart
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的字符串</returns>
        private static string SqlEscape(object value)
        {
            // A null value stays null, and string.Format renders a null argument as empty text, so
            // a missing property ends up as '' inside the quoted SQL literal.
            if (value == null)
            {
                return null;
            }
            // Doubling each quote keeps it inside the literal, e.g. O'Brien becomes O''Brien,
            // which the database stores as O'Brien.
            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 插入设计图信息
        /// </summary>
        /// <param name="designChartInfo">设计图信息</param>
        /// <returns>插入结果</returns>
        public int InsertChartInfo(DesignChartInfo designChartInfo)
        {
            DatabaseHelper databaseHelperInstance = DatabaseHelper.BusinessDBInstance;
            // A null record yields -1 before any SQL runs, which callers can tell apart from a
            // zero row count.
            if (designChartInfo == null)
            {
                return -1;
            }
            else
            {
                // DESIGNDATE is written as quoted text via ToString, so its stored form depends on
                // how the database converts that string.
                string cmdText = string.Format("insert into DESIGNDCHARTINFO (PROJECTNAME,PROJECTNUM,CASENUM,DESIGNCHART,DESIGNDATE,DESIGNER,OWNER,DESIGNDEPT) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')",
                    SqlEscape(designChartInfo.ProjectName), SqlEscape(designChartInfo.ProjectNum), SqlEscape(designChartInfo.CaseNum), SqlEscape(designChartInfo.Designchart), SqlEscape(designChartInfo.DesignDate), SqlEscape(designChartInfo.Designer), SqlEscape(designChartInfo.Owner), SqlEscape(designChartInfo.DesignDept));

                int result = databaseHelperInstance.ExecuteNonQuery(cmdText);

                // After the chart row is added, the owning project row, matched on both name and
                // number, has ISHASDESIGNCHART set to '是'.
                string cmdText2 = string.Format("update PROJECTBASEINFO set ISHASDESIGNCHART='是' where PROJECTNAME='{0}' and PROJECTNUM='{1}'",
                   SqlEscape(designChartInfo.ProjectName), SqlEscape(designChartInfo.ProjectNum));

                // The returned value is the sum of both statements' counts, e.g. one inserted
                // chart row plus one updated project row gives 2; a result of 1 can mean no
                // project row matched.
                result += databaseHelperInstance.ExecuteNonQuery(cmdText2);

                return result;
            }
        }

        /// <summary>
        /// 插入审查信息
        /// </summary>
        /// <param name="designChartInfo">设计图信息</param>
        /// <returns>插入结果</returns>
        public int InsertVerifyInfo(DesignChartInfo designChartInfo)
        {
            DatabaseHelper databaseHelperInstance = DatabaseHelper.BusinessDBInstance;
            if (designChartInfo == null)
            {
                return -1;
            }
            else
            {
                // Review opinion and review upload are written onto every chart row sharing this
                // CASENUM, so CaseNum must already be set on the argument.
                string cmdText = string.Format("update DESIGNDCHARTINFO set VERIFYIDEA='{0}',VERIFYUPLOAD='{1}' where CASENUM='{2}'",
                   SqlEscape(designChartInfo.VerifyIdea), SqlEscape(designChartInfo.VerifyUpload), SqlEscape(designChartInfo.CaseNum));

                int result = databaseHelperInstance.ExecuteNonQuery(cmdText);

                return result;
            }
        }

        /// <summary>
        /// 插入设计图纸的电子文件
        /// </summary>
        /// <param name="designChartInfo">设计图信息</param>
        /// <returns>插入结果</returns>
        public int InsertOutPutInfo(DesignChartInfo designChartInfo)
        {
            DatabaseHelper databaseHelperInstance = DatabaseHelper.BusinessDBInstance;
            if (designChartInfo == null)
            {
                return -1;
            }
            else
            {
                // Like InsertVerifyInfo, this updates existing rows keyed by CASENUM rather than
                // inserting; it returns 0 when no row has that case number.
                string cmdText = string.Format("update DESIGNDCHARTINFO set OUTPUTCHARTDATE='{0}',FINALDESIGNCHART='{1}' where CASENUM='{2}'",
                   SqlEscape(designChartInfo.OutputChartDate), SqlEscape(designChartInfo.FinalDesignChart), SqlEscape(designChartInfo.CaseNum));

                int result = databaseHelperInstance.ExecuteNonQuery(cmdText);

                return result;
            }
        }

        /// <summary>
        /// 根据ID获取图信息
        /// </summary>
        /// <param name="infoNum">ID</param>
        /// <returns>根据ID获取的图信息</returns>
        public DesignChartInfo GetChartInfo(int infoNum)
        {
            DatabaseHelper databaseHelperInstance = DatabaseHelper.BusinessDBInstance;
            // infoNum is an int, so formatting it straight into the statement yields a plain
            // numeric comparison.
            string cmdTextForGetArticle = string.Format("select * from DESIGNDCHARTINFO where ID={0}", infoNum);
            DataTable dataTableResult = databaseHelperInstance.ExcuteDataTable(cmdTextForGetArticle);

            // Only the first returned row is mapped; an ID with no row gives null rather than an
            // empty object.
            if (dataTableResult.Rows.Count > 0 && infoNum >= 0)
            {
                int id = Convert.ToInt32(dataTableResult.Rows[0]["ID"]);
                string projecName = Convert.ToString(dataTableResult.Rows[0]["PROJECTNAME"]);
                string projecN = Convert.ToString(dataTableResult.Rows[0]["PROJECTNUM"]);
                string caseN = Convert.ToString(dataTableResult.Rows[0]["CASENUM"]);
                string designChart = Convert.ToString(dataTableResult.Rows[0]["DESIGNCHART"]);
                // DESIGNDATE is kept as its string form, so the DesignDate property carries the
                // database value's default text rendering.
                string designDate = dataTableResult.Rows[0]["DESIGNDATE"].ToString();
                string designer = Convert.ToString(dataTableResult.Rows[0]["DESIGNER"]);
                string owner = Convert.ToString(dataTableResult.Rows[0]["OWNER"]);
                string designDept = Convert.ToString(dataTableResult.Rows[0]["DESIGNDEPT"]);

                // Only the base design fields are filled here; review, output and final chart
                // columns are left at their defaults on the returned object.
                DesignChartInfo item = new DesignChartInfo();
                item.Id = id;
                item.ProjectName = projecName;
                item.ProjectNum = projecN;
                item.CaseNum = caseN;
                item.Designchart = designChart;
                item.DesignDate = designDate;
                item.Designer = designer;
                item.Owner = owner;
                item.DesignDept = designDept;

                return item;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 修改图纸信息
        /// </summary>
        /// <param name="infoNum">图纸信息编号</param>
        /// <param name="chartInfo">图纸信息</param>
        /// <returns>修改结果</returns>
        public int UpdateChartInfo(int infoNum, DesignChartInfo chartInfo)
        {
            DatabaseHelper databaseHelperInstance = DatabaseHelper.BusinessDBInstance;
            // A negative ID or null record returns -1 without touching the database.
            if (chartInfo == null || infoNum < 0)
            {
                return -1;
            }
            else
            {
                // OWNER is not in this SET list, so the stored owner keeps its value no matter
                // what chartInfo.Owner holds.
                string cmdText = string.Format("update DESIGNDCHARTINFO set PROJECTNAME='{0}',PROJECTNUM='{1}',CASENUM='{2}',DESIGNCHART='{3}',DESIGNDATE='{4}',DESIGNER='{5}',DESIGNDEPT='{6}' where ID={7}",
                   SqlEscape(chartInfo.ProjectName), SqlEscape(chartInfo.ProjectNum), SqlEscape(chartInfo.CaseNum), SqlEscape(chartInfo.Designchart), SqlEscape(chartInfo.DesignDate), SqlEscape(chartInfo.Designer), SqlEscape(chartInfo.DesignDept), infoNum);

                int result = databaseHelperInstance.ExecuteNonQuery(cmdText);

                return result;
            }
        }

        /// <summary>
        /// 根据图纸信息编号删除图纸信息
        /// </summary>
        /// <param name="infoNum">图纸信息编号</param>
        /// <returns>结果</returns>
        public int DeleteChartInfo(int infoNum)
        {
            DatabaseHelper databaseHelperInstance = DatabaseHelper.BusinessDBInstance;

            // Non-negative IDs are deleted and the row count returned (0 if nothing matched);
            // negative IDs return -1 with no query.
            if (infoNum >= 0)
            {
                string cmdText = string.Format("delete from DESIGNDCHARTINFO where ID={0}", infoNum);

                int result = databaseHelperInstance.ExecuteNonQuery(cmdText);

                return result;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 根据条件查找图纸信息
        /// </summary>
        /// <param name="projectName">项目名称</param>
        /// <param name="projectNum">项目编号</param>
        /// <returns>图纸信息列表</returns>
        public List<DesignChartInfo> GetChartInfoByCondition(string projectName, string projectNum)
        {
            DatabaseHelper dataBaseInstance = DatabaseHelper.BusinessDBInstance;
            List<DesignChartInfo> chartInfoList = new List<DesignChartInfo>();

            string cmdText = "select * from DESIGNDCHARTINFO";  //默认sql

            string whereStr = "";

            // Blank or whitespace-only arguments are treated as absent, so they add no condition.
            bool f1 = !string.IsNullOrWhiteSpace(projectName);
            bool f2 = !string.IsNullOrWhiteSpace(projectNum);

            // The where clause is built piece by piece: a condition gets a leading " and" only
            // when whereStr already holds one, so the first condition never starts with and.
            if (f1)
            {
                if (!string.IsNullOrWhiteSpace(whereStr))
                {
                    whereStr += string.Format(" and PROJECTNAME='{0}'", SqlEscape(projectName));
                }
                else
                {
                    whereStr += string.Format("PROJECTNAME='{0}'", SqlEscape(projectName));
                }
            }
            if (f2)
            {
                if (!string.IsNullOrWhiteSpace(whereStr))
                {
                    whereStr += string.Format(" and PROJECTNUM='{0}'", SqlEscape(projectNum));
                }
                else
                {
                    whereStr += string.Format("PROJECTNUM='{0}'", SqlEscape(projectNum));
                }
            }

            // With projectName "A" and projectNum "P1" the final SQL is select * from
            // DESIGNDCHARTINFO where PROJECTNAME='A' and PROJECTNUM='P1'; with both blank, no
            // where is added and every row is returned.
            if (!string.IsNullOrWhiteSpace(whereStr))
            {
                cmdText += " where " + whereStr;
            }

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(cmdText);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Each row is turned into a DesignChartInfo by Mapper.ToEnity and cast, so the
                // list keeps the row order the query returned.
                DesignChartInfo chartInfo = (DesignChartInfo)Mapper.ToEnity(dr, typeof(DesignChartInfo));
                chartInfoList.Add(chartInfo);
            }

            return chartInfoList;
        }

        /// <summary>
        /// 获得设计图列表
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="where">查询条件</param>
        /// <returns>设计图列表</returns>
        public List<DesignChartInfo> getDesignCharts(int pageSize, int pageIndex, string sortFields, string direction, string where = "", int type = 0)
        {
            string sqlstr = "";
            List<DesignChartInfo> articleList = new List<DesignChartInfo>();
            // type selects which Mapper paging builder makes the SQL: 0 general, 1 the doing and
            // done box, 2 the finished box, 3 the design project box; all use "id" as the key
            // column and pass the caller's sort and where text unchanged.
            if (type == 0)
            {
                sqlstr = DBUtility.Mapper.createSelectWithPaggingSqlStr("DESIGNDCHARTINFO", pageSize, pageIndex, "id", sortFields, direction, where);
            }
            else if (type == 1)
            {
                sqlstr = DBUtility.Mapper.createSelectWithPaggingSqlStrForDoingAndDoneBox("DESIGNDCHARTINFO", pageSize, pageIndex, "id", sortFields, direction, where);
            }
            else if (type == 2)
            {
                sqlstr = DBUtility.Mapper.createSelectWithPaggingSqlStrForFinishedBox("DESIGNDCHARTINFO", pageSize, pageIndex, "id", sortFields, direction, where);
            }
            else if (type == 3)
            {
                sqlstr = DBUtility.Mapper.createSelectWithPaggingSqlStrForDesignPrjBox("DESIGNDCHARTINFO", pageSize, pageIndex, "id", sortFields, direction, where);
            }

            // Each returned row, i.e. one page of results, is mapped to a DesignChartInfo in
            // order.
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                DesignChartInfo article = (DesignChartInfo)DBUtility.Mapper.ToEnity(dr, typeof(DesignChartInfo));
                articleList.Add(article);
            }
            return articleList;
        }

        /// <summary>
        /// 根据项目编号获取图纸列表
        /// </summary>
        /// <param name="projectName">项目名称</param>
        /// <param name="projectNum">项目编号</param>
        /// <returns>图纸列表</returns>
        public List<DesignChartInfo> getDetailInfoBoxList(string projectName, string projectNum)
        {
            List<DesignChartInfo> articleList = new List<DesignChartInfo>();
            // The always-true 1=1 lets the optional filter be appended with a leading " and"
            // without checking for earlier conditions.
            string sqlstr = "select * from DESIGNDCHARTINFO where 1=1";
            // A blank projectNum adds no filter, so the full table is returned.
            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                sqlstr += " and ProjectNum = '" + SqlEscape(projectNum) + "'";
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                DesignChartInfo article = (DesignChartInfo)DBUtility.Mapper.ToEnity(dr, typeof(DesignChartInfo));
                articleList.Add(article);
            }
            return articleList;
        }

        /// <summary>
        /// 获得设计图记录数
        /// </summary>
        /// <param name="where">查询条件</param>
        /// <returns>记录数</returns>
        public int GetRecordCount(string where = "")
        {
            // Blank conditions return 0 without querying, so an empty where never counts the whole
            // table.
            if (!string.IsNullOrWhiteSpace(where))
            {
                int result = 0;
                string errorMessage = "";
                where = "select count(*) from DESIGNDCHARTINFO where " + where;
                object queryResult = DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteScalar(where,out errorMessage);
                // Convert.ToInt32 turns a null scalar into 0, so a missing result is reported as
                // zero records.
                result = Convert.ToInt32(queryResult);
                return result;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Runs a complete caller-supplied SQL statement as a scalar and converts its result to
        /// int; blank input returns 0 without querying, and a null scalar becomes 0.
        /// </summary>
        public int GetDesignPrjWorkRecordCount(string sql)
        {
            if (!string.IsNullOrWhiteSpace(sql))
            {
                int result = 0;
                string errorMessage = "";
                object queryResult = DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql, out errorMessage);
                result = Convert.ToInt32(queryResult);
                return result;
            }
            else
            {
                return 0;
            }
        }
    }
}
