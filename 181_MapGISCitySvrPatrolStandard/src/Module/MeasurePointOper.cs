/*
 * Loads the measurement points recorded for one inspection task. The task row is looked up first,
 * by ID or else by task code, in a task table that defaults to 检测防腐层任务表. That row's ID then
 * selects rows from 检测防腐层测量点详情, optionally filtered by point type and sorted by 前一点序号, and each
 * row is copied into a MeasurePoint. Failures come back through statusCode and errMsg with an
 * empty list.
 */
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public class MeasurePointOper
    {
        /// <summary>
        ///  获取任务测量点列表
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="taskCode">任务编号</param>
        /// <param name="taskTable">任务表名</param>
        /// <param name="measurePointType">测量点类型</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<MeasurePoint> GetTaskMeasurePointsList(string taskID, string taskCode, string taskTable, string measurePointType, out string statusCode, out string errMsg)
        {
            List<MeasurePoint> measurePoints = new List<MeasurePoint>();
            statusCode = "";
            errMsg = "";
            string  taskSql = "";
            // A blank table name falls back to the default table; any supplied name is
            // bracket-quoted below before it is placed in the SQL.
            if (string.IsNullOrWhiteSpace(taskTable))
                taskTable = "检测防腐层任务表";
            string quotedTaskTable = QuoteTableName(taskTable);
            // ID takes precedence over task code. When both are blank, the method returns "11001"
            // before touching the database.
            if (!string.IsNullOrWhiteSpace(taskID))
            {
                taskSql = $"select * from {quotedTaskTable} where ID='{taskID.Replace("'", "''")}'";
            }
            else if (!string.IsNullOrWhiteSpace(taskCode))
            {
                taskSql = $"select * from {quotedTaskTable} where 任务编号='{taskCode.Replace("'", "''")}'";
            }
            else
            {
                statusCode = "11001";
                errMsg = "任务编号不为空";
                return measurePoints;
            }
            DataTable dt_Tmp = DatabaseHelper.Instance.ExecuteDataTable(taskSql, out errMsg);
            // A query error and a missing task both give "12002". The not-found text is appended
            // to any database message already in errMsg.
            if (dt_Tmp == null || errMsg != "" || dt_Tmp.Rows.Count == 0)
            {//任务编号错误
                statusCode = "12002";
                errMsg += "不存在该任务信息";
                return measurePoints;
            }
            // Only the first matching row is used. Because its ID drives the next query, a lookup
            // by task code still filters points by the task's ID.
            string id = dt_Tmp.Rows[0]["ID"].ToString();

            string sqlStr = $"SELECT * from [检测防腐层测量点详情] WHERE  [任务ID] ='{id.Replace("'", "''")}'";
            // A blank type means points of every type are returned.
            if (!string.IsNullOrWhiteSpace(measurePointType))
            {
                sqlStr += $"  and [测量点类型]='{measurePointType.Replace("'", "''")}'";
            }
            sqlStr += " order by 前一点序号 asc";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
            // A failed query returns "1002" and an empty list. A task with no points also returns
            // an empty list, but statusCode stays "" as on success.
            if (dt == null || errMsg != "")
            {
                statusCode = "1002";
                return measurePoints;
            }
            foreach (DataRow dr in dt.Rows)
            {
                MeasurePoint measurePoint = new MeasurePoint();
                // Every column is read through DBTool.ToString, so each MeasurePoint field is a
                // string, including numeric readings such as depth and current.
                measurePoint.ID = DBTool.ToString(dr["ID"]);
                measurePoint.TaskID    = DBTool.ToString(dr["任务ID"]);
                measurePoint.MeasureIndex  = DBTool.ToString(dr["检测序号"]);
                measurePoint.PrePointIndex  = DBTool.ToString(dr["前一点序号"]);
                measurePoint.MeasureMode =  DBTool.ToString(dr["测量模式"]);
                measurePoint.BuryHeight  = DBTool.ToString(dr["埋深"]);
                measurePoint.Distance  = DBTool.ToString(dr["距离"]);
                measurePoint.PcmElectric  = DBTool.ToString(dr["PCM电流"]);
                measurePoint.PositionElectric  = DBTool.ToString(dr["定位电流"]);
                measurePoint.ElectricDecibel  = DBTool.ToString(dr["电流分贝"]);
                measurePoint.ElectricReduction  = DBTool.ToString(dr["电流衰减率"]);
                measurePoint.Remark = DBTool.ToString(dr["备注"]);
                measurePoint.OriginalPosition = DBTool.ToString(dr["原始坐标"]);
                measurePoint.Position = DBTool.ToString(dr["坐标"]);
                measurePoint.PlaceDetail = DBTool.ToString(dr["地点描述"]);
                measurePoint.CoverType = DBTool.ToString(dr["地面覆盖类型"]);
                measurePoint.MeasurePointType = DBTool.ToString(dr["测量点类型"]);
                measurePoints.Add(measurePoint);
            }
            return measurePoints;
        }

        /// <summary>
        /// Wraps each dot-separated part of the name in square brackets so it can be placed
        /// straight into SQL. A part already in brackets is unwrapped first, so it is not
        /// double-wrapped. Example: " dbo . Task" gives "[dbo].[Task]", and "[x]]y]" unwraps to
        /// "x]y" and is rebuilt as "[x]]y]".
        /// </summary>
        private static string QuoteTableName(string name)
        {
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length >= 2 && part.StartsWith("[") && part.EndsWith("]"))
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                // Doubling "]" keeps a bracket inside the name from ending the quoted identifier
                // early.
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }
    }
}
