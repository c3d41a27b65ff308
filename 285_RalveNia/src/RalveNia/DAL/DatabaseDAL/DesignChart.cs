/*
 * Reads and writes design-chart rows in the DESIGNDCHARTINFO table through the shared business
 * database helper, building each SQL statement as a string with text values passed through
 * SqlValue. A chart moves through separate steps that each touch the same row: InsertChartInfo
 * creates it and flags the owning project, then InsertVerifyInfo and InsertOutPutInfo fill in
 * later columns by case number. Reads come back either field by field (GetChartInfo) or through
 * Mapper.ToEnity (list and paged queries). Paging SQL comes from Mapper builders chosen by a type
 * code, and the count methods run scalar queries.
 */
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// 设计图管理
    /// </summary>
    public class DesignChart : IDesignChart
    {
        /// <summary>
        /// 转义SQL字符串值
        /// </summary>
        private static string SqlValue(object value)
        {
            // A null value becomes an empty string, so the column gets '' rather than NULL;
            // doubling apostrophes keeps a value such as O'Neil inside its quoted literal as
            // 'O''Neil'.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        ///添加设计图
        /// </summary>
        /// <param name="designChartInfo">设计图信息</param>
        /// <returns></returns>
        public int InsertChartInfo(DesignChartInfo designChartInfo)
        {
            DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
            // A null argument returns -1 without touching the database, so callers can tell it
            // apart from a count of zero rows.
            if (designChartInfo != null)
            {
                string sql = string.Format("insert into DESIGNDCHARTINFO (PROJECTNAME,PROJECTNUM,CASENUM,DESIGNCHART,DESIGNDATE,DESIGNER,DESIGNDEPT) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}')",
                    SqlValue(designChartInfo.ProjectName), SqlValue(designChartInfo.ProjectNum), SqlValue(designChartInfo.CaseNum), SqlValue(designChartInfo.Designchart),
                    SqlValue(designChartInfo.DesignDate), SqlValue(designChartInfo.Designer), SqlValue(designChartInfo.DesignDept));
                int num = dh.ExecuteNonQuery(sql);
                // Marks the owning project as having a design chart, matching the project on both
                // name and number.
                string s=string.Format("update PROJECTBASEINFO set ISHASDESIGNCHART='是' where PROJECTNAME='{0}' and PROJECTNUM='{1}'",SqlValue(designChartInfo.ProjectName),SqlValue(designChartInfo.ProjectNum));
                // The result adds both affected-row counts: 1 inserted plus 1 project updated
                // gives 2, and it gives 1 when no project matches.
                num += dh.ExecuteNonQuery(s);
                return num;
            }
            else
            {
                return -1;
            }
        }
         /// <summary>
        ///添加图纸审查信息
        /// </summary>
        /// <param name="designChartInfo">设计图信息</param>
        /// <returns></returns>
        public int InsertVerifyInfo(DesignChartInfo designChartInfo)
        {
            DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
            if (designChartInfo != null)
            {
                // Rows are matched by CASENUM rather than ID, so every chart row with that case
                // number receives the same verify values.
                string sql = string.Format("update DESIGNDCHARTINFO set VERIFYIDEA='{0}',VERIFYUPLOAD='{1}' where CASENUM='{2}'",SqlValue(designChartInfo.VerifyIdea),SqlValue(designChartInfo.VerifyUpload),SqlValue(designChartInfo.CaseNum));
                int num = dh.ExecuteNonQuery(sql);
                return num;
            }
            else
            {
                return -1;
            }
        }
         /// <summary>
        ///添加最终图纸信息
        /// </summary>
        /// <param name="designChartInfo">设计图信息</param>
        /// <returns></returns>
        public int InsertOutPutInfo(DesignChartInfo designChartInfo)
        {
            DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
            if (designChartInfo != null)
            {
                // Like InsertVerifyInfo, this updates existing rows by CASENUM instead of
                // inserting, so it only has an effect after InsertChartInfo has created the row.
                string sql = string.Format("update DESIGNDCHARTINFO set OUTPUTCHARTDATE='{0}',FINALDESIGNCHART='{1}' where CASENUM='{2}'", SqlValue(designChartInfo.OutputChartDate), SqlValue(designChartInfo.FinalDesignChart), SqlValue(designChartInfo.CaseNum));
                int num = dh.ExecuteNonQuery(sql);
                return num;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 查询设计图详情
        /// </summary>
        /// <param name="infoNum">设计图ID</param>
        /// <returns></returns>
        public DesignChartInfo GetChartInfo(int infoNum)
        {
            DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
            // infoNum is an int, so it goes straight into the statement without quotes.
            string sql = string.Format("select * from DESIGNDCHARTINFO where ID={0}", infoNum);
            DataTable result = dh.ExcuteDataTable(sql);
            // The ID check runs after the query, so a negative ID is still queried but always
            // yields null; when several rows match, only the first is used.
            if (result.Rows.Count > 0 && infoNum >= 0)
            {
                int id = Convert.ToInt32(result.Rows[0]["ID"]);
                string projectName = Convert.ToString(result.Rows[0]["PROJECTNAME"]);
                string projectNum = Convert.ToString(result.Rows[0]["PROJECTNUM"]);
                string caseNum = Convert.ToString(result.Rows[0]["CASENUM"]);
                string designChart = Convert.ToString(result.Rows[0]["DESIGNCHART"]);
                // This column is read with ToString() instead of Convert.ToString, so the stored
                // value's own string form is kept as the date text.
                string designDate = (result.Rows[0]["DESIGNDATE"]).ToString();
                string designer = Convert.ToString(result.Rows[0]["DESIGNER"]);
                string designDept = Convert.ToString(result.Rows[0]["DESIGNDEPT"]);
                       DesignChartInfo chartInfo=new DesignChartInfo()
                       {
                       Id=id,
                       ProjectName=projectName,
                       ProjectNum= projectNum,
                       CaseNum= caseNum,
                       Designchart= designChart,
                       DesignDate= designDate,
                       Designer=designer,
                       DesignDept= designDept
                       };
                    return chartInfo;
                }
            else
            {
                return null;
            }
           
        }
         /// <summary>
        /// 更新设计图信息
        /// </summary>
        /// <param name="infoNum">设计图ID</param>
        /// <param name="chartInfo">设计图信息</param>
        /// <returns></returns>
        public int UpdateChartInfo(int infoNum, DesignChartInfo chartInfo)
        {
            
           DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
           if (chartInfo != null && infoNum >= 0)
           {
               // All seven columns are overwritten, so any field left null in chartInfo is stored
               // as an empty string.
               string sqlStr = string.Format("update DESIGNDCHARTINFO set PROJECTNAME='{0}',PROJECTNUM='{1}',CASENUM='{2}',DESIGNCHART='{3}',DESIGNDATE='{4}',DESIGNER='{5}',DESIGNDEPT='{6}' where ID={7}", SqlValue(chartInfo.ProjectName), SqlValue(chartInfo.ProjectNum), SqlValue(chartInfo.CaseNum), SqlValue(chartInfo.Designchart), SqlValue(chartInfo.DesignDate), SqlValue(chartInfo.Designer), SqlValue(chartInfo.DesignDept), infoNum);
                int num = dh.ExecuteNonQuery(sqlStr);
                return num;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 删除设计图信息
        /// </summary>
        /// <param name="infoNum">设计图ID</param>
        /// <returns>删除结果 >0成功 </returns>
        public int DeleteChartInfo(int infoNum)
        {
            DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
            // Negative IDs return -1; otherwise the affected-row count is returned, which is 0
            // when no row has that ID.
            if (infoNum >= 0)
            {
                string sqlstr = string.Format("delete from DESIGNDCHARTINFO where ID={0}", infoNum);
                int result = dh.ExecuteNonQuery(sqlstr);
                return result;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 查询设计图详情列表
        /// </summary>
        /// <param name="projectName">项目名称</param>
        /// <param name="projectNum">项目编号</param>
        /// <returns>详情列表</returns>
        public List<DesignChartInfo> GetChartInfoByCondition(string projectName, string projectNum)
        {
            DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
            List<DesignChartInfo> chartInfoList = new List<DesignChartInfo>();
            string sqlStr = "select * from DESIGNDCHARTINFO";
            string condition = "";
            // Whitespace-only arguments count as absent, so they add no filter.
            bool isHaveName = !String.IsNullOrWhiteSpace(projectName);
            bool isHaveNum = !String.IsNullOrWhiteSpace(projectNum);
            if (isHaveName)                                      //如果“项目名称”条件不为空则加入查询条件
            {
                // The check keeps " and " only between clauses, never before the first one.
                if (!String.IsNullOrWhiteSpace(condition))      //如果如果查询条件不为空则添加“and”符号
                {
                    condition += string.Format(" and PROJECTNAME='{0}'", SqlValue(projectName));
                }
                else
                {
                    condition += string.Format("PROJECTNAME='{0}'", SqlValue(projectName));
                }
            }
            if (isHaveNum)                                    //如果“项目编号”条件不为空则加入查询条件
            {
                if (!String.IsNullOrWhiteSpace(condition))      //如果如果查询条件不为空则添加“and”符号
                {
                    condition += string.Format(" and PROJECTNUM='{0}'", SqlValue(projectNum));
                }
                else
                {
                    condition +=string.Format("PROJECTNUM='{0}'", SqlValue(projectNum));
                }
            }
            if (!string.IsNullOrWhiteSpace(condition))
            {
                // With name "A" and number "B" this gives "select * from DESIGNDCHARTINFO where
                // PROJECTNAME='A' and PROJECTNUM='B'"; with neither, every row is returned.
                sqlStr = sqlStr + " where " + condition;
            }
            DataTable result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlStr);
            for (int i = 0; i < result.Rows.Count; i++)
            {
                DataRow dr = result.Rows[i];
                // Mapper.ToEnity builds the object from the row's columns, so unlike GetChartInfo
                // every mapped column is filled.
                DesignChartInfo temp = (DesignChartInfo)Mapper.ToEnity(dr, typeof(DesignChartInfo));
                chartInfoList.Add(temp);
            }
            return chartInfoList;
        }

        public List<DesignChartInfo> getDesignCharts(int pageSize, int pageIndex, string sortFields, string direction, string where = "", int type = 0)
        {
            string sqlStr = "";
            List<DesignChartInfo> chartInfoList = new List<DesignChartInfo>();
            // The type code picks which Mapper builder makes the paging SQL; all of them get the
            // same table, "id" key, sort and where arguments, and any other type leaves sqlStr
            // empty.
            if (type == 0)
            {
                sqlStr = Mapper.createSelectWithPaggingSqlStr("DESIGNDCHARTINFO", pageSize, pageIndex, "id", sortFields, direction, where);
            }
            else if (type == 1)
            {
                sqlStr = Mapper.createSelectWithPaggingSqlStrForDoingAndDoneBox("DESIGNDCHARTINFO", pageSize, pageIndex, "id", sortFields, direction, where);
            }
            else if (type == 2)
            {
                sqlStr = Mapper.createSelectWithPaggingSqlStrForFinishedBox("DESIGNDCHARTINFO", pageSize, pageIndex, "id", sortFields, direction, where);
            }
            else if (type == 3)
            {
                sqlStr = Mapper.createSelectWithPaggingSqlStrForDesignPrjBox("DESIGNDCHARTINFO", pageSize, pageIndex, "id", sortFields, direction, where);
            }
            DataTable result = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlStr);
            for (int i = 0; i < result.Rows.Count; i++)
            {
                DataRow dr = result.Rows[i];
                DesignChartInfo temp = (DesignChartInfo)Mapper.ToEnity(dr, typeof(DesignChartInfo));
                chartInfoList.Add(temp);
            }
            return chartInfoList;
        }

        public int GetRecordCount(string where = "")
        {
            // An empty where returns 0 without querying, so this method never counts the whole
            // table.
            if (!string.IsNullOrWhiteSpace(where))
            {
                int recordCount = 0;
                string sql = "";
                where = "select count(*) from DESIGNDCHARTINFO where " + where;
                object result = DatabaseHelper.BusinessDBInstance.ExecuteScalar(where, ref sql);
                // Convert.ToInt32 turns the scalar result into the count; a null result gives 0.
                recordCount = Convert.ToInt32(result);
                return recordCount;
            }
            return 0;
        }
        public int GetDesignPrjWorkRecordCount(string sql)
        {
            // sql must be a complete count statement; it is run exactly as given.
            if (!string.IsNullOrWhiteSpace(sql))
            {
                int recordCount = 0;
                string sqlSelect = "";
                object result = DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql, ref sqlSelect);
                recordCount = Convert.ToInt32(result);
                return recordCount;
            }
            return 0;
        }
    }
}
