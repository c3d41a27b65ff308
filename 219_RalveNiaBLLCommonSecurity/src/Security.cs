/*
 * Static business-layer entry point for login, password change, user messaging and menu data,
 * backed by one ISecurity data-access object. Most methods hand their arguments straight to that
 * object and return its result. The login methods create a UserObject, let the data layer fill it
 * (user check first, then menu list), and stop at the first failure. On success they attach an
 * icon file name. That name comes from the database only when the matching image file exists on
 * disk, and otherwise falls back to a default.
 */
using System.Collections.Generic;
using RalveNia.DAL.Common_Model.Common;
using RalveNia.DAL.Common_Model.Security;
using RalveNia.DAL.Common_DALFactory;
using RalveNia.DAL.Common_IDAL;
using System.IO;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace RalveNia.BLL.Common_Security
{
    public static class Security
    {
        /// <summary>
        /// Created once in the static initializer and shared by every call, so an exception from
        /// CreateSecurity surfaces as a type initialization failure on first use.
        /// </summary>
        private static readonly ISecurity dal = DataAccess.CreateSecurity();

        public static UserObject UserLogin(string userName, string password, string systemType, string ip)
        {
            var result = new UserObject();
            // The data layer fills result; on failure that partly filled object is returned with
            // no icon or password set.
            bool flag = dal.CheckUserInfo(result, userName, password, systemType);

            if (!flag)//用户验证失败
                return result;

            //手持系统防止报错
            if (!"手持系统".Equals(systemType))
            {
                // flag is already true here, so this just takes the menu-loading outcome.
                flag = flag && dal.GetUserMenuList(result, systemType);
            }
            if (!flag)//目录获取失败
                return result;

            result.userInfo.userIcoUrl = getUserIcoUrl(result.userInfo.UserID);
            result.userInfo.Password = password;
            return result;
        }

        /// <summary>
        /// 用户登录,不判断密码
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="systemType"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static UserObject UserLoginWithoutPassword (string userName, string password, string systemType, string ip)
        {
            var result = new UserObject();//实例化
            // Short-circuit evaluation means the menu list is loaded only after the user check
            // succeeds.
            if (!dal.CheckUserInfoWithoutPassword(result, userName, password) || !dal.GetUserMenuList(result, systemType))//用户验证或目录获取失败
            {
                // Both branches set the icon, so failure and success differ only in what the data
                // layer filled in.
                result.userInfo.userIcoUrl = getUserIcoUrl(result.userInfo.UserID);
                return result;
            }
            result.userInfo.userIcoUrl = getUserIcoUrl(result.userInfo.UserID);
            return result;
        }
        public static Rnt UserChangePassword(string userID, string oldPassWord, string newPassWord)
        {
            return dal.UserChangePassword(userID, oldPassWord, newPassWord);
        }

        public static UserContactListResult UserContactList()
        {
            return dal.UserContactList();
        }

        public static List<UserMessage> UsersHistoryMsg(int userID1, int userID2)
        {
            return dal.UsersHistoryMsg(userID1, userID2);
        }

        public static Rnt UserSendMsg(UserMessage msg)
        {
            return dal.UserSendMsg(msg);
        }

        public static List<UserMessage> UsersUnReadMsg(int userID)
        {
            return dal.UsersUnReadMsg(userID);
        }

        public static Rnt SignUnReadMsg(UserMessage msg)
        {
            return dal.SignUnReadMsg(msg);
        }

        public static List<MenuFigure> MenuFigureList(List<MenuFigure> list)
        {
            return dal.MenuFigureList(list);
        }

        public static string getUserIcoUrl(string uid)
        {
            string result = "default_user.png";
            try
            {
                int userId;
                // A non-numeric id such as "abc" returns the default without querying.
                if (!int.TryParse(uid, out userId))
                    return result;
                // Formatting a parsed int means only digits reach the SQL text.
                string userImageName = System.Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format("select [USERIMGE] from [FLOW_USERS] where [用户ID]={0}", userId)));
                // Only the bare file name is returned, not the full path that was checked.
                if (File.Exists(EnvironmentTool.RootPath + @"/buffile/OutFiles/UpLoadFiles/UserImage/" + userImageName))
                {
                    result = userImageName;
                }
            }
            catch { }

            return result;
        }

    }
}
