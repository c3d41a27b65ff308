/*
 * Maps the SYSPAGETOOLS table to an entity whose properties each carry a mapping attribute giving
 * the column, type, length and nullability. Each setter stores its value and then passes the
 * property name and new value to OnPropertyChanged from AbstractEntity. DAO4SYSPAGETOOLS binds one
 * such entity to a database handler through EntityHandler<SYSPAGETOOLS>, which supplies the data
 * operations. Per the column remarks, rows form a tree: PARENTID holds a parent node's ID and
 * ORDERID sets the display order among siblings.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
namespace MelveTec.WorkFlowExtend.DataLayer
{
	using System;
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;

/// <summary>
/// Type and table are both named SYSPAGETOOLS, the same string the static TableName property
/// returns; the key generator here is LOCAL.
/// </summary>
[TableMapping(TypeName="SYSPAGETOOLS",TableName="SYSPAGETOOLS",IsTable=true,KeyGenerator="LOCAL")]
public class SYSPAGETOOLS:AbstractEntity
{
		public SYSPAGETOOLS()
        {
        }
        private Int32 _ID0;
		/// <summary>
		/// ID0 is the only property marked with PrimaryKeyMapping, and its attribute gives no
		/// IsNullable or default, unlike the field mappings.
		/// </summary>
		[PrimaryKeyMapping(PropertyName="ID0",ColumnName="ID0",FieldType=FieldType.INTEGER,FieldLength=10,Remark="编号(主键)")]
        public Int32 ID0
        {
           get { return _ID0; }
           // The field is assigned before OnPropertyChanged runs, so anything reacting to the
           // notification already reads the new value; every setter in these entities keeps this
           // order.
           set { _ID0 = value; OnPropertyChanged("ID0", value); }
        }
        private Int32 _TOOLID;
		/// <summary>
		/// The remark marks TOOLID as unique, but ID0 is the mapped key; as an Int32 property, an
		/// unset TOOLID reads 0 even though the column allows null.
		/// </summary>
		[FieldMapping(PropertyName="TOOLID",ColumnName="TOOLID",IsNullable=true,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="工具ID(唯一)")]
        public Int32 TOOLID
        {
           get { return _TOOLID; }
           set { _TOOLID = value; OnPropertyChanged("TOOLID", value); }
        }
        private String _TOOLNAME;
		[FieldMapping(PropertyName="TOOLNAME",ColumnName="TOOLNAME",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=500,DefauleValue="",Remark="工具名称")]
        public String TOOLNAME
        {
           get { return _TOOLNAME; }
           set { _TOOLNAME = value; OnPropertyChanged("TOOLNAME", value); }
        }
        private String _TOOLURL;
		[FieldMapping(PropertyName="TOOLURL",ColumnName="TOOLURL",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=1024,DefauleValue="",Remark="工具页面Url")]
        public String TOOLURL
        {
           get { return _TOOLURL; }
           set { _TOOLURL = value; OnPropertyChanged("TOOLURL", value); }
        }
        private Int32 _PARENTID;
		/// <summary>
		/// PARENTID and ORDERID together place a tool in the tree: the parent node's ID and the
		/// position among tools at the same level.
		/// </summary>
		[FieldMapping(PropertyName="PARENTID",ColumnName="PARENTID",IsNullable=true,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="父节点ID")]
        public Int32 PARENTID
        {
           get { return _PARENTID; }
           set { _PARENTID = value; OnPropertyChanged("PARENTID", value); }
        }
        private Int32 _ORDERID;
		[FieldMapping(PropertyName="ORDERID",ColumnName="ORDERID",IsNullable=true,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="同一级树种的显示顺序")]
        public Int32 ORDERID
        {
           get { return _ORDERID; }
           set { _ORDERID = value; OnPropertyChanged("ORDERID", value); }
        }
        private String _REMARK;
		[FieldMapping(PropertyName="REMARK",ColumnName="REMARK",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=100,DefauleValue="",Remark="描述信息")]
        public String REMARK
        {
           get { return _REMARK; }
           set { _REMARK = value; OnPropertyChanged("REMARK", value); }
        }
        private String _RESERVE1;
		[FieldMapping(PropertyName="RESERVE1",ColumnName="RESERVE1",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=100,DefauleValue="",Remark="备用1")]
        public String RESERVE1
        {
           get { return _RESERVE1; }
           set { _RESERVE1 = value; OnPropertyChanged("RESERVE1", value); }
        }
        private String _RESERVE2;
		[FieldMapping(PropertyName="RESERVE2",ColumnName="RESERVE2",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=100,DefauleValue="",Remark="备用2")]
        public String RESERVE2
        {
           get { return _RESERVE2; }
           set { _RESERVE2 = value; OnPropertyChanged("RESERVE2", value); }
        }

		/// <summary>
		/// Static, so callers can get the table name without an instance; it returns the same name
		/// given to TableMapping.
		/// </summary>
		public static String TableName
		{
			get
			{
				return "SYSPAGETOOLS";
			}
		
		}
		
}

/// <summary>
/// The constructor only forwards the entity and handler to EntityHandler&lt;SYSPAGETOOLS&gt;, which
/// carries out the database work.
/// </summary>
public class DAO4SYSPAGETOOLS : EntityHandler<SYSPAGETOOLS>
{
		public DAO4SYSPAGETOOLS(SYSPAGETOOLS entity, IDataBaseHandler handler) : base(entity, handler)
        {
        }
}
}
