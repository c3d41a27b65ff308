/*
 * Reads and maintains rows of the FLOW_USERS table through one IDataBaseHandler supplied at
 * construction. Lookups by id, login name (工号) or display name (名称) run as scalar or dataset
 * queries, most with anonymous '?' placeholders that the handler's DbAdapter turns into the
 * database's own parameter syntax before execution. Whole-record reads and writes go through
 * DAO4FLOW_USERS: it is seeded with a FLOW_USERS entity carrying the key, loaded with GetOne,
 * edited, then written back with SetEntity followed by Save. Password paths pass plain text
 * through EncryptUtils.SHA_EncryptHash before saving.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using ZalraVia.QuickDataBase;
using ZalraVia.Commons.Security;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.Commons.Lang;

namespace MelveTec.Membership
{
    public class UserAccount
    {
        /// <summary>
        /// Every query and every DAO built by this class runs on this one handler.
        /// </summary>
        private IDataBaseHandler m_handler;

        public UserAccount(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        public string GetNameByUserId(int UserID)
        {
            string strSQL = @"select 名称 from FLOW_USERS where 用户ID = " + UserID;
            object obj = m_handler.ExecuteScalar(strSQL);
            // Only DBNull is tested, but a null result from no matching row also gives an empty
            // string, because Convert.ToString(object) maps null to an empty string.
            return obj == System.DBNull.Value ? "" : Convert.ToString(obj);
        }

        public string[] GetUserNamesByIDs(string[] UserIDs)
        {
            // Null or empty input returns null rather than an empty array, and so does input whose
            // entries are all null or empty.
            if (UserIDs == null || UserIDs.Length == 0)
                return null;
            string ids = "";
            List<object> idValues = new List<object>();
            foreach (string id in UserIDs)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // One '?' is added per non-empty id, kept in step with idValues so the adapter
                    // can pair them by position; for example {"3","","7"} gives "?,?," with values
                    // "3" and "7".
                    ids += "?,";
                    idValues.Add(id);
                }
            }
            if (string.IsNullOrEmpty(ids))
                return null;
            // Drops the trailing comma, so "?,?," becomes "?,?".
            ids = ids.Substring(0, ids.Length - 1);
            string strSQL = @"Select 名称,用户ID from FLOW_USERS where 用户ID in (" + ids + ")";
            ParameterizedSQL parameterizedSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSQL, idValues.ToArray());
            DataSet result = m_handler.ExecuteQuery(parameterizedSQL.SQL, parameterizedSQL.Parameters);
            // Names follow the row order the database returns, not the order of UserIDs, and ids
            // with no row are simply absent, so the result can be shorter than the input.
            if (result != null && result.Tables[0].Rows.Count > 0)
            {
                List<string> names = new List<string>();
                foreach (DataRow row in result.Tables[0].Rows)
                    names.Add(Convert.ToString(row["名称"]));
                return names.ToArray();
            }
            else
                return null;
        }

        public bool IsUserExist(string LoginName)
        {
            string selectSQL = " select count(*) from FLOW_USERS where 工号=?";
            ParameterizedSQL parameterizedSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(selectSQL, LoginName);
            object obj = m_handler.ExecuteScalar(parameterizedSQL.SQL, parameterizedSQL.Parameters);
            // count(*) always yields a number, and any value above 0 means at least one row has
            // this login name.
            return Convert.ToInt32(obj) > 0;
        }

        /// <summary>
        /// 根据用户的登陆名获取用户信息（往往用于第三方应用，它的用户大部分是从平台代码中映射过来）。
        /// 不排除第三方应用通过接口自行创建新用户，但为了避免不必要的麻烦，即使通过第三方自身创建用户，后续也能通过本接口进行获取。
        /// </summary>
        /// <param name="LoginName">用户登陆名</param>
        public int GetUserIDByLoginName(string LoginName)
        {
            string selectSQL = " select 用户ID from FLOW_USERS where 工号=?";
            ParameterizedSQL parameterizedSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(selectSQL, LoginName);
            object obj = m_handler.ExecuteScalar(parameterizedSQL.SQL, parameterizedSQL.Parameters);
            // 0 stands for no matching row or a null id.
            if (obj == null || obj == DBNull.Value)
                return 0;
            else
                return Convert.ToInt32(obj);
        }

        /// <summary>
        /// 根据用户名称获取其登陆账户信息列表
        /// </summary>
        public string[] GetUserLoginNamesByUserName(string userName)
        {
            string selectSQL = " select 工号 from FLOW_USERS where 名称=?";
            ParameterizedSQL parameterizedSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(selectSQL, userName);
            DataSet ds = m_handler.ExecuteQuery(parameterizedSQL.SQL, parameterizedSQL.Parameters);

            // Null, not an empty array, marks both a missing result table and, below, a query with
            // no rows.
            if (ds == null || ds.Tables[0] == null)
            {
                return null;
            }
            DataRowCollection rows = ds.Tables[0].Rows;
            var length = ds.Tables[0].Rows.Count;
            if (rows==null || length==0)
            {
                return null;
            }

            // Several accounts may share one display name, so each matching row contributes its
            // first column, the login name, in query order.
            string[] loginNames = new string[length];
            for (int i = 0; i < length; i++)
            {
                loginNames[i] = rows[i][0].ToString();
            }

            return loginNames;
        }

        /// <summary>
        /// 根据UserName获取UserID
        /// </summary>
        public int GetUserIDByUserName(string UserName)
        {
            string selectSQL = " select 用户ID from FLOW_USERS where 名称=?";
            ParameterizedSQL parameterizedSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(selectSQL, UserName);
            object obj = m_handler.ExecuteScalar(parameterizedSQL.SQL, parameterizedSQL.Parameters);
            // As with login names, 0 means no match, and when display names repeat only one id
            // comes back.
            if (obj == null || obj == DBNull.Value)
                return 0;
            else
                return Convert.ToInt32(obj);
        }

        public UserInfoPack GetOneUserInfo(int UserId)
        {
            // The DAO finds the record from the key set on this probe entity, and a null from
            // GetOne becomes a null result.
            FLOW_USERS user = new FLOW_USERS();
            user.YongHuID = UserId;
            DAO4FLOW_USERS dao = new DAO4FLOW_USERS(user, m_handler);
            FLOW_USERS userEntity = (FLOW_USERS)dao.GetOne();
            return userEntity==null ? null : new UserInfoPack(userEntity);
        }

        /// <summary>
        /// 获取指定用户ID的数组
        /// </summary>
        public UserInfoPack[] GetUsersInfo(int[] UserIds)
        {
            FLOW_USERS userQueryEntity = new FLOW_USERS();
            // The ids are joined with commas into an IN list; for example {4,9} gives " 用户id in
            // (4,9)", passed to GetArrayList as the constraint on an otherwise empty query entity.
            string constraint = " 用户id in (" + ArrayHelper.ArrayToString(UserIds, ',') + ")";
            DAO4FLOW_USERS dao = new DAO4FLOW_USERS(userQueryEntity, m_handler);
            List<FLOW_USERS> arrLstUsers = (List<FLOW_USERS>)dao.GetArrayList(constraint);
            // A null list from the DAO gives null, while an empty list gives an empty array.
            if (arrLstUsers == null)
                return null;
            List<UserInfoPack> arrLstUserinfoPack = new List<UserInfoPack>();
            foreach (FLOW_USERS user in arrLstUsers)
                arrLstUserinfoPack.Add(new UserInfoPack(user));
            return arrLstUserinfoPack.ToArray();
        }

        /// <summary>
        /// 获取所有用户信息
        /// </summary>
        public UserInfoPack[] GetAllUserInfos()
        {
            FLOW_USERS userQueryEntity = new FLOW_USERS();
            DAO4FLOW_USERS dao = new DAO4FLOW_USERS(userQueryEntity, m_handler);
            // With no constraint, every row of the table is loaded and wrapped.
            List<FLOW_USERS> arrLstUsers = (List<FLOW_USERS>)dao.GetArrayList();
            if (arrLstUsers == null)
                return null;
            List<UserInfoPack> arrLstUserinfoPack = new List<UserInfoPack>();
            foreach (FLOW_USERS user in arrLstUsers)
                arrLstUserinfoPack.Add(new UserInfoPack(user));
            return arrLstUserinfoPack.ToArray();
        }

        /// <summary>
        /// 重置用户密码(将密码重置为用户工号)
        /// </summary>
        public string ResetUserPwd(int UserID, string LoginName)
        {
            try
            {
                FLOW_USERS userEntity = new FLOW_USERS();
                userEntity.YongHuID = UserID;
                DAO4FLOW_USERS dao = new DAO4FLOW_USERS(userEntity, m_handler);
                userEntity = (FLOW_USERS)dao.GetOne();
                if (userEntity == null)
                    return "Can't find User !";

                // An empty LoginName falls back to the stored 工号, so the new password is the hash
                // of either the given text or the stored login name.
                if (String.IsNullOrEmpty(LoginName))
                    LoginName = userEntity.GongHao;

                userEntity.PASSWORD = EncryptUtils.SHA_EncryptHash(LoginName);
                dao.SetEntity(userEntity);
                dao.Save();
                // Success is signalled by null and failure by a message text, including any
                // exception's message, so the result must be compared with null.
                return null;
            }
            catch (Exception exp)
            {
                return exp.Message;
            }
        }

        /// <summary>
        /// 修改用户密码
        /// </summary>
        public string ChangePwd(int UserID, string OldPwd, string NewPwd)
        {
            // Unlike ResetUserPwd, success here returns an empty string, each failure returns a
            // message, and exceptions from the DAO are not caught.
            if (string.IsNullOrEmpty(NewPwd))
                return "新密码不能为空！";
            FLOW_USERS userEntity = new FLOW_USERS();
            userEntity.YongHuID = UserID;
            DAO4FLOW_USERS dao = new DAO4FLOW_USERS(userEntity, m_handler);
            userEntity = (FLOW_USERS)dao.GetOne();
            if (userEntity == null)
                return "用户不存在.";
            // The old password is checked by hashing the given text and comparing it with the
            // stored value, since the record holds the hashed form.
            OldPwd = EncryptUtils.SHA_EncryptHash(OldPwd);
            if (userEntity.PASSWORD != OldPwd)
                return "原密码输入错误";
            NewPwd = EncryptUtils.SHA_EncryptHash(NewPwd);
            userEntity.PASSWORD = NewPwd;
            dao.SetEntity(userEntity);
            dao.Save();
            return "";
        }

        /// <summary>
        /// 创建新用户，返回用户ID,UserData的EncryptPsw必须为已加密的密文
        /// </summary>
        public int CreateNewUser(UserInfoPack UserData)
        {
            // Checks run in order: missing data or login name, then a duplicate login name found
            // by a database query, then a missing password, so a duplicate is reported even when
            // the password is also empty.
            if (UserData == null || string.IsNullOrEmpty(UserData.LoginName))
                throw new ArgumentNullException("UserData");
            if (IsUserExist(UserData.LoginName))
                throw new DataException(Resource.UserExisted + " [" + UserData.LoginName + "]");
            if (string.IsNullOrEmpty(UserData.EncryptPsw))
                throw new ArgumentNullException("UserData", "UserData.EncryptPsw");
            FLOW_USERS userData = new FLOW_USERS();
            userData.GongHao = UserData.LoginName;
            userData.INDEXORDER = UserData.IndexOrder;
            userData.MingCheng = UserData.UserName;
            // Values shorter than 30 characters are treated as plain text and hashed, and longer
            // ones are stored unchanged; the hashed value is also written back into the caller's
            // UserData.
            if (UserData.EncryptPsw.Length < 30)
                UserData.EncryptPsw = EncryptUtils.SHA_EncryptHash(UserData.EncryptPsw);
            userData.PASSWORD = UserData.EncryptPsw; 
            userData.BeiZhu = UserData.Remark;
            DAO4FLOW_USERS dao = new DAO4FLOW_USERS(userData, m_handler);
            dao.Save();
            // Returns the YongHuID the entity holds after Save.
            return userData.YongHuID;
        }

        /// <summary>
        /// 更新用户信息。UserData中的UserID,LoginName不能为空。
        /// </summary>
        public bool UpdateUserInfo(UserInfoPack UserData)
        {
            // Missing data or an id below 1 gives false rather than an exception, unlike
            // CreateNewUser.
            if (UserData == null || UserData.UserID <1)
                return false;
            if (string.IsNullOrEmpty(UserData.LoginName) || string.IsNullOrEmpty(UserData.EncryptPsw))
                return false;
            FLOW_USERS userData = new FLOW_USERS();
            userData.YongHuID = UserData.UserID;
            DAO4FLOW_USERS dao = new DAO4FLOW_USERS(userData, m_handler);
            userData = (FLOW_USERS)dao.GetOne();
            // An id with no record also returns false; only a found record is updated and saved.
            if (userData != null)
            {
                userData.GongHao = UserData.LoginName;
                userData.INDEXORDER = UserData.IndexOrder;
                userData.MingCheng = UserData.UserName;
                // Same length rule as CreateNewUser, so a stored value of 30 or more characters
                // passed back unchanged is saved as is.
                if (UserData.EncryptPsw.Length < 30)
                    UserData.EncryptPsw = EncryptUtils.SHA_EncryptHash(UserData.EncryptPsw);
                userData.PASSWORD = UserData.EncryptPsw;
                userData.BeiZhu = UserData.Remark;
                dao.SetEntity(userData);
                dao.Save();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 通过用户ID删除用户数据
        /// </summary>
        public bool DeleteUser(int userId)
        {
            string strSQL = @" delete from FLOW_USERS where " +
                "用户ID=" + userId;
            // True when at least one row was removed, so an id with no row gives false.
            int effectedRows = m_handler.ExecuteNonQuery(strSQL);
            return effectedRows > 0;
        }

    }
}
