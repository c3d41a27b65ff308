using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using RalveNia.DAL.CALDEMEX.IDAL;
using RalveNia.DAL.CALDEMEX.Model;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.CALDEMEX.DatabaseDAL
{
    /// <summary>
    /// 工程造价确认: one row per project in PROJECTAUDITCONFIRM, made when its confirmation case is
    /// started (the case number in CASENO), holding the confirmed costs.
    /// </summary>
    public class FundsConfirm : IFundsConfirm
    {
        private const string Costs = "PAID,UNPAID,TOTALFOR,OTHERCOST1,DESIGNCOST,SUPCOST,CONNECTCOST,OTHERCOST2,FLOWCOST,COMPCOST";

        private static DatabaseHelper Db
        {
            get { return DatabaseHelper.BusinessDBInstance; }
        }

        private static DbParameter Param(string name, object value)
        {
            DbParameter p = Db.Oper.GetStringDbParameter(name, 4000);
            p.DbType = DbType.String;
            p.Value = value ?? DBNull.Value;
            return p;
        }

        private static DataTable Query(string sql, params DbParameter[] parameters)
        {
            DataSet ds = Db.ParameterExcuteDataSet(sql, parameters);
            return ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0];
        }

        private static string Where(string where)
        {
            return string.IsNullOrWhiteSpace(where) ? "" : " where " + where;
        }

        /// <summary>
        /// Adds the confirmation row of each project with its case (the same index in caseNums);
        /// returns how many were added.
        /// </summary>
        public int fundsConfirmStart(string[] prjArray, ArrayList caseNums)
        {
            int added = 0;
            for (int i = 0; i < prjArray.Length && caseNums != null && i < caseNums.Count; i++)
            {
                string sql = "insert into PROJECTAUDITCONFIRM (PROJECTNUM,CASENO,PROJECTNAME) select " + Db.Oper.GetDbParameter("PROJECTNUM") + "," + Db.Oper.GetDbParameter("CASENO") + ",(select max(PROJECTNAME) from PROJECTBASEINFO where PROJECTNUM=" + Db.Oper.GetDbParameter("PROJECTNUM") + ")";
                if (Db.ParameterExcuteNoQuery(sql, new List<DbParameter> { Param("PROJECTNUM", prjArray[i]), Param("CASENO", Convert.ToString(caseNums[i])) }, CommandType.Text) > 0)
                    added++;
            }
            return added;
        }

        /// <summary>
        /// The projects (case number, project number and name) of the confirmation cases named in
        /// caseNos (separated by commas).
        /// </summary>
        public List<ProjectBaseInfo> getBaseInfos(string caseNos)
        {
            List<ProjectBaseInfo> list = new List<ProjectBaseInfo>();
            string[] nos = (caseNos ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (nos.Length == 0)
                return list;
            DbParameter[] ps = nos.Select((n, i) => Param("CASENO" + i, n.Trim())).ToArray();
            DataTable dt = Query("select CASENO,PROJECTNUM,PROJECTNAME from PROJECTAUDITCONFIRM where CASENO in (" + string.Join(",", nos.Select((n, i) => Db.Oper.GetDbParameter("CASENO" + i))) + ")", ps);
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                    list.Add(new ProjectBaseInfo { caseNum = dr["CASENO"].ToString(), projectNum = dr["PROJECTNUM"].ToString(), projectName = dr["PROJECTNAME"].ToString() });
            return list;
        }

        /// <summary>
        /// A page (0-based; a pageSize of 0 gives all) of the confirmations that the where clause
        /// chooses, ordered by the sort field.
        /// </summary>
        public List<projectAuditConfirm> getProjectBaseInfoList(int pageSize, int pageIndex, string sortFields, string direction, string where)
        {
            string order = Regex.IsMatch(sortFields ?? "", @"^\w+$") ? sortFields : "ID";
            string dir = "desc".Equals(direction, StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
            string sql = "select * from PROJECTAUDITCONFIRM" + Where(where);
            if (pageSize > 0)
                sql = "select * from (select ROW_NUMBER() over(order by " + order + " " + dir + ") as ROWNUM_,* from PROJECTAUDITCONFIRM" + Where(where) + ") t where ROWNUM_ > " + pageSize * Math.Max(pageIndex, 0) + " and ROWNUM_ <= " + pageSize * (Math.Max(pageIndex, 0) + 1);
            DataTable dt = Db.ExcuteDataTable(sql + " order by " + order + " " + dir);
            List<projectAuditConfirm> list = new List<projectAuditConfirm>();
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                {
                    projectAuditConfirm pac = new projectAuditConfirm();
                    Mapper.CopyToEntity(pac, dr);
                    list.Add(pac);
                }
            return list;
        }

        /// <summary>
        /// How many confirmations the where clause chooses (all where it is empty).
        /// </summary>
        public int getProjectRecordCount(string where)
        {
            object count = Db.ExecuteScalar("select count(*) from PROJECTAUDITCONFIRM" + Where(where));
            return count == null ? -1 : Convert.ToInt32(count);
        }

        /// <summary>
        /// The confirmed costs of the project, or null.
        /// </summary>
        public FundsConfirmInfo getConfirmInfo(string projectNum)
        {
            DataTable dt = Query("select PROJECTNUM,CASENO," + Costs + " from PROJECTAUDITCONFIRM where PROJECTNUM=" + Db.Oper.GetDbParameter("PROJECTNUM"), Param("PROJECTNUM", projectNum));
            if (dt == null || dt.Rows.Count == 0)
                return null;
            DataRow dr = dt.Rows[0];
            FundsConfirmInfo info = new FundsConfirmInfo { projectNum = dr["PROJECTNUM"].ToString(), caseNo = dr["CASENO"].ToString() };
            foreach (string cost in Costs.Split(','))
                typeof(FundsConfirmInfo).GetProperty(cost.ToLower()).SetValue(info, dr[cost] is DBNull ? 0 : Convert.ToDouble(dr[cost]), null);
            return info;
        }

        /// <summary>
        /// Saves the confirmed costs of the project; returns the rows changed.
        /// </summary>
        public int updateConfirmInfo(string projectNum, FundsConfirmInfo info)
        {
            string[] costs = Costs.Split(',');
            List<DbParameter> ps = costs.Select(c => Param(c, typeof(FundsConfirmInfo).GetProperty(c.ToLower()).GetValue(info, null))).ToList();
            ps.Add(Param("PROJECTNUM", projectNum));
            return Db.ParameterExcuteNoQuery("update PROJECTAUDITCONFIRM set " + string.Join(",", costs.Select(c => c + "=" + Db.Oper.GetDbParameter(c))) + " where PROJECTNUM=" + Db.Oper.GetDbParameter("PROJECTNUM"), ps, CommandType.Text);
        }
    }
}
