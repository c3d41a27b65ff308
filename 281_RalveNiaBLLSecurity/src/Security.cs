/*
 * Static business-layer facade that forwards user login, password change, contacts, messaging and
 * menu-figure calls to one shared data-access object. Only login adds logic: it checks credentials
 * into a new user object and loads menus only when the check passes.
 */
using System.Collections.Generic;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;


namespace RalveNia.BLL.Security
{
    public static class Security
    {

        #region DAL实现类
        /// <summary>
        /// Built once by the factory when the class initializes, then shared by every method.
        /// </summary>
        private static readonly ISecurity dal = DataAccess.CreateSecurity();
        #endregion

        #region 公共方法

        //用户登录
        public static UserObject UserLogin(string userName, string password,string ip)
        {
            UserObject uo = new UserObject();
            bool isPass = dal.CheckUserInfo(uo, userName, password);
            // The boolean result is not returned, so callers can judge a failed login only from
            // the contents of uo.
            if (!isPass)
            {
                return uo;
            }
            // Fills uo in place, after credentials passed.
            dal.GetUserMenuList(uo);
            return uo;
        }

        //用户密码修改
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
        #endregion
    }
}
