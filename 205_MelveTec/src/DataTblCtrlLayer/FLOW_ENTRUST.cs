/*
 * Holds one row of the FLOW_ENTRUST table as an ORM entity: the TableMapping attribute on the
 * class and the mapping attribute on each property tell the ZalraVia ORM which column each
 * property reads and writes, and which property is the key. Every setter stores the value in its
 * private backing field first and then reports the change to the AbstractEntity base through
 * OnPropertyChanged, passing the property's own name and the new value. Nothing here reads or
 * writes the database itself; the class only carries values and change notices.
 */
namespace MelveTec.DataTblCtrlLayer
{
	using System;

	using ZalraVia.ORM.Common;
	using ZalraVia.ORM.Mapping.AttrMapping;
	using ZalraVia.ORM.Mapping;

	/// <summary>
	/// 实体类 FLOW_ENTRUST 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[TableMapping(TypeName="FLOW_ENTRUST",TableName="FLOW_ENTRUST",IsTable=true,KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOW_ENTRUST : AbstractEntity
	{

        /// <summary>
        /// Repeats the table name from the TableMapping attribute as a static value, so callers can
        /// name the table without an instance; nothing here ties the two strings together, so they
        /// have to be changed together.
        /// </summary>
        public static string TableName {

            get { return "FLOW_ENTRUST"; }
        }

		#region Model
		/// <summary>
		/// Backing fields, one per mapped property; the int and DateTime ones start at 0 or
		/// DateTime.MinValue until a setter or the ORM assigns them, even where the column is
		/// marked nullable.
		/// </summary>
		private string _BeiZhu;
		private string _DaiLiRen;
		private int _DaiLiRenID;
		private DateTime _QuXiaoRiQi;
		private DateTime _ShengXiaoRiQi;
		private int _ShiFouQuanQuanWeiTuo;
		private int _ShiFouShouDongZhuXiao;
		private int _ShiFouXuYaoQueRen;
		private int _WeiTuoID;
		private string _WeiTuoLeiXing;
		private string _WeiTuoRen;
		private int _WeiTuoRenID;
		private DateTime _WeiTuoRiQi;
		private int _ZhuangTai;
		private int _ZhuGuanRenID;
		/// <summary>
		/// 备注
		/// </summary>
		[FieldMapping(PropertyName="BeiZhu",ColumnName="备注",IsNullable=true,FieldType=FieldType.LongString,FieldLength=512,DefauleValue="",Remark="")]
		public string BeiZhu
		{
			// The field is written before OnPropertyChanged is called, so anything the base class
			// triggers that reads BeiZhu back sees the new value; the string literal matches the
			// PropertyName in the attribute, and renaming the property without it would leave the
			// two out of step.
			set{ _BeiZhu=value;base.OnPropertyChanged("BeiZhu",value);}
			get{return _BeiZhu;}
		}
		/// <summary>
		/// 代理人
		/// </summary>
		[FieldMapping(PropertyName="DaiLiRen",ColumnName="代理人",IsNullable=true,FieldType=FieldType.LongString,FieldLength=64,DefauleValue="",Remark="")]
		public string DaiLiRen
		{
			set{ _DaiLiRen=value;base.OnPropertyChanged("DaiLiRen",value);}
			get{return _DaiLiRen;}
		}
		/// <summary>
		/// 代理人ID
		/// </summary>
		[FieldMapping(PropertyName="DaiLiRenID",ColumnName="代理人ID",IsNullable=true,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int DaiLiRenID
		{
			// The DaiLiRenID column allows null, but the property is a plain int, so an absent
			// value can only appear here as 0 or whatever the ORM assigns.
			set{ _DaiLiRenID=value;base.OnPropertyChanged("DaiLiRenID",value);}
			get{return _DaiLiRenID;}
		}
		/// <summary>
		/// 取消日期
		/// </summary>
		[FieldMapping(PropertyName="QuXiaoRiQi",ColumnName="取消日期",IsNullable=true,FieldType=FieldType.DateTime,FieldLength=23,DefauleValue="",Remark="")]
		public DateTime QuXiaoRiQi
		{
			// Like the other dates here, QuXiaoRiQi is a non-nullable DateTime, so an entity never
			// given a value reports DateTime.MinValue.
			set{ _QuXiaoRiQi=value;base.OnPropertyChanged("QuXiaoRiQi",value);}
			get{return _QuXiaoRiQi;}
		}
		/// <summary>
		/// 生效日期
		/// </summary>
		[FieldMapping(PropertyName="ShengXiaoRiQi",ColumnName="生效日期",IsNullable=true,FieldType=FieldType.DateTime,FieldLength=23,DefauleValue="",Remark="")]
		public DateTime ShengXiaoRiQi
		{
			set{ _ShengXiaoRiQi=value;base.OnPropertyChanged("ShengXiaoRiQi",value);}
			get{return _ShengXiaoRiQi;}
		}
		/// <summary>
		/// 是否全权委托
		/// </summary>
		[FieldMapping(PropertyName="ShiFouQuanQuanWeiTuo",ColumnName="是否全权委托",IsNullable=false,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int ShiFouQuanQuanWeiTuo
		{
			// This column is declared not nullable, and as an int the property always has a value:
			// a new entity carries 0 here unless a caller assigns another.
			set{ _ShiFouQuanQuanWeiTuo=value;base.OnPropertyChanged("ShiFouQuanQuanWeiTuo",value);}
			get{return _ShiFouQuanQuanWeiTuo;}
		}
		/// <summary>
		/// 是否手动注销
		/// </summary>
		[FieldMapping(PropertyName="ShiFouShouDongZhuXiao",ColumnName="是否手动注销",IsNullable=false,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int ShiFouShouDongZhuXiao
		{
			set{ _ShiFouShouDongZhuXiao=value;base.OnPropertyChanged("ShiFouShouDongZhuXiao",value);}
			get{return _ShiFouShouDongZhuXiao;}
		}
		/// <summary>
		/// 是否需要确认
		/// </summary>
		[FieldMapping(PropertyName="ShiFouXuYaoQueRen",ColumnName="是否需要确认",IsNullable=false,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int ShiFouXuYaoQueRen
		{
			set{ _ShiFouXuYaoQueRen=value;base.OnPropertyChanged("ShiFouXuYaoQueRen",value);}
			get{return _ShiFouXuYaoQueRen;}
		}
		/// <summary>
		/// 委托ID
		/// </summary>
		[PrimaryKeyMapping(PropertyName="WeiTuoID",ColumnName="委托ID",FieldType=FieldType.Integer,FieldLength=10,Remark="")]
		public int WeiTuoID
		{
			// WeiTuoID is the only property in this class marked with PrimaryKeyMapping, which
			// makes it the entity's key; the class attribute also names a KeyGenerator for the
			// ORM.
			set{ _WeiTuoID=value;base.OnPropertyChanged("WeiTuoID",value);}
			get{return _WeiTuoID;}
		}
		/// <summary>
		/// 委托类型
		/// </summary>
		[FieldMapping(PropertyName="WeiTuoLeiXing",ColumnName="委托类型",IsNullable=true,FieldType=FieldType.LongString,FieldLength=64,DefauleValue="",Remark="")]
		public string WeiTuoLeiXing
		{
			set{ _WeiTuoLeiXing=value;base.OnPropertyChanged("WeiTuoLeiXing",value);}
			get{return _WeiTuoLeiXing;}
		}
		/// <summary>
		/// 委托人
		/// </summary>
		[FieldMapping(PropertyName="WeiTuoRen",ColumnName="委托人",IsNullable=true,FieldType=FieldType.LongString,FieldLength=64,DefauleValue="",Remark="")]
		public string WeiTuoRen
		{
			set{ _WeiTuoRen=value;base.OnPropertyChanged("WeiTuoRen",value);}
			get{return _WeiTuoRen;}
		}
		/// <summary>
		/// 委托人ID
		/// </summary>
		[FieldMapping(PropertyName="WeiTuoRenID",ColumnName="委托人ID",IsNullable=true,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int WeiTuoRenID
		{
			set{ _WeiTuoRenID=value;base.OnPropertyChanged("WeiTuoRenID",value);}
			get{return _WeiTuoRenID;}
		}
		/// <summary>
		/// 委托日期
		/// </summary>
		[FieldMapping(PropertyName="WeiTuoRiQi",ColumnName="委托日期",IsNullable=true,FieldType=FieldType.DateTime,FieldLength=23,DefauleValue="",Remark="")]
		public DateTime WeiTuoRiQi
		{
			set{ _WeiTuoRiQi=value;base.OnPropertyChanged("WeiTuoRiQi",value);}
			get{return _WeiTuoRiQi;}
		}
		/// <summary>
		/// 状态
		/// </summary>
		[FieldMapping(PropertyName="ZhuangTai",ColumnName="状态",IsNullable=false,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int ZhuangTai
		{
			set{ _ZhuangTai=value;base.OnPropertyChanged("ZhuangTai",value);}
			get{return _ZhuangTai;}
		}
		/// <summary>
		/// 主管人ID
		/// </summary>
		[FieldMapping(PropertyName="ZhuGuanRenID",ColumnName="主管人ID",IsNullable=false,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int ZhuGuanRenID
		{
			set{ _ZhuGuanRenID=value;base.OnPropertyChanged("ZhuGuanRenID",value);}
			get{return _ZhuGuanRenID;}
		}
		#endregion Model

	}
}
