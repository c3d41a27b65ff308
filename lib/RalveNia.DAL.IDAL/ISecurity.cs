using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's Security calls (made by DataAccess from the DatabaseDAL class Security).
    /// </summary>
    public interface ISecurity
    {
        bool CheckUserInfo(UserObject userObject, string userName, string password);
        bool GetUserMenuList(UserObject userObject);
        List<MenuFigure> MenuFigureList(List<MenuFigure> list);
        Rnt SignUnReadMsg(UserMessage msg);
        Rnt UserChangePassword(string userID, string oldPassWord, string newPassWord);
        UserContactListResult UserContactList();
        Rnt UserSendMsg(UserMessage msg);
        List<UserMessage> UsersHistoryMsg(int userID1, int userID2);
        List<UserMessage> UsersUnReadMsg(int userID);
    }
}
