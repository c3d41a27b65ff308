/*
 * Keeps one completion record per project in CIV_GCGL_METERPRO_COMPLETION. UpdateCompletionData
 * updates the project's live row and inserts it only when the update changed none;
 * GetProjectBoolInfo reads it back. Both refuse a project ID of zero or below with 3001, and they
 * report failures with 1003 and 1004.
 */
using System;
using System.Data;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 工程完工资料 (the class 224's CreateMeterFinishMgr makes for 220's MeterFinishMgr): one row per project in
    /// CIV_GCGL_METERPRO_COMPLETION with its flags (customers, materials, as-built drawing handed in), who set them and when.
    /// </summary>
    public class MeterProjectFinishMgr : IMeterProjectFinishMgr
    {
        /// <summary>Saves the project's completion flags (its row made the first time); returns the rows saved.</summary>
        public int UpdateCompletionData(CompletionData info, out string statusCode, out string errMsg)
        {
            if (info == null || info.projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return -1;
            }
            // The caller's operateTime is kept when given; otherwise the server's local clock,
            // formatted as text down to seconds, is stored.
            string time = string.IsNullOrWhiteSpace(info.operateTime) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : info.operateTime;
            string set = "CUSTOMERINFO = " + N("customer") + ", MATERIALINFO = " + N("material") + ", JUGONGTU = " + N("drawing") + ", OPERATEMAN = " + N("man") + ", OPERATETIME = " + N("time");
            // A factory instead of one array, so the update and the insert each get newly made
            // parameters carrying the same values.
            Func<System.Data.Common.DbParameter[]> ps = () => new[] { P("customer", info.customerInfo), P("material", info.materialInfo), P("drawing", info.juGongTu),
                P("man", info.operateMan), P("time", time), P("project", info.projectID) };
            int count = Execute("update CIV_GCGL_METERPRO_COMPLETION set " + set + " where EXIST = 1 and PROJECTID = " + N("project"), out errMsg, ps());
            // Only a count of exactly 0 leads to the insert, so a failed update (negative) is
            // reported instead of being followed by an insert; the row it creates is marked live.
            if (count == 0)
                count = Execute("insert into CIV_GCGL_METERPRO_COMPLETION (CUSTOMERINFO, MATERIALINFO, JUGONGTU, OPERATEMAN, OPERATETIME, PROJECTID, EXIST) values ("
                    + N("customer") + "," + N("material") + "," + N("drawing") + "," + N("man") + "," + N("time") + "," + N("project") + ",1)", out errMsg, ps());
            if (count < 0)
            {
                statusCode = "1003";
                errMsg = "EX21003:保存完工资料失败";
                return -1;
            }
            statusCode = "0000";
            return count;
        }

        /// <summary>The project's completion flags, null when it has none yet.</summary>
        public CompletionData GetProjectBoolInfo(int projectID, out string statusCode, out string errMsg)
        {
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            // If the project has more than one live row, only the first one returned is read.
            DataTable dt = Query("select * from CIV_GCGL_METERPRO_COMPLETION where EXIST = 1 and PROJECTID = " + N("project"), out errMsg, P("project", projectID));
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "EX21004:获取完工资料失败";
                return null;
            }
            statusCode = "0000";
            // No row yet counts as success with a null result, so callers tell it apart from a
            // failure by the 0000 status, not by the null.
            if (dt.Rows.Count == 0)
                return null;
            DataRow r = dt.Rows[0];
            return new CompletionData
            {
                projectID = projectID, customerInfo = Int(r, "CUSTOMERINFO"), materialInfo = Int(r, "MATERIALINFO"), juGongTu = Int(r, "JUGONGTU"),
                operateMan = Text(r, "OPERATEMAN"), operateTime = Text(r, "OPERATETIME"), exist = Int(r, "EXIST")
            };
        }
    }
}
