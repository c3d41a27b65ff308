/*
 * Maps the FLOW_USER_ROLE table, which links a user ID to a group (机构) ID, and gives it a
 * data-access handler built on an entity and a database handler. UserDeptRelation's SQL reads this
 * table to find a user's departments and a department's users.
 */
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Common;
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Mapping.AttrMapping;

namespace MelveTec.DataTblCtrlLayer
{
	[TableMapping(TypeName = "FLOW_USER_ROLE", TableName = "FLOW_USER_ROLE", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
	public class FLOW_USER_ROLE : AbstractEntity
	{
		public FLOW_USER_ROLE()
		{
		}
		static public string TableName
		{
			get
			{
				return "FLOW_USER_ROLE";
			}
		}

		private int _YongHuID;
		/// <summary>
		/// Both this and JiGouID carry PrimaryKeyMapping, so a row is keyed by the user and group
		/// pair together.
		/// </summary>
		[PrimaryKeyMapping(PropertyName = "YongHuID", ColumnName = "用户ID", FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, Remark = "")]
		public int YongHuID
		{
			set
			{
				_YongHuID = value;
				// Each key setter stores the field first and then reports the new value through
				// OnPropertyChanged.
				this.OnPropertyChanged("YongHuID", value);
			}
			get
			{
				return _YongHuID;
			}
		}

		private int _JiGouID;
		[PrimaryKeyMapping(PropertyName = "JiGouID", ColumnName = "机构ID", FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, Remark = "")]
		public int JiGouID
		{
			set
			{
				_JiGouID = value;
				this.OnPropertyChanged("JiGouID", value);
			}
			get
			{
				return _JiGouID;
			}
		}

	}

	public class DAO4FLOW_USER_ROLE : EntityHandler<FLOW_USER_ROLE>
	{
		public DAO4FLOW_USER_ROLE(FLOW_USER_ROLE entity, IDataBaseHandler handler) : base(entity, handler)
		{
		}

	}
}
