/*
 * Holds a detached, serializable copy of one message row, built inside this assembly from a
 * MESSAGETBL entity. GetObjects converts a whole array of rows. Every property is a plain field
 * accessor except MSGTYPE, which keeps the stored string and converts it to and from MessageType
 * on each access.
 */
using System;

namespace MelveTec.Communication
{
	// Using the value type of dotnet
	// Don't construct those from BPFramework
	[Serializable]
	public class MwMessage
	{
		internal MwMessage(DataTblCtrlLayer.MESSAGETBL tbl)
		{
			m_COMEFROM = tbl.COMEFROM;
			m_COMETIME = tbl.COMETIME;
			m_ID = tbl.ID;
			m_MESSAGE =	tbl.MESSAGE;
			m_MSGTYPE =	tbl.MSGTYPE;
			m_RECEIVE =	tbl.RECEIVE;
			m_RECEIVEHIS = tbl.RECEIVEHIS;
			m_SEND = tbl.SEND;
			m_SENDHIS = tbl.SENDHIS;
			m_ZT =	tbl.ZT;
		}
		/// <summary>
		/// Returns null for null input, matching the null that InnerMessageCtrl returns when
		/// nothing is found. An empty array gives an empty array, and order is kept.
		/// </summary>
		internal static MwMessage[] GetObjects(DataTblCtrlLayer.MESSAGETBL[] Msgs)
		{
			if(Msgs == null)
				return null;
			MwMessage[] result = new MwMessage[Msgs.Length];
			for(int i=0; i<Msgs.Length; ++i)
				result[i] = new MwMessage(Msgs[i]);
			return result;
		}

		
		#region members
		private long	m_ID;
		private string	m_SEND;
		private string	m_RECEIVE;
		private string	m_MESSAGE;
		private string	m_COMEFROM;
		private DateTime m_COMETIME;
		private string	m_ZT;
		private string	m_MSGTYPE;
		private string	m_SENDHIS;
		private string	m_RECEIVEHIS;
		#endregion
		#region properties
		public long ID
		{
			get
			{
				return m_ID;
			}
			set
			{
				m_ID = value;
			}
		}
		public string SEND
		{
			get
			{
				return this.m_SEND;
			}
			set
			{
				this.m_SEND = value;
			}
		}
		public string RECEIVE
		{
			get
			{
				return this.m_RECEIVE;
			}
			set
			{
				this.m_RECEIVE = value;
			}
		}
		public string MESSAGE
		{
			get
			{
				return this.m_MESSAGE;
			}
			set
			{
				this.m_MESSAGE = value;
			}
		}
		public string COMEFROM
		{
			get
			{
				return m_COMEFROM;
			}
			set
			{
				m_COMEFROM = value;
			}
		}
		public DateTime COMETIME
		{
			get
			{
				return m_COMETIME;
			}
			set
			{
				m_COMETIME = value;
			}
		}
		public string ZT
		{
			get
			{
				return m_ZT;
			}
			set
			{
				m_ZT = value;
			}
		}
		public MessageType MSGTYPE
		{
			get
			{
				// Parses case-insensitively, so a stored "common" still reads as
				// MessageType.COMMON. A null or unknown string makes Enum.Parse throw.
				return (MessageType)Enum.Parse(typeof(MessageType), m_MSGTYPE, true);
			}
			set
			{
				// Stores the member name, e.g. "PRIVATE", which is the same text InnerMessageCtrl
				// writes with ToString. A value with no named member is stored as its number.
				m_MSGTYPE = Enum.Format(typeof(MessageType), Convert.ToInt32(value), "G");
			}
		}
		public string SENDHIS
		{
			get
			{
				return m_SENDHIS;
			}
			set
			{
				m_SENDHIS = value;
			}
		}
		public string RECEIVEHIS
		{
			get
			{
				return m_RECEIVEHIS;
			}
			set
			{
				m_RECEIVEHIS = value;
			}
		}
		#endregion
	}
}
