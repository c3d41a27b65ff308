using System.Collections.Generic;
using RalveNia.DAL.Common_Model.Common;
using RalveNia.DAL.Common_Model.Security;

namespace RalveNia.DAL.Common_IDAL
{
    /// <summary>
    /// The security data layer that 219's business layer (RalveNia.BLL.Common_Security.Security)
    /// calls and 222's RalveNia.DAL.Common_DatabaseDAL.Security implements (made by 138's DataAccess):
    /// the members 219 calls.
    /// </summary>
    public interface ISecurity
    {
        bool CheckUserInfo(UserObject userObject, string userName, string password, string systemType);
        bool CheckUserInfoWithoutPassword(UserObject userObject, string userName, string password);
        bool GetUserMenuList(UserObject userObject, string systemType);
        Rnt UserChangePassword(string userID, string oldPassWord, string newPassWord);
        UserContactListResult UserContactList();
        List<UserMessage> UsersHistoryMsg(int userID1, int userID2);
        Rnt UserSendMsg(UserMessage msg);
        List<UserMessage> UsersUnReadMsg(int userID);
        Rnt SignUnReadMsg(UserMessage msg);
        List<MenuFigure> MenuFigureList(List<MenuFigure> list);
    }
}
