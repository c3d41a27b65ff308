/*
 * Answers department membership questions with SQL over FLOW_USER_ROLE, which links users to
 * groups, and FLOW_GROUPS. In FLOW_GROUPS, 类型 marks department groups and 编码 holds hierarchical
 * codes joined by '-'. GetUserDepts feeds IsUserInDept, and GetDeptCodesBySupervisorId feeds
 * GetUserIDBySupervisorId, which widens each code to its descendants with a LIKE match. Every
 * query goes through the constructor's handler.
 */
using System;
using System.Collections.Generic;
using ZalraVia.ORM;
using ZalraVia.QuickDataBase;
using ZalraVia.UAMServices.Data;
using MelveTec.DataTblCtrlLayer;
using System.Data;

namespace MelveTec.Membership
{
	/// <summary>
	/// 机构用户之间的追加属性计算
	/// </summary>
	class UserDeptRelation
	{
		private IDataBaseHandler m_handler;

		/// <summary>
		/// 机构用户之间的追加属性的构造函数
		/// </summary>
		/// <param name="handler">DataBaseAdapter</param>
		public UserDeptRelation(IDataBaseHandler handler)
		{
			if (handler == null) throw new ArgumentNullException();
			m_handler = handler;
		}

		

		/// <summary>
		/// 获取用户所属机构
		/// </summary>
		/// <param name="userId">用户id</param>
		/// <returns>返回所属机构数组</returns>
		public string[] GetUserDepts(int userId)
		{
			// The SQL is adapted once with only the user ID, then the type clause is appended and
			// the SQL is adapted again. Only the second result runs, with the user ID and the
			// department type filling the placeholders in that order.
			string strSql = "select 编码 from FLOW_GROUPS where 机构ID in (select 机构ID from FLOW_USER_ROLE where 用户ID =?)";
			ParameterizedSQL sp = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSql, userId);
			int nDeptType = (int)GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT;
			// Appended after the subquery's closing parenthesis, so it filters the outer
			// FLOW_GROUPS rows down to the department type.
			strSql += " and 类型 =? ";
			sp = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSql, userId, nDeptType);
			DataSet ds = m_handler.ExecuteQuery(sp.SQL, sp.Parameters);
			if (ds != null && ds.Tables[0].Rows.Count > 0)
			{
				List<string> listDeptCode = new List<string>();
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					listDeptCode.Add(Convert.ToString(dr["编码"]));
				}
				return listDeptCode.ToArray();
			}
			// Returns null, not an empty array, when the user has no department.
			return null;
		}

		/// <summary>
		/// 判断用户是否属于机构
		/// </summary>
		/// <param name="userId">用户id</param>
		/// <param name="DeptCode">机构编码</param>
		/// <returns></returns>
		public bool IsUserInDept(int userId, string DeptCode)
		{
			string[] strDepts = GetUserDepts(userId);
			if (strDepts == null) return false;
			foreach (string code in strDepts)
				if (DeptRelation.IsDeptInDepts(code, DeptCode)) return true;
			return false;
		}

		/// <summary>
		/// 根据主管查询其所管辖机构的编码列表
		/// </summary>
		/// <param name="UserId"></param>
		/// <returns></returns>
		public string[] GetDeptCodesBySupervisorId(int UserId)
		{
			FLOW_GROUPS role = new FLOW_GROUPS();
			role.ZhuGuanRen = UserId;
			role.LeiXing = Convert.ToInt32(GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT);

			DAO4FLOW_GROUPS dao = new DAO4FLOW_GROUPS(role, m_handler);
			List<FLOW_GROUPS> roleArray = dao.GetArrayList();
			if (roleArray != null && roleArray.Count > 0)
			{
				List<string> roles = new List<string>();
				foreach (FLOW_GROUPS roleItem in roleArray)
				{
					// A new code is dropped when RoleRelation.IsRoleInRoles(new, kept) holds for
					// any kept code. Kept codes for which IsRoleInRoles(kept, new) holds are
					// removed before the new code is added.
					bool exists = true;
					for (int i = 0; i < roles.Count; i++)
					{
						string npssible = roles[i];
						if (RoleRelation.IsRoleInRoles(roleItem.BianMa, npssible))
						{
							exists = false;
							break;
						}
						else if (RoleRelation.IsRoleInRoles(npssible, roleItem.BianMa))
						{
							roles.RemoveAt(i);
							// Steps back after RemoveAt so that the element shifted into slot i is
							// still checked.
							i--;
						}
					}
					if (exists) roles.Add(roleItem.BianMa);
				}
				return roles.ToArray();
			}
			return null;
		}

		/// <summary>
		/// 获取主管所管辖的用户ID列表
		/// </summary>
		/// <param name="UserId"></param>
		/// <param name="IsWholeUser"></param>
		/// <returns></returns>
		public int[] GetUserIDBySupervisorId(int UserId, ref bool IsWholeUser)
		{
			string[] Codes = GetDeptCodesBySupervisorId(UserId);
			if (Codes == null || Codes.Length == 0) return null;
			List<int> Users = new List<int>();
			foreach (string code in Codes)
			{
				// A code of "1" sets IsWholeUser and stops the loop, but users gathered from
				// earlier codes are still returned. The method never sets IsWholeUser to false, so
				// otherwise the flag keeps the caller's value.
				if (code == "1")
				{
					IsWholeUser = true;
					break;
				}
				string strSql = " select 用户ID from FLOW_USER_ROLE "
					+ "where 机构id in(  "
					+ "select 机构ID from FLOW_GROUPS where 类型 = ?  "
					+ "and  (编码  = ? or 编码 like ?) "
					+ ") ";
				// For code 1-2 the pair of tests matches 1-2 and 1-2-5 but not 1-20, because the
				// LIKE pattern needs the hyphen.
				ParameterizedSQL sp = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSql, Convert.ToInt32(GROUPUSER_TYPE.WKP_GROUPUSER_TYPE_DEPT), code, code + "-%");
				DataSet ds = m_handler.ExecuteQuery(sp.SQL, sp.Parameters);
				if (ds != null && ds.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow dr in ds.Tables[0].Rows)
					{
						int id = Convert.ToInt32(dr["用户ID"]);
						if (!Users.Contains(id))
							Users.Add(id);
					}
				}
			}
			return Users.ToArray();
		}


		/// <summary>
		/// 获取机构的成员
		/// </summary>
		/// <param name="DeptCode"></param>
		/// <param name="IsWhole"></param>
		/// <returns>成员数组</returns>
		public UserInfoPack[] GetUsersInDept(string DeptCode, bool IsWhole)
		{
			if (!string.IsNullOrEmpty(DeptCode))
			{
				// Passed as the string "1", the value of WKP_GROUPUSER_TYPE_DEPT, where the other
				// queries pass an int.
				string strType = "1";
				ParameterizedSQL sp = null;
				if (IsWhole)
				{
					string strSql = " select distinct 用户ID from FLOW_USER_ROLE where 机构id in( "
						+ "\tselect 机构ID from FLOW_GROUPS where 类型 = ? and  (编码  = ? or 编码 like ?  ) ) ";
					sp = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSql, strType, DeptCode, DeptCode + "-%");
				}
				else
				{
					string strSql = " select distinct 用户ID from FLOW_USER_ROLE where 机构id in( "
						+ "select 机构ID from FLOW_GROUPS where 类型 = ? and 编码  = ? )";
					sp = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSql, strType, DeptCode);
				}

				FLOW_USERS user = new FLOW_USERS();
				DAO4FLOW_USERS dao = new DAO4FLOW_USERS(user, m_handler);

				// The membership SQL becomes an IN subquery in the DAO's where clause, with its
				// parameters passed along, and users are sorted by INDEXORDER. An empty code or no
				// matching users yields null.
				string strW = " 用户ID IN(" + sp.SQL + ") order by INDEXORDER";
				List<FLOW_USERS> userArray = dao.GetArrayList(strW, sp.Parameters);
				if (userArray != null && userArray.Count > 0)
				{
					List<UserInfoPack> users = new List<UserInfoPack>();
					foreach (FLOW_USERS userItem in userArray)
					{
						users.Add(new UserInfoPack(userItem));
					}
					return users.ToArray();
				}
			}
			return null;
		}
	}
}
