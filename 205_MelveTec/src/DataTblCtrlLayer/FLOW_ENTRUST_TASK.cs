/*
 * Maps one row of FLOW_ENTRUST_TASK to an entity whose setters store the value and then raise
 * OnPropertyChanged on the AbstractEntity base with the property's name.
 */
namespace MelveTec.DataTblCtrlLayer
{
	using ZalraVia.ORM.Common;
	using ZalraVia.ORM.Mapping.AttrMapping;
	using ZalraVia.ORM.Mapping;
	/// <summary>
	/// 实体类 FLOW_ENTRUST_TASK 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[TableMapping(TypeName="FLOW_ENTRUST_TASK",TableName="FLOW_ENTRUST_TASK",IsTable=true,KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOW_ENTRUST_TASK : AbstractEntity
	{

        /// <summary>
        /// Static copy of the table name in the TableMapping attribute; keep the two in step.
        /// </summary>
        public static string TableName {

            get { return "FLOW_ENTRUST_TASK"; }
        }

		#region Model
		private int _HuoDongID;
		private int _ShiFouYouWeiTuoQuan;
		private int _WeiTuoID;
		/// <summary>
		/// 活动ID
		/// </summary>
		[PrimaryKeyMapping(PropertyName="HuoDongID",ColumnName="活动ID",FieldType=FieldType.Integer,FieldLength=10,Remark="")]
		public int HuoDongID
		{
			// HuoDongID and WeiTuoID both carry PrimaryKeyMapping, so a row is identified by the
			// pair; WeiTuoID uses the same property name as the key of FLOW_ENTRUST.
			set{ _HuoDongID=value;base.OnPropertyChanged("HuoDongID",value);}
			get{return _HuoDongID;}
		}
		/// <summary>
		/// 是否有委托权
		/// </summary>
		[FieldMapping(PropertyName="ShiFouYouWeiTuoQuan",ColumnName="是否有委托权",IsNullable=false,FieldType=FieldType.Integer,FieldLength=10,DefauleValue="",Remark="")]
		public int ShiFouYouWeiTuoQuan
		{
			set{ _ShiFouYouWeiTuoQuan=value;base.OnPropertyChanged("ShiFouYouWeiTuoQuan",value);}
			get{return _ShiFouYouWeiTuoQuan;}
		}
		/// <summary>
		/// 委托ID
		/// </summary>
		[PrimaryKeyMapping(PropertyName="WeiTuoID",ColumnName="委托ID",FieldType=FieldType.Integer,FieldLength=10,Remark="")]
		public int WeiTuoID
		{
			set{ _WeiTuoID=value;base.OnPropertyChanged("WeiTuoID",value);}
			get{return _WeiTuoID;}
		}
		#endregion Model

	}
}
