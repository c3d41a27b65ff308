/*
 * Reads well water level inspection data for one part of StatisticsManageOper.
 * GetPipelineWaterLevelList filters inspection records joined to patrol task points, counts the
 * matches, optionally pages them, and maps the rows into record objects. GetSMstatisticsInfo
 * totals streets, planned points and completed points for tasks in a date range.
 * GetSMstatisticsInfo1 lists the distinct locations that have a positive pressure height. Each
 * method builds its SQL by concatenating strings, with caller values passed through EscapeSql, and
 * database errors come back through errMsg out parameters.
 */
using CityServer.Lawer;
using System.Collections.Generic;
using System;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 获得井水位定期检查记录列表
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="location">位置</param>
        /// <param name="department">部门</param>
        /// <param name="patrolMan">巡查人员</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>井水位定期检查记录列表</returns>
        public List<PipelineWaterLevelRecordInfo> GetPipelineWaterLevelList(int pageSize, int pageIndex, string dateFrom, string dateTo,
            string location, string department, string patrolMan, out int totalNum, out string statusCode, out string errMsg)
        {
            // "0000" stays the status unless the data query fails.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string sql = "";
            List<PipelineWaterLevelRecordInfo> listResult = new List<PipelineWaterLevelRecordInfo>();

            //构造sql语句
            sql = @"select * from (select A.* from 井水位定期检查记录表 A join CIV_PATROL_TASK_POINT B on A.ID = B.FeedbackID and A.GIS编号 = B.FieldValue) T where 1=1 ";
            // The date filter applies only when both bounds are given, and both ends are inclusive
            // here.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(@"  and 反馈时间>='{0}' and 反馈时间<='{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(location))
            {
                sql += string.Format(@"  and 位置='{0}'", EscapeSql(location));
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(@"  and 反馈人部门='{0}'", EscapeSql(department));
            }
            if (!string.IsNullOrWhiteSpace(patrolMan))
            {
                sql += string.Format(@"  and 反馈人='{0}'", EscapeSql(patrolMan));
            }

            // The count runs on the filtered but unpaged query, so totalNum is the total number of
            // matches, not the size of the page. The errMsg from this call is overwritten by the
            // data query below.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            //加上排序
            if (pageSize > 0 && pageIndex > 0)
            {
                // Example: pageSize 20 and pageIndex 3 give startIndex 41 and endIndex 61, which
                // are passed to GetPagedQuerySql2 with ID as the key.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "ID", startIndex, endIndex, true);
            }
            else
            {
                // Without valid paging values, every matching row is returned, highest ID first.
                sql += " order by ID desc";
            }


            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // On failure the caller gets an empty list with status "1008", and a fixed message
            // replaces the database error text.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return listResult;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    PipelineWaterLevelRecordInfo recordObj = new PipelineWaterLevelRecordInfo();
                    recordObj.ID = DBTool.ToInt(row["ID"]);
                    recordObj.位置 = DBTool.ToString(row["位置"]);
                    // Several properties read columns with other names: 编号 comes from GIS编号, 井深
                    // from 井底深, 管径 from 管段口径 and 检查人员 from 反馈人.
                    recordObj.编号 = DBTool.ToString(row["GIS编号"]);
                    recordObj.GIS坐标 = DBTool.ToString(row["GIS坐标"]);
                    recordObj.水至路面 = DBTool.ToDouble(row["水至路面"]);
                    recordObj.水位 = DBTool.ToDouble(row["水位"]);
                    recordObj.带压高度 = DBTool.ToDouble(row["带压高度"]);
                    recordObj.井深 = DBTool.ToDouble(row["井底深"]);
                    recordObj.管径 = DBTool.ToDouble(row["管段口径"]);
                    recordObj.运行状况 = DBTool.ToString(row["运行状况"]);
                    recordObj.检查人员 = DBTool.ToString(row["反馈人"]);
                    // Paged results use DBTool's default date format, while unpaged results carry
                    // the full timestamp down to seconds.
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        recordObj.检查时间 = DBTool.ToDateString(row["反馈时间"]);
                    }
                    else
                    {
                        recordObj.检查时间 = DBTool.ToDateString(row["反馈时间"], "yyyy/MM/dd HH:mm:ss");
                    }
                    recordObj.备注 = DBTool.ToString(row["备注"]);
                    listResult.Add(recordObj);
                }
            }
            return listResult;
        }

        /// <summary>
        /// Always returns exactly three counts in this order: distinct Remark values as 街道数, point
        /// rows as 计划数, and the sum of IsFeedback as 完成数.
        /// </summary>
        public List<int> GetSMstatisticsInfo(string dateFrom, string dateTo, out string errMsg)
        {    
            errMsg = "";         
            List<int> result = new List<int>();         
            //构造sql语句
            string sql1 = "select * from CIV_PATROL_TASK where IsExist=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Selects tasks that overlap the range: they end on or after dateFrom and start
                // before dateTo.
                sql1 += string.Format(@"  and EndTime>='{0}' and StartTime<'{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            // Only one LayerName passes the inner filter, so the group by yields at most one row.
            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@" select COUNT(distinct p.Remark)街道数,COUNT(p.ID)计划数,sum(IsFeedback)完成数
                         from ({0}) t join 
                         (select * from CIV_PATROL_TASK_POINT where LayerName='井水位定期检查')p on t.id=p.taskID
                         group by LayerName", sql1), out errMsg);
            if (dt != null && dt.Rows.Count > 0)
            {
                result.Add(DBTool.ToInt(dt.Rows[0]["街道数"]));
                result.Add(DBTool.ToInt(dt.Rows[0]["计划数"]));
                result.Add(DBTool.ToInt(dt.Rows[0]["完成数"]));
            }
            // If the table is null or empty, three zeros are added, so callers can always read
            // indexes 0 to 2.
            if (dt == null || dt.Rows.Count == 0)
            {
                result.Add(0);
                result.Add(0);
                result.Add(0);
            }

            return result;
        }

        public List<string> GetSMstatisticsInfo1(string dateFrom, string dateTo, out int num, out string errMsg)
        {
            errMsg = "";
            num = 0;
            List<string> listResult = new List<string>();
            //构造sql语句
            string sql = " select distinct 位置 from 井水位定期检查记录表 where 1=1 and 带压高度>0 and (位置 is not null and 位置!='')";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The upper date bound is exclusive here, unlike in GetPipelineWaterLevelList.
                sql += string.Format(@"  and 反馈时间>='{0}' and 反馈时间<'{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }          
            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "数据库查询错误！";
                return listResult;
            }
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string area = DBTool.ToString(dt.Rows[i]["位置"]);
                    listResult.Add(area);
                }
                // num equals the number of returned locations and stays 0 when none match.
                num = dt.Rows.Count;
            }
            return listResult;
        }

        private static string EscapeSql(string value)
        {
            // A null value is returned as null. Each single quote is doubled so that the value
            // stays inside its quoted SQL literal, for example a'b becomes a''b.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
