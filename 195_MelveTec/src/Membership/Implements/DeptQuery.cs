/*
 * Exposes department operations by delegating to RoleRelation, UserRoleRelation and RoleModule,
 * all built over the one database handler passed to the constructor. A department is addressed
 * both by an integer ID and by a hyphen-separated code, so most methods translate between IDs,
 * codes, names and users. Only DeleteOneDept wraps its work in a DbTransactionScope.
 * GetDeptCollection and GetDeptName take their default depth from
 * Config.AuthConfig.DepartmentDeep. IsDeptInDept compares codes locally without querying.
 */
using System.Collections;
using System.Data;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;

namespace MelveTec.Membership.Implements
{
    public class DeptQuery : IDeptQuery
    {
        private IDataBaseHandler m_handler;
        private UserAccount m_UserAccount;
        private RoleRelation m_RoleRelation;
        private UserRoleRelation m_UserRoleRelation;

        /// <summary>
        /// Every helper receives the same handler, so all calls from one instance run against the
        /// same connection settings; RoleModule is instead created fresh inside the methods that
        /// need it.
        /// </summary>
        public DeptQuery(IDataBaseHandler handler)
    {
      m_handler = handler;
      m_UserAccount = new UserAccount(m_handler);
      m_RoleRelation = new RoleRelation(m_handler);
      m_UserRoleRelation = new UserRoleRelation(m_handler);
    }


    public int AddNewDeptToDept(int PDeptID, RoleInfoPack DeptInfo)
    {
      return m_RoleRelation.CreateNewRole(PDeptID, DeptInfo);
    }

    public int AddUserDeptConnection(int userid,int DeptId)
    {
      return m_UserRoleRelation.AddUserRoleConnection(userid, DeptId);
    }

    public int AddNewUserToDept(int DeptID, UserInfoPack userinfo)
    {
      
      // UserRoleRelation takes the user info first and the department ID second, the reverse of
      // this method's parameter order.
      return m_UserRoleRelation.CreateNewUser(userinfo, DeptID);
     
    }

    public int DeleteOneDept(int DeptID)
    {
      // The scope is disposed on leaving the using block whether or not the delete succeeded.
      using (DbTransactionScope dbTransaction = new DbTransactionScope(m_handler))
      {
        int i = m_UserRoleRelation.DeleteOneRole(DeptID);
        // Complete is reached only after DeleteOneRole returns, so an exception from it leaves the
        // scope uncompleted when it is disposed.
        dbTransaction.Complete();
        return i;
      }
    }

    public int RemoveUserDeptConnection(int userid,int DeptId)
    {
      return m_UserRoleRelation.RemoveUserRoleConnection(userid, DeptId);
    }

    public int RemoveUserDeptConnection(int userid)
    {
      return m_UserRoleRelation.RemoveUserRoleConnection(userid);
    }

    public bool SaveDeptInfo(RoleInfoPack DeptInfo)
    {
      return m_RoleRelation.UpdateRoleInfo(DeptInfo);
    }

    public RoleInfoPack GetDeptInfo(string DeptCode)
    {
      return m_RoleRelation.GetOneRoleInfo(DeptCode);
    }

    public string GetDeptCodeByID(int DeptID)
    {
      return m_RoleRelation.GetRoleCodeByID(DeptID);
    }

    public string[] GetDeptCodeByID(int[] DeptID)
    {
      return m_RoleRelation.GetRoleCodeByID(DeptID);
    }

    public int GetDeptIDByCode(string DeptCode)
    {
      string id = m_RoleRelation.GetRoleIdByCode(DeptCode);
      // An unknown code yields an empty string from GetRoleIdByCode, which maps to 0 here instead
      // of an exception from Convert.ToInt32.
      return string.IsNullOrEmpty(id) ? 0 : System.Convert.ToInt32(id);   
    }

    public string GetDeptNameByID(int DeptID)
    {
      return m_RoleRelation.GetRoleNameByID(DeptID);
    }

    public string[] GetDeptIDByCode(string[] DeptCode)
    {
      string[] id = m_RoleRelation.GetRoleIdByCode(DeptCode);
      return id;
    }

    public string GetDeptNameByCode(string DeptCode)
    {
      return m_RoleRelation.GetRoleNameByCode(DeptCode);
    }

    public string[] GetDeptNameByCode(string[] DeptCodes)
    {
      return m_RoleRelation.GetRoleNamesByCodes(DeptCodes);
    }

