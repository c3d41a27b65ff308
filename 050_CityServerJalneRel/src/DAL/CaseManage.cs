/*
 * Exports the patrol points of one plan to an Excel file and returns the file's path. It first
 * makes sure CIV_PATROL_PLAN_POINT has a 是否选中 column, then parses the plan ID. It runs two
 * queries: one for the point rows, with Position split into two coordinates, and one for the
 * distinct LayerName values. Both results go to Robot.ExportOper.Export2Excel. Each failure
 * returns early with a status code and 导出失败 in results.say.
 */
namespace CityServer.JalneRel.DAL
{
    using CityServer.Lawer;
    using CityServer.JalneRel.Model;
    using Robot;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using TelnoDex;
    using System.Collections.Generic;

    public  class CaseManage
    {
        /// <summary>
        /// On success getMe holds the single generated file path. A bad plan ID or failed query
        /// gives "-0002", and an empty path from the export gives "-0001".
        /// </summary>
        public   Results<string> ExportImportData(string planID)
        {
            Results<string> results = new Results<string>();//返回结果
            string errMsg = "";
            string statusCode = "0000";
            //1查数据
            //判断是否有是否选中字段
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN_POINT", "是否选中", ref errMsg))
            {
                // This runs before planID is parsed, so a request with an invalid plan ID can
                // still add the column.
                string sqlstr1 = "alter Table CIV_PATROL_PLAN_POINT add 是否选中 varchar(50)";
                
              DatabaseHelper.Instance.ExecuteNonQuery(sqlstr1);
            }
            long planIDValue;
            // Formatting the parsed long rather than the raw string means the SQL text receives
            // only a number.
            if (!long.TryParse(planID, out planIDValue))
            {
                results.say.statusCode = "-0002";
                results.say.errMsg = "导出失败";
                return results;
            }
            // STRING_SPLIT breaks Position at commas, and row_number numbers the parts; parts 1
            // and 2 become 横坐标 and 纵坐标, so "120.5,30.2" yields 120.5 and 30.2.
            string sqlstr = string.Format(@"select FieldValue as 编号,
                            (select value from(SELECT
                                value,row_number()over(order by (select 1)) as r
                            FROM 
                                STRING_SPLIT(Position, ','))t where t.r=1) as 横坐标,
                            (select value from(SELECT
                                value,row_number()over(order by (select 1)) as r
                            FROM 
                                STRING_SPLIT(Position, ','))t where t.r=2) as 纵坐标
                            ,Remark as 位置,LayerName as 巡检对象 from [CIV_PATROL_PLAN_POINT] where [PlanId]={0}",planIDValue);
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlstr,ref errMsg );
            // errMsg is passed by ref, and any non-empty text left in it after the call is treated
            // as failure.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                results.say.statusCode = "-0002";
                results.say.errMsg = "导出失败";
                return results;
            }
            //导出
            string sqlstrY = string.Format(@"select LayerName from [CIV_PATROL_PLAN_POINT] where [PlanId]={0} group by LayerName",planIDValue);
            DataTable dtY = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlstrY, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                results.say.statusCode = "-0002";
                results.say.errMsg = "导出失败";
                return results;
            }

            List<string> ylst = new List<string>();
            foreach (DataRow dr in dtY.Rows)
            {
                ylst.Add(DBTool.ToString(dr["LayerName"]));
            }

            // The file name is 导入详情表 followed by Utils.ToMilliseconds1970(DateTime.Now).
            // Export2Excel overwrites statusCode and errMsg through its out parameters, but
            // neither is copied into results.
            string filePath = Robot.ExportOper.Export2Excel(dt, "导入详情表"+Utils.ToMilliseconds1970(DateTime.Now), "巡检对象", ylst, out statusCode, out errMsg, null);
            // Only a null or blank path counts as failure here.
            if(string.IsNullOrWhiteSpace(filePath))
            {
                results.say.statusCode = "-0001";
                results.say.errMsg = "导出失败";
                return results;
            }
            results.getMe.Add(filePath);
            return results;
        }
    
    }
}
