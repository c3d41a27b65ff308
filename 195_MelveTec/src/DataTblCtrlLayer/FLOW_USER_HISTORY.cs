/*
 * Maps a wide table of per-user rows to an entity with one integer key and 42 further mapped
 * columns of int, string, DateTime and byte[] values, and pairs it with a handler class that binds
 * such an entity to a database handler. Every property follows one pattern: a private field, a
 * getter that returns it, and a setter that assigns the field and then calls OnPropertyChanged
 * with the property name and the new value. The mapping attributes carry column name, type, length
 * and nullability, but nothing in this file reads them or checks values against them, so any
 * enforcement happens in the inherited ORM code or elsewhere.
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
	/// KeyGenerator here is "LOCAL", matching the LOCAL KEY regions around ID0; the same table name
	/// appears again in the static TableName below, so the two literals must be changed together.
	/// </summary>
	[Serializable, TableMapping("FLOW_USER_HISTORY", TableName = "FLOW_USER_HISTORY", IsTable = true, KeyGenerator = "LOCAL")]
	public class FLOW_USER_HISTORY : AbstractEntity
	{
/// <summary>
/// Static, so callers can name the table without an instance; it returns the same literal as the
/// TableMapping attribute.
/// </summary>
public static string TableName { get { return "FLOW_USER_HISTORY"; } }

		/// <summary>
		/// A new instance starts with CLR defaults: ints are 0, strings and the photo array are
		/// null, and every DateTime is DateTime.MinValue. No notification is raised for these,
		/// since the constructor never goes through the setters.
		/// </summary>
		public FLOW_USER_HISTORY() {}
		


		#region Private Variable Define

		#region LOCAL KEY
		/// <summary>
		/// Backing field for the single primary key, kept in its own region apart from the data
		/// fields.
		/// </summary>
		private int _ID0;
		#endregion LOCAL KEY
		/// <summary>
		/// The data fields below mirror the mapped properties one to one and in the same order;
		/// code outside this class reaches them only through the properties, which is where change
		/// notifications are raised.
		/// </summary>
		private int _YongHuID;
		private string _GongHao;
		private string _MingCheng;
		/// <summary>
		/// The DateTime fields are non-nullable value types even where the column is declared
		/// IsNullable=true, so this object cannot hold null for them and an unset date reads as
		/// DateTime.MinValue.
		/// </summary>
		private DateTime _BianGengShiJian;
		private string _BianGengLeiXing;
		private string _BuMen;
		private string _GangWei;
		private string _XingZhengJiBie;
		private string _ZhiNeng;
		private string _ZhiCheng;
		private DateTime _ShengRi;
		private string _MinZu;
		private string _ZhengZhiMianMao;
		private string _ShenFenZhengHao;
		private int _XingBie;
		private string _JiGuan;
		private string _XueLi;
		private string _BiYeYuanXiao;
		private string _SuoXueZhuanYe;
		private DateTime _BiYeShiJian;
		private string _WaiYuShuiPing;
		private string _JiaTingZhuZhi;
		private string _GongZuoDianHua;
		private string _ZhuZhaiDianHua;
		private string _YiDongDianHua;
		private string _DianZiYouJian;
		private string _YouZhengBianMa;
		private int _GongZuoZhuangTai;
		private int _JiLuZhuangTai;
		private string _BeiZhu;
		/// <summary>
		/// The only byte[] field; as a reference type it is null until assigned, and the setter
		/// stores the caller's array reference rather than a copy.
		/// </summary>
		private byte[] _XiangPian;
		private DateTime _GongZuoShiJian;
		private DateTime _ZhiChengPingDingShiJian;
		private string _WenHuaPeldaVex;
		private DateTime _RuDangNianYue;
		private string _ZhiJi;
		private DateTime _RenXianZhiShiJian;
		private string _ShenHeQianZi;
		private string _XianRenZhiWu;
		private string _DanWei;
		private string _BanGongShiFangHao;
		private int _LianZhengDangAnBiaoZhi;
		#endregion

		#region Public Property

		#region LOCAL KEY
		/// <summary>
		/// The only PrimaryKeyMapping in this class, so rows are identified by ID0 alone; it is a
		/// plain int whose value is 0 until it is set.
		/// </summary>
		[PrimaryKeyMapping("ID0", ColumnName="ID0", FieldType = FieldType.Int32, FieldLength=10, Remark = "")]
		public int ID0
		{
			get { return _ID0;  }
			// Each setter writes the field before calling OnPropertyChanged, so a listener that
			// reads the property during the call sees the new value. There is no comparison with
			// the old value, so assigning the same value still raises the notification.
			set { _ID0 = value; OnPropertyChanged("ID0", value); }
		}
		#endregion LOCAL KEY
		/// <summary>
		/// The name string passed to OnPropertyChanged in each setter is the same literal as the
		/// first argument of that property's mapping attribute; the compiler does not tie these
		/// together, so renaming a property means updating both strings by hand.
		/// </summary>
		[FieldMapping("YongHuID", ColumnName="用户ID", IsNullable=false, FieldType = FieldType.Int32, FieldLength=10, DefauleValue="", Remark = "")]
		public int YongHuID
		{
			get { return _YongHuID;  }
			set { _YongHuID = value; OnPropertyChanged("YongHuID", value); }
		}
		/// <summary>
		/// FieldLength is metadata only within this class: the setter accepts a string of any
		/// length, including null, so a value longer than the declared 40 passes through unchanged.
		/// </summary>
		[FieldMapping("GongHao", ColumnName="工号", IsNullable=true, FieldType = FieldType.String, FieldLength=40, DefauleValue="", Remark = "")]
		public string GongHao
		{
			get { return _GongHao;  }
			set { _GongHao = value; OnPropertyChanged("GongHao", value); }
		}
		[FieldMapping("MingCheng", ColumnName="名称", IsNullable=true, FieldType = FieldType.String, FieldLength=64, DefauleValue="", Remark = "")]
		public string MingCheng
		{
			get { return _MingCheng;  }
			set { _MingCheng = value; OnPropertyChanged("MingCheng", value); }
		}
		/// <summary>
		/// Like every DateTime property here, a value left unassigned is DateTime.MinValue rather
		/// than an absent date, so code testing for "no date" must compare against that value.
		/// </summary>
		[FieldMapping("BianGengShiJian", ColumnName="变更时间", IsNullable=true, FieldType = FieldType.DateTime, FieldLength=23, DefauleValue="", Remark = "")]
		public DateTime BianGengShiJian
		{
			get { return _BianGengShiJian;  }
			set { _BianGengShiJian = value; OnPropertyChanged("BianGengShiJian", value); }
		}
		[FieldMapping("BianGengLeiXing", ColumnName="变更类型", IsNullable=true, FieldType = FieldType.String, FieldLength=20, DefauleValue="", Remark = "")]
		public string BianGengLeiXing
		{
			get { return _BianGengLeiXing;  }
			set { _BianGengLeiXing = value; OnPropertyChanged("BianGengLeiXing", value); }
		}
		[FieldMapping("BuMen", ColumnName="部门", IsNullable=true, FieldType = FieldType.String, FieldLength=100, DefauleValue="", Remark = "")]
		public string BuMen
		{
			get { return _BuMen;  }
			set { _BuMen = value; OnPropertyChanged("BuMen", value); }
		}
		[FieldMapping("GangWei", ColumnName="岗位", IsNullable=true, FieldType = FieldType.String, FieldLength=100, DefauleValue="", Remark = "")]
		public string GangWei
		{
			get { return _GangWei;  }
			set { _GangWei = value; OnPropertyChanged("GangWei", value); }
		}
		[FieldMapping("XingZhengJiBie", ColumnName="行政级别", IsNullable=true, FieldType = FieldType.String, FieldLength=100, DefauleValue="", Remark = "")]
		public string XingZhengJiBie
		{
			get { return _XingZhengJiBie;  }
			set { _XingZhengJiBie = value; OnPropertyChanged("XingZhengJiBie", value); }
		}
		[FieldMapping("ZhiNeng", ColumnName="职能", IsNullable=true, FieldType = FieldType.String, FieldLength=512, DefauleValue="", Remark = "")]
		public string ZhiNeng
		{
			get { return _ZhiNeng;  }
			set { _ZhiNeng = value; OnPropertyChanged("ZhiNeng", value); }
		}
		[FieldMapping("ZhiCheng", ColumnName="职称", IsNullable=true, FieldType = FieldType.String, FieldLength=20, DefauleValue="", Remark = "")]
		public string ZhiCheng
		{
			get { return _ZhiCheng;  }
			set { _ZhiCheng = value; OnPropertyChanged("ZhiCheng", value); }
		}
		[FieldMapping("ShengRi", ColumnName="生日", IsNullable=true, FieldType = FieldType.DateTime, FieldLength=23, DefauleValue="", Remark = "")]
		public DateTime ShengRi
		{
			get { return _ShengRi;  }
			set { _ShengRi = value; OnPropertyChanged("ShengRi", value); }
		}
		[FieldMapping("MinZu", ColumnName="民族", IsNullable=true, FieldType = FieldType.String, FieldLength=20, DefauleValue="", Remark = "")]
		public string MinZu
		{
			get { return _MinZu;  }
			set { _MinZu = value; OnPropertyChanged("MinZu", value); }
		}
		[FieldMapping("ZhengZhiMianMao", ColumnName="政治面貌", IsNullable=true, FieldType = FieldType.String, FieldLength=20, DefauleValue="", Remark = "")]
		public string ZhengZhiMianMao
		{
			get { return _ZhengZhiMianMao;  }
			set { _ZhengZhiMianMao = value; OnPropertyChanged("ZhengZhiMianMao", value); }
		}
		/// <summary>
		/// String columns differ only in declared length, ranging from 20 to 512 in this class; no
		/// setter trims or validates, so any such handling has to happen before assignment.
		/// </summary>
		[FieldMapping("ShenFenZhengHao", ColumnName="身份证号", IsNullable=true, FieldType = FieldType.String, FieldLength=30, DefauleValue="", Remark = "")]
		public string ShenFenZhengHao
		{
			get { return _ShenFenZhengHao;  }
			set { _ShenFenZhengHao = value; OnPropertyChanged("ShenFenZhengHao", value); }
		}
		/// <summary>
		/// Declared IsNullable=false and typed int, like YongHuID, GongZuoZhuangTai and
		/// JiLuZhuangTai; an entity that never sets it still holds 0, which is written as a real
		/// value and not as a missing one.
		/// </summary>
		[FieldMapping("XingBie", ColumnName="性别", IsNullable=false, FieldType = FieldType.Int32, FieldLength=10, DefauleValue="", Remark = "")]
		public int XingBie
		{
			get { return _XingBie;  }
			set { _XingBie = value; OnPropertyChanged("XingBie", value); }
		}
		[FieldMapping("JiGuan", ColumnName="籍贯", IsNullable=true, FieldType = FieldType.String, FieldLength=20, DefauleValue="", Remark = "")]
		public string JiGuan
		{
			get { return _JiGuan;  }
			set { _JiGuan = value; OnPropertyChanged("JiGuan", value); }
		}
		[FieldMapping("XueLi", ColumnName="学历", IsNullable=true, FieldType = FieldType.String, FieldLength=20, DefauleValue="", Remark = "")]
		public string XueLi
		{
			get { return _XueLi;  }
			set { _XueLi = value; OnPropertyChanged("XueLi", value); }
		}
		[FieldMapping("BiYeYuanXiao", ColumnName="毕业院校", IsNullable=true, FieldType = FieldType.String, FieldLength=40, DefauleValue="", Remark = "")]
		public string BiYeYuanXiao
		{
			get { return _BiYeYuanXiao;  }
			set { _BiYeYuanXiao = value; OnPropertyChanged("BiYeYuanXiao", value); }
		}
		[FieldMapping("SuoXueZhuanYe", ColumnName="所学专业", IsNullable=true, FieldType = FieldType.String, FieldLength=40, DefauleValue="", Remark = "")]
		public string SuoXueZhuanYe
		{
			get { return _SuoXueZhuanYe;  }
			set { _SuoXueZhuanYe = value; OnPropertyChanged("SuoXueZhuanYe", value); }
		}
		[FieldMapping("BiYeShiJian", ColumnName="毕业时间", IsNullable=true, FieldType = FieldType.DateTime, FieldLength=23, DefauleValue="", Remark = "")]
		public DateTime BiYeShiJian
		{
			get { return _BiYeShiJian;  }
			set { _BiYeShiJian = value; OnPropertyChanged("BiYeShiJian", value); }
		}
		[FieldMapping("WaiYuShuiPing", ColumnName="外语水平", IsNullable=true, FieldType = FieldType.String, FieldLength=20, DefauleValue="", Remark = "")]
		public string WaiYuShuiPing
		{
			get { return _WaiYuShuiPing;  }
			set { _WaiYuShuiPing = value; OnPropertyChanged("WaiYuShuiPing", value); }
		}
		[FieldMapping("JiaTingZhuZhi", ColumnName="家庭住址", IsNullable=true, FieldType = FieldType.String, FieldLength=512, DefauleValue="", Remark = "")]
		public string JiaTingZhuZhi
		{
			get { return _JiaTingZhuZhi;  }
			set { _JiaTingZhuZhi = value; OnPropertyChanged("JiaTingZhuZhi", value); }
		}
		[FieldMapping("GongZuoDianHua", ColumnName="工作电话", IsNullable=true, FieldType = FieldType.String, FieldLength=50, DefauleValue="", Remark = "")]
		public string GongZuoDianHua
		{
			get { return _GongZuoDianHua;  }
			set { _GongZuoDianHua = value; OnPropertyChanged("GongZuoDianHua", value); }
		}
		[FieldMapping("ZhuZhaiDianHua", ColumnName="住宅电话", IsNullable=true, FieldType = FieldType.String, FieldLength=50, DefauleValue="", Remark = "")]
		public string ZhuZhaiDianHua
		{
			get { return _ZhuZhaiDianHua;  }
			set { _ZhuZhaiDianHua = value; OnPropertyChanged("ZhuZhaiDianHua", value); }
		}
		[FieldMapping("YiDongDianHua", ColumnName="移动电话", IsNullable=true, FieldType = FieldType.String, FieldLength=50, DefauleValue="", Remark = "")]
		public string YiDongDianHua
		{
			get { return _YiDongDianHua;  }
			set { _YiDongDianHua = value; OnPropertyChanged("YiDongDianHua", value); }
		}
		[FieldMapping("DianZiYouJian", ColumnName="电子邮件", IsNullable=true, FieldType = FieldType.String, FieldLength=50, DefauleValue="", Remark = "")]
		public string DianZiYouJian
		{
			get { return _DianZiYouJian;  }
			set { _DianZiYouJian = value; OnPropertyChanged("DianZiYouJian", value); }
		}
		[FieldMapping("YouZhengBianMa", ColumnName="邮政编码", IsNullable=true, FieldType = FieldType.String, FieldLength=20, DefauleValue="", Remark = "")]
		public string YouZhengBianMa
		{
			get { return _YouZhengBianMa;  }
			set { _YouZhengBianMa = value; OnPropertyChanged("YouZhengBianMa", value); }
		}
		[FieldMapping("GongZuoZhuangTai", ColumnName="工作状态", IsNullable=false, FieldType = FieldType.Int32, FieldLength=10, DefauleValue="", Remark = "")]
		public int GongZuoZhuangTai
		{
			get { return _GongZuoZhuangTai;  }
			set { _GongZuoZhuangTai = value; OnPropertyChanged("GongZuoZhuangTai", value); }
		}
		/// <summary>
		/// An int property cannot represent an unset state, so a freshly constructed entity reports
		/// 0 here just as it does for the other int columns.
		/// </summary>
		[FieldMapping("JiLuZhuangTai", ColumnName="记录状态", IsNullable=false, FieldType = FieldType.Int32, FieldLength=10, DefauleValue="", Remark = "")]
		public int JiLuZhuangTai
		{
			get { return _JiLuZhuangTai;  }
			set { _JiLuZhuangTai = value; OnPropertyChanged("JiLuZhuangTai", value); }
		}
		[FieldMapping("BeiZhu", ColumnName="备注", IsNullable=true, FieldType = FieldType.String, FieldLength=512, DefauleValue="", Remark = "")]
		public string BeiZhu
		{
			get { return _BeiZhu;  }
			set { _BeiZhu = value; OnPropertyChanged("BeiZhu", value); }
		}
		/// <summary>
		/// FieldLength 2147483647 equals int.MaxValue, the largest value the int-typed attribute
		/// property can take; this is the only Bytes-typed mapping in the class.
		/// </summary>
		[FieldMapping("XiangPian", ColumnName="相片", IsNullable=true, FieldType = FieldType.Bytes, FieldLength=2147483647, DefauleValue="", Remark = "")]
		public byte[] XiangPian
		{
			// The getter returns the stored array itself, so a caller that changes the returned
			// array's contents changes this entity's data in place, and no notification is raised
			// for that change.
			get { return _XiangPian;  }
			set { _XiangPian = value; OnPropertyChanged("XiangPian", value); }
		}
		[FieldMapping("GongZuoShiJian", ColumnName="工作时间", IsNullable=true, FieldType = FieldType.DateTime, FieldLength=23, DefauleValue="", Remark = "")]
		public DateTime GongZuoShiJian
		{
			get { return _GongZuoShiJian;  }
			set { _GongZuoShiJian = value; OnPropertyChanged("GongZuoShiJian", value); }
		}
		[FieldMapping("ZhiChengPingDingShiJian", ColumnName="职称评定时间", IsNullable=true, FieldType = FieldType.DateTime, FieldLength=23, DefauleValue="", Remark = "")]
		public DateTime ZhiChengPingDingShiJian
		{
			get { return _ZhiChengPingDingShiJian;  }
			set { _ZhiChengPingDingShiJian = value; OnPropertyChanged("ZhiChengPingDingShiJian", value); }
		}
		/// <summary>
		/// Maps the same way as the other string columns; the column name comes from the
		/// attribute's ColumnName, not from the property name.
		/// </summary>
		[FieldMapping("WenHuaPeldaVex", ColumnName="文化程度", IsNullable=true, FieldType = FieldType.String, FieldLength=200, DefauleValue="", Remark = "")]
		public string WenHuaPeldaVex
		{
			get { return _WenHuaPeldaVex;  }
			set { _WenHuaPeldaVex = value; OnPropertyChanged("WenHuaPeldaVex", value); }
		}
		[FieldMapping("RuDangNianYue", ColumnName="入党年月", IsNullable=true, FieldType = FieldType.DateTime, FieldLength=23, DefauleValue="", Remark = "")]
		public DateTime RuDangNianYue
		{
			get { return _RuDangNianYue;  }
			set { _RuDangNianYue = value; OnPropertyChanged("RuDangNianYue", value); }
		}
		[FieldMapping("ZhiJi", ColumnName="职级", IsNullable=true, FieldType = FieldType.String, FieldLength=200, DefauleValue="", Remark = "")]
		public string ZhiJi
		{
			get { return _ZhiJi;  }
			set { _ZhiJi = value; OnPropertyChanged("ZhiJi", value); }
		}
		[FieldMapping("RenXianZhiShiJian", ColumnName="任现职时间", IsNullable=true, FieldType = FieldType.DateTime, FieldLength=23, DefauleValue="", Remark = "")]
		public DateTime RenXianZhiShiJian
		{
			get { return _RenXianZhiShiJian;  }
			set { _RenXianZhiShiJian = value; OnPropertyChanged("RenXianZhiShiJian", value); }
		}
		[FieldMapping("ShenHeQianZi", ColumnName="审核签字", IsNullable=true, FieldType = FieldType.String, FieldLength=200, DefauleValue="", Remark = "")]
		public string ShenHeQianZi
		{
			get { return _ShenHeQianZi;  }
			set { _ShenHeQianZi = value; OnPropertyChanged("ShenHeQianZi", value); }
		}
		[FieldMapping("XianRenZhiWu", ColumnName="现任职务", IsNullable=true, FieldType = FieldType.String, FieldLength=200, DefauleValue="", Remark = "")]
		public string XianRenZhiWu
		{
			get { return _XianRenZhiWu;  }
			set { _XianRenZhiWu = value; OnPropertyChanged("XianRenZhiWu", value); }
		}
		[FieldMapping("DanWei", ColumnName="单位", IsNullable=true, FieldType = FieldType.String, FieldLength=200, DefauleValue="", Remark = "")]
		public string DanWei
		{
			get { return _DanWei;  }
			set { _DanWei = value; OnPropertyChanged("DanWei", value); }
		}
		[FieldMapping("BanGongShiFangHao", ColumnName="办公室房号", IsNullable=true, FieldType = FieldType.String, FieldLength=200, DefauleValue="", Remark = "")]
		public string BanGongShiFangHao
		{
			get { return _BanGongShiFangHao;  }
			set { _BanGongShiFangHao = value; OnPropertyChanged("BanGongShiFangHao", value); }
		}
		/// <summary>
		/// Unlike the other int columns, this one is marked IsNullable=true, but the int property
		/// cannot carry null, so an unset value is 0.
		/// </summary>
		[FieldMapping("LianZhengDangAnBiaoZhi", ColumnName="廉政档案标志", IsNullable=true, FieldType = FieldType.Int32, FieldLength=10, DefauleValue="", Remark = "")]
		public int LianZhengDangAnBiaoZhi
		{
			get { return _LianZhengDangAnBiaoZhi;  }
			set { _LianZhengDangAnBiaoZhi = value; OnPropertyChanged("LianZhengDangAnBiaoZhi", value); }
		}

		#endregion

	}
	
	/// <summary>
	/// Typed handler for FLOW_USER_HISTORY; it declares nothing beyond its constructor, so every
	/// operation it offers comes from EntityHandler&lt;FLOW_USER_HISTORY&gt;.
	/// </summary>
	public class DAO4FLOW_USER_HISTORY : EntityHandler<FLOW_USER_HISTORY>
	{
		/// <summary>
		/// Takes one entity and a database handler and passes both straight to the base
		/// constructor; this constructor does no null checks of its own.
		/// </summary>
		public DAO4FLOW_USER_HISTORY(FLOW_USER_HISTORY entity, IDataBaseHandler handler) : base (entity, handler)
		{
		}

	}
}
