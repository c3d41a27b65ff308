/*
 * Maps one row of the SYSTABLERELASTION table onto a persistent entity. Going by its mapping
 * remarks, each row pairs a table and its index field with a parent table, the parent's index
 * field and an optional parent filter field and value. Every property setter stores the new value
 * and then reports the property name and value through OnPropertyChanged, inherited from
 * AbstractEntity. DAO4SYSTABLERELASTION pairs one such entity with a database handler and passes
 * both to the generic EntityHandler, which does the loading and saving.
 */
using ZalraVia.ORM.Mapping.AttrMapping;

namespace MelveTec.WebComponents.DataLayer
{
	/// <summary>
	/// The attribute ties the class to a table of the same name and names an integer-sequence key
	/// generator, which fits the int primary key ID0.
	/// </summary>
	[TableMapping(TypeName = "SYSTABLERELASTION", TableName = "SYSTABLERELASTION", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
	public class SYSTABLERELASTION : ZalraVia.ORM.Common.AbstractEntity
	{
		/// <summary>
		/// The backing fields hold the column values. In this class they are written only through
		/// the property setters, so assigning one directly would skip the change notification.
		/// </summary>
		private int _ID0;
		private string _TABLENAME;
		private string _INDEXFIELD;
		private string _PARENTTBLNAME;
		private string _PRTTBLINDEXNAME;
		/// <summary>
		/// The parent filter pair and the two reserve columns are the only nullable columns here.
		/// The four table and index name columns are mapped as non-null, 128 characters each, and
		/// the reserve columns allow 100 characters.
		/// </summary>
		private string _PRTTBLFILTER;
		private string _PRTTBLFLTVALUE;
		private string _RESERVE1;
		private string _RESERVE2;


	    /// <summary>
	    /// Static copy of the mapped table name, for use without an instance. It has to stay equal
	    /// to the TableName given in the mapping attribute.
	    /// </summary>
	    public static string TableName
	    {
	        get{ return "SYSTABLERELASTION"; }
	    }

        public SYSTABLERELASTION()
        {
        }

		/// <summary>
		/// Id(主键)字段
		/// </summary>
		[PrimaryKeyMapping(PropertyName="ID0",ColumnName="ID0",FieldType=ZalraVia.ORM.Mapping.FieldType.INTEGER4,FieldLength=10,Remark="编号(主键)")]
		public int ID0
		{
			get
			{
				return this._ID0;
			}
			set
			{
				this._ID0 = value;
				// The name passed here matches the mapped PropertyName. The notification comes
				// after the field is set, so a listener that reads the property sees the new
				// value.
				OnPropertyChanged("ID0", value);
			}
		}

		/// <summary>
		/// 表名字段
		/// </summary>
		[FieldMapping(PropertyName="TABLENAME",ColumnName="TABLENAME",IsNullable=false,FieldType=ZalraVia.ORM.Mapping.FieldType.CHARACTER,FieldLength=128,DefauleValue="",Remark="表名(非空)")]
		public string TABLENAME
		{
			get
			{
				return this._TABLENAME;
			}
			set
			{
				this._TABLENAME = value;
				OnPropertyChanged("TABLENAME", value);
			}
		}

		/// <summary>
		/// 索引字段字段
		/// </summary>
		[FieldMapping(PropertyName="INDEXFIELD",ColumnName="INDEXFIELD",IsNullable=false,FieldType=ZalraVia.ORM.Mapping.FieldType.CHARACTER,FieldLength=128,DefauleValue="",Remark="索引字段(非空)")]
		public string INDEXFIELD
		{
			get
			{
				return this._INDEXFIELD;
			}
			set
			{
				this._INDEXFIELD = value;
				OnPropertyChanged("INDEXFIELD", value);
			}
		}

		/// <summary>
		/// 父表表名字段
		/// </summary>
		[FieldMapping(PropertyName="PARENTTBLNAME",ColumnName="PARENTTBLNAME",IsNullable=false,FieldType=ZalraVia.ORM.Mapping.FieldType.CHARACTER,FieldLength=128,DefauleValue="",Remark="父表表名(非空)")]
		public string PARENTTBLNAME
		{
			get
			{
				return this._PARENTTBLNAME;
			}
			set
			{
				this._PARENTTBLNAME = value;
				OnPropertyChanged("PARENTTBLNAME", value);
			}
		}

		/// <summary>
		/// 父表索引字段字段
		/// </summary>
		[FieldMapping(PropertyName="PRTTBLINDEXNAME",ColumnName="PRTTBLINDEXNAME",IsNullable=false,FieldType=ZalraVia.ORM.Mapping.FieldType.CHARACTER,FieldLength=128,DefauleValue="",Remark="父表索引字段(非空)")]
		public string PRTTBLINDEXNAME
		{
			get
			{
				return this._PRTTBLINDEXNAME;
			}
			set
			{
				this._PRTTBLINDEXNAME = value;
				OnPropertyChanged("PRTTBLINDEXNAME", value);
			}
		}

		/// <summary>
		/// 父表过滤字段字段
		/// </summary>
		[FieldMapping(PropertyName="PRTTBLFILTER",ColumnName="PRTTBLFILTER",IsNullable=true,FieldType=ZalraVia.ORM.Mapping.FieldType.CHARACTER,FieldLength=128,DefauleValue="",Remark="父表过滤字段")]
		public string PRTTBLFILTER
		{
			get
			{
				return this._PRTTBLFILTER;
			}
			set
			{
				this._PRTTBLFILTER = value;
				OnPropertyChanged("PRTTBLFILTER", value);
			}
		}

		/// <summary>
		/// 父表过滤字段值字段
		/// </summary>
		[FieldMapping(PropertyName="PRTTBLFLTVALUE",ColumnName="PRTTBLFLTVALUE",IsNullable=true,FieldType=ZalraVia.ORM.Mapping.FieldType.CHARACTER,FieldLength=128,DefauleValue="",Remark="父表过滤字段值")]
		public string PRTTBLFLTVALUE
		{
			get
			{
				return this._PRTTBLFLTVALUE;
			}
			set
			{
				this._PRTTBLFLTVALUE = value;
				OnPropertyChanged("PRTTBLFLTVALUE", value);
			}
		}

		/// <summary>
		/// 备用1字段
		/// </summary>
		[FieldMapping(PropertyName="RESERVE1",ColumnName="RESERVE1",IsNullable=true,FieldType=ZalraVia.ORM.Mapping.FieldType.CHARACTER,FieldLength=100,DefauleValue="",Remark="备用1")]
		public string RESERVE1
		{
			get
			{
				return this._RESERVE1;
			}
			set
			{
				this._RESERVE1 = value;
				OnPropertyChanged("RESERVE1", value);
			}
		}

		/// <summary>
		/// 备用2字段
		/// </summary>
		[FieldMapping(PropertyName="RESERVE2",ColumnName="RESERVE2",IsNullable=true,FieldType=ZalraVia.ORM.Mapping.FieldType.CHARACTER,FieldLength=100,DefauleValue="",Remark="备用2")]
		public string RESERVE2
		{
			get
			{
				return this._RESERVE2;
			}
			set
			{
				this._RESERVE2 = value;
				OnPropertyChanged("RESERVE2", value);
			}
		}
	}
	
	/// <summary>
	/// Binds the generic entity handler to this entity type; the constructor only forwards the
	/// entity and the handler to the base class.
	/// </summary>
	public class DAO4SYSTABLERELASTION : ZalraVia.ORM.Common.EntityHandler<SYSTABLERELASTION> 
	{
		public DAO4SYSTABLERELASTION(SYSTABLERELASTION entity, ZalraVia.QuickDataBase.IDataBaseHandler handler)
		:
		base(entity,handler)
		{
		}
	}
}
