/*******************************************************************
文件名：CaseOptimizationOper.cs
说明： 检测[LANDFLOWGLOB]表与[CIV_NOW_LANDFLOWGLOB]表中“案件编号”是否存在同一值，
        只有在不存在的情况下才能运行[LANDFLOWGLOB]表数据更新[CIV_NOW_LANDFLOWGLOB]表数据
*****************************************************************/
using System;
using Robot;
using CityWorkFlow;
using CityWorkFlow.Module;

namespace TelnoDex.DAL.CaseOptimization
{
    /// <summary>
    /// Static helper that rebuilds one case's row in CIV_NOW_LANDFLOWGLOB from LANDFLOWGLOB; its
    /// two flags are set once, when the type is first used.
    /// </summary>
    public static class CaseOptimizationOper
    {
        /// <summary>
        /// g过数据字典中配置CIV_NOW_LANDFLOWGLOB来控制是否取消触发器
        /// </summary>
        public static bool ManualUpdateCIV_NOW_LANDFLOWGLOB = false;
        /// <summary>
        /// [CIV_NOW_LANDFLOWGLOB]表存在
        /// </summary>
        public static bool IsAllowed = false;
        static CaseOptimizationOper()
        {
            string errMsg;
            // IsAllowed stays false when the table is missing, which makes UpdateNowLandflowglob
            // return at once for the life of the process.
            IsAllowed = DatabaseHelper.Instance.ExistTable("CIV_NOW_LANDFLOWGLOB", out errMsg);
            // Only the exact dictionary value "1" turns on manual mode; any other value, including
            // null, leaves automatic syncing on.
            ManualUpdateCIV_NOW_LANDFLOWGLOB = "1" == WorkFlowSupport.getDataDictValue("ManualUpdateCIV_NOW_LANDFLOWGLOB");
        }
        /// <summary>
        /// 案件更新在退回、作废、暂存+办结等情况下，动态更新并同步到[CIV_NOW_LANDFLOWGLOB]中
        /// </summary>
        /// <param name="caseNo"></param>
        public static void UpdateNowLandflowglob(string caseNo)
        {
            // A blank case number, a missing target table or manual mode each end the call before
            // any statement runs.
            if (string.IsNullOrWhiteSpace(caseNo) || !IsAllowed || ManualUpdateCIV_NOW_LANDFLOWGLOB) return;
            string errMsg = "";
            // Single quotes are doubled because the case number is placed inside the quoted
            // literals of the three statements below.
            caseNo = caseNo.Replace("'", "''");

            //区分案件编号类型
            string sql = "";

            //先删除之前[CIV_NOW_LANDFLOWGLOB]表中的数据
            string del_sql = "delete from [CIV_NOW_LANDFLOWGLOB] where 案件编号 ='" + caseNo + "'";
            // Deleting first means the insert below never adds a second row for the case; if no
            // source row qualifies, the case is left with no row at all.
            DatabaseHelper.Instance.ExecuteNonQuery(del_sql, out errMsg);

            //是否有可插入的数据
            sql = @"SELECT * FROM (SELECT *, Row_Number() OVER(
                 partition BY landEx.案件编号 ORDER BY landEx.ID0 DESC) AS b
                 FROM  LANDFLOWGLOB landEx where(已办事件 IS NOT NULL and 历史标志 = 1)
                 or(已办事件 IS NULL and 历史标志 = 0) or(历史标志 = 16 and 已办事件 is NULL)
                 or(历史标志 = 1 and 已办事件 is NULL) ) t21 where b = 1 and 案件编号 = '" + caseNo + "'";
            // Per case number, the ranking keeps the row with the highest ID0 among rows whose
            // 历史标志/已办事件 pair matches one of the four listed combinations; b = 1 selects it. E.g.
            // matching rows with ID0 10 and 12 leave only 12.
            if (DatabaseHelper.Instance.GetRecordCount(sql, out errMsg) < 1)
            {
                return;
            }

            //查询符合规则的插入表中
            string sUpdateToInsert = @"insert into [CIV_NOW_LANDFLOWGLOB] ([ID0],[案件编号],[案件名称],[流程ID],[活动ID]
                                ,[承办人ID],[承办意见],[承办时间],[备注],[历史标志],[现状标志],[案件状态]
                                ,[已办事件],[主承办人],[PRESTEP],[STATES],[移交方向],[办结时间])
                                (SELECT [ID0],[案件编号],[案件名称],[流程ID],[活动ID],[承办人ID],[承办意见],[承办时间],[备注]
                                ,[历史标志],[现状标志],[案件状态],[已办事件],[主承办人],[PRESTEP],[STATES],[移交方向],[办结时间]
                                  FROM (SELECT *, Row_Number () OVER (partition BY landEx.案件编号 ORDER BY landEx.ID0 DESC ) AS b
			                      FROM  LANDFLOWGLOB landEx  where (已办事件 IS NOT NULL and 历史标志 = 1)  or (已办事件 IS NULL and 历史标志 = 0 )
                                  or (历史标志=16 and 已办事件 is NULL)   or (历史标志=1 and 已办事件 is NULL) )  t21 where b=1 and 案件编号 = '" + caseNo + "')";

            // Uses the same filter and ranking as the count query, so the one counted row is the
            // one copied, column by column.
            DatabaseHelper.Instance.ExecuteNonQuery(sUpdateToInsert, out errMsg);
        }
    }
}
