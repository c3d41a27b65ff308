/*
 * Reads, sends, marks and deletes internal messages kept in MESSAGETBL. Each query builds a
 * DAO4MESSAGETBL around a fresh entity that holds the codes and flags to match, sometimes with a
 * raw extra condition. ZT is "0" when sent, "1" once read and "2" after getUnreadMsgNum. SENDHIS
 * or RECEIVEHIS set to "1" hides a message from the sender's or the receiver's history, and
 * DeleteHistryMsg deletes the row once both sides have hidden it. A common message is one
 * MESSAGETBL row plus one MESSAGECOMMONTBL link per receiver, and GetUnReadCommonMsg consumes
 * those links.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Globalization;
using System.Net;
using System.Text;
using ZalraVia.Configuration;
using MelveTec.Communication.DataTblCtrlLayer;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Adapter;
using ZalraVia.QuickDataBase.Common;
using ZalraVia.ORM.Mapping;
using MelveTec.Membership;

namespace MelveTec.Communication
{
	internal class InnerMessageCtrl
	{
		/// <summary>
		/// Handler used by every method except those that take their own handler as an argument. It
		/// is never null, as the constructor checks.
		/// </summary>
		private IDataBaseHandler m_handler;

        public InnerMessageCtrl(IDataBaseHandler handler)
        {
            if (handler == null) throw new ArgumentNullException();
            m_handler = handler;
        }

		#region GetXX
		/// <summary>
		/// Returns the receiver's messages whose ZT is not "1", newest first by COMETIME. Returns
		/// null rather than an empty array when nothing matches.
		/// </summary>
		public MESSAGETBL[] GetUnReadMsg(int UserGroupCode)
		{
			MESSAGETBL Msg = new MESSAGETBL();
			Msg.RECEIVE = UserGroupCode.ToString(CultureInfo.CurrentCulture);


            DAO4MESSAGETBL DAO = new DAO4MESSAGETBL(Msg, m_handler);
            List<MESSAGETBL> arlist = DAO.GetArrayList("ZT<>'1' ORDER BY COMETIME DESC");
            if (arlist != null && arlist.Count > 0)
            {
                return arlist.ToArray();
            }
            else
                return null;

		}

        /// <summary>
        /// A null or empty code raises ArgumentNullException, and a non-numeric code makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        public MESSAGETBL[] GetReadedMsg(string strUserGroupCode)
        {
            if (null == strUserGroupCode || 0 == strUserGroupCode.Length) throw new ArgumentNullException("strUserGroupCode");
            return GetReadedMsg(Convert.ToInt32(strUserGroupCode));
        }

        /// <summary>
        /// Returns read messages (ZT "1") that the receiver has not hidden from its history,
        /// leaving out COMMON-type messages. Returns null when none match.
        /// </summary>
        public MESSAGETBL[] GetReadedMsg(int UserGroupCode)
        {
            MESSAGETBL Msg = new MESSAGETBL();
            Msg.RECEIVE = UserGroupCode.ToString(CultureInfo.CurrentCulture);
            Msg.ZT = "1";
            Msg.RECEIVEHIS = "0";

            DAO4MESSAGETBL DAO = new DAO4MESSAGETBL(Msg, m_handler);
            List<MESSAGETBL> arlist = DAO.GetArrayList("MSGTYPE !='" + MessageType.COMMON.ToString() + "'"); 
            if (arlist != null && arlist.Count > 0)
            {
                return arlist.ToArray();
            }
            else
                return null;
        }

        /// <summary>
        /// Returns messages this code sent and has not hidden from its send history, whatever their
        /// read state. Returns null when none match.
        /// </summary>
        public MESSAGETBL[] GetSendedMsg(int UserGroupCode)
        {
            MESSAGETBL Msg = new MESSAGETBL();
            Msg.SEND = UserGroupCode.ToString(CultureInfo.CurrentCulture);
            Msg.SENDHIS = "0";

            DAO4MESSAGETBL DAO = new DAO4MESSAGETBL(Msg, m_handler);
            List<MESSAGETBL> arlist = DAO.GetArrayList();
            if (arlist != null && arlist.Count > 0)
            {
                return arlist.ToArray();
            }
            else
                return null;
        }

        /// <summary>
        /// Finds this receiver's pending common-message links and loads the linked messages that
        /// still have ZT 0. It then deletes the links in a transaction and deletes each loaded
        /// message that has no link left, so the last receiver to read it removes it. The result is
        /// null when there are no links, and null or empty when no linked message has ZT 0.
        /// </summary>
        public MESSAGETBL[] GetUnReadCommonMsg(int UserGroupCode)
        {
            MESSAGECOMMONTBL Msg = new MESSAGECOMMONTBL();
            Msg.RECEIVE = UserGroupCode.ToString(CultureInfo.CurrentCulture);

            DataSet ds = new DAO4MESSAGECOMMONTBL(Msg, m_handler).GetDataSet();

            // With no links, nothing is read or deleted.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return null;

            string strSQL = "";
            string strIDs = "";

            MESSAGETBL commonMsg = new MESSAGETBL();
            // With one link, the message is matched through the entity's ID, and strIDs holds the
            // bare number, e.g. 42, so no extra condition is needed.
            if (ds.Tables[0].Rows.Count == 1)
            {
                commonMsg.ID = Convert.ToInt64(ds.Tables[0].Rows[0]["MsgID"]);
                strIDs = ds.Tables[0].Rows[0]["MsgID"].ToString();
            }
            else
            {
                // Several links build a quoted IN list. For IDs 5 and 9 the builder yields
                // "('5','9','", cutting at the last comma gives "('5','9'", and the closing
                // bracket makes "('5','9')".
                StringBuilder strMessageIDs = new StringBuilder();
                strMessageIDs.Append("('");
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    strMessageIDs.Append(dr["MsgID"].ToString()+"','");
                }
                strIDs = strMessageIDs.ToString();
                strIDs = strIDs.Substring(0,strIDs.LastIndexOf(','));
                strIDs += ")";
                strSQL = "ID in "+strIDs;
            }

            DAO4MESSAGETBL DAO = new DAO4MESSAGETBL(commonMsg, m_handler);

            // Only messages with ZT 0 are returned, but the links for all the looked-up IDs are
            // deleted below.
            List<MESSAGETBL> arlist = DAO.GetArrayList(strSQL.Length > 0 ? strSQL + " and zt = 0" : "zt = 0"); 

            string sql = "";
            sql = "Delete from "+ MESSAGECOMMONTBL.TableName;

            // A single ID contains no comma, so it is compared with =. A list uses IN.
            if (strIDs.IndexOf(',')==-1)
                sql = sql + " where Msgid = "+ strIDs;
            else
                sql = sql + " where Msgid in  "+ strIDs;

            sql = sql + " and  RECEIVE = " + UserGroupCode;

            // The links are deleted first, so the counts below no longer include this receiver. A
            // count of "0" therefore means no other receiver still has a link to that message.
            using (DbTransactionScope scope = new DbTransactionScope(m_handler))
            {
                m_handler.ExecuteNonQuery(sql);
                if (arlist != null && arlist.Count > 0)
                {
                    foreach (MESSAGETBL Message in arlist)
                    {
                        Msg = new MESSAGECOMMONTBL();
                        Msg.MSGID = Message.ID;
                        DAO4MESSAGECOMMONTBL TblDAO = new DAO4MESSAGECOMMONTBL(Msg, m_handler);
                        object otemp = TblDAO.GetOneField("Count(*)");
                        // The count is compared as text, so only an exact "0" leads to the delete.
                        // A null or DBNull count keeps the message.
                        string sCount = (otemp == null || otemp == System.DBNull.Value) ? "" : otemp.ToString();
                        if (sCount == "0")
                        {
                            DAO4MESSAGETBL dao = new DAO4MESSAGETBL(Message, m_handler);
                            dao.Delete();
                        }
                    }
                }

                scope.Complete();
                return arlist == null ? null : arlist.ToArray();
            }
        }

		#endregion GetXX

		#region SetXX
		/// <summary>
		/// Despite its name, this counts nothing. It sets ZT to "2" on every message for this
		/// receiver that is not marked "1", and returns the row count that ExecuteNonQuery reports.
		/// </summary>
		public int getUnreadMsgNum(int UserGroupCode)
		{
            return m_handler.ExecuteNonQuery("UPDATE MESSAGETBL SET ZT='2' WHERE RECEIVE='" + UserGroupCode.ToString(CultureInfo.CurrentCulture) + "' AND ZT<>'1'");
		}

        /// <summary>
        /// Same update, limited to messages whose ZT equals unreadType, with the values bound as
        /// parameters. A null unreadType is matched as an empty string.
        /// </summary>
        public int getUnreadMsgNum(int UserGroupCode,string unreadType)
        {
            ParameterizedSQL paramSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams("UPDATE MESSAGETBL SET ZT='2' WHERE RECEIVE=? AND ZT=?", UserGroupCode.ToString(CultureInfo.CurrentCulture), unreadType ?? "");
            return m_handler.ExecuteNonQuery(paramSQL.SQL, paramSQL.Parameters);
		}
        /// <summary>
        /// Counts this receiver's pending common-message links without changing them. A null or
        /// DBNull result gives 0.
        /// </summary>
        public int getUnreadCommonMsgNum(int UserGroupCode)
        {
            MESSAGECOMMONTBL Msg = new MESSAGECOMMONTBL();
            Msg.RECEIVE = UserGroupCode.ToString(CultureInfo.CurrentCulture);

            DAO4MESSAGECOMMONTBL TblDAO = new DAO4MESSAGECOMMONTBL(Msg, m_handler);
            object otemp = TblDAO.GetOneField("count(*)");
            if (otemp == null || otemp == System.DBNull.Value)
                return 0;
            return Convert.ToInt32(otemp, CultureInfo.CurrentCulture);
        }

		/// <summary>
		/// Rejects null or empty codes with ArgumentNullException, then converts both to int.
		/// Non-numeric codes throw FormatException.
		/// </summary>
		public void SendMsgTo(string strReceiveUserGroupCode, string strSendUserGroupCode, string SendUserName, string Msg, MessageType msgType)
        {
            if (null == strReceiveUserGroupCode || 0 == strReceiveUserGroupCode.Length) throw new ArgumentNullException("strReceiveUserGroupCode");
            if (null == strSendUserGroupCode || 0 == strSendUserGroupCode.Length) throw new ArgumentNullException("strSendUserGroupCode");
			SendMsgTo(
				Convert.ToInt32(strReceiveUserGroupCode),
				Convert.ToInt32(strSendUserGroupCode),
				SendUserName,
				Msg, msgType);
		}
		public void SendMsgTo(int ReceiveUserGroupCode, int SendUserGroupCode, string SendUserName, string Msg, MessageType msgType)
        {
            SendMsgTo(ReceiveUserGroupCode, SendUserGroupCode, SendUserName, Msg, msgType, m_handler);
        }
        //新生成消息，向msgType中置为MessageType.PRIVATE
        public void SendMsgTo(int ReceiveUserGroupCode, int SendUserGroupCode, string SendUserName, string Msg)
        {
            SendMsgTo(ReceiveUserGroupCode, SendUserGroupCode, SendUserName, Msg, MessageType.PRIVATE, m_handler);
        }

        /// <summary>
        /// Builds a new message with ZT, SENDHIS and RECEIVEHIS all "0" and the current local time,
        /// then saves it in a transaction on the given handler. A null or empty sender name returns
        /// without saving anything.
        /// </summary>
        public void SendMsgTo(int ReceiveUserGroupCode, int SendUserGroupCode, string SendUserName, string Msg, MessageType msgType, IDataBaseHandler handler)
        {
            if (string.IsNullOrEmpty(SendUserName))
                return;
            MESSAGETBL message = new MESSAGETBL();
            message.SEND = SendUserGroupCode.ToString(CultureInfo.CurrentCulture);
            message.COMEFROM = SendUserName;
            message.COMETIME = DateTime.Now;
            message.MESSAGE = Msg;
            message.MSGTYPE = msgType.ToString();
            message.RECEIVE = ReceiveUserGroupCode.ToString(CultureInfo.CurrentCulture);
            message.SENDHIS = "0";
            message.RECEIVEHIS = "0";
            message.ZT = "0";
            using (DbTransactionScope scope = new DbTransactionScope(handler))
            {
                
                DAO4MESSAGETBL TblDAO = new DAO4MESSAGETBL(message, handler);
                TblDAO.Save();
                scope.Complete();
            }
            
        }

        /// <summary>
        /// Saves one COMMON message whose RECEIVE is the role code, then one link row for each user
        /// in that role. Nothing is saved when the role code is empty or the role has no users.
        /// </summary>
        public void SendCommomMessage(string ReceiveRoleGroupCode, int SendUserGroupCode, string SendUserName, string Msg, IDataBaseHandler handler)
        {
            if (string.IsNullOrEmpty(ReceiveRoleGroupCode))
                return;            
            
            IMembershipQuery OrgHandler = new MembershipContext().CreateMembershipQuery(handler);
            UserInfoPack[] userPacks= OrgHandler.GetAllUsersInRole(ReceiveRoleGroupCode);
            if (userPacks == null || userPacks.Length == 0)
                return;

            MESSAGETBL message = new MESSAGETBL();
            message.SEND = SendUserGroupCode.ToString(CultureInfo.CurrentCulture);
            message.COMEFROM = SendUserName;
            message.COMETIME = DateTime.Now;
            message.MESSAGE = Msg;
            message.MSGTYPE = MessageType.COMMON.ToString();
            message.RECEIVE = ReceiveRoleGroupCode;
            message.SENDHIS = "0";
            message.RECEIVEHIS = "0";
            message.ZT = "0";
            using (DbTransactionScope scope = new DbTransactionScope(handler))
            {

                DAO4MESSAGETBL TblDAO = new DAO4MESSAGETBL(message, handler);
                TblDAO.Save();
                scope.Complete();
            }

            // The message is saved before the links because message.ID, read after Save, is the
            // value every link row stores in MSGID.
            MESSAGECOMMONTBL[] TempMsgs = new MESSAGECOMMONTBL[userPacks.Length];
            int i = 0;
            foreach (UserInfoPack userPack in userPacks)
            {
                TempMsgs[i] = new MESSAGECOMMONTBL();
                TempMsgs[i].MSGID = message.ID;
                // Links store the user's UserID as text, which GetUnReadCommonMsg and
                // getUnreadCommonMsgNum match against the receiver code.
                TempMsgs[i].RECEIVE = userPack.UserID.ToString();
                i++;
            }
            using (DbTransactionScope scope = new DbTransactionScope(handler))
            {
                foreach (MESSAGECOMMONTBL xx in TempMsgs)
                {
                    DAO4MESSAGECOMMONTBL TblDAO = new DAO4MESSAGECOMMONTBL(xx, handler);
                    TblDAO.Save();
                    scope.Complete();
                }
                
            }

        }

		public string GetHistryMsg(string strUserGroupCode1, string strUserGroupCode2)
		{
            // Null or empty codes raise ArgumentNullException, and non-numeric codes make
            // Convert.ToInt32 throw FormatException.
            if (null == strUserGroupCode1 || 0 == strUserGroupCode1.Length) throw new ArgumentNullException("strUserGroupCode1");
            if (null == strUserGroupCode2 || 0 == strUserGroupCode2.Length) throw new ArgumentNullException("strUserGroupCode2");
            return GetHistryMsg(Convert.ToInt32(strUserGroupCode1), Convert.ToInt32(strUserGroupCode2));
		}

		//获取指定机构用户与其他机构用户间的历史消息
		public string GetHistryMsg(int UserGroupCode1, int UserGroupCode2)
		{
			// Builds the conversation as UserGroupCode1 sees it: messages 1 sent to 2 that 1 has
			// not hidden, plus messages 2 sent to 1 that 1 has not hidden. Each message adds its
			// time, the HTML-encoded sender, ":<br/> &nbsp", the HTML-encoded text and "<br/>". No
			// matches give an empty string.
			string outMsg = "";
			MESSAGETBL msg = new MESSAGETBL();
            string sql = "";
            sql = " (Send=? and RECEIVE=? and SENDHIS <>'1' ) or (Send=? and RECEIVE =? and RECEIVEHIS<>'1' )";
            // The four values bind in order to the four ? marks, so each code appears once as
            // sender and once as receiver.
            ParameterizedSQL ParamSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, UserGroupCode1, UserGroupCode2, UserGroupCode2, UserGroupCode1);
			DAO4MESSAGETBL DAO = new DAO4MESSAGETBL(msg,m_handler);
			List<MESSAGETBL> arlist = DAO.GetArrayList(ParamSQL.SQL, ParamSQL.Parameters);

            if (arlist != null && arlist.Count > 0)
 			{
				foreach(MESSAGETBL Msg in arlist)
				{
					outMsg = outMsg + Msg.COMETIME + " " + WebUtility.HtmlEncode(Msg.COMEFROM) + ":<br/> &nbsp" + WebUtility.HtmlEncode(Msg.MESSAGE)	+ "<br/>";
				}
			}
			return outMsg;
		}

	    public void DeleteMSG(int MessageId)
		{
			// Loads the message by ID and deletes it only if found, so an unknown ID does nothing.
			MESSAGETBL msg = new MESSAGETBL();
			msg.ID = MessageId;
			DAO4MESSAGETBL DAO = new DAO4MESSAGETBL(msg, m_handler);
			MESSAGETBL tempMsg = DAO.GetOne();
			if(tempMsg != null)
			{
				DAO.SetEntity(tempMsg).Delete();
			}


		}


		//删除两个用户间的历史消息
		public void DeleteHistryMsg(int UserGroupCode1, int UserGroupCode2)
		{
			// Hides the conversation from UserGroupCode1's side only. Messages 1 sent to 2 get
			// SENDHIS "1", unless 2 has already hidden them (RECEIVEHIS "1"), in which case the
			// row is deleted. Messages 2 sent to 1 are handled the same way with the flags
			// swapped. Each direction runs in its own transaction.
			MESSAGETBL msg = new MESSAGETBL();
			msg.SEND = UserGroupCode1.ToString(CultureInfo.CurrentCulture);
			msg.RECEIVE = UserGroupCode2.ToString(CultureInfo.CurrentCulture);

			DAO4MESSAGETBL DAO = new DAO4MESSAGETBL(msg, m_handler);
			List<MESSAGETBL> arlist =DAO.GetArrayList();
				
				if (arlist != null && arlist.Count > 0)
				{
                    using (DbTransactionScope scope = new DbTransactionScope(m_handler))
                    {
                        foreach(MESSAGETBL Msg in arlist)
                        {
                            DAO4MESSAGETBL MyDao = new DAO4MESSAGETBL(Msg,m_handler);
                            if(Msg.RECEIVEHIS == "1")
                            {
                                MyDao.Delete();
                            }
                            else
                            {
                                Msg.SENDHIS = "1";
                                MyDao.Save();
                            }
                        }
                        scope.Complete();
                    }
				}

			msg = new MESSAGETBL();
			msg.SEND = UserGroupCode2.ToString(CultureInfo.CurrentCulture);
			msg.RECEIVE = UserGroupCode1.ToString(CultureInfo.CurrentCulture);

			DAO =new DAO4MESSAGETBL(msg, m_handler);
			arlist = DAO.GetArrayList();
			if (arlist != null && arlist.Count > 0)
			{
                using (DbTransactionScope scope = new DbTransactionScope(m_handler))
                {
                    foreach (MESSAGETBL Msg in arlist)
                    {
                        DAO4MESSAGETBL MyDao = new DAO4MESSAGETBL(Msg,m_handler);
                        if (Msg.SENDHIS == "1")
                        {
                            MyDao.Delete();
                        }
                        else
                        {
                            Msg.RECEIVEHIS = "1";
                            MyDao.Save();
                        }
                    }
                    scope.Complete();
                }
			}
		}

		public void DeleteAllOverMsg()
		{
			// ZT为1 且消息时间为已处理时间与发送时间间隔配置文件表中的小时数
			Trace.WriteLine("DeleteAllOverMsg");
			// The cutoff is a number of days taken from the Web.MessageOverday setting. Read
			// messages (ZT "1") whose COMETIME is earlier than now minus that many days are
			// deleted.
			int i=15;
			string defaultday;
			
			// Any exception while reading or converting the setting falls back to 15 days.
			try
			{
				defaultday = DefaultConfig.Instance["Web.MessageOverday"];
				i = Convert.ToInt32(defaultday);
			}
			catch
			{
				i = 15;
			}

			// TimeSpan(i, 0, 0, 0) is i days, so 15 gives a cutoff 15 days before now.
			TimeSpan ts = new TimeSpan(i, 0, 0, 0);
			DateTime outTime = DateTime.Now.Subtract(ts);

            string sql = "delete from MESSAGETBL  where zt='1' and COMETIME < ? ";
            ParameterizedSQL paramSQL = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, outTime);
            m_handler.ExecuteNonQuery(paramSQL.SQL, paramSQL.Parameters);
		}
		#endregion SetXX

		#region bunchOperation
		//实现批量处理消息
		public void SetMsgRead(MESSAGETBL[] msgs)
		{
			// Sets ZT to "1" on each given entity and saves it. There is one save per message and
			// no shared transaction.
			foreach(MESSAGETBL msg in msgs)
			{
				msg.ZT = "1";
                DAO4MESSAGETBL DAO = new DAO4MESSAGETBL(msg, m_handler);
				DAO.Save();
			}
		}

		public void SetMsgRead(int[] IDs)
		{
			foreach (int MsgID in IDs)
			{
                // Runs one UPDATE per ID, setting ZT to "1". An ID with no matching row changes
                // nothing.
                m_handler.ExecuteNonQuery("UPDATE MESSAGETBL SET ZT='1' WHERE ID=" + MsgID);
			}
		}
		#endregion

        /// <summary>
        /// Reads the MESSAGETYPE column of this user's USERLOGINFO row and parses it
        /// case-insensitively into SendMsgType. A null, DBNull or empty value gives
        /// SendMsgType.None, and a name not in the enum makes Enum.Parse throw.
        /// </summary>
        public SendMsgType GetUserSendMsgType(int userGroupID)
        {
            USERLOGINFO userLoginInfo = new USERLOGINFO();
            userLoginInfo.USERID = userGroupID;
            DAO4USERLOGINFO DAO = new DAO4USERLOGINFO(userLoginInfo, m_handler);
            object sendType = DAO.GetOneField("MESSAGETYPE");
            if (sendType != null && sendType != System.DBNull.Value && sendType.ToString().Length > 0)
            {
                return (SendMsgType)Enum.Parse(typeof(SendMsgType), sendType.ToString(), true);
            }
            else
            {
                return SendMsgType.None;
            }
        }
	
	}
}
