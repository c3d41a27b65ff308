/*
 * Records employee sign-ins and daily project diary entries in the patrol database, and looks up
 * which projects a user leads. Callers reach everything through the single shared instance. Every
 * method builds SQL text by concatenation, passing each string through Escape first. When a photo
 * is supplied, it travels as a bound image parameter instead. The insert methods report "success",
 * "fail" or an empty string on any exception, so callers must test all three results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseDAL;
using System.Net.Security;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel;
using System.Security.Cryptography;

namespace Plug.Mobile
{
    public class Patch_CZ
    {
        /// <summary>
        /// Created on the first read of Instance, and every later read returns the same object; the
        /// class keeps no other state.
        /// </summary>
        private static Patch_CZ instance;

        public static Patch_CZ Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Patch_CZ();
                }
                return instance;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, turning O'Neil
        /// into O''Neil. Null stays null, and C# concatenation turns a null into an empty literal
        /// ''.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 签到打卡
        /// </summary>
        /// <param name="userName">打卡人</param>
        /// <param name="userNo">打卡人工号</param>
        /// <param name="projectName">打卡签到 工程名称</param>
        /// <param name="signInLocation">签到 GPS坐标</param>
        /// <param name="date">签到 日期</param>
        /// <param name="type">签到 类型 上班打卡或下班打卡</param>
        /// <param name="content">签到 内容</param>
        /// <param name="FirstPics">签到 照片</param>
        /// <returns></returns>
        public string SignIn(string userName, string userNo, string projectName, string signInLocation, string date, string type, string content, byte[] FirstPics)
        {
            try
            {
                string strSql;
                int result = 0;
                // With no photo, a plain text insert runs. Here the content text is stored in the
                // AttPic column.
                if (FirstPics == null)
                {
                    strSql = "INSERT INTO CZ_ELECATTENDANCE (name,JobNo,ProGPS,ProName,AttTime,Attendancetype,AttPic) values ('"
            + Escape(userName) + "','" + Escape(userNo) + "','" + Escape(signInLocation) + "','" + Escape(projectName) + "','" + Escape(date) + "','" + Escape(type) + "','" + Escape(content) + "')";
                    result = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql);
                }
                else
                {
                    // In the photo branch the content text again goes to AttPic, and the image
                    // goes to SpotOutPic through the FIRSTPICS parameter. The parameter object
                    // returned by GetImageDbParameter is concatenated into the SQL text itself.
                    strSql = "INSERT INTO CZ_ELECATTENDANCE (name,JobNo,ProName,ProGPS,AttTime,Attendancetype,AttPic,SpotOutPic) values ('"
                + Escape(userName) + "','" + Escape(userNo) + "','" + Escape(projectName) + "','" + Escape(signInLocation) + "','" + Escape(date) + "','" + Escape(type) + "','" + Escape(content) + "'," + DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS") + ");SELECT @@IDENTITY";
                    List<DbParameter> dbParameters = new List<DbParameter>();
                    // A second parameter with the same FIRSTPICS name is created here; this is the
                    // one that carries the bytes to the command.
                    dbParameters.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
                    dbParameters[0].Value = FirstPics;
                    result = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(strSql, dbParameters, CommandType.Text);
                }
                // Any positive count returned by the helper counts as success. Zero or less gives
                // "fail".
                return result > 0 ? "success" : "fail";
            }
            catch
            {

                // Every exception is swallowed, so an empty string means the insert threw rather
                // than affected no rows.
                return "";
            }
        }

        /// <summary>
        /// 获取可以汇报工程日志
        /// </summary>
        /// <returns></returns>
        public string GetProjectNamesByUserId(string UserId)
        {
            string userName = "";
            string strSql;
            DataTable dtables;
            int parsedUserId;
            // A UserId that is not an integer skips the name lookup. userName then stays empty,
            // and the next query searches for projects whose leader is ''.
            if (int.TryParse(UserId, out parsedUserId))
            {
                strSql = "select 名称 from FLOW_USERS where 用户ID = " + parsedUserId;
                dtables = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql);
                if (dtables != null && dtables.Rows.Count > 0)
                {
                    // Only the first matching row is used when several users share the ID.
                    userName = dtables.Rows[0]["名称"].ToString();
                }
            }
            // Projects are matched by the leader's display name, not by the numeric ID.
            strSql = "select ProjectName from CZ_PROJECTINFO where ProjectLeader = '" + Escape(userName) + "'";
            dtables = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql);
            //分号区分情况
            string strQus = userName + ";";
            if (dtables != null && dtables.Rows.Count > 0)
            {
                foreach (DataRow row in dtables.Rows)
                {
                    strQus += row["ProjectName"] + ",";
                }
            }
            // Substring from 0 with the full length returns the whole string unchanged.
            return strQus.Substring(0, strQus.Length);
        }

        /// <summary>
        /// 工程日志汇报
        /// </summary>
        /// <param name="userId">汇报人</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="weather">天气信息</param>
        /// <param name="projectState">工程状态</param>
        /// <param name="progress">工程进度</param>
        /// <param name="materials">工程物资</param>
        /// <param name="quantity">工程工程量</param>
        /// <param name="labour">人工信息</param>
        /// <param name="workContent">施工组织</param>
        /// <param name="location">位置信息</param>
        /// <param name="remarks">备注</param>
        /// <param name="FirstPics">照片</param>
        /// <returns></returns>
        public string ProjectDiaryReport(int userId, string projectName, string weather, string projectState, string progress, string materials,
            string quantity, string labour, string workContent, string location, string remarks, byte[] FirstPics)
        {
            try
            {
                string strSql;
                int result = 0;
                if (FirstPics == null)
                {
                    // userId is an int but is written inside quotes, so the database receives it
                    // as a string literal.
                    strSql = "INSERT INTO CZ_ProjectDiary (userId,projectName,weather,projectState,progress,materials,quantity,labour,workContent,location,remarks) values ('"
            + userId + "','" + Escape(projectName) + "','" + Escape(weather) + "','" + Escape(projectState) + "','" + Escape(progress) + "','" + Escape(materials) +
            "','" + Escape(quantity) + "','" + Escape(labour) + "','" + Escape(workContent) + "','" + Escape(location) + "','" + Escape(remarks) + "')";
                    result = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql);
                }
                else
                {
                    // With no column list, the values fill the table's columns in their defined
                    // order, with the image taking the position after remarks.
                    strSql = "INSERT INTO CZ_ProjectDiary values ('"
                   + userId + "','" + Escape(projectName) + "','" + Escape(weather) + "','" + Escape(projectState) + "','" + Escape(progress) +
                   "','" + Escape(materials) + "','" + Escape(quantity) + "','" + Escape(labour) + "','" + Escape(workContent) + "','" + Escape(location) + "','" + Escape(remarks)
                 + "'," + DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS") + ");SELECT @@IDENTITY";
                    List<DbParameter> dbParameters = new List<DbParameter>();
                    dbParameters.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("FIRSTPICS"));
                    dbParameters[0].Value = FirstPics;
                    result = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(strSql, dbParameters, CommandType.Text);
                }
                // The result codes match SignIn: "success" for a positive count, "fail" otherwise,
                // and "" when an exception is caught below.
                return result > 0 ? "success" : "fail";
            }
            catch
            {
                return "";
            }
        }
    }
}
