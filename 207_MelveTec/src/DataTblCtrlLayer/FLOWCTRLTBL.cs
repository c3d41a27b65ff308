/*
 * Maps the FLOWCTRLTBL table to a C# entity through attributes. The class attribute names the
 * table and its key generator, and one primary-key attribute plus fourteen field attributes tie
 * each property to its column, type, length and nullability. Every setter stores the value in its
 * backing field and then calls OnPropertyChanged from AbstractEntity with the property name and
 * the new value, so the base class is told of each change.
 */
using System;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.ORM.Common;
using ZalraVia.QuickDataBase;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// TypeName and TableName here both equal the string that the static TableName property
    /// returns; change them together.
    /// </summary>
    [TableMapping(TypeName = "FLOWCTRLTBL", TableName = "FLOWCTRLTBL", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOWCTRLTBL : AbstractEntity
    {
        /// <summary>
        /// Static copy of the table name for callers that have no instance; it returns the same
        /// string as the TableMapping attribute's TableName.
        /// </summary>
        public static string TableName
        {
            get { return "FLOWCTRLTBL"; }
        }

        public FLOWCTRLTBL()
        { }

        private int _LiuChengID;
        /// <summary>
        /// The only property marked with PrimaryKeyMapping rather than FieldMapping; it has no
        /// IsNullable setting.
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "LiuChengID", ColumnName = "流程ID", FieldType = ZalraVia.ORM.Mapping.FieldType.INT32, FieldLength = 10, Remark = "")]
        public int LiuChengID
        {
            get { return _LiuChengID; }
            // The literal passed here matches the attribute's PropertyName, and every setter
            // follows this pattern. Renaming a property means updating both strings.
            set { _LiuChengID = value; OnPropertyChanged("LiuChengID", value); }
        }


        private string _LiuChengMingCheng;
        /// <summary>
        /// Non-nullable with an empty DefauleValue; FieldLength 80 is the length declared for this
        /// string column.
        /// </summary>
        [FieldMapping(PropertyName = "LiuChengMingCheng", ColumnName = "流程名称", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.STRING, FieldLength = 80, DefauleValue = "", Remark = "")]
        public string LiuChengMingCheng
        {
            get { return _LiuChengMingCheng; }
            set { _LiuChengMingCheng = value; OnPropertyChanged("LiuChengMingCheng", value); }
        }


        private int _LiuChengBianMa;
        /// <summary>
        /// Stored as INT32 with FieldLength 10, like every other integer column in this class.
        /// </summary>
        [FieldMapping(PropertyName = "LiuChengBianMa", ColumnName = "流程编码", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.INT32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int LiuChengBianMa
        {
            get { return _LiuChengBianMa; }
            set { _LiuChengBianMa = value; OnPropertyChanged("LiuChengBianMa", value); }
        }


        private string _LiuChengMiaoShu;
        /// <summary>
        /// IsNullable is true and the property is a string, so an unset description reads as null.
        /// </summary>
        [FieldMapping(PropertyName = "LiuChengMiaoShu", ColumnName = "流程描述", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.STRING, FieldLength = 80, DefauleValue = "", Remark = "")]
        public string LiuChengMiaoShu
        {
            get { return _LiuChengMiaoShu; }
            set { _LiuChengMiaoShu = value; OnPropertyChanged("LiuChengMiaoShu", value); }
        }


        private double _LiuChengShiXian;
        /// <summary>
        /// The attribute allows nulls, but the property is a double, so the entity can only hold a
        /// number; an unset value reads as 0.
        /// </summary>
        [FieldMapping(PropertyName = "LiuChengShiXian", ColumnName = "流程时限", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.DOUBLE, FieldLength = 18, DefauleValue = "", Remark = "")]
        public double LiuChengShiXian
        {
            get { return _LiuChengShiXian; }
            set { _LiuChengShiXian = value; OnPropertyChanged("LiuChengShiXian", value); }
        }


        private string _BeiZhu;
        [FieldMapping(PropertyName = "BeiZhu", ColumnName = "备注", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.STRING, FieldLength = 80, DefauleValue = "", Remark = "")]
        public string BeiZhu
        {
            get { return _BeiZhu; }
            set { _BeiZhu = value; OnPropertyChanged("BeiZhu", value); }
        }


        private int _LiuChengZhuangTai;
        [FieldMapping(PropertyName = "LiuChengZhuangTai", ColumnName = "流程状态", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.INT32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int LiuChengZhuangTai
        {
            get { return _LiuChengZhuangTai; }
            set { _LiuChengZhuangTai = value; OnPropertyChanged("LiuChengZhuangTai", value); }
        }


        private string _ChuangJianRen;
        [FieldMapping(PropertyName = "ChuangJianRen", ColumnName = "创建人", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.STRING, FieldLength = 40, DefauleValue = "", Remark = "")]
        public string ChuangJianRen
        {
            get { return _ChuangJianRen; }
            set { _ChuangJianRen = value; OnPropertyChanged("ChuangJianRen", value); }
        }


        private DateTime _ChuangJianShiJian;
        /// <summary>
        /// DateTime is a value type, so an unset creation time reads as DateTime.MinValue even
        /// though the column is marked nullable.
        /// </summary>
        [FieldMapping(PropertyName = "ChuangJianShiJian", ColumnName = "创建时间", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.DATETIME, FieldLength = 23, DefauleValue = "", Remark = "")]
        public DateTime ChuangJianShiJian
        {
            get { return _ChuangJianShiJian; }
            set { _ChuangJianShiJian = value; OnPropertyChanged("ChuangJianShiJian", value); }
        }


        private string _LiuChengBanBen;
        [FieldMapping(PropertyName = "LiuChengBanBen", ColumnName = "流程版本", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.STRING, FieldLength = 10, DefauleValue = "", Remark = "")]
        public string LiuChengBanBen
        {
            get { return _LiuChengBanBen; }
            set { _LiuChengBanBen = value; OnPropertyChanged("LiuChengBanBen", value); }
        }


        private int _NianFen;
        /// <summary>
        /// Like NEXTCASENO, this nullable column is backed by an int, so an unset value reads as 0
        /// rather than null.
        /// </summary>
        [FieldMapping(PropertyName = "NianFen", ColumnName = "年份", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.INT32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int NianFen
        {
            get { return _NianFen; }
            set { _NianFen = value; OnPropertyChanged("NianFen", value); }
        }


        private int _NEXTCASENO;
        /// <summary>
        /// The only column in this class whose ColumnName equals its PropertyName.
        /// </summary>
        [FieldMapping(PropertyName = "NEXTCASENO", ColumnName = "NEXTCASENO", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.INT32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int NEXTCASENO
        {
            get { return _NEXTCASENO; }
            set { _NEXTCASENO = value; OnPropertyChanged("NEXTCASENO", value); }
        }


        private string _BianHaoQianZhui;
        [FieldMapping(PropertyName = "BianHaoQianZhui", ColumnName = "编号前缀", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.STRING, FieldLength = 20, DefauleValue = "", Remark = "")]
        public string BianHaoQianZhui
        {
            get { return _BianHaoQianZhui; }
            set { _BianHaoQianZhui = value; OnPropertyChanged("BianHaoQianZhui", value); }
        }
   
 
       private string _SuoShuXiTong;
        [FieldMapping(PropertyName = "SuoShuXiTong", ColumnName = "所属系统", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.STRING, FieldLength = 50, DefauleValue = "", Remark = "")]
        public string SuoShuXiTong
        {
            get { return _SuoShuXiTong; }
            set { _SuoShuXiTong = value; OnPropertyChanged("SuoShuXiTong", value); }
        }
        
        
       private int _LiuChengLeiXing;
        /// <summary>
        /// Marked IsNullable = false, as are LiuChengMingCheng, LiuChengBianMa and
        /// LiuChengZhuangTai; all other field columns here are nullable.
        /// </summary>
        [FieldMapping(PropertyName = "LiuChengLeiXing", ColumnName = "流程类型", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.INT32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int LiuChengLeiXing
        {
            get { return _LiuChengLeiXing; }
            set { _LiuChengLeiXing = value; OnPropertyChanged("LiuChengLeiXing", value); }
        }           


    }
}
