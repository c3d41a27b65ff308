/*
 * Keeps the table CIV_NOW_LANDFLOWGLOB holding, for a given case, one row copied from
 * LANDFLOWGLOB. A static constructor checks once whether that table exists and stores the answer
 * in IsAllowed, and UpdateNowLandflowglob does nothing while that flag is false. For a case number
 * it first deletes the case's row, then counts qualifying LANDFLOWGLOB rows, and only when there
 * is one inserts the row with the highest ID0.
 */
using System;
using System.Linq;
using Robot;

namespace CityServer.TELRALIA.DAL
{
    class CaseOptimization
    {
        public static class CaseOptimizationOper
        {
            /// <summary>
            /// 是否开启燃气现在状态表
            /// </summary>
            public static bool IsAllowed = false;
            static CaseOptimizationOper()
            {
                string err = "";
                // The error text is not used; if the table is absent, every later update returns
                // at once.
                CaseOptimizationOper.IsAllowed = DatabaseHelper.Instance.ExistTable("CIV_NOW_LANDFLOWGLOB", out err);
            }
            /// <summary>
            /// 更新现状表
            /// </summary>
            public static void UpdateNowLandflowglob(string caseNo)
            {
                if (string.IsNullOrWhiteSpace(caseNo) || !IsAllowed)
                {
                    return;
                }
                string err = "";
                // Doubling each single quote keeps the case number inside the quoted SQL literal,
                // so A'1 becomes A''1.
                string safeCaseNo = caseNo.Replace("'", "''");
                //把指定案件从表中删掉
                string deleteStr = $@"delete from [CIV_NOW_LANDFLOWGLOB] where 案件编号 ='{safeCaseNo}'";
                // Deleting before the count means a case with no qualifying row ends with no row
                // in the table, and a repeated call does not leave a duplicate.
                DatabaseHelper.Instance.ExecuteNonQuery(deleteStr, ref err);
                //查询该案件ID是否存在，不存在返回
                string querystr = $@"SELECT * FROM (SELECT *, Row_Number() OVER(
                 partition BY landEx.案件编号 ORDER BY landEx.ID0 DESC) AS b
                 FROM  LANDFLOWGLOB landEx where(已办事件 IS NOT NULL and 历史标志 = 1)
                 or(已办事件 IS NULL and 历史标志 = 0) or(历史标志 = 16 and 已办事件 is NULL)
                 or(历史标志 = 1 and 已办事件 is NULL) ) t21 where b = 1 and 案件编号 = '{safeCaseNo}'";
                // Row_Number is partitioned by 案件编号 and ordered by ID0 descending, so b = 1 picks
                // the highest ID0 among rows meeting any of the four flag conditions: if
                // qualifying rows have ID0 5 and 9, only 9 counts.
                if (DatabaseHelper.Instance.GetRecordCount(querystr, out err) < 1)
                {
                    return;
                }
                //往表里插入
                string sql = $@"insert into [CIV_NOW_LANDFLOWGLOB] ([ID0],[案件编号],[案件名称],[流程ID],[活动ID]
                                ,[承办人ID],[承办意见],[承办时间],[备注],[历史标志],[现状标志],[案件状态]
                                ,[已办事件],[主承办人],[PRESTEP],[STATES],[移交方向],[办结时间])
                                (SELECT [ID0],[案件编号],[案件名称],[流程ID],[活动ID],[承办人ID],[承办意见],[承办时间],[备注]
                                ,[历史标志],[现状标志],[案件状态],[已办事件],[主承办人],[PRESTEP],[STATES],[移交方向],[办结时间]
                                  FROM (SELECT *, Row_Number () OVER (partition BY landEx.案件编号 ORDER BY landEx.ID0 DESC ) AS b
			                          FROM  LANDFLOWGLOB landEx  where (已办事件 IS NOT NULL and 历史标志 = 1)  or (已办事件 IS NULL and 历史标志 = 0 )
                                  or (历史标志=16 and 已办事件 is NULL)   or (历史标志=1 and 已办事件 is NULL) )  t21 where b=1 and 案件编号 = '{safeCaseNo}')";
                // Reuses the same subquery, copying the listed columns of that single b = 1 row.
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                return;
            }
        }
    }
}
