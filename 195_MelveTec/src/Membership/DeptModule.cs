/*
 * Finds the users who belong to two departments at once, calling UserDeptRelation.GetUsersInDept
 * for each code. An empty code gives null, and the same code twice returns that department's list
 * directly. Otherwise every user of A is compared by UserID with every user of B, and A's entries
 * are kept in A's order. For example, A = {1, 2, 3} and B = {2, 3, 4} yields the entries for 2 and
 * 3.
 */
using System;
using System.Linq;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
using ZalraVia.Commons.Security;
using MelveTec.WebSysModule;

namespace MelveTec.Membership
{
    /// <summary>
    /// 部门模块管理操作类
    /// </summary>
    internal class DeptModule
    {
        private IDataBaseHandler m_handler = null;

        public DeptModule(IDataBaseHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException();

            this.m_handler = handler;
        }

        /// <summary>
        /// 交集，两个部门的共有成员
        /// </summary>
        /// <param name="DeptCodeA"></param>
        /// <param name="DeptCodeB"></param>
        /// <returns></returns>
        public UserInfoPack[] GetUsersInRoleIntersection(string DeptCodeA, string DeptCodeB)
        {
            if (string.IsNullOrEmpty(DeptCodeA) || string.IsNullOrEmpty(DeptCodeB))
                return null;

            UserDeptRelation relation = new UserDeptRelation(m_handler);
            if (DeptCodeA == DeptCodeB)
            {
                return relation.GetUsersInDept(DeptCodeA, true);
            }
            UserInfoPack[] usersA = relation.GetUsersInDept(DeptCodeA, true);
            UserInfoPack[] usersB = relation.GetUsersInDept(DeptCodeB, true);
            // If either lookup returns null, or nothing matches, the result is null rather than an
            // empty array.
            if (usersA != null && usersB != null)
            {
                System.Collections.ArrayList arr = new System.Collections.ArrayList();
                foreach (UserInfoPack a in usersA)
                {
                    foreach (UserInfoPack b in usersB)
                    {
                        // Each matching pair adds A's entry once, so a UserID listed twice in B
                        // gives two entries.
                        if (a.UserID == b.UserID)
                            arr.Add(a);
                    }
                }
                if (arr.Count > 0)
                    return (arr.ToArray(typeof(UserInfoPack))as UserInfoPack[]);
            }

            return null;
        }
    }
}
