/*
 * Exposes member operations on top of the MelveTec membership API. A sign-in retries on dropped
 * connections and copies the library's user record into the serializable UserInfo. Other methods
 * list group-1 users with their online status, change a password, list departments and build a
 * user tree. Each method calls the library directly and shapes its answer into strings, a
 * dictionary or a serializable tree, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveTec.Security;
using System.ServiceModel;
using MelveTec.WebSysModule;
using System.Web.UI.WebControls;
using MelveTec.Membership;
using MelveTec.Utility;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    public class MemberService : IMemberService,IMemberRest
    {
        public void DoWork(UserInfo info)
        {
        }

        public UserInfo UserLogin(string userName, string passWord, string clientID, out string errMsg)
        {
            errMsg = "";
            // without a password the sign-in would take the user name as a user id (the cookie sign-in's path)
            if (passWord == null)
                passWord = "";
            // Allows up to three attempts. Only an exception whose text contains the
            // forcibly-closed-connection message leads to another try, and three such failures end
            // in the generic message below.
            int reTryTime = 0;
            while (reTryTime < 3) {
                try
                {
                    MelveTec.WebSysModule.UserInfo obj0 = MemberRuntime.UserLogin(userName, passWord, clientID, out errMsg);
                    // A rejection reported through errMsg returns null at once without retrying,
                    // keeping the library's message.
                    if (!string.IsNullOrEmpty(errMsg))
                        return null;
                    UserInfo obj = new UserInfo();
                    obj.DepartCode = MemberQuery.FilterRoleCode(MemberQuery.GetUserRoles(obj0.GroupCode), 2, false);
                    obj.DepartName = MemberQuery.GetRoleNameByRoleCode(obj.DepartCode);
                    obj.GroupCode = obj0.GroupCode;
                    obj.IsAdmin = obj0.IsAdmin;
                    obj.IsOnline = obj0.IsOnline;
                    obj.LoginCount = obj0.LoginCount;
                    obj.LoginName = obj0.LoginName;
                    obj.LoginTime = obj0.LoginTime;
                    obj.MAC_Address = obj0.MAC_Address;
                    obj.TrueName = obj0.TrueName;

                    obj.UserID = MemberQuery.GetUserIDByLoginName(obj0.LoginName);
                    MemberUser muser = MemberQuery.GetUserInfo(obj.UserID);

                    string userRole = "";
                    // Collects the names of roles whose code starts with 3, each followed by a
                    // comma. For example, codes 301, 201 and 302 give the names for 301 and 302,
                    // with a trailing comma.
                    for (int i = 0; i < muser.RoleCodeArray.Length; i++)
                    {
                        string role = muser.RoleCodeArray[i];
                        if (role.IndexOf("3") == 0)
                        {
                            userRole += MemberQuery.GetRoleNameByRoleCode(role) + ",";
                        }
                    }
                    obj.UserFunction = userRole;
                    return obj;
                }


                catch (Exception ex)
                {
                    // Any other exception replaces the detail with a fixed configuration message
                    // and stops retrying.
                    errMsg = ex.ToString();
                    if (!errMsg.Contains("远程主机强迫关闭了一个现有的连接"))
                    {
                        errMsg = "登录失败，请认真检查服务端巡检数据库配置";
                        return null;
                    }
                }
                reTryTime++;
            }
            errMsg = "登录失败，请认真检查服务端巡检数据库配置";
            return null;

        }

        public Dictionary<string, string> GetAllUser()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            DataTable lineTable = MemberRuntime.GetOn_OffLineList("1", false);
            // Status stays 0 for every user when the line table is null or empty. It also stays 0
            // when no row's 代码 matches the user ID.
            bool noLineInfo = lineTable == null || lineTable.Rows.Count <= 0;

            MelveTec.Security.MemberUserCollection users = MemberQuery.GetAllUsersInRole("1");
            for (int i = 0; i < users.Count; i++)
            {
                string status = "0";
                if (!noLineInfo)
                {
                    for (int j = 0; j < lineTable.Rows.Count; j++)
                    {
                        if (lineTable.Rows[j]["代码"].ToString() == users[i].UserID.ToString())
                        {
                            status = lineTable.Rows[j]["LINE"].ToString();
                            break;
                        }
                    }
                }
                // Keyed by user ID with the value loginName|userName|status; Dictionary.Add throws
                // if two users share an ID.
                result.Add(users[i].UserID.ToString(), users[i].UserLoginName + "|" + users[i].UserName + "|" + status);
            }
            return result;
        }

        public string ChangeUserPassword(int userID, string oldPassword, string newPassword)
        {
            try
            {
                // Returns the store's result string, or an empty string when the call throws.
                string rs = MemberStore.ChangeUserPassword(userID, oldPassword, newPassword);
                return rs;
            }
            catch
            {
                return "";
            }
        }


        public string GetDepartments()
        {
            string aStr = "";
            string aStrKey = "";
            System.Collections.Hashtable aHashTable = MemberQuery.GetDepartmentCollection();
            // Values and keys come from the same enumeration, so position n in each comma list
            // belongs to the same department, though Hashtable order is otherwise unspecified. An
            // empty table gives just the | separator.
            foreach (System.Collections.DictionaryEntry de in aHashTable)
            {
                aStr = aStr + de.Value + ",";
                aStrKey = aStrKey + de.Key + ",";
            }
            if (!String.IsNullOrEmpty(aStr))
            {
                aStr = aStr.Substring(0, aStr.Length - 1);
            }
            if (!String.IsNullOrEmpty(aStrKey))
            {
                aStrKey = aStrKey.Substring(0, aStrKey.Length - 1);
            }

            return aStr + "|" + aStrKey;

        }



        public TreeNodeSerializable GetAllUserTree()
        {
            TreeNode node = new TreeNode();
            // The library fills the empty root node, which is then wrapped for serialization.
            MemberQuery.GetAllUserTree(node, "1", "", "", false, true, true);
            return new TreeNodeSerializable(node);
        }
    }
}
