/*
 * Builds per-user trace fence rows for patrol tasks. CreatePatrolTraceFence creates
 * CIV_TRACE_FENCE with its column defaults when the table is missing. It then looks up each listed
 * task's code, user ids and the polygon of its plan's area, and inserts one row per task and user,
 * all sent as one batch. A batch error message is written to the log.
 */
using System;
using System.Text;
using System.Data;
using Robot;
using CityServer.DataTypes;
using CityServer.LogManager;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard
{
    public class TraceFenceOper
    {

        /// <summary>
        /// taskIds is a comma-separated id list; entries that are not whole numbers are dropped.
        /// </summary>
        internal static void CreatePatrolTraceFence(String taskIds)
        {
            String Msg = "";
            //如果表不存在则创建表
            if (!DatabaseHelper.Instance.ExistTable("CIV_TRACE_FENCE", out Msg))
            {
               
                String sql = @"CREATE TABLE [dbo].[CIV_TRACE_FENCE](
	                                    [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                    [任务编号] [varchar](50) NULL,
	                                    [区域坐标] [varchar](5000) NULL,
	                                    [用户ID] [bigint] NULL,
	                                    [是否执行] [int] NULL,
	                                    [是否删除] [int] NULL)";

                DatabaseHelper.Instance.ExecuteNonQuery(sql);
                // The defaults make new rows active (是否执行 1) and not deleted (是否删除 0).
                DatabaseHelper.Instance.ExecuteNonQuery(@"ALTER TABLE [dbo].[CIV_TRACE_FENCE] ADD  CONSTRAINT [DF_CIV_TRACE_FENCE_是否执行]  DEFAULT ((1)) FOR [是否执行]");
                DatabaseHelper.Instance.ExecuteNonQuery(@"ALTER TABLE [dbo].[CIV_TRACE_FENCE] ADD  CONSTRAINT [DF_任务圈内活动表_是否删除]  DEFAULT ((0)) FOR [是否删除]");
            }//  end if



            #region 执行sql
            // Rebuilds the id list from parsed numbers only, e.g. "12, x,7" becomes "12,7", so
            // only digits reach the IN clause.
            StringBuilder idBuilder = new StringBuilder();
            foreach (String id in (taskIds ?? "").Split(','))
            {
                long taskId;
                if (!long.TryParse(id.Trim(), out taskId))
                    continue;
                if (idBuilder.Length > 0)
                    idBuilder.Append(',');
                idBuilder.Append(taskId);
            }//  end foreach
            String Sql = @" select T1.CODE,T1.[UserIDs],T3.[AreaPolygon] 
                             from [CIV_PATROL_TASK] T1 join [CIV_PATROL_PLAN] T2 on T1.[PlanID]=T2.ID
                             join [CIV_PATROL_AREA] T3 on T2.[AreaID] = T3.ID
                             where T1.ID in (" + idBuilder.ToString() + ")";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(Sql);
            // No matching task means nothing to insert.
            if (table == null || table.Rows.Count == 0)
            {
                return;//没有查到任务
            }//  end if
            #endregion
            #region 生成电子围栏
            

            //查询出巡检范围,巡检人员
            Sql = "";
            foreach (DataRow row in table.Rows)
            {
                String taskCode = DBTool.ToString(row["Code"]);//编号
                String userIds = DBTool.ToString(row["UserIDs"]);//用户编号集合
                String areaPolygon = DBTool.ToString(row["AreaPolygon"]);//巡检区域(多边形)

                // Leading and trailing commas are trimmed first, e.g. ",5,9," yields users 5 and
                // 9; blank or non-numeric entries are skipped.
                String[] userIdArray = userIds.Trim(',').Split(',');
                foreach (String userId in userIdArray)
                {
                    if(String.IsNullOrWhiteSpace(userId))
                        continue;
                    long userIdValue;
                    if (!long.TryParse(userId.Trim(), out userIdValue))
                        continue;
                    // Quotes in the task code and polygon are doubled; both flags are written
                    // explicitly with the same values as the column defaults.
                    Sql += @"insert into [CIV_TRACE_FENCE]
                               ([任务编号] ,[区域坐标],[用户ID],[是否执行],[是否删除])
                                values('" + (taskCode ?? "").Replace("'", "''") + @"','" + (areaPolygon ?? "").Replace("'", "''") + @"'," + userIdValue + @",1,0);";
                }//  end foreach
            }//  end for
            
            // All inserts run in one call; a non-empty Msg afterwards is logged together with the
            // client IP.
            DatabaseHelper.Instance.ExecuteNonQueryMul(Sql, ref Msg);
            if (!String.IsNullOrWhiteSpace(Msg))
                Logger.Append(DateTime.Now, "生成电子围栏", "CreatePatrolTraceFence", 1, "电子围栏生成失败", "失败原因：" + Msg + "；", DBTool.GetClientIP());        
        }
        #endregion
    }
}
