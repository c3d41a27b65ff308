/*
 * Maps FLOW_USERS, the table LoginModule authenticates against, together with its handler. A login
 * builds an instance that holds either YongHuID alone or GongHao with the hashed PASSWORD. It then
 * asks the handler's GetOne for the matching row. The found row's GongHao, PASSWORD, YongHuID and
 * MingCheng are copied into the UserInfo that the rest of the program receives.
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
	/// AUTH_Users数据表实体对象
	/// </summary>
    [TableMapping(TypeName = "FLOW_USERS", TableName = "FLOW_USERS", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
	public class FLOW_USERS : AbstractEntity
	{
		
        public static string TableName
        {
            get { return "FLOW_USERS"; }
        }

		private int _YongHuID;
        /// <summary>
        /// This key serves as the user ID throughout login. It becomes UserInfo.UserID as text and
        /// m_GroupCode as a number, and it is the USERID of FLOW_USER_FROZEN and USERLOGINFO rows.
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "YongHuID", ColumnName = "用户ID", FieldType = FieldType.Integer, FieldLength = 10, Remark = @"")]
		public int YongHuID
		{ 
			get { return _YongHuID; }
			set 
			{
                _YongHuID = value; 
                base.OnPropertyChanged("YongHuID", value);
			}
        }

		private string _MingCheng;
        [FieldMapping(PropertyName = "MingCheng", ColumnName = "名称", IsNullable = false, FieldType = FieldType.String, FieldLength = 64, DefauleValue = @"", Remark = @"")]
		public string MingCheng
		{ 
			get { return _MingCheng; }
			set 
			{
                _MingCheng = value; 
                base.OnPropertyChanged("MingCheng", value);
			}
        }

		private string _GongHao;
        /// <summary>
        /// When a password is supplied, this is matched against the UserCode entered at login. It
        /// is also copied to UserInfo.m_LoginName.
        /// </summary>
        [FieldMapping(PropertyName = "GongHao", ColumnName = "工号", IsNullable = true, FieldType = FieldType.String, FieldLength = 40, DefauleValue = @"", Remark = @"")]
		public string GongHao
		{ 
			get { return _GongHao; }
			set 
			{
                _GongHao = value; 
                base.OnPropertyChanged("GongHao", value);
			}
        }

		private string _BeiZhu;
        [FieldMapping(PropertyName = "BeiZhu", ColumnName = "备注", IsNullable = true, FieldType = FieldType.String, FieldLength = 128, DefauleValue = @"", Remark = @"")]
		public string BeiZhu
		{ 
			get { return _BeiZhu; }
			set 
			{
                _BeiZhu = value; 
                base.OnPropertyChanged("BeiZhu", value);
			}
        }

		private string _PASSWORD;
        /// <summary>
        /// Holds the output of EncryptUtils.SHA_EncryptHash. Login compares this column against the
        /// hash of the entered password, never the plain text.
        /// </summary>
        [FieldMapping(PropertyName = "PASSWORD", ColumnName = "PASSWORD", IsNullable = true, FieldType = FieldType.String, FieldLength = 128, DefauleValue = @"", Remark = @"")]
		public string PASSWORD
		{ 
			get { return _PASSWORD; }
			set 
			{
                _PASSWORD = value; 
                base.OnPropertyChanged("PASSWORD", value);
			}
        }

		private int _INDEXORDER;
        [FieldMapping(PropertyName = "INDEXORDER", ColumnName = "INDEXORDER", IsNullable = false, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = @"", Remark = @"")]
		public int INDEXORDER
		{ 
			get { return _INDEXORDER; }
			set 
			{
                _INDEXORDER = value; 
                base.OnPropertyChanged("INDEXORDER", value);
			}
        }

	}


	/// <summary>
	/// LoginModule calls this handler's inherited GetOne, and a null result there means no user
	/// matched.
	/// </summary>
	public class DAO4FLOW_USERS: EntityHandler<FLOW_USERS>
    {
        public DAO4FLOW_USERS(FLOW_USERS entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }

}
