/*
 * Reads, inserts, edits and soft-deletes rows of the CIV_PATROL_CYCLE patrol-cycle table,
 * reporting each outcome through a status code and error text. Every method that handles the 巡检
 * and 养护 flag columns first checks whether those columns exist, and adapts its SQL to the table it
 * finds. Deleting only sets isExist to 0. Listing reads only rows whose isExist is 1, and editing
 * sets isExist back to 1.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using CityWorkFlow.Cartogram;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet;
using Peldavia.MapGISCitySvr.Common;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex
{
    /// <summary>
    /// Holds no state: each method queries the shared DatabaseHelper.Instance on its own, so calls
    /// can be made in any order.
    /// </summary>
    public class CycleManageOper
    {
        /// <summary>
        /// 获取周期配置列表
        /// </summary>
        public List<CycleDetailInfo> GetCycleList(int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<CycleDetailInfo> infos = new List<CycleDetailInfo>();

            // This one query string first feeds the total count and is then reused, paged or not,
            // as the query that loads the rows.
            string sqlCount = "select * from CIV_PATROL_CYCLE where 1=1 and isExist = 1";
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlCount, out errMsg);
            // Paging is applied only when both numbers are positive and the sort fields contain
            // nothing but word characters, commas and whitespace. Otherwise the unpaged query runs
            // and every row with isExist = 1 is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && Regex.IsMatch(sortFields, @"^[\w,\s]+$"))
            {
                // For example, pageSize 10 and pageIndex 2 give beginIndex2 11 and endIndex2 21.
                // Any direction other than "desc" is passed on as false.
                int beginIndex2 = pageSize * (pageIndex - 1) + 1;
                int endIndex2 = pageSize * pageIndex + 1;
                sqlCount = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCount, sortFields, beginIndex2, endIndex2, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCount, out errMsg);
            // On a failed load the caller gets status 1004 and an empty list, but totalNum keeps
            // the count already read.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return infos;
            }
            // These checks run after the load so that their errMsg output does not hide a load
            // failure. When a column is missing, its flag is reported as "1" for every row.
            bool ExistColumnPatrol = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CYCLE", "巡检", out errMsg);
            bool ExistColumnMaintenance = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CYCLE", "养护", out errMsg);
            foreach (DataRow row in dt.Rows)
            {
                CycleDetailInfo Info = new CycleDetailInfo();
                Info.ID = DBTool.ToInt(row["ID"]);
                Info.Name = row["Name"].ToString();
                Info.CycleLen = row["CycleLen"].ToString();
                Info.Unit = row["Unit"].ToString();
                Info.Frequency = row["Frequency"].ToString();
                Info.isExist = DBTool.ToInt(row["isExist"]);

                Info.Patrol = ExistColumnPatrol ? row["巡检"].ToString() : "1";
                Info.Maintenance = ExistColumnMaintenance ? row["养护"].ToString() : "1";

                infos.Add(Info);
            }
            return infos;
        }
        /// <summary>
        /// 添加周期
        /// </summary>
        public int AddCycleInfo(CycleDetailInfo Info, out string statusCode, out string errMsg)
        {
            // Returns 1 when a row is inserted. Otherwise it returns -1 with status 1001.
            int result = 0;
            statusCode = "0000";
            errMsg = "";

            string insertSql = "";
            bool ExistColumnPatrol = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CYCLE", "巡检", out errMsg);
            bool ExistColumnMaintenance = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CYCLE", "养护", out errMsg);

            List<DbParam> dbParams = new List<DbParam>();
            dbParams.Add(DbParam.New("name", Info.Name ?? ""));
            dbParams.Add(DbParam.New("cycleLen", Info.CycleLen ?? ""));
            dbParams.Add(DbParam.New("unit", Info.Unit ?? ""));
            dbParams.Add(DbParam.New("frequency", Info.Frequency ?? ""));

            // The flag values are written only when both columns exist. If only one of them is
            // present, the insert falls back to the form without either flag.
            if (ExistColumnPatrol && ExistColumnMaintenance)
            {
                // New rows always start with isExist set to '1', so they appear in GetCycleList at
                // once.
                insertSql = "insert into CIV_PATROL_CYCLE(Name,CycleLen,Unit,Frequency,isExist,巡检,养护) values(@name,@cycleLen,@unit,@frequency,'1',@patrol,@maintenance)";
                dbParams.Add(DbParam.New("patrol", Info.Patrol ?? ""));
                dbParams.Add(DbParam.New("maintenance", Info.Maintenance ?? ""));
            }
            else {
                insertSql = "insert into CIV_PATROL_CYCLE(Name,CycleLen,Unit,Frequency,isExist) values(@name,@cycleLen,@unit,@frequency,'1')";
            }
             
            result = DatabaseHelper.Instance.ExecuteNonQuery(insertSql, ref errMsg, dbParams);
            if (result > 0)
                return 1;
            else
            {
                statusCode = "1001";
                errMsg = errMsg + errMsg;
                return -1;
            }
        }
        /// <summary>
        /// 删除周期
        /// </summary>
        public int DeleteCycleInfo(int ID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int count = 0;
            // An ID of 0 is rejected with status 1002 before any SQL runs.
            if (ID == 0)
            {
                statusCode = "1002";
                errMsg = "巡检周期信息不存在!";
                return -1;
            }

            // This is a soft delete: the row stays in the table and is only hidden from
            // GetCycleList by isExist = 0.
            string deleteSql = string.Format(" update CIV_PATROL_CYCLE set isExist = 0 where ID ={0}", ID);
            try
            {
                count = DatabaseHelper.Instance.ExecuteNonQuery(deleteSql, out errMsg);                
            }
            catch (Exception e)
            {
                // If the update throws, count stays 0, so the failure is reported through the 1002
                // path below with the exception text added.
                errMsg = errMsg + e.Message;
            }

            if (count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + "巡检周期信息不存在!";
                return -1;

            }

            // On success, returns the number of rows the update changed.
            return count;

        }
        /// <summary>
        /// 编辑周期
        /// </summary>
        public int EditCycleInfo(CycleDetailInfo Info, out string statusCode, out string errMsg)
        {
            int result = 0;
            statusCode = "0000";
            errMsg = "";
            bool ExistColumnPatrol = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CYCLE", "巡检", out errMsg);
            bool ExistColumnMaintenance = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CYCLE", "养护", out errMsg);

            List<DbParam> dbParams = new List<DbParam>();
            dbParams.Add(DbParam.New("name", Info.Name ?? ""));
            dbParams.Add(DbParam.New("cycleLen", Info.CycleLen ?? ""));
            dbParams.Add(DbParam.New("unit", Info.Unit ?? ""));
            dbParams.Add(DbParam.New("frequency", Info.Frequency ?? ""));
            dbParams.Add(DbParam.New("id", Info.ID));

            string updateSql = "";
            if (ExistColumnPatrol && ExistColumnMaintenance)
            {
                // Setting isExist=1 here means that editing a soft-deleted cycle brings it back
                // into the list.
                updateSql = "update CIV_PATROL_CYCLE set Name = @name ,CycleLen = @cycleLen,Unit=@unit, Frequency=@frequency,isExist=1,巡检 =@patrol,养护=@maintenance where ID = @id";
                dbParams.Add(DbParam.New("patrol", Info.Patrol ?? ""));
                dbParams.Add(DbParam.New("maintenance", Info.Maintenance ?? ""));
            }
            else
            {
                updateSql = "update CIV_PATROL_CYCLE set Name = @name ,CycleLen = @cycleLen,Unit=@unit, Frequency=@frequency,isExist=1 where ID = @id";

            }
    
            // Returns the affected row count either way. A count of 0, for example when no row
            // matches the ID, sets status 2001.
            result = DatabaseHelper.Instance.ExecuteNonQuery(updateSql, ref errMsg, dbParams);
            if (result > 0)
                return result;
            else
            {
                statusCode = "2001";
                errMsg = errMsg + errMsg;
                return result;
            }
        }
    }
}