    public System.Collections.Hashtable GetDeptCollection()
    {
      // Uses the configured department depth, so callers get the same level as GetDeptName and
      // GetUserDeptName.
      return GetDeptCollection(Config.AuthConfig.DepartmentDeep);
    }

    public System.Collections.Hashtable GetDeptCollection(int DeptDeep)
    {
      DataSet ds = m_RoleRelation.GetAllDepartCodeName(DeptDeep);

      // Returns null rather than an empty table when no rows match, so callers must null-check.
      if (null != ds && ds.Tables[0].Rows.Count > 0)
      {
        Hashtable state = new Hashtable();
        foreach (DataRow row in ds.Tables[0].Rows)
          state.Add(row["编码"], row["名称"]);
        return state;
      }
      else
        return null;
    }

    public string[] GetDeptName(string[] DeptCode)
    {
      return m_RoleRelation.GetDepartmentName(DeptCode, Config.AuthConfig.DepartmentDeep);
    }

    public RoleInfoPack[] GetOneFloorDepts(string DeptCode)
    {
      return m_RoleRelation.GetOneFloorRoles(DeptCode);
    }


    public string[] GetUserDepts(int UserID)
    {
      // The GROUPUSER_TYPE argument limits the lookup to groups of the department type.
      return m_UserRoleRelation.GetUserRoles(UserID, GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT);
    }

    public bool IsUserInDept(int UserID, string DeptCode)
    {
      return m_UserRoleRelation.IsUserInRole(UserID, DeptCode);
    }

    public string[] GetUserDeptName(int UserID)
    {
      string[] codes = GetUserDepts(UserID);
      // The user's codes are truncated to the configured depth and only those whose first segment
      // is 1 are kept before names are looked up.
      return m_RoleRelation.GetDepartmentName(codes, Config.AuthConfig.DepartmentDeep);
    }

    public string[] GetUserDeptsIDsPath(int UserID)
    {
      return m_UserRoleRelation.GetUserRoleIDsPath(UserID);
    }

    public int[] GetDirectorIdByUserId(int UserID)
    {
      return m_UserRoleRelation.GetSupervisorIdByUserId(UserID);
    }

    public string[] GetDeptCodesByDirectorId(int UserID)
    {
      return m_UserRoleRelation.GetRoleCodesBySupervisorId(UserID, GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT);
    }

    public int[] GetUserIDByDirectorId(int UserID, ref bool IsWholeUser)
    {
      // IsWholeUser is passed through by reference, so whatever UserRoleRelation sets reaches the
      // caller.
      return m_UserRoleRelation.GetUserIDBySupervisorId(UserID, GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT, ref IsWholeUser);
    }

    public UserInfoPack[] GetOneFloorUsersInDept(string DeptCode)
    {
      // This method and GetAllUsersInDept differ only in the boolean passed to GetUsersInRole.
      return m_UserRoleRelation.GetUsersInRole(DeptCode, false);
    }

    public UserInfoPack[] GetAllUsersInDept(string DeptCode)
    {
      return m_UserRoleRelation.GetUsersInRole(DeptCode, true);
    }

    public bool IsDeptInDept(string DeptCodeA,string DeptCodeB)
    {
      // Containment is decided on the codes alone. A is in B when the codes are equal or when A
      // begins with B followed by a hyphen. For example, "1-2-5" is in "1-2", but "1-23" is not.
      if (string.IsNullOrEmpty(DeptCodeA))
        return false;
      else if (DeptCodeA == DeptCodeB)
        return true;
      else
        return DeptCodeA.StartsWith(DeptCodeB + "-");
    }

    public string[] FilterDeptCode(string[] DeptCodes, int Deep, bool PrecisionMatch)
    {
      return RoleRelation.FilterRoleCode(DeptCodes, Deep, PrecisionMatch);
    }

    public UserInfoPack[] GetUsersInDeptIntersection(string DeptCodeA, string DeptCodeB)
    {
      // A new RoleModule is built per call over the shared handler; it holds no state between
      // calls.
      RoleModule loc = new RoleModule(m_handler);
      return loc.GetUsersInRoleIntersection(DeptCodeA, DeptCodeB);
    }

    public void FillOneDeptTree(System.Web.UI.WebControls.TreeNode RootNode, string DeptCode, RoleTreeOption option)
    {
      RoleModule loc = new RoleModule(m_handler);
      loc.FillOneRoleTree(RootNode, DeptCode, option);
    }

    
  }

}
