/*
 * Maps one row of the MESSAGETBL table to an entity and supplies a data-access handler for it.
 * Attributes on each property give the column name, field type, length, nullability and default
 * for the mapping layer. Every setter reports its change to the AbstractEntity base through
 * OnPropertyChanged. DAO4MESSAGETBL binds such an entity to an IDataBaseHandler through the
 * generic EntityHandler base.
 */
using System;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.ORM.Mapping;
using ZalraVia.QuickDataBase;
namespace MelveTec.Communication.DataTblCtrlLayer
{
	/// <summary>
	/// MESSAGETBL
	/// </summary>
	[TableMapping(TypeName = "MESSAGETBL", TableName = "MESSAGETBL", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
	public class MESSAGETBL : AbstractEntity
	{
		#region Constructors
		/// <summary>
		/// Static, so callers can name the table without an instance; it returns the same name the
		/// TableMapping attribute declares, and the two must be changed together.
		/// </summary>
		public static string TableName
		{
			get
			{
				return "MESSAGETBL";
			}
		}
		public MESSAGETBL()
		{
 		}
		#endregion

		#region Attributes & Fields

		/// <summary>
		/// Within this class the backing fields are written only by the property setters, so each
		/// change passes through OnPropertyChanged.
		/// </summary>
		private long _ID;
		private string _SEND;
		private string _RECEIVE;
		private string _MESSAGE;
		private string _COMEFROM;
		private DateTime _COMETIME;
		private string _ZT;
		private string _MSGTYPE;
		private string _SENDHIS;
		private string _RECEIVEHIS;

		/// <summary>
		/// The primary key is held as a long, which covers the 19-digit integer length declared for
		/// the column.
		/// </summary>
		[PrimaryKeyMapping(PropertyName = "ID", ColumnName = "ID", FieldType = FieldType.INTEGER, FieldLength = 19, Remark = "消息编号(主键)")]
		public long ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
				OnPropertyChanged("ID", value);
			}
		}

		/// <summary>
		/// Each setter stores the value first and then passes the property name and new value to
		/// OnPropertyChanged. That name string is the same as the attribute's PropertyName.
		/// </summary>
		[FieldMapping(PropertyName="SEND", ColumnName="SEND", IsNullable = true, FieldType=FieldType.STRING, FieldLength=50, DefauleValue="", Remark = "发送者机构用户代码")]
		public string SEND
		{
			get
			{
				return _SEND;
			}
			set
			{
				_SEND = value;
				OnPropertyChanged("SEND", value);
			}
		}

		[FieldMapping(PropertyName="RECEIVE", ColumnName="RECEIVE", IsNullable = true, FieldType=FieldType.STRING, FieldLength=50, DefauleValue="", Remark = "接收者机构用户代码")]
		public string RECEIVE
		{
			get
			{
				return _RECEIVE;
			}
			set
			{
				_RECEIVE = value;
				OnPropertyChanged("RECEIVE", value);
			}
		}

		[FieldMapping(PropertyName="MESSAGE", ColumnName="MESSAGE", IsNullable = true, FieldType=FieldType.STRING, FieldLength=1024, DefauleValue="", Remark= "消息内容")]
		public string MESSAGE
		{
			get
			{
				return _MESSAGE;
			}
			set
			{
				_MESSAGE = value;
				OnPropertyChanged("MESSAGE", value);
			}
		}

		[FieldMapping(PropertyName="COMEFROM", ColumnName="COMEFROM", IsNullable = true, FieldType=FieldType.STRING, FieldLength=50, DefauleValue="", Remark = "发送者真名")]
		public string COMEFROM
		{
			get
			{
				return _COMEFROM;
			}
			set
			{
				_COMEFROM = value;
				OnPropertyChanged("COMEFROM", value);
			}
		}

		/// <summary>
		/// COMETIME is a non-nullable DateTime although the column is declared nullable, so an
		/// entity whose time was never set holds DateTime.MinValue rather than null.
		/// </summary>
		[FieldMapping(PropertyName="COMETIME", ColumnName="COMETIME", IsNullable = true, FieldType=FieldType.DATETIME, FieldLength=23, DefauleValue="", Remark = "发送时间")]
		public DateTime COMETIME
		{
			get
			{
				return _COMETIME;
			}
			set
			{
				_COMETIME = value;
				OnPropertyChanged("COMETIME", value);
			}
		}

		/// <summary>
		/// ZT holds a one-character read flag; per its remark, 0 means unread and 1 means read.
		/// </summary>
		[FieldMapping(PropertyName="ZT", ColumnName="ZT", IsNullable = true, FieldType=FieldType.STRING, FieldLength=1, DefauleValue="", Remark = "消息状态，说明接收者读否0：未读1已读")]
		public string ZT
		{
			get
			{
				return _ZT;
			}
			set
			{
				_ZT = value;
				OnPropertyChanged("ZT", value);
			}
		}

		[FieldMapping(PropertyName="MSGTYPE", ColumnName="MSGTYPE", IsNullable = true, FieldType=FieldType.STRING, FieldLength=30, DefauleValue="", Remark= "消息类型")]
		public string MSGTYPE
		{
			get
			{
				return _MSGTYPE;
			}
			set
			{
				_MSGTYPE = value;
				OnPropertyChanged("MSGTYPE", value);
			}
		}

		/// <summary>
		/// SENDHIS and RECEIVEHIS are separate one-character deletion flags, with 0 not deleted and
		/// 1 deleted per their remarks. This lets the sender and the receiver each mark the same
		/// row as deleted independently.
		/// </summary>
		[FieldMapping(PropertyName="SENDHIS", ColumnName="SENDHIS", IsNullable = true, FieldType=FieldType.STRING, FieldLength=1, DefauleValue="", Remark = "发送者删除标记0：未删1：已删")]
		public string SENDHIS
		{
			get
			{
				return _SENDHIS;
			}
			set
			{
				_SENDHIS = value;
				OnPropertyChanged("SENDHIS", value);
			}
		}

		[FieldMapping(PropertyName="RECEIVEHIS", ColumnName="RECEIVEHIS", IsNullable = true, FieldType=FieldType.STRING, FieldLength=1, DefauleValue="", Remark = "接收者删除标记0：未删1：已删")]
		public string RECEIVEHIS
		{
			get
			{
				return _RECEIVEHIS;
			}
			set
			{
				_RECEIVEHIS = value;
				OnPropertyChanged("RECEIVEHIS", value);
			}
		}
		#endregion
	}

	/// <summary>
	/// Adds no members of its own: the constructor only forwards the entity and database handler to
	/// EntityHandler&lt;MESSAGETBL&gt;.
	/// </summary>
	public class DAO4MESSAGETBL : EntityHandler<MESSAGETBL>
	{
		#region Constructors

		public DAO4MESSAGETBL(MESSAGETBL entity, IDataBaseHandler handler)
			: base(entity, handler)
		{
		}

		#endregion
	}
}
