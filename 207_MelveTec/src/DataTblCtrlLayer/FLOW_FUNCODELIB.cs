/*
 * Maps rows of the FLOW_FUNCODELIB table to an entity with eight properties, two of them marked as
 * primary key columns, and pairs it with a handler type for database access. Each property setter
 * writes its backing field and then calls OnPropertyChanged with the property name and the new
 * value, so every assignment is reported through that call. DAO4FLOW_FUNCODELIB adds no members of
 * its own, so all of its behavior comes from EntityHandler.
 */
namespace MelveTec.DataTblCtrlLayer
{
	using ZalraVia.ORM;
	using ZalraVia.ORM.Attributes;
	using ZalraVia.ORM.Mapping;	
	using ZalraVia.ORM.Query;
	using ZalraVia.ORM.Common;
	using ZalraVia.Commons.Events;
	using ZalraVia.Commons.Exceptions;
	using ZalraVia.QuickDataBase;
	
	/// <summary>
	/// TypeName and TableName here repeat the string returned by the static TableName property, and
	/// nothing links them, so a rename must change both places.
	/// </summary>
	[ZalraVia.ORM.Mapping.AttrMapping.TableMappingAttribute( TypeName="FLOW_FUNCODELIB",TableName="FLOW_FUNCODELIB",IsTable=true,KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
	public class FLOW_FUNCODELIB:AbstractEntity
	{
		/// <summary>
		/// Backing fields for the mapped properties: the int fields start at 0 and the string
		/// fields at null until they are assigned.
		/// </summary>
		private int _ShiJianHao;
		private int _HuoDongID;
		private string _ShiJianMingCheng;
		private string _YeMianURL;
		private string _PAGETOOLCODES;
		private int _FORMID;
		private string _BeiYong1;
		private string _BeiYong2;
		
		public static string TableName
		{
			get { return "FLOW_FUNCODELIB";}
		}

		/// 构造函数
		public FLOW_FUNCODELIB()
		{
			
		}
		
        //**************************	Public Properties	***************************************************/

		/// 事件号
		[ZalraVia.ORM.Mapping.AttrMapping.PrimaryKeyMappingAttribute(PropertyName="ShiJianHao", ColumnName = "事件号", FieldType = ZalraVia.ORM.Mapping.FieldType.INTEGER , FieldLength = 10, Remark = "")]
		public int ShiJianHao
		{
            get { return _ShiJianHao; }
			set 
			{ 
				// The field is written before OnPropertyChanged runs, so code reacting to that
				// call and reading ShiJianHao sees the new value. There is no equality check, so
				// assigning the same value still raises the notification.
				_ShiJianHao = value;
				OnPropertyChanged("ShiJianHao", value);
			}
		}
		/// 活动ID
		[ZalraVia.ORM.Mapping.AttrMapping.PrimaryKeyMappingAttribute(PropertyName="HuoDongID", ColumnName = "活动ID", FieldType = ZalraVia.ORM.Mapping.FieldType.INTEGER , FieldLength = 10, Remark = "")]
		public int HuoDongID
		{
            get { return _HuoDongID; }
			set 
			{ 
				// HuoDongID carries the second primary key attribute, so a row is identified by
				// this value together with ShiJianHao.
				_HuoDongID = value;
				OnPropertyChanged("HuoDongID", value);
			}
		}
		/// 事件名称
		[ZalraVia.ORM.Mapping.AttrMapping.FieldMappingAttribute(PropertyName="ShiJianMingCheng", ColumnName = "事件名称" , IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VARCHAR , FieldLength = 40,  DefauleValue="", Remark = "")]
		public string ShiJianMingCheng
		{
            get { return _ShiJianMingCheng; }
			set 
			{ 
				_ShiJianMingCheng = value;
				OnPropertyChanged("ShiJianMingCheng", value);
			}
		}
		/// 页面URL
		[ZalraVia.ORM.Mapping.AttrMapping.FieldMappingAttribute(PropertyName="YeMianURL", ColumnName = "页面URL" , IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VARCHAR , FieldLength = 1024,  DefauleValue="", Remark = "")]
		public string YeMianURL
		{
            get { return _YeMianURL; }
			set 
			{ 
				_YeMianURL = value;
				OnPropertyChanged("YeMianURL", value);
			}
		}
		/// PAGETOOLCODES
		[ZalraVia.ORM.Mapping.AttrMapping.FieldMappingAttribute(PropertyName="PAGETOOLCODES", ColumnName = "PAGETOOLCODES" , IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VARCHAR , FieldLength = 1000,  DefauleValue="", Remark = "")]
		public string PAGETOOLCODES
		{
            get { return _PAGETOOLCODES; }
			set 
			{ 
				_PAGETOOLCODES = value;
				OnPropertyChanged("PAGETOOLCODES", value);
			}
		}
		/// FORMID
		[ZalraVia.ORM.Mapping.AttrMapping.FieldMappingAttribute(PropertyName="FORMID", ColumnName = "FORMID" , IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.INTEGER , FieldLength = 10,  DefauleValue="", Remark = "")]
		public int FORMID
		{
            get { return _FORMID; }
			set 
			{ 
				// Every setter keeps this store-then-notify order, and the string passed to
				// OnPropertyChanged matches the attribute's PropertyName, so a rename must update
				// both strings.
				_FORMID = value;
				OnPropertyChanged("FORMID", value);
			}
		}
		/// 备用1
		[ZalraVia.ORM.Mapping.AttrMapping.FieldMappingAttribute(PropertyName="BeiYong1", ColumnName = "备用1" , IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VARCHAR , FieldLength = 100,  DefauleValue="", Remark = "")]
		public string BeiYong1
		{
            get { return _BeiYong1; }
			set 
			{ 
				_BeiYong1 = value;
				OnPropertyChanged("BeiYong1", value);
			}
		}
		/// 备用2
		[ZalraVia.ORM.Mapping.AttrMapping.FieldMappingAttribute(PropertyName="BeiYong2", ColumnName = "备用2" , IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VARCHAR , FieldLength = 100,  DefauleValue="", Remark = "")]
		public string BeiYong2
		{
            get { return _BeiYong2; }
			set 
			{ 
				_BeiYong2 = value;
				OnPropertyChanged("BeiYong2", value);
			}
		}
	}

	/// <summary>
	/// Object到数据库记录的映射关系
	/// </summary>
	public class DAO4FLOW_FUNCODELIB : EntityHandler<FLOW_FUNCODELIB>
	{
		/// <summary>
		/// Only forwards the entity and the handler to the base constructor.
		/// </summary>
		public DAO4FLOW_FUNCODELIB(FLOW_FUNCODELIB entity, IDataBaseHandler handler):base(entity,handler)  
		{
		}
	
	}
}
