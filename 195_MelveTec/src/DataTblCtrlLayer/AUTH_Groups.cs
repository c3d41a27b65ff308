/*
 * Declares the entity that maps each property of FLOW_GROUPS to a table column through attributes,
 * and a handler type that pairs one such entity with a database handler. Every setter stores the
 * value in its backing field and then passes the property name and the new value to
 * AbstractEntity.OnPropertyChanged. It does this always, even when the value is unchanged. The
 * handler adds nothing of its own, so all reading and saving comes from EntityHandler. Other files
 * use the same entity-plus-handler pattern: they fill in only the properties to match and then
 * call methods such as GetOne.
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
	/// AUTH_Groups数据表实体对象
	/// </summary>
    [TableMapping(TypeName = "FLOW_GROUPS", TableName = "FLOW_GROUPS", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
	public class FLOW_GROUPS : AbstractEntity
	{
		
        /// <summary>
        /// Returns the same name as TableName in the TableMapping attribute above. Nothing ties the
        /// two together, so renaming the table means changing both.
        /// </summary>
        public static string TableName
        {
            get { return "FLOW_GROUPS"; }
        }

		private int _JiGouID;
        /// <summary>
        /// This is the primary key. The mapping links to the database through ColumnName, so the C#
        /// property can be renamed only if PropertyName here changes with it.
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "JiGouID", ColumnName = "机构ID", FieldType = FieldType.Integer, FieldLength = 10, Remark = @"")]
		public int JiGouID
		{ 
			get { return _JiGouID; }
			set 
			{
                _JiGouID = value; 
                // Each setter passes its own property name as a literal. A renamed property
                // therefore needs this string and its attribute's PropertyName changed together.
                base.OnPropertyChanged("JiGouID", value);
			}
        }

		private string _MingCheng;
        /// <summary>
        /// MingCheng and INDEXORDER are the only two columns mapped as not nullable. The declared
        /// default here is an empty string.
        /// </summary>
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

		private int _LeiXing;
        /// <summary>
        /// The column allows null, but an int property cannot hold one. This entity therefore
        /// always carries a number for it, which is 0 until it is set.
        /// </summary>
        [FieldMapping(PropertyName = "LeiXing", ColumnName = "类型", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = @"", Remark = @"")]
		public int LeiXing
		{ 
			get { return _LeiXing; }
			set 
			{
                _LeiXing = value; 
                base.OnPropertyChanged("LeiXing", value);
			}
        }

		private string _BianMa;
        [FieldMapping(PropertyName = "BianMa", ColumnName = "编码", IsNullable = true, FieldType = FieldType.String, FieldLength = 40, DefauleValue = @"", Remark = @"")]
		public string BianMa
		{ 
			get { return _BianMa; }
			set 
			{
                _BianMa = value; 
                base.OnPropertyChanged("BianMa", value);
			}
        }

		private string _MiaoShu;
        [FieldMapping(PropertyName = "MiaoShu", ColumnName = "描述", IsNullable = true, FieldType = FieldType.String, FieldLength = 50, DefauleValue = @"", Remark = @"")]
		public string MiaoShu
		{ 
			get { return _MiaoShu; }
			set 
			{
                _MiaoShu = value; 
                base.OnPropertyChanged("MiaoShu", value);
			}
        }

		private int _JiBie;
        [FieldMapping(PropertyName = "JiBie", ColumnName = "级别", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = @"", Remark = @"")]
		public int JiBie
		{ 
			get { return _JiBie; }
			set 
			{
                _JiBie = value; 
                base.OnPropertyChanged("JiBie", value);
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
        /// This column has the same width as the PASSWORD column of FLOW_USERS, which LoginModule
        /// fills with a hash rather than plain text.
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

		private string _XingZhengQuHua;
        [FieldMapping(PropertyName = "XingZhengQuHua", ColumnName = "行政区划", IsNullable = true, FieldType = FieldType.String, FieldLength = 20, DefauleValue = @"", Remark = @"")]
		public string XingZhengQuHua
		{ 
			get { return _XingZhengQuHua; }
			set 
			{
                _XingZhengQuHua = value; 
                base.OnPropertyChanged("XingZhengQuHua", value);
			}
        }

		private int _ZhuGuanRen;
        [FieldMapping(PropertyName = "ZhuGuanRen", ColumnName = "主管人", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = @"", Remark = @"")]
		public int ZhuGuanRen
		{ 
			get { return _ZhuGuanRen; }
			set 
			{
                _ZhuGuanRen = value; 
                base.OnPropertyChanged("ZhuGuanRen", value);
			}
        }

	}


	/// <summary>
	/// Binds one FLOW_GROUPS instance to a database handler; every operation comes from
	/// EntityHandler.
	/// </summary>
	public class DAO4FLOW_GROUPS: EntityHandler<FLOW_GROUPS>
    {
        public DAO4FLOW_GROUPS(FLOW_GROUPS entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }

}
