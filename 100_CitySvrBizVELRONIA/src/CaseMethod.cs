/*
 * Builds, without running it, the text of a SQL query that lists work orders with their flow start
 * time, linked event data and GIS coordinates. It first looks up the user's name, then reads the
 * configured GIS layer list and unions one coordinate table per layer into a derived table joined
 * to the events. It then appends optional date-range and keyword filters. The caller receives the
 * SQL string, or null when the layer list cannot be read.
 */
using System;
using Robot;
using CityServer.Lawer;
using System.Data;
namespace CitySvr_Biz_VELRONIA
{
    public class CaseMethod
    {
        #region 方法
        /// <summary>
        /// 获取事件盒子
        /// </summary>
        /// <returns></returns>
        public static string GetEventBoxSql(string ipDB,string DataBase,string userId,string station,string eventInfo,string dateFrom,string dateTo)
        {
            string strErr = "";

            //工号信息
            string sql1 = string.Format(
                   @"select 名称 from dbo.FLOW_USERS where 用户ID = '{0}'", EscapeSql(userId));
            // Rows[0] throws when no user matches userId. The name read here is not used anywhere
            // in the query.
            string patrolMan = DatabaseHelper.Instance.ExecuteDataTable(sql1).Rows[0][0].ToString();
 
            // The base select ends after the event join; the GIS join, the where clause and the
            // filters are all appended below in that order.
            string workOrder = string.Format(@"select t1.工单编号,t1.整改处理时限,t1.反馈时间,t1.需整改项,t1.整改情况,t1.备注,t1.现场照片,t1.整改单位,t1.整改人员,t1.审核意见 as 工单状态,t2.开始时间 as 承办时间,t4.GIS图层,t4.GIS编号,t4.巡检计划名称,t1.整改时间 as 更新时间,gis.X坐标,gis.Y坐标,gis.位置
                                                from dbo.绍兴整改工单表 t1    
                                                left join  dbo.工单流程状态表 t2 on t1.工单编号=t2.工单编号 
                                                left join dbo.绍兴整改事件表 t4  on t2.事件编号=t4.事件编号 
                                                ");
            // Each returned FCLSID selects a table named MA plus that id in the ipDB database, and
            // Name becomes the GIS图层 label used to match t4.GIS图层.
            string sql2 = string.Format("select FCLSID,Name from {0}.{1}.MPDB_FCLS where Name in ('消防栓','管段','用户阀门','主控阀门','留口阀门','排泥阀','管桥','排气阀','止回阀')",
                ipDB, DataBase);//管件改为阀门类型
            DataTable gisTable = DatabaseHelper.Instance.ExecuteDataTable(sql2, strErr);
            if (gisTable == null || strErr != "")
            {
                strErr = "EX1004:获取GIS列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            // The first row opens "left join (select … union" and middle rows add "select …
            // union". The last row adds a select, closes the derived table as gis and adds "where"
            // plus station, so station must be a complete predicate. With three layers A, B, C
            // this gives "left join (select A union select B union select C ) gis on … where
            // station". With zero layers no join and no where clause are appended.
            for (int i = 0; i < gisTable.Rows.Count; i++)
            {
                if (i == 0 && i != gisTable.Rows.Count - 1)
                {
                    workOrder += string.Format(@" left join (select convert(varchar,编号) 编号,X坐标,Y坐标,位置,'{2}' as GIS图层 from {0}.dbo.MA{1} union",
                        ipDB, gisTable.Rows[i][0], gisTable.Rows[i][1]);
                }
                else if (i == gisTable.Rows.Count - 1)
                {
                    // With a single layer, the same row both opens and closes the derived table,
                    // with no union.
                    if (i == 0)
                    {
                        workOrder += string.Format(@" left join (select convert(varchar,编号) 编号,X坐标,Y坐标,位置,'{3}' as GIS图层 from {0}.dbo.MA{1} ) gis on t4.GIS编号=gis.编号 and t4.GIS图层=gis.GIS图层 where  {2} ",
                        ipDB, gisTable.Rows[i][0], station, gisTable.Rows[i][1]);
                    }
                    else
                    {
                        workOrder += string.Format(@" select convert(varchar,编号) 编号,X坐标,Y坐标,位置,'{3}' as GIS图层 from {0}.dbo.MA{1} ) gis on t4.GIS编号=gis.编号 and t4.GIS图层=gis.GIS图层 where  {2} ",
                        ipDB, gisTable.Rows[i][0], station, gisTable.Rows[i][1]);
                    }
                }
                else
                {
                    workOrder += string.Format(@" select convert(varchar,编号) 编号,X坐标,Y坐标,位置,'{2}' as GIS图层 from {0}.dbo.MA{1} union",
                        ipDB, gisTable.Rows[i][0], gisTable.Rows[i][1]);
                }
            }
            // The date filter is added only when both bounds are present. A bound that fails to
            // parse is left as DateTime.MinValue.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime startTime = new DateTime();
                DateTime endTime = new DateTime();
                DateTime.TryParse(dateFrom, out startTime);
                DateTime.TryParse(dateTo, out endTime);
                // One day is added to the end date so that the strict less-than still keeps
                // everything started on the last day. An end date of day D becomes midnight of
                // D+1.
                endTime = endTime.AddDays(1);
                workOrder += string.Format(" and t2.开始时间 > '{0}' and t2.开始时间 < '{1}' ",
                startTime.ToString(), endTime.ToString());
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The trimmed keyword is matched as a substring against the order number, the
                // person and the unit, combined with OR.
                workOrder += string.Format(" and( t1.工单编号 like '%{0}%' or t1.整改人员 like '%{0}%' or t1.整改单位 like '%{0}%') ", EscapeSql(eventInfo));
            }

            return workOrder;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal. A null object
        /// becomes an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        #endregion
    }
}
