/*
 * Reads and writes FLOW_GROUPS rows through DAO4FLOW_GROUPS and through SQL run on the injected
 * handler. Each group has an integer 机构ID and a code of numeric segments joined by '-'. The first
 * segment is stored as 类型, and 级别 is stored as the segment count minus one. Hierarchy lives only
 * in the codes. Children are found with LIKE 'parent-%' and containment by prefix. CreateNewRole
 * asks CreateNewRoleCode for the lowest free suffix among the parent's direct children. The static
 * helpers validate and truncate codes without touching the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.QuickDataBase;
using ZalraVia.Commons.Lang;
using System.Collections;

namespace MelveTec.Membership
{
  public class RoleRelation
  {
    /// <summary>
    /// All lookups go through this handler; the constructor rejects null so later calls can use it
    /// without checks.
    /// </summary>
    private IDataBaseHandler m_handler;

    public RoleRelation(IDataBaseHandler handler)
    {
      if (null == handler)
        throw new System.ArgumentNullException();

      m_handler = handler;
    }

    /// <summary>
    /// 获得部门名称
    /// </summary>
    /// <param name="roleCode">部门编码</param>
    /// <returns>部门编码不存在返回空字符串</returns>
    public string GetRoleNameByCode(string roleCode)
    {
      if (string.IsNullOrEmpty(roleCode))
        throw new System.ArgumentNullException("roleCode");

      FLOW_GROUPS group = new FLOW_GROUPS();
      group.BianMa = roleCode;
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(group, m_handler);
      // The DAO looks up the row by the 编码 set on the entity; a missing row or a database null
      // both become an empty string.
      object objName = dao.GetOneField("名称");
      return (null == objName || DBNull.Value == objName) ? "" : objName.ToString();
    }

    public string GetRoleIdByCode(string roleCode)
    {
      if (string.IsNullOrEmpty(roleCode))
        throw new System.ArgumentNullException("roleCode");

      FLOW_GROUPS group = new FLOW_GROUPS();
      group.BianMa = roleCode;
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(group, m_handler);
      // Returns the ID as text; DeptQuery turns an empty result into 0.
      object objName = dao.GetOneField("机构ID");
      return (null == objName || DBNull.Value == objName) ? "" : objName.ToString();
    }

    public string GetRoleCodeByID(int roleID)
    {
      FLOW_GROUPS group = new FLOW_GROUPS();
      // Here the entity is keyed by 机构ID instead of 编码, so the DAO matches on the ID.
      group.JiGouID = roleID;
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(group, m_handler);
      object objName = dao.GetOneField("编码");
      return (null == objName || DBNull.Value == objName) ? "" : objName.ToString();
    }


    public string GetRoleNameByID(int roleID)
    {
      FLOW_GROUPS group = new FLOW_GROUPS();
      group.JiGouID = roleID;
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(group, m_handler);
      object objName = dao.GetOneField("名称");
      return (null == objName || DBNull.Value == objName) ? "" : objName.ToString();
    }

    ///<summary>
    ///从角色代码中查询角色ID
    ///</summary>
    public string[] GetRoleIdByCode(string[] RoleCodes)
    {
      if (null == RoleCodes || 0 == RoleCodes.Length)
        return null;

      string s = "";
      // One anonymous placeholder is added per code and the trailing comma is trimmed. For
      // example, three codes give "?,?,?", which AdaptSQLAnonymousParams binds in array order.
      foreach (string emp in RoleCodes)
        s += "?,";
      s = s.Substring(0, s.Length - 1);

      string sql = "select 机构ID from FLOW_GROUPS where 编码 in (" + s + ")";
      var dbSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, RoleCodes);
      DataSet ds = m_handler.ExecuteQuery(dbSql.SQL, dbSql.Parameters);

      if (null != ds || ds.Tables[0].Rows.Count > 0)
      {
        // Results follow the row order the database returns, not the input order, and codes with
        // no row add nothing.
        string[] result = new string[ds.Tables[0].Rows.Count];
        for (int i = 0; i < result.Length; i++)
          result[i] = System.Convert.ToString(ds.Tables[0].Rows[i][0]);

        return result;
      }
      return null;
    }

    ///<summary>
    ///从角色ID中查询角色代码
    ///</summary>
    public string[] GetRoleCodeByID(int[] RoleIds)
    {
      if (null == RoleIds || 0 == RoleIds.Length)
        return null;

      // The integer IDs are joined with commas straight into the IN list, with no parameters.
      string s = ArrayHelper.ArrayToString(RoleIds, ',');
      string sql = "select 编码 from FLOW_GROUPS where 机构ID in (" + s + ")";
      DataSet ds = m_handler.ExecuteQuery(sql);

      if (null != ds || ds.Tables[0].Rows.Count > 0)
      {
        string[] result = new string[ds.Tables[0].Rows.Count];
        for (int i = 0; i < result.Length; i++)
          result[i] = Convert.ToString(ds.Tables[0].Rows[i][0]);

        return result;
      }
      return null;
    }


    /// <summary>
    /// 获得部门名称
    /// </summary>
    /// <param name="Codes">部门编码</param>
    /// <returns>部门编码不存在返回null</returns>
    public string[] GetRoleNamesByCodes(string[] Codes)
    {
      if (null == Codes || Codes.Length == 0)
        return null;
      StringBuilder strBuilder = new StringBuilder();
      foreach (string code in Codes)
      {
        // Empty codes are skipped and single quotes are stripped, so each entry becomes a quoted
        // literal such as '1-2'.
        if (!string.IsNullOrEmpty(code))
          strBuilder.Append("'" + code.Replace("'", "") + "',");
      }

      string codes = strBuilder.ToString();

      // If every code was empty, nothing is queried and null is returned.
      if (string.IsNullOrEmpty(codes))
        return null;
      else
      {
        codes = codes.Substring(0, codes.Length - 1);
        codes = "(" + codes + ")";
      }

      string sql = "Select 名称,编码 from FLOW_GROUPS where 编码 in " + codes;

      DataSet ds = m_handler.ExecuteQuery(sql);

      if (null != ds && ds.Tables[0].Rows.Count > 0)
      {
        List<string> list = new List<string>();
        // Only the 名称 column is returned, in database row order, so positions need not match the
        // input codes.
        foreach (DataRow row in ds.Tables[0].Rows)
          list.Add(Convert.ToString(row["名称"]));
        return list.ToArray();
      }
      else
        return null;
    }

    /// <summary>
    /// 获得所有指定级别的部门
    /// </summary>
    /// <param name="deep">部门级别</param>
    /// <returns>返回名称和编码的数据集</returns>
    public DataSet GetAllDepartCodeName(int deep)
    {
      // Converts the caller's depth (segment count) to the stored 级别, which is one less. For
      // example, deep 2 selects 级别 1, the codes like "1-3".
      deep--;
      const string sql = "Select 名称,编码 from FLOW_GROUPS where 类型= ? and 级别=? ORDER BY INDEXORDER";

      var dbSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, Convert.ToInt32(GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT), deep);

      DataSet ds = m_handler.ExecuteQuery(dbSql.SQL, dbSql.Parameters);

      return ds;
    }

    public DataSet GetAllDepartInfos()
    {
      FLOW_GROUPS group = new FLOW_GROUPS();
      var dao = new DAO4FLOW_GROUPS(group, m_handler);
      // Selects every group whose 类型 is 1, ordered by code, so parents come before their
      // descendants.
      return dao.GetDataSet("类型=1 ORDER BY 编码");
    }

    public DataSet GetGroupInfosByType(int type)
    {
      FLOW_GROUPS group = new FLOW_GROUPS();
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(group, m_handler);
      return dao.GetDataSet("类型=" + type + " ORDER BY 编码");
    }

    

    public DataSet GetGroupInfosByRoleCode(string roleCode)
    {
      // An empty code skips validation, and the pattern becomes LIKE '%', which returns every
      // group. A non-empty code must contain only digits and hyphens.
      if (!string.IsNullOrEmpty(roleCode) && !CheckIsValidRoleCode(roleCode))
        return null;

      FLOW_GROUPS group = new FLOW_GROUPS();
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(group, m_handler);
      // The prefix match returns the group itself and every code that starts with its text. This
      // can include siblings with longer numbers, such as "1-23" for "1-2".
      return dao.GetDataSet("编码 LIKE '" + roleCode + "%' ORDER BY 编码");
    }

    /// <summary>
    /// 获得一个指定部门
    /// </summary>
    /// <param name="RoleCode">部门编码</param>
    /// <returns>查询失败则返回null</returns>
    public RoleInfoPack GetOneRoleInfo(string RoleCode)
    {
      FLOW_GROUPS group = new FLOW_GROUPS();
      group.BianMa = RoleCode;
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(group, m_handler);
      FLOW_GROUPS g = dao.GetOne();
      if (null != g)
      {
        return new RoleInfoPack(g);
      }
      else
        return null;
    }

    /// <summary>
    /// 获得某一部门的下一级部门
    /// </summary>
    /// <param name="RoleCode">基部门编码</param>
    /// <returns>查询失败则返回null</returns>
    public RoleInfoPack[] GetOneFloorRoles(string RoleCode)
    {
      if (string.IsNullOrEmpty(RoleCode) || !CheckIsValidRoleCode(RoleCode))
        return null;

      // The parent's segment count equals its children's stored 级别. For example, "1-4" has 2
      // segments; its child "1-4-7" is stored at 级别 2 with 类型 1.
      string[] splitdepartcode = RoleCode.Split('-');
      int deep = splitdepartcode.Length;
      string departType = splitdepartcode[0];

      FLOW_GROUPS g = new FLOW_GROUPS();
      g.JiBie = deep;
      g.LeiXing = System.Convert.ToInt32(departType);
      // The hyphen in the pattern excludes sibling codes that merely share digits, such as "1-40"
      // when the parent is "1-4".
      string restriction = " 编码 like '" + RoleCode + "-%' order by INDEXORDER";
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(g, m_handler);
      List<FLOW_GROUPS> list = dao.GetArrayList(restriction, null);
      if (null != list && list.Count > 0)
      {
        RoleInfoPack[] result = new RoleInfoPack[list.Count];
        int ia = 0;
        foreach (FLOW_GROUPS entity in list)
        {
          result[ia] = new RoleInfoPack(entity);
          ia++;
        }
        return result;
      }
      return null;
    }

    /// <summary>
    /// 获得某部门的所有下级部门
    /// </summary>
    /// <param name="RoleCode">部门编码</param>
    /// <returns>查询失败则返回null</returns>
    public RoleInfoPack[] GetAllRolesInRole(string RoleCode)
    {
      if (string.IsNullOrEmpty(RoleCode) || !CheckIsValidRoleCode(RoleCode))
        return null;

      // No 级别 or 类型 is set on the entity, so unlike GetOneFloorRoles this returns descendants at
      // every depth.
      FLOW_GROUPS g = new FLOW_GROUPS();
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(g, m_handler);

      string restriction = " 编码 like '" + RoleCode + "-%' ORDER BY INDEXORDER ";

      List<FLOW_GROUPS> list = dao.GetArrayList(restriction, null);
      if (null != list && list.Count > 0)
      {
        RoleInfoPack[] result = new RoleInfoPack[list.Count];
        int ia = 0;
        foreach (FLOW_GROUPS entity in list)
        {
          result[ia] = new RoleInfoPack(entity);
          ia++;
        }
        return result;
      }
      return null;
    }

    public string[] GetDepartmentName(string[] DepartCode, int deep)
    {
      if (null == DepartCode || DepartCode.Length == 0)
        return null;
      // Codes are truncated to the given depth without precise matching, so shorter codes pass
      // through unchanged.
      string[] st = FilterRoleCode(DepartCode, deep, false);
      List<string> olist = new List<string>();
      if (null != st && st.Length > 0)
      {
        foreach (string item in st)
        {
          if (!string.IsNullOrEmpty(item))
            if (item.StartsWith("1-"))
              olist.Add(item);
        }
      }
      return GetRoleNamesByCodes(olist.ToArray());
    }

    /// <summary>
    /// 判断一个部门是否是还有一个部门的下属部门
    /// </summary>
    /// <param name="RoleCodeSmall">下部门编码</param>
    /// <param name="RoleCodeBig">上部门编码</param>
    /// <returns>是则返回true否则返回false</returns>
    public static bool IsRoleInRoles(string RoleCodeSmall, string RoleCodeBig)
    {
      if (string.IsNullOrEmpty(RoleCodeSmall) || string.IsNullOrEmpty(RoleCodeBig))
        return false;

      // Both codes must contain only digits and hyphens, or an ArgumentException naming the bad
      // code is thrown.
      if (!CheckIsValidRoleCode(RoleCodeSmall))
        throw new System.ArgumentException(string.Format(Resource.InValieGroupCode, RoleCodeSmall), "GroupCode");

      if (!CheckIsValidRoleCode(RoleCodeBig))
        throw new System.ArgumentException(string.Format(Resource.InValieGroupCode, RoleCodeBig), "RoleGroupCode");

      if (RoleCodeSmall == RoleCodeBig)
        return true;

      // The added hyphen keeps "1-23" from counting as inside "1-2".
      return RoleCodeSmall.StartsWith(RoleCodeBig + "-");

    }

    /// <summary>
    /// 检查部门编码是否符合规范
    /// </summary>
    /// <param name="RoleCode">部门编码</param>
    /// <returns>正确返回true否则false</returns>
    private static bool CheckIsValidRoleCode(string RoleCode)
    {
      if (string.IsNullOrEmpty(RoleCode))
        return false;

      // Accepts any mix of digits and hyphens, so a code's shape, such as empty segments, is not
      // checked.
      for (int i = 0; i < RoleCode.Length; i++)
      {
        char c = RoleCode[i];
        if (!char.IsDigit(c) && c != '-')    //既不是数字也不是'-'返回FALSE
          return false;
      }

      return true;

    }

    /// <summary>
    /// 获得指定级别内的不重复部门编码
    /// </summary>
    /// <param name="RoleCodes">部门编码</param>
    /// <param name="Deep">指定级别</param>
    /// <param name="PrecisionMatch">是否精确匹配</param>
    /// <returns>正确返回部门编码数组否则返回null</returns>
    public static string[] FilterRoleCode(string[] RoleCodes, int Deep, bool PrecisionMatch)
    {
      // Deep counts segments. intdeep is the number of segments kept after the first, so Deep
      // below 2 returns null.
      int intdeep = Deep - 1;
      if (intdeep < 1 || null == RoleCodes || 0 == RoleCodes.Length)
        return null;

      ArrayList al = new ArrayList();

      foreach (string code in RoleCodes)
      {
        string[] temp = code.Split('-');

        // Codes shallower than Deep are dropped when PrecisionMatch is true and kept as they are
        // otherwise.
        if (temp.Length < Deep)
        {
          if (PrecisionMatch)
            continue;
          else
            al.Add(code);
        }
        else if (temp.Length == Deep)
        {
          al.Add(code);
        }
        else
        {
          string department = temp[0];
          StringBuilder sb = new StringBuilder();
          sb.Append(department);
          // Rebuilds the code from its first Deep segments. For example, "1-2-5-7" with Deep 2
          // becomes "1-2". Results keep the input order, one entry per input code.
          for (int i = 0; i < intdeep && i < temp.Length - 1; i++)
          {
            sb.Append("-" + temp[i + 1]);
          }
          al.Add(sb.ToString());
        }
      }

      if (al.Count > 0)
      {
        string[] result = new string[al.Count];
        for (int i = 0; i < al.Count; i++)
        {
          result[i] = Convert.ToString(al[i]);
        }
        return result;
      }
      else
        return null;
    }


    /// <summary>
    /// 修改部门信息
    /// </summary>
    /// <param name="RoleInfo">部门信息结构</param>
    /// <returns>修改成功返回true否则返回false</returns>
    internal bool UpdateRoleInfo(RoleInfoPack RoleInfo)
    {
      if (null == RoleInfo || string.IsNullOrEmpty(RoleInfo.RoleName))
        throw new System.ArgumentNullException("Groupinfo");

      FLOW_GROUPS g = new FLOW_GROUPS();
      g.JiGouID = RoleInfo.RoleID;

      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(g, m_handler);
      FLOW_GROUPS objORM = dao.GetOne();
      if (null != objORM)
      {
        objORM.MingCheng = RoleInfo.RoleName;

        // The password is hashed only when it differs from the stored value. Passing back the
        // stored hash leaves it as is, and a null password clears the column.
        if (null != RoleInfo.RolePwd && RoleInfo.RolePwd != objORM.PASSWORD)
          RoleInfo.RolePwd = ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(RoleInfo.RolePwd);

        objORM.PASSWORD = RoleInfo.RolePwd;
        objORM.XingZhengQuHua = RoleInfo.RoleRegion;
        objORM.ZhuGuanRen = RoleInfo.RoleChargerID;
        objORM.MiaoShu = RoleInfo.Description;
        objORM.BeiZhu = RoleInfo.Remark;
        objORM.INDEXORDER = RoleInfo.RoleIndexOrder;
        // The row loaded by ID is updated with the new values and saved; false means no row had
        // that ID.
        dao.SetEntity(objORM);
        dao.Save();
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// 给新增部门创建编码
    /// </summary>
    /// <param name="pRoleID">父部门ID</param>
    /// <param name="RoleInfo">部门信息结构</param>
    /// <returns>返回新部门的ID</returns>
    internal int CreateNewRole(int pRoleID, RoleInfoPack RoleInfo)
    {
      if (null == RoleInfo || string.IsNullOrEmpty(RoleInfo.RoleName))
        throw new System.ArgumentNullException("Groupinfo");

      if (pRoleID < 1)
      {
        throw new System.ArgumentOutOfRangeException("pRoleID");
      }

      // The parent is checked by ID before any code is built, so an unknown parent raises a
      // DataException instead of producing a code.
      if (!IsRoleExist(pRoleID))
        throw new System.Data.DataException(Resource.GroupCodeNotExist + "['" + pRoleID + "']");

      FLOW_GROUPS d = new FLOW_GROUPS();
      d.MingCheng = RoleInfo.RoleName;

      // A supplied password is stored only as its SHA hash, and the pack passed in is overwritten
      // with that hash.
      if (null != RoleInfo.RolePwd)
        RoleInfo.RolePwd = ZalraVia.Commons.Security.EncryptUtils.SHA_EncryptHash(RoleInfo.RolePwd);

      d.PASSWORD = RoleInfo.RolePwd;
      d.XingZhengQuHua = RoleInfo.RoleRegion;
      d.ZhuGuanRen = RoleInfo.RoleChargerID;
      d.MiaoShu = RoleInfo.Description;
      d.BeiZhu = RoleInfo.Remark;
      d.INDEXORDER = RoleInfo.RoleIndexOrder;

      d.BianMa = CreateNewRoleCode(pRoleID);
      string[] codes = d.BianMa.Split('-');
      // For example, code "1-5-2" gets 级别 2 and 类型 1, matching how GetOneFloorRoles queries
      // children.
      d.JiBie = codes.Length - 1;
      d.LeiXing = System.Convert.ToInt32(codes[0]);

      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(d, m_handler);
      dao.Save();

      // Returns the 机构ID read from the entity after Save.
      return System.Convert.ToInt32(d.JiGouID);

    }

    internal bool IsRoleExist(int RoleID)
    {
      FLOW_GROUPS g = new FLOW_GROUPS();
      g.JiGouID = RoleID;
      DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(g, m_handler);
      object retObj = dao.GetOneField("count(*)");
      // True only when exactly one row has this ID.
      return (System.Convert.ToInt32(retObj) == 1);
    }

    private string CreateNewRoleCode(int ParentRoleID)
    {
      string RoleCode = GetRoleCodeByID(ParentRoleID);
      // Only direct children are considered, so suffixes used deeper in the tree do not affect the
      // new code.
      RoleInfoPack[] d = GetOneFloorRoles(RoleCode);
      if (null == d || 0 == d.Length)
      {
        // The first child of parent "1-5" is "1-5-1".
        return RoleCode + "-1";
      }
      else
      {
        System.Collections.BitArray bt = new System.Collections.BitArray(d.Length);
        //发现空间
        int i = -1;
        foreach (RoleInfoPack role in d)
        {
          char[] charhalf = { '-' };
          string[] temp = role.RoleCode.Split(charhalf);
          int t = System.Convert.ToInt32(temp[temp.Length - 1]);
          // With n children, only suffixes 1..n can mark a gap; larger ones are ignored because a
          // free slot must exist at or below n+1.
          if (t > d.Length)
            continue;
          bt[t - 1] = true;
        }
        // Picks the lowest unmarked suffix. For example, with children ending in 1, 3 and 4, n is
        // 3 and the bits are [1,0,1], so the new code ends in 2.
        for (int ia = 0; ia < bt.Length; ia++)
        {
          if (!bt[ia])
          {
            i = ia + 1;
            break;
          }
        }

        // When suffixes 1..n are all taken, the next number n+1 is used.
        if (i == -1)
          i = d.Length + 1;

        return RoleCode + '-' + i;
      }
    }

  }
}
