/*
 * Represents one FLOW_SUPERVISION row for the ZalraVia ORM, with DuBanID as the single primary key
 * and four nullable columns. Each property setter assigns its backing field and only then calls
 * OnPropertyChanged on the AbstractEntity base, passing the property's name as a literal that
 * matches its mapping attribute.
 */
namespace MelveTec.DataTblCtrlLayer
{
	using System;

	using ZalraVia.ORM.Common;
	using ZalraVia.ORM.Mapping.AttrMapping;
	using ZalraVia.ORM.Mapping;

	/// <summary>
	/// 实体类 FLOW_SUPERVISION 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[TableMapping(TypeName="FLOW_SUPERVISION",TableName="FLOW_SUPERVISION",IsTable=true,KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOW_SUPERVISION : AbstractEntity
	{

        /// <summary>
        /// Returns the same table name as the TableMapping attribute, available without an
        /// instance.
        /// </summary>
        public static string TableName {

            get { return "FLOW_SUPERVISION"; }
        }

		#region Model
		private int _DuBanID;
		private int _DuBanRenID;
		private string _DuBanRenMingCheng;
		private DateTime _DuBanShiJian;
		private string _DuBanYiJian;
		/// <summary>
		/// 督办ID
		/// </summary>
		[PrimaryKeyMapping(PropertyName="DuBanID",ColumnName="督办ID",FieldType=FieldType.Integer,FieldLength=10,Remark="")]
		public int DuBanID
		{
			set{ _DuBanID=value;base.OnPropertyChanged("DuBanID",value);}
			get{return _DuBanID;}
		}
		/// <summary>
		/// 督办人ID
		/// </summary>
		[FieldMapping(PropertyName="DuBanRenID",ColumnName="督办人ID",IsNullable=true,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int DuBanRenID
		{
			// The column is nullable but is held in an int, so an unassigned value reads as 0.
			set{ _DuBanRenID=value;base.OnPropertyChanged("DuBanRenID",value);}
			get{return _DuBanRenID;}
		}
		/// <summary>
		/// 督办人名称
		/// </summary>
		[FieldMapping(PropertyName="DuBanRenMingCheng",ColumnName="督办人名称",IsNullable=true,FieldType=FieldType.LongString,FieldLength=64,DefauleValue="",Remark="")]
		public string DuBanRenMingCheng
		{
			set{ _DuBanRenMingCheng=value;base.OnPropertyChanged("DuBanRenMingCheng",value);}
			get{return _DuBanRenMingCheng;}
		}
		/// <summary>
		/// 督办时间
		/// </summary>
		[FieldMapping(PropertyName="DuBanShiJian",ColumnName="督办时间",IsNullable=true,FieldType=FieldType.DateTime,FieldLength=23,DefauleValue="",Remark="")]
		public DateTime DuBanShiJian
		{
			// DuBanShiJian reads as DateTime.MinValue until it is assigned.
			set{ _DuBanShiJian=value;base.OnPropertyChanged("DuBanShiJian",value);}
			get{return _DuBanShiJian;}
		}
		/// <summary>
		/// 督办意见
		/// </summary>
		[FieldMapping(PropertyName="DuBanYiJian",ColumnName="督办意见",IsNullable=true,FieldType=FieldType.LongString,FieldLength=2000,DefauleValue="",Remark="")]
		public string DuBanYiJian
		{
			// The mapping for DuBanYiJian declares a FieldLength of 2000, against 64 for
			// DuBanRenMingCheng; the setter itself does no length check.
			set{ _DuBanYiJian=value;base.OnPropertyChanged("DuBanYiJian",value);}
			get{return _DuBanYiJian;}
		}
		#endregion Model

	}
}
