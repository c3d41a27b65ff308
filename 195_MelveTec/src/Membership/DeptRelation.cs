/*
 * Looks up department rows in FLOW_GROUPS and answers questions about hierarchical department
 * codes made of digit segments joined by '-'. Most queries fix 类型 or LeiXing at 1. Single-value
 * lookups go through DAO4FLOW_GROUPS with a probe entity and return "" when nothing is found.
 * Array lookups build SQL with one item per placeholder, run it on the handler and return null
 * instead of an empty array. The static helpers work on code strings alone: CheckIsValidDeptCode
 * gates IsDeptInDepts and GetOneFloorDepts, and FilterDeptCode cuts codes to a given depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;

using ZalraVia.QuickDataBase;
using ZalraVia.Commons;
using ZalraVia.Commons.Lang;


namespace MelveTec.Membership
{
    class DeptRelation
    {
        /// <summary>
        /// Used by every instance method, and the constructor refuses null, so later calls do not
        /// check it.
        /// </summary>
        private IDataBaseHandler m_handler;

        public DeptRelation(IDataBaseHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException();
            this.m_handler = handler;
        }

        #region 由ID或者Name查询信息
        /// <summary>
        /// 根据部门ID取得部门编码
        /// 若不存在返回""
        /// </summary>
        /// <param name="DeptID">部门ID</param>
        /// <returns>部门编码</returns>
        public string GetDeptCodeByID(int DeptID)
        {
            // The probe carries JiGouID and LeiXing into the DAO, and GetOneField reads the 编码
            // column. A null result and DBNull both give "".
            MelveTec.DataTblCtrlLayer.FLOW_GROUPS _data = new MelveTec.DataTblCtrlLayer.FLOW_GROUPS();
            _data.JiGouID = DeptID;
            _data.LeiXing = 1;
            MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS dao = new MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS(_data, m_handler);
            object obj = dao.GetOneField("编码");
            return (obj != null && obj != DBNull.Value) ? obj.ToString() : "";
        }
        /// <summary>
        /// 根据部门ID集合取得部门编码集合。
        /// 若不存在返回null
        /// </summary>
        /// <param name="DeptIds">部门ID集合</param>
        /// <returns>部门编码集合</returns>
        public string[] GetDeptCodeByID(int[] DeptIds)
        {
            if (null == DeptIds || DeptIds.Length == 0) return null;
            // DeptIds is joined with ',' and placed directly in the IN clause rather than being
            // bound as parameters.
            string sIds = ArrayHelper.ArrayToString(DeptIds, ',');
            string sql = "select 编码 from FLOW_GROUPS where 机构ID in (" + sIds + ") and 类型= 1";
            DataSet ds = m_handler.ExecuteQuery(sql);
            // Rows come back in database order, and ids without a match are simply absent, so the
            // result can be shorter than DeptIds and is not aligned with it. No rows gives null.
            if (null != ds && ds.Tables[0].Rows.Count > 0)
            {
                string[] codes = new string[ds.Tables[0].Rows.Count];
                for (int i = 0; i < codes.Length; ++i)
                    codes[i] = System.Convert.ToString(ds.Tables[0].Rows[i][0]);
                return codes;
            }
            return null;
        }
        /// <summary>
        /// 根据部门编码取得部门ID
        /// 若不存在返回""
        /// </summary>
        /// <param name="DeptCode">部门编码</param>
        /// <returns>部门ID</returns>
        public string GetDeptIdByCode(string DeptCode)
        {
            // A null or empty code throws ArgumentNullException before any query is built.
            if (string.IsNullOrEmpty(DeptCode))
                throw new ArgumentNullException("roleCode");
            MelveTec.DataTblCtrlLayer.FLOW_GROUPS _data = new MelveTec.DataTblCtrlLayer.FLOW_GROUPS();
            _data.BianMa = DeptCode;
            _data.LeiXing = 1;
            MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS dao = new MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS(_data, m_handler);
            object obj = dao.GetOneField("机构ID");
            return (obj != null && obj != DBNull.Value) ? obj.ToString() : "";
        }

        /// <summary>
        /// 根据部门编码集合取得部门ID集合
        /// 若不存在返回null
        /// </summary>
        /// <param name="DeptCodes">部门编码集合</param>
        /// <returns>部门ID集合</returns>
        public string[] GetDeptIdByCode(string[] DeptCodes)
        {
            if (null == DeptCodes || DeptCodes.Length == 0) return null;
            string sIds = "";
            // Writes one ? per code and then cuts the trailing comma, so three codes give ?,?,? in
            // the IN clause.
            for (int j = 0; j < DeptCodes.Length; ++j)
                sIds += "?,";
            sIds = sIds.Substring(0, sIds.Length - 1);
            string sql = "select 机构ID from FLOW_GROUPS where 编码 in (" + sIds + ") and 类型= 1";
            object[] args = new object[DeptCodes.Length];
            // The codes are copied into an object array so each one is bound to its ? in the same
            // order.
            DeptCodes.CopyTo(args, 0);
            ParameterizedSQL pasql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, args);
            DataSet ds = m_handler.ExecuteQuery(pasql.SQL, pasql.Parameters);
            if (null != ds && ds.Tables[0].Rows.Count > 0)
            {
                string[] Ids = new string[ds.Tables[0].Rows.Count];
                for (int i = 0; i < Ids.Length; ++i)
                    Ids[i] = System.Convert.ToString(ds.Tables[0].Rows[i][0]);
                return Ids;
            }
            return null;
        }

        /// <summary>
        /// 根据部门ID取得部门名
        /// 若不存在返回""
        /// </summary>
        /// <param name="DeptID">部门ID</param>
        /// <returns>部门名</returns>
        public string GetDeptNameByID(int DeptID)
        {
            MelveTec.DataTblCtrlLayer.FLOW_GROUPS _data = new MelveTec.DataTblCtrlLayer.FLOW_GROUPS();
            _data.JiGouID = DeptID;
            _data.LeiXing = 1;
            MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS dao = new MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS(_data, m_handler);
            object obj = dao.GetOneField("名称");
            return (obj != null && obj != DBNull.Value) ? obj.ToString() : "";
        }

        /// <summary>
        /// 根据部门编码取得部门名
        /// 若不存在返回""
        /// </summary>
        /// <param name="DeptCode">部门编码</param>
        /// <returns>部门名</returns>
        public string GetDeptNameByCode(string DeptCode)
        {
            if (string.IsNullOrEmpty(DeptCode))
                throw new ArgumentNullException("roleCode");
            MelveTec.DataTblCtrlLayer.FLOW_GROUPS _data = new MelveTec.DataTblCtrlLayer.FLOW_GROUPS();
            _data.BianMa = DeptCode;
            _data.LeiXing = 1;
            MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS dao = new MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS(_data, m_handler);
            object obj = dao.GetOneField("名称");
            return (obj != null && obj != DBNull.Value) ? obj.ToString() : "";
        }

        /// <summary>
        /// 根据部门编码集合取得部门名集合
        /// 若不存在，返回null
        /// </summary>
        /// <param name="Codes">部门编码集合</param>
        /// <returns>部门名集合</returns>
        public string[] GetDeptNamesByCodes(string[] Codes)
        {
            if (null == Codes || 0 == Codes.Length)
                return null;
            StringBuilder sb
                = new StringBuilder();
            List<object> args = new List<object>();
            foreach (string code in Codes)
                if (!string.IsNullOrEmpty(code))
                {
                    sb.Append("?,");
                    args.Add(code.Replace("'", ""));
                }
            string sCodes = sb.ToString();
            // When every code was empty, no placeholder was written and null is returned without a
            // query. For example, {"1-2", "", "1-3"} yields (?,?) with the arguments 1-2 and 1-3.
            if (string.IsNullOrEmpty(sCodes)) return null;
            sCodes = sCodes.Substring(0, sCodes.Length - 1);
            sCodes = "(" + sCodes + ")";
            string sql = "Select 名称,编码 from FLOW_GROUPS where 编码 in " + sCodes + " and 类型 =1";
            ParameterizedSQL pasql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, args.ToArray());
            DataSet ds = m_handler.ExecuteQuery(pasql.SQL, pasql.Parameters);
            if (null != ds && ds.Tables[0].Rows.Count > 0)
            {
                List<string> glist = new List<string>();
                foreach (DataRow dr in ds.Tables[0].Rows)
                    glist.Add(System.Convert.ToString(dr[0]));
                return glist.ToArray();
            }
            return null;

        }


        /// <summary>
        /// 获取所有的部门ID和名称
        /// </summary>
        /// <returns></returns>
        public DataSet GetAllDepartCodeName(int deep)
        {
            // The caller's depth is one more than the 级别 stored in the table, so deep 3 queries 级别
            // 2.
            deep = deep - 1;
            string sql = "Select 名称,编码 from FLOW_GROUPS where 类型= ? and 级别=? ORDER BY INDEXORDER";
            // 类型 is bound from GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT converted to int, rather
            // than from the literal 1 used elsewhere in this class.
            ParameterizedSQL ppSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, System.Convert.ToInt32(GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT), deep);

             DataSet ds = m_handler.ExecuteQuery(ppSQL.SQL, ppSQL.Parameters);
            return ds;
        }
        
        /// <summary>
        /// 根据编码获取部门集合的名称，如果一些部门不在GROUPS表中，会返回不正确的结果
        /// </summary>
        /// <param name="DepartCode"></param>
        /// <param name="deep"></param>
        /// <returns></returns>
        public string[] GetDepartmentName(string[] DepartCode,int deep)
        {
            if (null == DepartCode || DepartCode.Length == 0)
                return null;
            // Codes returned by RoleRelation.FilterRoleCode are kept only when they begin with
            // "1-". Their names are then fetched in one query by GetDeptNamesByCodes, which
            // returns null when none remain.
            string[] ldept = RoleRelation.FilterRoleCode(DepartCode, deep, false);
            List<string> lcodes = new List<string>();
            if (null!=ldept && ldept.Length>0)
                foreach (string ldepart in ldept)
                {
                    if (!string.IsNullOrEmpty(ldepart) && ldepart.StartsWith("1-"))
                    lcodes.Add(ldepart);
                }
            return GetDeptNamesByCodes(lcodes.ToArray());
        }
        
        /// <summary>
        /// 根据部门编码查询下一级的所有部门
        /// </summary>
        /// <param name="DeptCode"></param>
        /// <returns></returns>
        public RoleInfoPack[] GetOneFloorDepts(string DeptCode)
        {
            if (string.IsNullOrEmpty(DeptCode))
                return null;
            // Only digits and '-' pass this check, so the code later spliced into the LIKE pattern
            // holds no quote characters.
            if (!CheckIsValidDeptCode(DeptCode))
                return null;
            string[] DeptCodeSmanll = DeptCode.Split('-');
            // The segment count becomes JiBie and the first segment becomes LeiXing, so "1-3-5"
            // gives JiBie 3, LeiXing 1 and the pattern 编码 like '1-3-5-%'. A code with an empty
            // first segment, such as "-2", passes the check, but then Convert.ToInt32 throws
            // FormatException.
            int Deep = DeptCodeSmanll.Length;
            string iLeiXing = DeptCodeSmanll[0];
            MelveTec.DataTblCtrlLayer.FLOW_GROUPS _data = new MelveTec.DataTblCtrlLayer.FLOW_GROUPS();
            _data.JiBie = Deep;
            _data.LeiXing = Convert .ToInt32( iLeiXing);
            string strWhere = " 编码 like '" + DeptCode + "-%' and 类型 = 1 order by INDEXORDER";
            MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS dao = new MelveTec.DataTblCtrlLayer.DAO4FLOW_GROUPS(_data, m_handler);
            List<MelveTec.DataTblCtrlLayer.FLOW_GROUPS> glist = dao.GetArrayList(strWhere, null);
            // Each returned row is wrapped in a RoleInfoPack in the order given, and no rows gives
            // null.
            if (null != glist && glist.Count > 0)
            {
                RoleInfoPack[] infos = new RoleInfoPack[glist.Count];
                int i = 0;
                foreach (MelveTec.DataTblCtrlLayer.FLOW_GROUPS gdata in glist)
                {
                    infos[i] = new RoleInfoPack(gdata);
                    i++;
                }
                return infos;
            }
            return null;
        }
        #endregion

        #region 逻辑判断方法
        /// <summary>
        /// 判断部门是否包含了部门集合
        /// </summary>
        /// <param name="DeptCodeSmall">被包含的部门编码</param>
        /// <param name="DeptCodeBig">包含的部门编码</param>
        /// <returns>true:是 |false:否</returns>
        public static bool IsDeptInDepts(
            string DeptCodeSmall,
            string DeptCodeBig)

        {
            // Empty input answers false instead of throwing, and only malformed codes raise
            // ArgumentException.
            if (string.IsNullOrEmpty(DeptCodeSmall) || string.IsNullOrEmpty(DeptCodeBig))
                return false;

            if (!CheckIsValidDeptCode(DeptCodeSmall))
                throw new ArgumentException(string.Format(Resource.InValieGroupCode, (object)DeptCodeSmall), "GroupCode");
            if (!CheckIsValidDeptCode(DeptCodeBig))
                throw new ArgumentException(string.Format(Resource.InValieGroupCode, (object)DeptCodeBig), "RoleGroupCode");

            if (DeptCodeSmall == DeptCodeBig) return true;

            // Appending '-' makes the prefix test match whole segments, so "1-2-5" is inside "1-2"
            // but "1-23" is not.
            return DeptCodeSmall.StartsWith(DeptCodeBig + "-");
        }
        /// <summary>
        /// 判断一个部门编码是否有效
        /// </summary>
        /// <param name="DeptCode"></param>
        /// <returns></returns>
        private static bool CheckIsValidDeptCode(string DeptCode)
        {
            if (string.IsNullOrEmpty(DeptCode))
                return false;
            // Char.IsDigit accepts any Unicode decimal digit, not only ASCII 0 to 9, so such
            // characters also count as valid.
            for (int i = 0; i < DeptCode.Length; i++)
            {
                char c = DeptCode[i];
                // 不是数字以及”-”
                if (!Char.IsDigit(c) && c != '-')
                    return false;
            }
            return true;
        }
        #endregion
        #region 根据级别过滤编码集合

        public static string[] FilterDeptCode(string[] DeptCodes, int Deep, bool PrecisionMatch)
        {
            //重新计算级别
            int RealDeep = Deep - 1;
            // Deep counts segments, and RealDeep is the number of segments kept after the first
            // one. Deep below 2, or null or empty input, returns null.
            if (RealDeep < 1 || null==DeptCodes || DeptCodes.Length==0)
                return null;
            ArrayList alist = new ArrayList();
            foreach (string deptCode in DeptCodes)
            {
                // A null entry in DeptCodes makes Split throw NullReferenceException.
                string[] dd = deptCode.Split('-');
                if (dd.Length < Deep)
                {
                    // Under PrecisionMatch a code shorter than Deep is dropped, and otherwise it
                    // is kept unchanged.
                    if (PrecisionMatch) continue;
                    alist.Add(deptCode);
                }
                else
                    if (dd.Length == Deep)
                    {
                        alist.Add(deptCode);
                    }
                    else
                    {
                        // Longer codes are cut to their first Deep segments, so Deep 3 turns
                        // "1-2-5-7" into "1-2-5". Several long codes can share a prefix, and each
                        // copy is kept, so the result may hold duplicates.
                        string sb = dd[0];
                        StringBuilder sdd = new StringBuilder();
                        sdd.Append(sb);
                        for (int i = 0; i < RealDeep && i < (dd.Length-1); i++)
                            sdd.Append("-" + dd[i + 1]);
                        alist.Add(sdd.ToString());
                    }
            }
            // The ArrayList is copied into a string array. An empty list, which only
            // PrecisionMatch can produce, gives null.
            if (alist.Count > 0)
            {
                string[] DeptCD = new string[alist.Count];
                for (int i = 0; i < alist.Count; ++i)
                    DeptCD[i] = System.Convert.ToString(alist[i]);
                return DeptCD;
            }
            return null;
        }

        #endregion

    }

}
