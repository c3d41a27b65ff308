/*
 * Declares sign-in checks, menu loading and user messaging for the common security layer.
 * CheckUserInfo, CheckUserInfoWithoutPassword and GetUserMenuList return only a bool and take a
 * UserObject alongside the other arguments, so anything else they produce can only come back
 * through that object.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.Common_Model.Common;
using RalveNia.DAL.Common_Model.Security;

namespace RalveNia.DAL.Common_IDAL
{
    /// <summary>
    /// The data access of the common security BLL's calls (made by DataAccess from Common_DatabaseDAL.Security).
    /// </summary>
    public interface ISecurity
    {
        bool CheckUserInfo(UserObject userObject, string userName, string password, string systemType);
        bool CheckUserInfoWithoutPassword(UserObject userObject, string userName, string password);
        bool GetUserMenuList(UserObject userObject, string systemType);
        List<MenuFigure> MenuFigureList(List<MenuFigure> list);
        Rnt SignUnReadMsg(UserMessage msg);
        Rnt UserChangePassword(string userID, string oldPassWord, string newPassWord);
        UserContactListResult UserContactList();
        Rnt UserSendMsg(UserMessage msg);
        List<UserMessage> UsersHistoryMsg(int userID1, int userID2);
        List<UserMessage> UsersUnReadMsg(int userID);
    }
}
