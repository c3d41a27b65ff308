/*
 * Declares two ORM-mapped entities, UPFILESLIST for stored files and PERSONALBOXMENU for per-user
 * menu entries, each paired with a DAO class that passes one entity and an IDataBaseHandler to
 * EntityHandler<T>. Each property's mapping attribute gives its column name, type, length and
 * nullability. Each setter stores the value and then raises OnPropertyChanged with the property
 * name. Both tables use the INTEGER-SEQUENCE-COMPATIBLE key generator, but the PERSONALBOXMENU key
 * is a 64-bit LONG while the UPFILESLIST key is a 32-bit INTEGER.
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
/// Each row stores one file's bytes together with the case number, the material and the page number
/// it belongs to, per the column remarks.
/// </summary>
[TableMapping(TypeName="UPFILESLIST",TableName="UPFILESLIST",IsTable=true,KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
public class UPFILESLIST:AbstractEntity
{
		public UPFILESLIST()
        {
        }
        private Int32 _ID0;
		[PrimaryKeyMapping(PropertyName="ID0",ColumnName="ID0",FieldType=FieldType.INTEGER,FieldLength=10,Remark="编号(主键)")]
        public Int32 ID0
        {
           get { return _ID0; }
           set { _ID0 = value; OnPropertyChanged("ID0", value); }
        }
        private String _CASENO;
		[FieldMapping(PropertyName="CASENO",ColumnName="CASENO",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=50,DefauleValue="",Remark="")]
        public String CASENO
        {
           get { return _CASENO; }
           set { _CASENO = value; OnPropertyChanged("CASENO", value); }
        }
        private Int32 _MATERIALID;
		/// <summary>
		/// MATERIALID and FILENO are the only non-key columns mapped with IsNullable=false; as
		/// Int32 properties they hold 0 on a new entity unless assigned.
		/// </summary>
		[FieldMapping(PropertyName="MATERIALID",ColumnName="MATERIALID",IsNullable=false,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="材料编号(非空)")]
        public Int32 MATERIALID
        {
           get { return _MATERIALID; }
           set { _MATERIALID = value; OnPropertyChanged("MATERIALID", value); }
        }
        private String _MATERIALNAME;
		[FieldMapping(PropertyName="MATERIALNAME",ColumnName="MATERIALNAME",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=200,DefauleValue="",Remark="材料名称")]
        public String MATERIALNAME
        {
           get { return _MATERIALNAME; }
           set { _MATERIALNAME = value; OnPropertyChanged("MATERIALNAME", value); }
        }
        private Int32 _PAGECONTENT;
		/// <summary>
		/// Per its remark, PAGECONTENT is the material's page count, not page content; FILENO,
		/// below, is this file's page number within that material.
		/// </summary>
		[FieldMapping(PropertyName="PAGECONTENT",ColumnName="PAGECONTENT",IsNullable=true,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="材料页数")]
        public Int32 PAGECONTENT
        {
           get { return _PAGECONTENT; }
           set { _PAGECONTENT = value; OnPropertyChanged("PAGECONTENT", value); }
        }
        private Int32 _FILENO;
		[FieldMapping(PropertyName="FILENO",ColumnName="FILENO",IsNullable=false,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="文件编号(页码)(非空)")]
        public Int32 FILENO
        {
           get { return _FILENO; }
           set { _FILENO = value; OnPropertyChanged("FILENO", value); }
        }
        private String _FILENAME;
		[FieldMapping(PropertyName="FILENAME",ColumnName="FILENAME",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=100,DefauleValue="",Remark="文件名称")]
        public String FILENAME
        {
           get { return _FILENAME; }
           set { _FILENAME = value; OnPropertyChanged("FILENAME", value); }
        }
        private Byte[] _FILECONTENT;
		/// <summary>
		/// FieldLength 2147483647 is Int32.MaxValue, leaving the binary column with no practical
		/// size cap. The setter stores the array reference, so later changes to its elements do not
		/// go through OnPropertyChanged.
		/// </summary>
		[FieldMapping(PropertyName="FILECONTENT",ColumnName="FILECONTENT",IsNullable=true,FieldType=FieldType.IMAGE,FieldLength=2147483647,DefauleValue="",Remark="文件内容")]
        public Byte[] FILECONTENT
        {
           get { return _FILECONTENT; }
           set { _FILECONTENT = value; OnPropertyChanged("FILECONTENT", value); }
        }
        private String _REMARK;
		/// <summary>
		/// REMARK allows 1000 characters here, against 100 in SYSPAGETOOLS; RESERVE2 allows 200,
		/// while RESERVE1 allows 100.
		/// </summary>
		[FieldMapping(PropertyName="REMARK",ColumnName="REMARK",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=1000,DefauleValue="",Remark="备注")]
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
		[FieldMapping(PropertyName="RESERVE2",ColumnName="RESERVE2",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=200,DefauleValue="",Remark="备用2")]
        public String RESERVE2
        {
           get { return _RESERVE2; }
           set { _RESERVE2 = value; OnPropertyChanged("RESERVE2", value); }
        }

		public static String TableName
		{
			get
			{
				return "UPFILESLIST";
			}
		
		}
		
}

/// <summary>
/// Adds no members; the constructor only forwards the entity and handler to
/// EntityHandler&lt;UPFILESLIST&gt;.
/// </summary>
public class DAO4UPFILESLIST : EntityHandler<UPFILESLIST>
{
		public DAO4UPFILESLIST(UPFILESLIST entity, IDataBaseHandler handler) : base(entity, handler)
        {
        }
}

/// <summary>
/// Each row is one user's own menu entry: display name, tooltip, followed activity IDs, visibility
/// flags and a custom query expression, per the column remarks.
/// </summary>
[TableMapping(TypeName="PERSONALBOXMENU",TableName="PERSONALBOXMENU",IsTable=true,KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
public class PERSONALBOXMENU:AbstractEntity
{
		public PERSONALBOXMENU()
        {
        }
        private Int64 _ID0;
		/// <summary>
		/// The key is Int64, mapped as LONG with length 19, the digit count of Int64.MaxValue; its
		/// Remark is empty.
		/// </summary>
		[PrimaryKeyMapping(PropertyName="ID0",ColumnName="ID0",FieldType=FieldType.LONG,FieldLength=19,Remark="")]
        public Int64 ID0
        {
           get { return _ID0; }
           set { _ID0 = value; OnPropertyChanged("ID0", value); }
        }
        private Int32 _USERID;
		[FieldMapping(PropertyName="USERID",ColumnName="USERID",IsNullable=true,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="用户ID")]
        public Int32 USERID
        {
           get { return _USERID; }
           set { _USERID = value; OnPropertyChanged("USERID", value); }
        }
        private String _MNAME;
		[FieldMapping(PropertyName="MNAME",ColumnName="MNAME",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=50,DefauleValue="",Remark="显示名称")]
        public String MNAME
        {
           get { return _MNAME; }
           set { _MNAME = value; OnPropertyChanged("MNAME", value); }
        }
        private String _MTOOLTIP;
		[FieldMapping(PropertyName="MTOOLTIP",ColumnName="MTOOLTIP",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=100,DefauleValue="",Remark="ToolTip")]
        public String MTOOLTIP
        {
           get { return _MTOOLTIP; }
           set { _MTOOLTIP = value; OnPropertyChanged("MTOOLTIP", value); }
        }
        private String _MFOCUSACTIVE;
		/// <summary>
		/// MFOCUSACTIVE, MREMARK and SEARCHEXPRESS use length Int32.MaxValue, so they are unbounded
		/// text; MFOCUSACTIVE keeps the followed activity IDs in a single string.
		/// </summary>
		[FieldMapping(PropertyName="MFOCUSACTIVE",ColumnName="MFOCUSACTIVE",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=2147483647,DefauleValue="",Remark="关注的活动ID")]
        public String MFOCUSACTIVE
        {
           get { return _MFOCUSACTIVE; }
           set { _MFOCUSACTIVE = value; OnPropertyChanged("MFOCUSACTIVE", value); }
        }
        private String _MREMARK;
		[FieldMapping(PropertyName="MREMARK",ColumnName="MREMARK",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=2147483647,DefauleValue="",Remark="备注说明")]
        public String MREMARK
        {
           get { return _MREMARK; }
           set { _MREMARK = value; OnPropertyChanged("MREMARK", value); }
        }
        private String _MURL;
		[FieldMapping(PropertyName="MURL",ColumnName="MURL",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=250,DefauleValue="",Remark="URL(备用)")]
        public String MURL
        {
           get { return _MURL; }
           set { _MURL = value; OnPropertyChanged("MURL", value); }
        }
        private Int32 _MSHOW;
		/// <summary>
		/// Per their remarks, MSHOW and MISMENU are Int32 flags for whether the entry is shown and
		/// whether it is shown as a menu. No value meanings are defined here, and an unset entity
		/// holds 0.
		/// </summary>
		[FieldMapping(PropertyName="MSHOW",ColumnName="MSHOW",IsNullable=true,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="是否显示")]
        public Int32 MSHOW
        {
           get { return _MSHOW; }
           set { _MSHOW = value; OnPropertyChanged("MSHOW", value); }
        }
        private Int32 _MISMENU;
		[FieldMapping(PropertyName="MISMENU",ColumnName="MISMENU",IsNullable=true,FieldType=FieldType.INTEGER,FieldLength=10,DefauleValue="",Remark="是否以菜单显示")]
        public Int32 MISMENU
        {
           get { return _MISMENU; }
           set { _MISMENU = value; OnPropertyChanged("MISMENU", value); }
        }
        private String _SEARCHEXPRESS;
		/// <summary>
		/// The user-defined query expression is stored as plain text, and nothing in this class
		/// parses or checks it.
		/// </summary>
		[FieldMapping(PropertyName="SEARCHEXPRESS",ColumnName="SEARCHEXPRESS",IsNullable=true,FieldType=FieldType.NVARCHAR,FieldLength=2147483647,DefauleValue="",Remark="自定义的查询表达式")]
        public String SEARCHEXPRESS
        {
           get { return _SEARCHEXPRESS; }
           set { _SEARCHEXPRESS = value; OnPropertyChanged("SEARCHEXPRESS", value); }
        }

		public static String TableName
		{
			get
			{
				return "PERSONALBOXMENU";
			}
		
		}
		
}

/// <summary>
/// The constructor only forwards the entity and handler to EntityHandler&lt;PERSONALBOXMENU&gt;.
/// </summary>
public class DAO4PERSONALBOXMENU : EntityHandler<PERSONALBOXMENU>
{
		public DAO4PERSONALBOXMENU(PERSONALBOXMENU entity, IDataBaseHandler handler) : base(entity, handler)
        {
        }
}
}
