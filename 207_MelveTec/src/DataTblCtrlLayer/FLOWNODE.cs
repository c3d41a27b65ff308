/*
 * Maps one row of the FLOWNODE table to a settable object and pairs it with a data-access class.
 * FLOWNODE keeps one private field per column. Each public property carries a mapping attribute
 * that the ZalraVia ORM reads; it names the column, ORM field type, length and nullability. Every
 * setter stores the new value and then reports the property name and value through
 * OnPropertyChanged from AbstractEntity. DAO4FLOWNODE hands such an entity, together with an
 * IDataBaseHandler, to EntityHandler<FLOWNODE>.
 */
using System;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Ctrl.QueryObject;
using ZalraVia.ORM.Metadata.CoderMate;
using ZalraVia.ORM.Session;
using ZalraVia.QuickDataBase;


namespace MelveTec.DataTblCtrlLayer
{
	    /// <summary>
	    /// TypeName and TableName both give FLOWNODE, which matches the static TableName property.
	    /// The KeyGenerator string is passed to the ORM as it stands, and HuoDongID is the only
	    /// property marked as primary key.
	    /// </summary>
	    [TableMappingAttribute(TypeName = "FLOWNODE", TableName = "FLOWNODE", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
	    public class FLOWNODE : AbstractEntity
	    {
		    /// <summary>
		    /// Returns the same literal as the mapping attribute, so code can name the table
		    /// without reading the attribute. If the table is renamed, both places have to change
		    /// together.
		    /// </summary>
		    public static string TableName{get {return  "FLOWNODE"; }}




		    /// <summary>
		    /// Leaves every field at its default: the ints and the double are 0 and the strings are
		    /// null. A partly filled entity therefore carries those values in every property it
		    /// never set.
		    /// </summary>
		    public FLOWNODE()
		    {

		    }

		    private   int  _HuoDongID;
		    /// <summary>
		    /// Primary key column, an Integer of length 10 with no IsNullable setting. It is the
		    /// only property mapped with PrimaryKeyMappingAttribute.
		    /// </summary>
		    [PrimaryKeyMappingAttribute(PropertyName = "HuoDongID", ColumnName = "活动ID", FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, Remark = "")]
		    public int HuoDongID
		    {
		        get { return  _HuoDongID; }
		        // Assigns the field before calling OnPropertyChanged, so anything that reads
		        // HuoDongID during the notification sees the new value. Nothing checks for an
		        // unchanged value, so assigning the same number again still makes the call. Every
		        // other setter in the class follows this same order.
		        set
		        {
			        _HuoDongID = value;
					 OnPropertyChanged("HuoDongID",value);
		        }
		    }

		    private   int  _LiuChengID;
		    /// <summary>
		    /// The mapping says IsNullable=true, but the property is a plain int, so an unset value
		    /// is held as 0, never null. The same holds for JieDianID, BuZhengGongNeng,
		    /// HuiZongJieDian and JiSuanShiXian.
		    /// </summary>
		    [FieldMappingAttribute(PropertyName="LiuChengID", ColumnName="流程ID", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int LiuChengID
		    {
		        get { return  _LiuChengID; }
		        set
		        {
			        _LiuChengID = value;
					 OnPropertyChanged("LiuChengID",value);
		        }
		    }

		    private   int  _JieDianID;
		    [FieldMappingAttribute(PropertyName="JieDianID", ColumnName="节点ID", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int JieDianID
		    {
		        get { return  _JieDianID; }
		        set
		        {
			        _JieDianID = value;
					 OnPropertyChanged("JieDianID",value);
		        }
		    }

		    private   string  _JieDianMingCheng;
		    /// <summary>
		    /// String column with length 40. The setter stores whatever string it is given, with no
		    /// trimming or length check, so a longer value reaches the ORM unchanged.
		    /// </summary>
		    [FieldMappingAttribute(PropertyName="JieDianMingCheng", ColumnName="节点名称", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 40, DefauleValue = "", Remark = "")]
		    public string JieDianMingCheng
		    {
		        get { return  _JieDianMingCheng; }
		        set
		        {
			        _JieDianMingCheng = value;
					 OnPropertyChanged("JieDianMingCheng",value);
		        }
		    }

		    private   int  _JieDianLeiXing;
		    /// <summary>
		    /// Mapped as non-nullable, and since the property is an int, an entity that never sets
		    /// it still holds 0 here.
		    /// </summary>
		    [FieldMappingAttribute(PropertyName="JieDianLeiXing", ColumnName="节点类型", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int JieDianLeiXing
		    {
		        get { return  _JieDianLeiXing; }
		        set
		        {
			        _JieDianLeiXing = value;
					 OnPropertyChanged("JieDianLeiXing",value);
		        }
		    }

		    private   int  _LianHeBiaoZhi;
		    [FieldMappingAttribute(PropertyName="LianHeBiaoZhi", ColumnName="联合标志", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int LianHeBiaoZhi
		    {
		        get { return  _LianHeBiaoZhi; }
		        set
		        {
			        _LianHeBiaoZhi = value;
					 OnPropertyChanged("LianHeBiaoZhi",value);
		        }
		    }

		    private   double  _BanLiShiXian;
		    /// <summary>
		    /// The only double property, yet it is mapped as FieldType.Decimal with length 18. The
		    /// value therefore passes between a binary floating-point field and a decimal column
		    /// type, and a fraction such as 0.1 has no exact double form.
		    /// </summary>
		    [FieldMappingAttribute(PropertyName="BanLiShiXian", ColumnName="办理时限", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.Decimal, FieldLength = 18, DefauleValue = "", Remark = "")]
		    public double BanLiShiXian
		    {
		        get { return  _BanLiShiXian; }
		        set
		        {
			        _BanLiShiXian = value;
					 OnPropertyChanged("BanLiShiXian",value);
		        }
		    }

		    private   int  _BenJieDianXieBanBiaoZhi;
		    [FieldMappingAttribute(PropertyName="BenJieDianXieBanBiaoZhi", ColumnName="本节点协办标志", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int BenJieDianXieBanBiaoZhi
		    {
		        get { return  _BenJieDianXieBanBiaoZhi; }
		        set
		        {
			        _BenJieDianXieBanBiaoZhi = value;
					 OnPropertyChanged("BenJieDianXieBanBiaoZhi",value);
		        }
		    }

		    private   string  _BeiZhu;
		    /// <summary>
		    /// Free-text column of length 256. Like the other strings, it is stored exactly as
		    /// assigned, including null, which IsNullable=true allows here.
		    /// </summary>
		    [FieldMappingAttribute(PropertyName="BeiZhu", ColumnName="备注", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 256, DefauleValue = "", Remark = "")]
		    public string BeiZhu
		    {
		        get { return  _BeiZhu; }
		        set
		        {
			        _BeiZhu = value;
					 OnPropertyChanged("BeiZhu",value);
		        }
		    }

		    private   int  _ShiFouJianChaQianMianZaiBan;
		    [FieldMappingAttribute(PropertyName="ShiFouJianChaQianMianZaiBan", ColumnName="是否检查前面在办", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int ShiFouJianChaQianMianZaiBan
		    {
		        get { return  _ShiFouJianChaQianMianZaiBan; }
		        set
		        {
			        _ShiFouJianChaQianMianZaiBan = value;
					 OnPropertyChanged("ShiFouJianChaQianMianZaiBan",value);
		        }
		    }

		    private   int  _ZiLiuChengID;
		    [FieldMappingAttribute(PropertyName="ZiLiuChengID", ColumnName="子流程ID", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int ZiLiuChengID
		    {
		        get { return  _ZiLiuChengID; }
		        set
		        {
			        _ZiLiuChengID = value;
					 OnPropertyChanged("ZiLiuChengID",value);
		        }
		    }

		    private   string  _ZiLiuChengShuXing;
		    [FieldMappingAttribute(PropertyName="ZiLiuChengShuXing", ColumnName="子流程属性", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 40, DefauleValue = "", Remark = "")]
		    public string ZiLiuChengShuXing
		    {
		        get { return  _ZiLiuChengShuXing; }
		        set
		        {
			        _ZiLiuChengShuXing = value;
					 OnPropertyChanged("ZiLiuChengShuXing",value);
		        }
		    }

		    private   int  _JiaoSeGuoLvShenDu;
		    [FieldMappingAttribute(PropertyName="JiaoSeGuoLvShenDu", ColumnName="角色过滤深度", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int JiaoSeGuoLvShenDu
		    {
		        get { return  _JiaoSeGuoLvShenDu; }
		        set
		        {
			        _JiaoSeGuoLvShenDu = value;
					 OnPropertyChanged("JiaoSeGuoLvShenDu",value);
		        }
		    }

		    private   int  _LeiXing;
		    [FieldMappingAttribute(PropertyName="LeiXing", ColumnName="类型", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int LeiXing
		    {
		        get { return  _LeiXing; }
		        set
		        {
			        _LeiXing = value;
					 OnPropertyChanged("LeiXing",value);
		        }
		    }

		    private   int  _CanZhaoHuoDong;
		    [FieldMappingAttribute(PropertyName="CanZhaoHuoDong", ColumnName="参照活动", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int CanZhaoHuoDong
		    {
		        get { return  _CanZhaoHuoDong; }
		        set
		        {
			        _CanZhaoHuoDong = value;
					 OnPropertyChanged("CanZhaoHuoDong",value);
		        }
		    }

		    private   int  _XuHao;
		    [FieldMappingAttribute(PropertyName="XuHao", ColumnName="序号", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int XuHao
		    {
		        get { return  _XuHao; }
		        set
		        {
			        _XuHao = value;
					 OnPropertyChanged("XuHao",value);
		        }
		    }

		    private   string  _ZuiDuanShiXian;
		    /// <summary>
		    /// Nullable string of length 255, the same mapping as XianShiTiXing. Both get the same
		    /// plain store-and-notify handling as every other property.
		    /// </summary>
		    [FieldMappingAttribute(PropertyName="ZuiDuanShiXian", ColumnName="最短时限", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 255, DefauleValue = "", Remark = "")]
		    public string ZuiDuanShiXian
		    {
		        get { return  _ZuiDuanShiXian; }
		        set
		        {
			        _ZuiDuanShiXian = value;
					 OnPropertyChanged("ZuiDuanShiXian",value);
		        }
		    }

		    private   string  _XianShiTiXing;
		    [FieldMappingAttribute(PropertyName="XianShiTiXing", ColumnName="限时提醒", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 255, DefauleValue = "", Remark = "")]
		    public string XianShiTiXing
		    {
		        get { return  _XianShiTiXing; }
		        set
		        {
			        _XianShiTiXing = value;
					 OnPropertyChanged("XianShiTiXing",value);
		        }
		    }

		    private   int  _HuiBanJiaoSeID;
		    [FieldMappingAttribute(PropertyName="HuiBanJiaoSeID", ColumnName="会办角色ID", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int HuiBanJiaoSeID
		    {
		        get { return  _HuiBanJiaoSeID; }
		        set
		        {
			        _HuiBanJiaoSeID = value;
					 OnPropertyChanged("HuiBanJiaoSeID",value);
		        }
		    }

		    private   int  _BuZhengGongNeng;
		    [FieldMappingAttribute(PropertyName="BuZhengGongNeng", ColumnName="补正功能", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int BuZhengGongNeng
		    {
		        get { return  _BuZhengGongNeng; }
		        set
		        {
			        _BuZhengGongNeng = value;
					 OnPropertyChanged("BuZhengGongNeng",value);
		        }
		    }

		    private   int  _HuiZongJieDian;
		    [FieldMappingAttribute(PropertyName="HuiZongJieDian", ColumnName="汇总节点", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int HuiZongJieDian
		    {
		        get { return  _HuiZongJieDian; }
		        set
		        {
			        _HuiZongJieDian = value;
					 OnPropertyChanged("HuiZongJieDian",value);
		        }
		    }

		    private   int  _JiSuanShiXian;
		    [FieldMappingAttribute(PropertyName="JiSuanShiXian", ColumnName="计算时限", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
		    public int JiSuanShiXian
		    {
		        get { return  _JiSuanShiXian; }
		        set
		        {
			        _JiSuanShiXian = value;
					 OnPropertyChanged("JiSuanShiXian",value);
		        }
		    }

		    private   string  _KEYNODE;
		    /// <summary>
		    /// Length 1 and not nullable, as are SENDSMS, CANEND and SENDMSM; READONLY also has
		    /// length 1 but is nullable. A new entity still holds null in each of these strings
		    /// until a value is assigned, despite the non-nullable mapping.
		    /// </summary>
		    [FieldMappingAttribute(PropertyName="KEYNODE", ColumnName="KEYNODE", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 1, DefauleValue = "", Remark = "")]
		    public string KEYNODE
		    {
		        get { return  _KEYNODE; }
		        set
		        {
			        _KEYNODE = value;
					 OnPropertyChanged("KEYNODE",value);
		        }
		    }

		    private   string  _SENDSMS;
		    [FieldMappingAttribute(PropertyName="SENDSMS", ColumnName="SENDSMS", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 1, DefauleValue = "", Remark = "")]
		    public string SENDSMS
		    {
		        get { return  _SENDSMS; }
		        set
		        {
			        _SENDSMS = value;
					 OnPropertyChanged("SENDSMS",value);
		        }
		    }

		    private   string  _CANEND;
		    [FieldMappingAttribute(PropertyName="CANEND", ColumnName="CANEND", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 1, DefauleValue = "", Remark = "")]
		    public string CANEND
		    {
		        get { return  _CANEND; }
		        set
		        {
			        _CANEND = value;
					 OnPropertyChanged("CANEND",value);
		        }
		    }

		    private   string  _SENDMSM;
		    [FieldMappingAttribute(PropertyName="SENDMSM", ColumnName="SENDMSM", IsNullable=false, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 1, DefauleValue = "", Remark = "")]
		    public string SENDMSM
		    {
		        get { return  _SENDMSM; }
		        set
		        {
			        _SENDMSM = value;
					 OnPropertyChanged("SENDMSM",value);
		        }
		    }

		    private   string  _PRENODES;
		    /// <summary>
		    /// The widest column in the mapping, 1024 characters and nullable. The class keeps it
		    /// as one string and does no splitting or parsing of its contents.
		    /// </summary>
		    [FieldMappingAttribute(PropertyName="PRENODES", ColumnName="PRENODES", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 1024, DefauleValue = "", Remark = "")]
		    public string PRENODES
		    {
		        get { return  _PRENODES; }
		        set
		        {
			        _PRENODES = value;
					 OnPropertyChanged("PRENODES",value);
		        }
		    }

		    private   string  _READONLY;
		    [FieldMappingAttribute(PropertyName="READONLY", ColumnName="READONLY", IsNullable=true, FieldType = ZalraVia.ORM.Mapping.FieldType.String, FieldLength = 1, DefauleValue = "", Remark = "")]
		    public string READONLY
		    {
		        get { return  _READONLY; }
		        set
		        {
			        _READONLY = value;
					 OnPropertyChanged("READONLY",value);
		        }
		    }
	}

	/// <summary>
	/// Adds no members of its own; all data access comes from EntityHandler&lt;FLOWNODE&gt;, with
	/// FLOWNODE fixing the entity type.
	/// </summary>
	public class DAO4FLOWNODE:EntityHandler<FLOWNODE>
	{
	    /// <summary>
	    /// Passes both arguments straight to the base constructor without checking them.
	    /// </summary>
	    public DAO4FLOWNODE(FLOWNODE entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
	}
}
