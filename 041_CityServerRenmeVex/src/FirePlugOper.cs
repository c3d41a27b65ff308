/*
 * Builds statistics for hydrant flushing (消防栓放水) and valve testing per first-level area from
 * database tables. Every entry point resolves its areas the same way: the given area, otherwise
 * the areas REST.FetchOneLevelAreas returns for the business, and an exception when there are
 * none. For each area, GetLevelTwoAreaSql supplies a subquery of child area names, which is joined
 * against the equipment ledger so only tasks inside that area count. The 西客站 area skips this join
 * and reads the feedback table directly. Results carry status 0000, or 0001 with the first
 * exception's message while keeping any items already added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityServer.CaseCenter;

namespace CityServer.RenmeVex
{
    public class FirePlugOper
    {
        /// <summary>
        /// Doubles single quotes so a value can go inside quoted SQL and DataTable filter literals;
        /// null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Produces one FirePlugTask per area, with plan, finished and unfinished counts, a finish
        /// rate and the total flushed volume.
        /// </summary>
        public static Results<FirePlugTask> GetFirePlugTaskStatistic(string dateFrom,string dateTo, string oneLevelAreaName)
        {
            Results<FirePlugTask> res = new Results<FirePlugTask>();
            res.say.errMsg = "";
            res.say.statusCode = "0000";
            try
            {
                string bizName = "消防栓放水";
                List<string> areaNames = new List<string>();
                // A blank or whitespace area means all areas. Unlike the per-person method, 全部 is
                // not mapped to empty here and would be queried as a literal area name.
                if (!string.IsNullOrWhiteSpace(oneLevelAreaName))
                {
                    areaNames.Add(oneLevelAreaName);
                }
                if (areaNames.Count == 0)
                {
                    REST rest = new REST();
                    Results<string> resOneLevelArea = rest.FetchOneLevelAreas(bizName);
                    if(resOneLevelArea != null && resOneLevelArea.getMe.Count>0)
                    {
                        areaNames.AddRange(resOneLevelArea.getMe);
                    }
                }

                if(areaNames.Count == 0)
                {
                    throw new Exception("消防栓放水一级区域异常");
                }

                foreach(string oneLevelArea in areaNames)
                {
                    // 西客站 has no plan rows in this path. Every feedback record counts as both
                    // planned and finished, so finishRate is 1 when there is any record and 0
                    // otherwise. Each date bound on 到场时间 is optional and applied on its own.
                    if(oneLevelArea == "西客站")
                    {
                        string sql = "select * from 设备养护消防栓反馈表 where 1=1 ";
                        if (!string.IsNullOrWhiteSpace(dateFrom))
                        {
                            sql += $" and [到场时间]>='{SqlText(dateFrom)}'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateTo))
                        {
                            sql += $" and [到场时间]<='{SqlText(dateTo)}' ";
                        }
                        DataTable dtSQ = DataBaseHelper.ExecuteDataTable(sql);
                        FirePlugTask task = new FirePlugTask();
                        task.oneLevelAreaName = oneLevelArea;
                        task.planCount = dtSQ.Rows.Count;
                        task.finishCount = dtSQ.Rows.Count;
                        task.unFinishCount = 0;
                        task.finishRate = task.planCount == 0 ? 0 : 1;
                        task.fsl = GetFSL(dtSQ);
                        task.fsl = Math.Round(task.fsl, 2);
                        res.getMe.Add(task);
                    }
                    else
                    {
                        string sqlAreaExpression = GetLevelTwoAreaSql(oneLevelArea, bizName);
                        // Tasks are joined to the ledger by 计划ID and kept only when the ledger's
                        // 区域名称 is among the child areas. The record table is left-joined so tasks
                        // without feedback still count, with a null volume. A null 是否存在 counts as
                        // existing and a null 是否删除 as not deleted.
                        string sql = $@"  
                                  select T1.[计划ID],T1.[开始时间],T1.[结束时间],T1.[是否完成]
                                  ,T4.[放水量] from [消防栓任务表] T1
                                  join [消防栓台账表] T2 on T1.[计划ID]=T2.ID 
                                  join ({sqlAreaExpression}) T3 on T3.[区域名称]=T2.区域名称
                                  left join [设备养护消防栓记录表] T4 on T4.ID=T1.反馈ID
                                  where (T1.[是否存在]=1 or T1.[是否存在] is null)
                                  and   (T2.[是否删除]=0 or T2.[是否删除] is null)";
                        // The date filter applies only when both bounds are given. A task counts
                        // when its start or its end falls inside the inclusive range, so a task
                        // that starts before the range and ends after it is excluded.
                        if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                        {
                            sql += $@" and (
                                            (T1.开始时间 between '{SqlText(dateFrom)}' and '{SqlText(dateTo)}') 
                                             or 
                                            (T1.结束时间 between '{SqlText(dateFrom)}' and '{SqlText(dateTo)}')
                                            )";
                        }
                        DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                        FirePlugTask task = new FirePlugTask();
                        task.oneLevelAreaName = oneLevelArea;
                        // When no table comes back, the task is still added with its default
                        // counts.
                        if (dt != null)
                        {
                            task.planCount = dt.Rows.Count;
                            // For example, 8 rows with 3 where 是否完成=1 give finishCount 3,
                            // unFinishCount 5 and finishRate 0.375, rounded to four places.
                            task.finishCount = dt.Select("是否完成=1").Length;
                            task.unFinishCount = task.planCount - task.finishCount;
                            task.finishRate = task.planCount == 0 ? 0 : task.finishCount * 1.0 / task.planCount;
                            task.finishRate = Math.Round(task.finishRate, 4);
                            task.fsl = GetFSL(dt);
                            task.fsl = Math.Round(task.fsl, 2);
                        }
                        res.getMe.Add(task);
                    }
                }
            }
            catch(Exception error)
            {
                res.say.errMsg = error.Message;
                res.say.statusCode = "0001";
            }
            return res;
        }

        /// <summary>
        /// 获取消防栓放水量统计，不管是否完成
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static double GetFSL(DataTable dt)
        {
            // Sums 放水量 over every row, whether or not the task was completed. A null table gives
            // 0.
            float fsl = 0;
            if (dt == null)
            {
                return fsl;
            }
            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    // The empty catch skips any row whose value DBTool.ToFloat rejects. A table
                    // lacking the 放水量 column also lands here for every row, so its total is 0.
                    fsl += DBTool.ToFloat(dr["放水量"]);
                }
                catch (Exception)
                {
                }
            }
            return fsl;
        }

        /// <summary>
        /// Produces one FirePlugManTask per distinct person per area, with that person's finished
        /// and unfinished task counts.
        /// </summary>
        internal static Results<FirePlugManTask> GetFirePlugPersonTaskStatistic(string dateFrom, string dateTo, string oneLevelAreaName)
        {
            Results<FirePlugManTask> res = new Results<FirePlugManTask>();
            res.say.errMsg = "";
            res.say.statusCode = "0000";
            try
            {
                string bizName = "消防栓放水";
                // 全部 is treated as no area filter, so every first-level area is reported.
                if ("全部" == oneLevelAreaName)
                {
                    oneLevelAreaName = "";
                }
                List<string> areaNames = new List<string>();
                if (!string.IsNullOrWhiteSpace(oneLevelAreaName))
                {
                    areaNames.Add(oneLevelAreaName);
                }
                if (areaNames.Count == 0)
                {
                    REST rest = new REST();
                    Results<string> resOneLevelArea = rest.FetchOneLevelAreas(bizName);
                    if (resOneLevelArea != null && resOneLevelArea.getMe.Count > 0)
                    {
                        areaNames.AddRange(resOneLevelArea.getMe);
                    }
                }

                if (areaNames.Count == 0)
                {
                    throw new Exception("消防栓放水一级区域异常");
                }

                foreach (string oneLevelArea in areaNames)
                {
                    // For 西客站 the person is the record's 片区管网管理员. Every feedback record counts as
                    // finished, so unFinishCount is always 0 on this path.
                    if (oneLevelArea == "西客站")
                    {
                        string sql = "select * from 设备养护消防栓反馈表 where 1=1 ";
                        if (!string.IsNullOrWhiteSpace(dateFrom))
                        {
                            sql += $" and [到场时间]>='{SqlText(dateFrom)}'";
                        }
                        if (!string.IsNullOrWhiteSpace(dateTo))
                        {
                            sql += $" and [到场时间]<='{SqlText(dateTo)}' ";
                        }
                        DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                        List<string> names = new List<string>();
                        // Collects distinct names in first-seen order, so each person appears once
                        // per area.
                        foreach(DataRow dr in dt.Rows)
                        {
                            string name = DBTool.ToString(dr["片区管网管理员"]);
                            if (names.Contains(name))
                            {
                                continue;
                            }
                            names.Add(name);
                        }
                        foreach(string name in names)
                        {
                            FirePlugManTask man = new FirePlugManTask();
                            man.areaName = oneLevelArea;
                            man.taskMan = name;
                            // The name is escaped because DataTable filter expressions also use
                            // single-quoted literals; for example O'Neil is matched as 'O''Neil'.
                            man.finishCount = dt.Select("片区管网管理员='" + SqlText(name) + "'").Length;
                            man.unFinishCount = 0;
                            res.getMe.Add(man);
                        }
                    }
                    else
                    {
                        string sqlAreaExpression = GetLevelTwoAreaSql(oneLevelArea, bizName);
                        // Unlike the per-area statistic, only tasks with 审核状态 已分派 or 已完成 are
                        // counted here.
                        string sql = $@"  
                                select T1.[计划ID],T1.[开始时间],T1.[结束时间],T1.[是否完成]
                                ,T1.[任务养护人] from [消防栓任务表] T1
                                join [消防栓台账表] T2 on T1.[计划ID]=T2.ID 
                                join ({sqlAreaExpression}) T3 on T3.[区域名称]=T2.区域名称
                                where (T1.[是否存在]=1 or T1.[是否存在] is null)
                                and   (T2.[是否删除]=0 or T2.[是否删除] is null)
                                and (T1.[审核状态]='已分派' or T1.[审核状态]='已完成')";
                        if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                        {
                            sql += $@" and (
                                            (T1.开始时间 between '{SqlText(dateFrom)}' and '{SqlText(dateTo)}') 
                                             or 
                                            (T1.结束时间 between '{SqlText(dateFrom)}' and '{SqlText(dateTo)}')
                                            )";
                        }
                        DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                        if (dt == null)
                        {
                            // The exception message is the SQL text itself, and it ends up in
                            // errMsg.
                            throw new Exception(sql);
                        }
                        List<string> names = new List<string>();
                        foreach (DataRow dr in dt.Rows)
                        {
                            string name = DBTool.ToString(dr["任务养护人"]);
                            if (names.Contains(name))
                            {
                                continue;
                            }
                            names.Add(name);
                        }
                        foreach (string name in names)
                        {
                            FirePlugManTask man = new FirePlugManTask();
                            man.areaName = oneLevelArea;
                            man.taskMan = name;
                            // For example, a person with 5 rows, 2 of them with 是否完成=1, gets
                            // finishCount 2 and unFinishCount 3.
                            man.finishCount = dt.Select("任务养护人='" + SqlText(name) + "' and 是否完成=1").Length;
                            man.unFinishCount = dt.Select("任务养护人='" + SqlText(name) + "'").Length - man.finishCount;
                            res.getMe.Add(man);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                res.say.errMsg = error.Message;
                res.say.statusCode = "0001";
            }
            return res;
        }

        public static Results<string> GetFirePlugTaskFBDetailStatistic(string dateFrom, string dateTo, string oneLevelAreaName)
        {
            // Fixes the business to hydrant flushing and reuses the generic detail query.
            return GetTaskFBDetailStatistic("消防栓放水", dateFrom, dateTo, oneLevelAreaName);
        }

        /// <summary>
        /// 获取指定业务的任务详情
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="oneLevelAreaName"></param>
        /// <returns></returns>
        public static Results<string> GetTaskFBDetailStatistic(string bizName, string dateFrom, string dateTo, string oneLevelAreaName)
        {
            // Looks up the business's ledger, task and feedback table names, then returns one JSON
            // string per area holding that area's task rows joined to their feedback.
            Results<string> res = new Results<string>();
            res.say.errMsg = "";
            res.say.statusCode = "0000";
            try
            {
                // Only the first configuration row is used. No matching row raises 配置异常 for the
                // business.
                string sql = $@"  select [设备台账表],[设备任务表], [设备反馈表] from [设备养护配置表] T1
                                        left join [设备养护反馈配置表] T2 on T1.[业务名称]=T2.[业务名称]
                                        where T1.[业务名称]='{SqlText(bizName)}'";
                DataTable dtPeizhi = DataBaseHelper.ExecuteDataTable(sql);
                if (dtPeizhi == null || dtPeizhi.Rows.Count == 0)
                {
                    throw new Exception(bizName + "配置异常");
                }
                // These names come from configuration and go straight into the FROM and JOIN
                // clauses, so they must be valid table identifiers.
                string taskTable = DBTool.ToString(dtPeizhi.Rows[0]["设备任务表"]);
                string shebeiTable = DBTool.ToString(dtPeizhi.Rows[0]["设备台账表"]);
                string feedbackTable = DBTool.ToString(dtPeizhi.Rows[0]["设备反馈表"]);
                List<string> areaNames = new List<string>();
                if (!string.IsNullOrWhiteSpace(oneLevelAreaName))
                {
                    areaNames.Add(oneLevelAreaName);
                }
                if (areaNames.Count == 0)
                {
                    REST rest = new REST();
                    Results<string> resOneLevelArea = rest.FetchOneLevelAreas(bizName);
                    if (resOneLevelArea != null && resOneLevelArea.getMe.Count > 0)
                    {
                        areaNames.AddRange(resOneLevelArea.getMe);
                    }
                }

                if (areaNames.Count == 0)
                {
                    throw new Exception("消防栓放水一级区域异常");
                }

                foreach (string oneLevelArea in areaNames)
                {
                    string sqlAreaExpression = GetLevelTwoAreaSql(oneLevelArea, bizName);
                    // 是否完成 is normalized so that '1' stays '1' and anything else, including null,
                    // becomes '0'. The first-level area name is added as a literal column, so each
                    // row shows which area it was queried under.
                    string tempSql = $@" select
                                      CASE T1.是否完成
                                      WHEN '1' THEN '1'
                                      ELSE '0'  END as 是否完成,
                                      T2.[坐标位置],
                                      '{SqlText(oneLevelArea)}' 区域名称, T4.* from {taskTable} T1
                                     join {shebeiTable} T2 on T2.ID=T1.计划ID
                                     join ({sqlAreaExpression}) T3 on T3.区域名称=T2.区域名称
                                     left join {feedbackTable} T4 on T4.ID=T1.反馈ID
                                     where (T1.[是否存在]=1 or T1.[是否存在] is null) 
                                     AND t1.审核状态 IN ('已分派','已完成') 
                                     and   (T2.[是否删除]=0 or T2.[是否删除] is null)";
                    // Unlike the counting methods, each bound here is optional and applied on its
                    // own: start at or after dateFrom, and end at or before dateTo. With both
                    // bounds set, only tasks lying wholly inside the range are returned.
                    if (!string.IsNullOrWhiteSpace(dateFrom))
                    {
                        tempSql += $@" and T1.[开始时间]>='{SqlText(dateFrom)}'";
                    }
                    if (!string.IsNullOrWhiteSpace(dateTo))
                    {
                        tempSql += $@" and T1.[结束时间]<='{SqlText(dateTo)}'";
                    }
                    DataTable dt = DataBaseHelper.ExecuteDataTable(tempSql);
                    if (dt == null)
                    {
                        throw new Exception(tempSql);
                    }
                    // Json.NET writes a DataTable as an array of objects keyed by column name.
                    // Entry i of getMe therefore holds the rows for the i-th area.
                    res.getMe.Add(JsonConvert.SerializeObject(dt));
                }
            }
            catch (Exception error)
            {
                res.say.errMsg = error.Message;
                res.say.statusCode = "0001";
            }
            return res;
        }

        /// <summary>
        /// Returns SQL text, not data: the existing children of the existing first-level area row
        /// that has 区域类型 0 for this business. The inner lookup uses =, so more than one matching
        /// parent makes the database raise an error. No matching parent yields no children, and the
        /// caller's join then returns no rows.
        /// </summary>
        public static string GetLevelTwoAreaSql(string levelOneArea, string bizName)
        {
            string tempSql = $@" select [区域名称] from [设备养护区域表] 
                                            where [上级区域ID] = (select ID from [设备养护区域表]
                                            where [区域名称]='{SqlText(levelOneArea)}' and [区域类型]=0 and [业务名称]='{SqlText(bizName)}' and [IsExist]=1)
                                            and [IsExist]=1";
            return tempSql;
        }

        internal static Results<string> GetValveTaskFBDetailStatistic(string dateFrom, string dateTo, string oneLevelAreaName)
        {
            // Fixes the business to valve testing (阀门推试) and reuses the generic detail query.
            return GetTaskFBDetailStatistic("阀门推试", dateFrom, dateTo, oneLevelAreaName);
        }
    }
}
