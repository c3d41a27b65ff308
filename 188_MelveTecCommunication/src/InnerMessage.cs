/*
 * Exposes the internal messaging operations as a remotable facade. The constructor demands a
 * database handler and builds one InnerMessageCtrl around it. The messaging methods all forward to
 * that controller, either directly or through another overload. Reading methods convert the
 * controller's MESSAGETBL rows into MwMessage objects, while the send, count, delete and mark-read
 * methods pass their arguments and results straight through. MessageType names the kinds of
 * message, and SendMsgType is a bit-flag set choosing web message, short message, both or neither.
 */
using System;
using ZalraVia.Configuration;
using ZalraVia.ORM;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Ctrl;
using ZalraVia.QuickDataBase;

using DBConnection = ZalraVia.QuickDataBase.DataBaseHandler;
using MelveTec.Communication.DataTblCtrlLayer;

namespace MelveTec.Communication
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets .NET Remoting hand out a proxy to an instance instead
    /// of a serialized copy, so calls run where the object was created.
    /// </summary>
    public class InnerMessage : MarshalByRefObject, IDisposable
    {
        private IDataBaseHandler m_handler;
        /// <summary>
        /// The controller is created once per InnerMessage from the same handler stored in
        /// m_handler, and every forwarded call uses it.
        /// </summary>
        private InnerMessageCtrl m_InnerMsg = null;
        public InnerMessage(IDataBaseHandler handler)
        {
            // A null handler is refused before the controller is built; the exception carries no
            // parameter name.
            if (handler == null)
            {
                throw new System.ArgumentNullException();
            }
            m_handler = handler;
            m_InnerMsg = new InnerMessageCtrl(m_handler);
        }
        /// <summary>
        /// The user ID reaches the controller unchanged, and MwMessage.GetObjects wraps the
        /// resulting entity array. Callers of the three user read methods therefore receive
        /// MwMessage objects, not table rows.
        /// </summary>
        public MwMessage[] GetUnReadMsg(int UserID)
        {
            MESSAGETBL[] Msgs = m_InnerMsg.GetUnReadMsg(UserID);
            return MwMessage.GetObjects(Msgs);
        }
        public MwMessage[] GetReadedMsg(int UserID)
        {
            MESSAGETBL[] Msgs = m_InnerMsg.GetReadedMsg(UserID);
            return MwMessage.GetObjects(Msgs);
        }
        public MwMessage[] GetSendedMsg(int UserID)
        {
            MESSAGETBL[] Msgs = m_InnerMsg.GetSendedMsg(UserID);
            return MwMessage.GetObjects(Msgs);
        }
        public MwMessage[] GetUnReadCommonMsg(int UserGroupCode)
        {
            MESSAGETBL[] Msgs = m_InnerMsg.GetUnReadCommonMsg(UserGroupCode);
            return MwMessage.GetObjects(Msgs);
        }
        public int getUnreadMsgNum(int UserGroupCode)
        {
            int num = m_InnerMsg.getUnreadMsgNum(UserGroupCode);
            return num;
        }
        /// <summary>
        /// 获得指定的消息类型的个性化消息
        /// </summary>
        /// <param name="UserGroupCode"></param>
        /// <param name="unreadType"></param>
        /// <returns></returns>
        public int getUnreadMsgNum(int UserGroupCode, string unreadType)
        {

            int num = m_InnerMsg.getUnreadMsgNum(UserGroupCode, unreadType);
            return num;
        }
        public int getUnreadCommonMsgNum(int UserGroupCode)
        {
            int num = m_InnerMsg.getUnreadCommonMsgNum(UserGroupCode);
            return num;
        }
        /// <summary>
        /// The string and int SendMsgTo overloads forward unchanged. The four-argument form calls
        /// the controller's overload that takes no MessageType.
        /// </summary>
        public void SendMsgTo(string strReceiveUserGroupCode, string strSendUserGroupCode, string SendUserName, string Msg, MessageType msgType)
        {
            m_InnerMsg.SendMsgTo(strReceiveUserGroupCode, strSendUserGroupCode, SendUserName, Msg, msgType);
        }
        public void SendMsgTo(int ReceiveUserGroupCode, int SendUserGroupCode, string SendUserName, string Msg, MessageType msgType)
        {
            m_InnerMsg.SendMsgTo(ReceiveUserGroupCode, SendUserGroupCode, SendUserName, Msg, msgType);
        }
        public void SendMsgTo(int ReceiveUserGroupCode, int SendUserGroupCode, string SendUserName, string Msg)
        {
            m_InnerMsg.SendMsgTo(ReceiveUserGroupCode, SendUserGroupCode, SendUserName, Msg);
        }

        /// <summary>
        /// The handler argument is not used; the controller receives null in that position and is
        /// the same controller built from the constructor's handler.
        /// </summary>
        [Obsolete("请使用不含连接串的同名方法")]
        public void SendMsgTo(int ReceiveUserGroupCode, int SendUserGroupCode, string SendUserName, string Msg, MessageType msgType, IDataBaseHandler handler)
        {
            m_InnerMsg.SendMsgTo(ReceiveUserGroupCode, SendUserGroupCode, SendUserName, Msg, msgType, null);
        }

        /// <summary>
        /// Ignores its handler argument and delegates to the four-argument overload below.
        /// </summary>
        [Obsolete("请使用不含连接串的同名方法")]
        public void SendCommomMessage(string ReceiveRoleGroupCode, int SendUserGroupCode, string SendUserName, string Msg, IDataBaseHandler handler)
        {
            SendCommomMessage(ReceiveRoleGroupCode, SendUserGroupCode, SendUserName, Msg);
        }

        public void SendCommomMessage(string ReceiveRoleGroupCode, int SendUserGroupCode, string SendUserName, string Msg)
        {
            // The controller's trailing handler argument is passed as null here too.
            m_InnerMsg.SendCommomMessage(ReceiveRoleGroupCode, SendUserGroupCode, SendUserName, Msg, null);
        }
        public string GetHistryMsg(string strUserGroupCode1, string strUserGroupCode2)
        {
            return m_InnerMsg.GetHistryMsg(strUserGroupCode1, strUserGroupCode2);
        }
        public string GetHistryMsg(int UserGroupCode1, int UserGroupCode2)
        {
            return m_InnerMsg.GetHistryMsg(UserGroupCode1, UserGroupCode2);
        }
        public void DeleteMSG(int MessageId)
        {
            m_InnerMsg.DeleteMSG(MessageId);
        }
        public void DeleteHistryMsg(int UserGroupCode1, int UserGroupCode2)
        {
            m_InnerMsg.DeleteHistryMsg(UserGroupCode1, UserGroupCode2);
        }
        public void DeleteAllOverMsg()
        {
            m_InnerMsg.DeleteAllOverMsg();
        }
        /// <summary>
        /// Messages can be marked read either by entity array or by message IDs; the IDs are int
        /// here although the entity's ID property is a long.
        /// </summary>
        public void SetMsgRead(MESSAGETBL[] msgs)
        {
            m_InnerMsg.SetMsgRead(msgs);
        }
        public void SetMsgRead(int[] IDs)
        {
            m_InnerMsg.SetMsgRead(IDs);
        }
        public SendMsgType GetUserSendMsgType(int userGroupID)
        {
            return m_InnerMsg.GetUserSendMsgType(userGroupID);
        }
        #region IDisposable 成员

        /// <summary>
        /// Dispose releases nothing, so the object stays usable afterwards. This matters because
        /// CommunicationFactory caches and reuses a single instance.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
    /// <summary>
    /// Values are implicit and count from 0 in declaration order, so COMMON is 0, Task is 8 and
    /// CitySendCitizen is 13. Inserting or reordering members renumbers every later member wherever
    /// the numeric value is kept or compared.
    /// </summary>
    public enum MessageType
    {
        COMMON,
        PRIVATE,
        NEWCASE,
        IM_GROUP,
        IM_PRIVATE,
        // The kinds of message the workflow engine sends.
        InnerMessage,
        byUser_InnerMessage,
        Send_Message_Type_General,
        Task,
        TipMsg,
        Info,
        Mail,
        CaseOperateRequests,
        // The kind of a message one user of the city sends another (283's Security.UserSendMsg).
        CitySendCitizen
    }
    /// <summary>
    /// 消息发送方式枚举
    /// </summary>
    [Flags]
    public enum SendMsgType
    {
        /// <summary>
        /// 不发送
        /// </summary>
        None = 0x00,
        /// <summary>
        /// 仅发送网站消息
        /// </summary>
        OnlyWebMsg = 0x01,
        /// <summary>
        /// 仅发送短信
        /// </summary>
        OnlySMS = 0x02,
        /// <summary>
        /// 发送网站消息和短信
        /// </summary>
        WebMsgSms = 0x03,
        // The names the workflow engine uses: the site's own (inner) message, and the short
        // message.
        InnerMessage = OnlyWebMsg,
        /// <summary>
        /// These aliases all share the value 1, as OnlyWebMsg does. Because several names map to
        /// one value, Enum.ToString or parsing the number back yields one of these names without
        /// saying which. As a [Flags] type, WebMsgSms (3) equals OnlyWebMsg | OnlySMS, so (value
        /// &amp; OnlySMS) != 0 holds for both OnlySMS and WebMsgSms.
        /// </summary>
        ByInnerMsg = OnlyWebMsg,
        SendMsgToInnerMessage = OnlyWebMsg,
        OnLine = OnlyWebMsg,
        NewTask = OnlyWebMsg,
        /// <summary>
        /// Message is the only alias of OnlySMS, with the value 2.
        /// </summary>
        Message = OnlySMS
    }
}
