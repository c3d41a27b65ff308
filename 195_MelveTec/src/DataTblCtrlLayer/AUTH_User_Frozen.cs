/*
 * Maps the FLOW_USER_FROZEN table, whose rows are tied to a USERID, and provides the handler that
 * queries it. LoginModule builds an instance with only USERID set and calls GetArrayList. If any
 * row comes back, the login is refused. That check does not look at the FROZEN, FROZENTIME or
 * OPERATER values of those rows. So, for the shown login code, it is removing a user's rows that
 * lets that user in again, not changing FROZEN.
 */
using System;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Feature;
using ZalraVia.QuickDataBase.SqlBuilders;


namespace MelveTec.DataTblCtrlLayer
{
	/// <summary>
	/// AUTH_User_Frozen数据表实体对象
	/// </summary>
    [TableMapping(TypeName = "FLOW_USER_FROZEN", TableName = "FLOW_USER_FROZEN", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
	public class FLOW_USER_FROZEN : AbstractEntity
	{
		
        public static string TableName
        {
            get { return "FLOW_USER_FROZEN"; }
        }

		private long _ID0;
        /// <summary>
        /// The row key is this long, separate from USERID, so several rows can exist for one user.
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "ID0", ColumnName = "ID0", FieldType = FieldType.LongAuto, FieldLength = 19, Remark = @"")]
		public long ID0
		{ 
			get { return _ID0; }
			set 
			{
                _ID0 = value; 
                base.OnPropertyChanged("ID0", value);
			}
        }

		private int _USERID;
        /// <summary>
        /// LoginModule fills this from FLOW_USERS.YongHuID, and it is the only property that login
        /// check sets.
        /// </summary>
        [FieldMapping(PropertyName = "USERID", ColumnName = "USERID", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = @"", Remark = @"用户ID")]
		public int USERID
		{ 
			get { return _USERID; }
			set 
			{
                _USERID = value; 
                base.OnPropertyChanged("USERID", value);
			}
        }

		private int _FROZEN;
        [FieldMapping(PropertyName = "FROZEN", ColumnName = "FROZEN", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = @"", Remark = @"冻结")]
		public int FROZEN
		{ 
			get { return _FROZEN; }
			set 
			{
                _FROZEN = value; 
                base.OnPropertyChanged("FROZEN", value);
			}
        }

		private string _REMAEK;
        [FieldMapping(PropertyName = "REMAEK", ColumnName = "REMAEK", IsNullable = true, FieldType = FieldType.String, FieldLength = 50, DefauleValue = @"", Remark = @"备注")]
		public string REMAEK
		{ 
			get { return _REMAEK; }
			set 
			{
                _REMAEK = value; 
                base.OnPropertyChanged("REMAEK", value);
			}
        }

		private System.DateTime _FROZENTIME;
        [FieldMapping(PropertyName = "FROZENTIME", ColumnName = "FROZENTIME", IsNullable = true, FieldType = FieldType.DateTime, FieldLength = 23, DefauleValue = @"", Remark = @"冻结时间")]
		public System.DateTime FROZENTIME
		{ 
			get { return _FROZENTIME; }
			set 
			{
                _FROZENTIME = value; 
                base.OnPropertyChanged("FROZENTIME", value);
			}
        }

		private int _OPERATER;
        [FieldMapping(PropertyName = "OPERATER", ColumnName = "OPERATER", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = @"", Remark = @"操作员")]
		public int OPERATER
		{ 
			get { return _OPERATER; }
			set 
			{
                _OPERATER = value; 
                base.OnPropertyChanged("OPERATER", value);
			}
        }

	}


	/// <summary>
	/// Pairs an entity with a database handler. LoginModule calls its inherited GetArrayList and
	/// treats a null or empty result as not frozen.
	/// </summary>
	public class DAO4FLOW_USER_FROZEN: EntityHandler<FLOW_USER_FROZEN>
    {
        public DAO4FLOW_USER_FROZEN(FLOW_USER_FROZEN entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }

}
