/*
 * Maps one row of the FLOWTEMPRNA table onto a class through ORM attributes and pairs it with a
 * data-access handler. Each column lives in a private field behind a property. The property's
 * setter stores the value and then reports the property name and the new value through
 * OnPropertyChanged, which is inherited from AbstractEntity. Two integer properties together form
 * the primary key, and the rest are plain mapped columns of integer, text and binary type.
 * DAO4FLOWTEMPRNA takes one entity and an IDataBaseHandler and passes both to the generic
 * EntityHandler base, adding nothing of its own.
 */
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.ORM.Mapping;
using ZalraVia.QuickDataBase;
using Mapping = ZalraVia.ORM.Mapping;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// The table name appears both in this attribute and in the static TableName property below.
    /// Nothing links the two, so a rename must change both, or code using the property will name a
    /// different table than the mapping does. KeyGenerator is handed to the mapping layer as a
    /// plain string and is not interpreted in this class.
    /// </summary>
    [TableMapping(TypeName = "FLOWTEMPRNA", TableName = "FLOWTEMPRNA", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOWTEMPRNA : AbstractEntity
    {

        #region INameable 成员

        /// <summary>
        /// Static, so callers can get the table name without an instance. It returns a constant and
        /// does not read the attribute above.
        /// </summary>
        public static string TableName
        {
            get
            {
                return "FLOWTEMPRNA";
            }
        }

        #endregion

        /// <summary>
        /// Leaves every field at its default: zero for the ints and null for the strings and byte
        /// arrays.
        /// </summary>
        public FLOWTEMPRNA()
        {
        }
        #region PrimaryKey

		/// <summary>
		/// Both LiuChengID and JieDianID carry PrimaryKeyMapping, so a row is identified by the
		/// pair of values and not by either one alone.
		/// </summary>
		private int _LiuChengID;
		[PrimaryKeyMapping(PropertyName="LiuChengID",ColumnName="流程ID",FieldType=Mapping.FieldType.INTEGER,FieldLength=10,Remark="")]
		public int LiuChengID
		{
			get{ return _LiuChengID;}
			// Every setter in this class follows the same order: the field is written first, then
			// OnPropertyChanged is called with the property name as a string literal. The call
			// happens on each assignment, even when the new value equals the old one. Renaming a
			// property without changing its literal would report the old name.
			set{ _LiuChengID = value;OnPropertyChanged("LiuChengID",value);}
		}
		private int _JieDianID;
		[PrimaryKeyMapping(PropertyName="JieDianID",ColumnName="节点ID",FieldType=Mapping.FieldType.INTEGER,FieldLength=10,Remark="")]
		public int JieDianID
		{
			get{ return _JieDianID;}
			set{ _JieDianID = value;OnPropertyChanged("JieDianID",value);}
		}

        #endregion

        /// <summary>
        /// Here PropertyName and ColumnName are both X, but most other properties map to columns
        /// whose names differ from the property name. It is ColumnName, not the property name, that
        /// ties a property to its database column.
        /// </summary>
        private int _X;
        /// <summary>
        /// 画节点框的左of点
        /// </summary>
        [FieldMapping(PropertyName = "X", ColumnName = "X", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 18, DefauleValue = "", Remark = "")]
        public int X
        {
            get { return _X; }
            set { _X = value; OnPropertyChanged("X", value); }
        }
        private int _Y;
        /// <summary>
        /// 画节点框的左p点
        /// </summary>
        [FieldMapping(PropertyName = "Y", ColumnName = "Y", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 18, DefauleValue = "", Remark = "")]
        public int Y
        {
            get { return _Y; }
            set { _Y = value; OnPropertyChanged("Y", value); }
        }
        private string _JieDianMingCheng;
        /// <summary>节点名称
        /// 节点的名称
        /// </summary>
        [FieldMapping(PropertyName = "JieDianMingCheng", ColumnName = "节点名称", IsNullable = true, FieldType = Mapping.FieldType.VARCHAR, FieldLength = 40, DefauleValue = "", Remark = "")]
        public string JieDianMingCheng
        {
            get { return _JieDianMingCheng; }
            set { _JieDianMingCheng = value; OnPropertyChanged("JieDianMingCheng", value); }
        }
        private string _ZhengChangTuXiang;
        /// <summary>
        /// 节点的正常样式的图片
        /// </summary>
        [FieldMapping(PropertyName = "ZhengChangTuXiang", ColumnName = "正常图象", IsNullable = true, FieldType = Mapping.FieldType.VARCHAR, FieldLength = 40, DefauleValue = "", Remark = "")]
        public string ZhengChangTuXiang
        {
            get { return _ZhengChangTuXiang; }
            set { _ZhengChangTuXiang = value; OnPropertyChanged("ZhengChangTuXiang", value); }
        }
        private string _FanZhuanTuXiang;
        /// <summary>反转图象
        /// 节点的反转图片
        /// </summary>
        [FieldMapping(PropertyName = "FanZhuanTuXiang", ColumnName = "反转图象", IsNullable = true, FieldType = Mapping.FieldType.VARCHAR, FieldLength = 40, DefauleValue = "", Remark = "")]
        public string FanZhuanTuXiang
        {
            get { return _FanZhuanTuXiang; }
            set { _FanZhuanTuXiang = value; OnPropertyChanged("FanZhuanTuXiang", value); }
        }

        private int _XianShiYanSe;
        /// <summary>
        /// 显示颜色
        /// </summary>
        [FieldMapping(PropertyName = "XianShiYanSe", ColumnName = "显示颜色", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int XianShiYanSe
        {
            get { return _XianShiYanSe; }
            set { _XianShiYanSe = value; OnPropertyChanged("XianShiYanSe", value); }
        }
        private int _XianShiGaoDu;
        /// <summary>
        /// 显示高度
        /// </summary>
        [FieldMapping(PropertyName = "XianShiGaoDu", ColumnName = "显示高度", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 18, DefauleValue = "", Remark = "")]
        public int XianShiGaoDu
        {
            get { return _XianShiGaoDu; }
            set { _XianShiGaoDu = value; OnPropertyChanged("XianShiGaoDu", value); }
        }

        private int _XianShiKuanDu;
        /// <summary>显示宽度
        /// 显示宽度
        /// </summary>
        [FieldMapping(PropertyName = "XianShiKuanDu", ColumnName = "显示宽度", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 18, DefauleValue = "", Remark = "")]
        public int XianShiKuanDu
        {
            get { return _XianShiKuanDu; }
            set { _XianShiKuanDu = value; OnPropertyChanged("XianShiKuanDu", value); }
        }

        private int _ZiFuChiCun;
        /// <summary>
        /// 字符尺寸
        /// </summary>
        [FieldMapping(PropertyName = "ZiFuChiCun", ColumnName = "字符尺寸", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 18, DefauleValue = "", Remark = "")]
        public int ZiFuChiCun
        {
            get { return _ZiFuChiCun; }
            set { _ZiFuChiCun = value; OnPropertyChanged("ZiFuChiCun", value); }
        }
        /// <summary>
        /// This column is mapped as a BLOB with FieldLength set to int.MaxValue. The getter returns
        /// the same array the setter stored. Changing that array's bytes after assignment therefore
        /// changes the entity's data without any call to OnPropertyChanged.
        /// </summary>
        private byte[] _ZhengChangTuXiangYuan;
        /// <summary>正常图象源
        /// 
        /// </summary>
        [FieldMapping(PropertyName = "ZhengChangTuXiangYuan", ColumnName = "正常图象源", IsNullable = true, FieldType = Mapping.FieldType.BLOB, FieldLength = 2147483647, DefauleValue = "", Remark = "")]
        public byte[] ZhengChangTuXiangYuan
        {
            get { return _ZhengChangTuXiangYuan; }
            set { _ZhengChangTuXiangYuan = value; OnPropertyChanged("ZhengChangTuXiangYuan", value); }
        }
        private byte[] _FanZhuanTuXiangYuan;
        /// <summary>反转图象源
        /// 
        /// </summary>
        [FieldMapping(PropertyName = "FanZhuanTuXiangYuan", ColumnName = "反转图象源", IsNullable = true, FieldType = Mapping.FieldType.BLOB, FieldLength = 2147483647, DefauleValue = "", Remark = "")]
        public byte[] FanZhuanTuXiangYuan
        {
            get { return _FanZhuanTuXiangYuan; }
            set { _FanZhuanTuXiangYuan = value; OnPropertyChanged("FanZhuanTuXiangYuan", value); }
        }


        private int _ZiTiHao;
        /// <summary>
        /// 字体号
        /// </summary>
        [FieldMapping(PropertyName = "ZiTiHao", ColumnName = "字体号", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int ZiTiHao
        {
            get { return _ZiTiHao; }
            set { _ZiTiHao = value; OnPropertyChanged("ZiTiHao", value); }
        }
        private int _ZiTiGao;
        /// <summary>
        /// 字体高
        /// </summary>
        [FieldMapping(PropertyName = "ZiTiGao", ColumnName = "字体高", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 18, DefauleValue = "", Remark = "")]
        public int ZiTiGao
        {
            get { return _ZiTiGao; }
            set { _ZiTiGao = value; OnPropertyChanged("ZiTiGao", value); }
        }
        private int _ZiTiKuan;
        /// <summary>
        /// 字体宽
        /// </summary>
        [FieldMapping(PropertyName = "ZiTiKuan", ColumnName = "字体宽", IsNullable = true, FieldType = Mapping.FieldType.INTEGER, FieldLength = 18, DefauleValue = "", Remark = "")]
        public int ZiTiKuan
        {
            get { return _ZiTiKuan; }
            set { _ZiTiKuan = value; OnPropertyChanged("ZiTiKuan", value); }
        }
        /// <summary>
        /// Text limits differ by column: 40 for the name and image-path fields and 256 here. The
        /// property itself does not check either limit.
        /// </summary>
        private string _BeiZhu;
        /// <summary>备注
        /// 
        /// </summary>
        [FieldMapping(PropertyName = "BeiZhu", ColumnName = "备注", IsNullable = true, FieldType = Mapping.FieldType.VARCHAR, FieldLength = 256, DefauleValue = "", Remark = "")]
        public string BeiZhu
        {
            get { return _BeiZhu; }
            set { _BeiZhu = value; OnPropertyChanged("BeiZhu", value); }
        }
    }
    /// <summary>
    /// Binds one FLOWTEMPRNA instance to a database handler. The constructor only forwards both
    /// arguments, so all query and save behaviour comes from EntityHandler.
    /// </summary>
    public class DAO4FLOWTEMPRNA : EntityHandler<FLOWTEMPRNA>
    {
        /// <param name="entity"></param>
        /// <param name="handler">可以从 DataBaseHandlerFactory 取得 IDataBaseHandler</param>
        public DAO4FLOWTEMPRNA(FLOWTEMPRNA entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }


}
