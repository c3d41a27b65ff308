/*
 * Reads and writes a project's audit record under a contract, its remark log, and the states of
 * the contract's projects, all through parameterised SQL on the business database.
 * CreateOrUpdateProjectComptroller looks the record up with QueryProjectComptroller and writes it
 * with one shared parameter list. It then reads the record back for its ID and appends a log row
 * keyed by that ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// 项目管控: the audit of a project under a contract (RENRILINBAGAUDIT, one row per project and
    /// contract), the log of its remarks (RENRILINBAGAUDITLOG) and the states of the contract's
    /// projects (PROJECTCONTRACTRELATION, PROJECTBASEINFO).
    /// </summary>
    public class ProjectComptrollerBaseInfo : IProjectComptroller
    {
        /// <summary>
        /// Each name serves at once as a table column, a parameter name and a public property of
        /// Model.ProjectComptrollerBaseInfo read by reflection. A name without a matching property
        /// makes GetProperty return null, and the save then throws. ITEMID and CONTRACTID stay out
        /// because they are the key, and ID is never written.
        /// </summary>
        private static readonly string[] Fields = { "OUTRECEIVEDDATADATE", "OUTAPPROVALDATE", "OUTAPPROVALMONEY", "OUTAUDISTAGE", "AUDITUNIT", "AUDIMONEY", "AUDITIME", "OUTREMARK", "INNERRECEIVEDDATADATE", "APPROVALMONEYBYCONSTRUCTION", "INNERAUDISTAGE", "APPROVALMONEY", "APPROVALTIME", "INNERREMARK", "ISHAVEOUTAUDI", "ISHAVEINNERAUDI", "AUDITTYPE", "AUDITMAN", "AUDITOPERATOR" };

        private static DatabaseHelper Db
        {
            get { return DatabaseHelper.BusinessDBInstance; }
        }

        private static DbParameter Param(string name, object value)
        {
            // Every parameter, numbers included, is declared as a string of size 4000, so any
            // conversion to the column's type happens past this point. A null value becomes
            // DBNull, so the column is written as NULL.
            DbParameter p = Db.Oper.GetStringDbParameter(name, 4000);
            p.DbType = DbType.String;
            p.Value = value ?? DBNull.Value;
            return p;
        }

        private static DataTable Query(string sql, params DbParameter[] parameters)
        {
            DataSet ds = Db.ParameterExcuteDataSet(sql, parameters);
            // Returns null when the call gives no data set or no table, and every caller here
            // checks for that.
            return ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0];
        }

        /// <summary>
        /// Saves the audit of the project (ITEMID) under the contract: updates the row where there
        /// is one, else adds it, and logs the remarks with the time.
        /// </summary>
        public Rnt CreateOrUpdateProjectComptroller(Model.ProjectComptrollerBaseInfo pcbi)
        {
            if (pcbi == null)
                return new Rnt("没有项目管控信息");
            Model.ProjectComptrollerBaseInfo old = QueryProjectComptroller(pcbi.ITEMID.ToString(), pcbi.CONTRACTID.ToString());
            List<DbParameter> ps = new List<DbParameter>();
            foreach (string f in Fields)
                ps.Add(Param(f, typeof(Model.ProjectComptrollerBaseInfo).GetProperty(f).GetValue(pcbi, null)));
            ps.Add(Param("ITEMID", pcbi.ITEMID));
            ps.Add(Param("CONTRACTID", pcbi.CONTRACTID));
            string sql;
            // With 19 fields, the insert names 21 columns and 21 placeholders, each spelled by
            // Db.Oper.GetDbParameter. The update sets the 19 fields and matches on the other two,
            // so the key itself is never changed.
            if (old == null)
                sql = "insert into RENRILINBAGAUDIT (" + string.Join(",", Fields) + ",ITEMID,CONTRACTID) values (" + string.Join(",", Array.ConvertAll(Fields, f => Db.Oper.GetDbParameter(f))) + "," + Db.Oper.GetDbParameter("ITEMID") + "," + Db.Oper.GetDbParameter("CONTRACTID") + ")";
            else
                sql = "update RENRILINBAGAUDIT set " + string.Join(",", Array.ConvertAll(Fields, f => f + "=" + Db.Oper.GetDbParameter(f))) + " where ITEMID=" + Db.Oper.GetDbParameter("ITEMID") + " and CONTRACTID=" + Db.Oper.GetDbParameter("CONTRACTID");
            // When no row is affected, the call ends before the log is touched, so a failed save
            // leaves no log row.
            if (Db.ParameterExcuteNoQuery(sql, ps, CommandType.Text) <= 0)
                return new Rnt(old == null ? "创建项目管控信息失败" : "更新项目管控信息失败");
            // The record is read back because the insert does not return the new row's ID, which
            // the log row needs as AUDITID.
            Model.ProjectComptrollerBaseInfo saved = QueryProjectComptroller(pcbi.ITEMID.ToString(), pcbi.CONTRACTID.ToString());
            // The time is local and written as fixed-width, year-first text, which sorts the same
            // way as text and as time, so the log list's order by UPDATETIME holds either way. The
            // row count of this insert is not read.
            Db.ParameterExcuteNoQuery("insert into RENRILINBAGAUDITLOG (AUDITID,UPDATETIME,OUTREMARK,INNERREMARK) values (" + Db.Oper.GetDbParameter("AUDITID") + "," + Db.Oper.GetDbParameter("UPDATETIME") + "," + Db.Oper.GetDbParameter("OUTREMARK") + "," + Db.Oper.GetDbParameter("INNERREMARK") + ")",
                new List<DbParameter> { Param("AUDITID", saved.ID), Param("UPDATETIME", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), Param("OUTREMARK", pcbi.OUTREMARK), Param("INNERREMARK", pcbi.INNERREMARK) }, CommandType.Text);
            Rnt rnt = new Rnt(old == null ? "创建项目管控信息成功" : "更新项目管控信息成功");
            rnt.success = true;
            return rnt;
        }

        /// <summary>
        /// The audit of the project under the contract, or null.
        /// </summary>
        public Model.ProjectComptrollerBaseInfo QueryProjectComptroller(string ItemId, string ContractId)
        {
            DataTable dt = Query("select * from RENRILINBAGAUDIT where ITEMID=" + Db.Oper.GetDbParameter("ITEMID") + " and CONTRACTID=" + Db.Oper.GetDbParameter("CONTRACTID"), Param("ITEMID", ItemId), Param("CONTRACTID", ContractId));
            if (dt == null || dt.Rows.Count == 0)
                return null;
            Model.ProjectComptrollerBaseInfo info = new Model.ProjectComptrollerBaseInfo();
            // Only the first row is used if the key matches more than one.
            Mapper.CopyToEntity(info, dt.Rows[0]);
            return info;
        }

        /// <summary>
        /// The logged remarks of the audit (its ID), oldest first.
        /// </summary>
        public List<ProjectComptrollerLog> GetProjectComptrollerLogList(string id)
        {
            List<ProjectComptrollerLog> list = new List<ProjectComptrollerLog>();
            DataTable dt = Query("select UPDATETIME,OUTREMARK,INNERREMARK from RENRILINBAGAUDITLOG where AUDITID=" + Db.Oper.GetDbParameter("AUDITID") + " order by UPDATETIME", Param("AUDITID", id));
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                    list.Add(new ProjectComptrollerLog(dr["UPDATETIME"].ToString(), dr["OUTREMARK"].ToString(), dr["INNERREMARK"].ToString()));
            return list;
        }

        /// <summary>
        /// The name, number and state of each project of the contract.
        /// </summary>
        public List<ProjectRelatedState> GetProjectStateList(string contractID)
        {
            List<ProjectRelatedState> list = new List<ProjectRelatedState>();
            DataTable dt = Query("select b.PROJECTNAME,b.PROJECTNUM,b.PROJECTSTATE from PROJECTCONTRACTRELATION c,PROJECTBASEINFO b where c.PROJECTID=b.ID and c.CONTRACTID=" + Db.Oper.GetDbParameter("CONTRACTID") + " order by b.PROJECTNUM", Param("CONTRACTID", contractID));
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                    list.Add(new ProjectRelatedState { ProjectName = dr["PROJECTNAME"].ToString(), ProjectNum = dr["PROJECTNUM"].ToString(), ProjectState = dr["PROJECTSTATE"].ToString() });
            return list;
        }

        /// <summary>
        /// How many projects of the contract are not yet archived (归档, the state a finished project is put in).
        /// </summary>
        public int GetContractUndoneProjectNum(string contractID)
        {
            // The is null test is needed because PROJECTSTATE<>'归档' is not true for NULL. For
            // example, with states 归档, NULL and one other value, this counts 2; without the test
            // it would count 1.
            DataTable dt = Query("select count(1) from PROJECTCONTRACTRELATION c,PROJECTBASEINFO b where c.PROJECTID=b.ID and c.CONTRACTID=" + Db.Oper.GetDbParameter("CONTRACTID") + " and (b.PROJECTSTATE is null or b.PROJECTSTATE<>'归档')", Param("CONTRACTID", contractID));
            // -1 means the query gave no table. Otherwise a count always yields one row, so
            // Rows[0] exists.
            return dt == null ? -1 : Convert.ToInt32(dt.Rows[0][0]);
        }
    }
}
