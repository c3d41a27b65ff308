/*
 * Maps one table to an entity whose three integer properties together form the key. Each setter
 * stores its field and then raises a change notification, and a handler class binds such an entity
 * to a database handler.
 */
using System;
using System.Data.SqlTypes;
using System.Data.Common;
using ZalraVia.Commons;
using ZalraVia.ORM;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Data.Reader;
using ZalraVia.ORM.Data.Writer;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.DataTblCtrlLayer
{
	/// <summary>
	/// The table name here and the static TableName string are separate literals, so renaming the
	/// table means changing both.
	/// </summary>
	[Serializable, TableMapping("FLOW_GROUPMANEGE", TableName = "FLOW_GROUPMANEGE", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
	public class FLOW_GROUPMANEGE : AbstractEntity
	{
public static string TableName { get { return "FLOW_GROUPMANEGE"; } }

		public FLOW_GROUPMANEGE() {}
		


		#region Private Variable Define

		private int _JiGouYongHuID;
		private int _LeiXing;
		private int _JiGouID;
		#endregion

		#region Public Property

		/// <summary>
		/// All three properties carry PrimaryKeyMapping, so a row is identified by the combination
		/// of the three values; a new instance holds 0 in each.
		/// </summary>
		[PrimaryKeyMapping("JiGouYongHuID", ColumnName="机构用户ID", FieldType = FieldType.Int32, FieldLength=10, Remark = "")]
		public int JiGouYongHuID
		{
			get { return _JiGouYongHuID;  }
			// The field is assigned before OnPropertyChanged runs, so anything reading the
			// property during the notification sees the new value.
			set { _JiGouYongHuID = value; OnPropertyChanged("JiGouYongHuID", value); }
		}
		[PrimaryKeyMapping("LeiXing", ColumnName="类型", FieldType = FieldType.Int32, FieldLength=10, Remark = "")]
		public int LeiXing
		{
			get { return _LeiXing;  }
			set { _LeiXing = value; OnPropertyChanged("LeiXing", value); }
		}
		[PrimaryKeyMapping("JiGouID", ColumnName="机构ID", FieldType = FieldType.Int32, FieldLength=10, Remark = "")]
		public int JiGouID
		{
			get { return _JiGouID;  }
			set { _JiGouID = value; OnPropertyChanged("JiGouID", value); }
		}

		#endregion

	}
	
	public class DAO4FLOW_GROUPMANEGE : EntityHandler<FLOW_GROUPMANEGE>
	{
		/// <summary>
		/// Passes the entity and database handler to the base unchanged; this class adds no members
		/// of its own.
		/// </summary>
		public DAO4FLOW_GROUPMANEGE(FLOW_GROUPMANEGE entity, IDataBaseHandler handler) : base (entity, handler)
		{
		}

	}
}
