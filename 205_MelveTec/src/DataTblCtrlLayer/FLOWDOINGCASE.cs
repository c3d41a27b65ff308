/*
 * Defines an entity that mirrors one row of the FLOWDOINGCASE table for the ZalraVia ORM.
 * Attributes on the class and on each property tie every property to a column, its type, length
 * and nullability, and mark ID0 as the key. Every setter stores the value in its private backing
 * field and then calls the inherited OnPropertyChanged with the property name and value, so
 * changes are reported through the base entity in the order they are assigned. Getters are plain
 * field reads, and the constructor does nothing, so each field keeps its C# default until set.
 */
using System;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.ORM.Mapping;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// FLOWDOINGCASE对应FLOWDOINGCASE数据表的实体
    /// </summary>
    [TableMapping(TypeName = "FLOWDOINGCASE", TableName = "FLOWDOINGCASE", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOWDOINGCASE : ZalraVia.ORM.Common.AbstractEntity
    {
        #region -- Begin. 字段的属性集合 --
        /// <summary>
        /// Starts as null on a new entity; IsNullable = false in the mapping is only metadata as
        /// far as this class goes, since the setter accepts any string, null included.
        /// </summary>
        private string _AnJianBianHao;
        /// <summary>
        /// 案件编号
        /// </summary>
        [FieldMapping(PropertyName = "AnJianBianHao", ColumnName = "案件编号", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 50, DefauleValue = "", Remark = "")]
        public string AnJianBianHao
        {
            get { return _AnJianBianHao; }
            // The field is written before OnPropertyChanged runs, so a handler that reads
            // AnJianBianHao back sees the new value; the setter does not compare old and new, so
            // assigning the same value again still raises the notification, and every setter below
            // works the same way.
            set { _AnJianBianHao = value; this.OnPropertyChanged("AnJianBianHao", value); }
        }

        /// <summary>
        /// Unlike AnJianBianHao, this column is nullable in the mapping, so a null here matches the
        /// declared schema.
        /// </summary>
        private string _AnJianMingCheng;
        /// <summary>
        /// 案件名称
        /// </summary>
        [FieldMapping(PropertyName = "AnJianMingCheng", ColumnName = "案件名称", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 128, DefauleValue = "", Remark = "")]
        public string AnJianMingCheng
        {
            get { return _AnJianMingCheng; }
            // The literal passed here matches both the property name and the PropertyName in the
            // attribute; the compiler cannot check a literal, so all three must be renamed
            // together.
            set { _AnJianMingCheng = value; this.OnPropertyChanged("AnJianMingCheng", value); }
        }

        private string _AnJianZhuangTai;
        /// <summary>
        /// 案件状态
        /// </summary>
        [FieldMapping(PropertyName = "AnJianZhuangTai", ColumnName = "案件状态", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 10, DefauleValue = "", Remark = "")]
        public string AnJianZhuangTai
        {
            get { return _AnJianZhuangTai; }
            // No length check happens here: a string longer than the FieldLength of 10 in the
            // mapping is stored in the entity unchanged.
            set { _AnJianZhuangTai = value; this.OnPropertyChanged("AnJianZhuangTai", value); }
        }

        /// <summary>
        /// Int backing fields start at 0, so an entity that never had BangDingAnJianGeShu set still
        /// carries 0 rather than an absent value.
        /// </summary>
        private int _BangDingAnJianGeShu;
        /// <summary>
        /// 绑定案件个数
        /// </summary>
        [FieldMapping(PropertyName = "BangDingAnJianGeShu", ColumnName = "绑定案件个数", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.Int32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int BangDingAnJianGeShu
        {
            get { return _BangDingAnJianGeShu; }
            set { _BangDingAnJianGeShu = value; this.OnPropertyChanged("BangDingAnJianGeShu", value); }
        }

        private string _BeiZhu;
        /// <summary>
        /// 备注
        /// </summary>
        [FieldMapping(PropertyName = "BeiZhu", ColumnName = "备注", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 40, DefauleValue = "", Remark = "")]
        public string BeiZhu
        {
            get { return _BeiZhu; }
            set { _BeiZhu = value; this.OnPropertyChanged("BeiZhu", value); }
        }

        /// <summary>
        /// ChengBanRen and ChengBanRenID are stored independently; setting one never changes the
        /// other.
        /// </summary>
        private string _ChengBanRen;
        /// <summary>
        /// 承办人
        /// </summary>
        [FieldMapping(PropertyName = "ChengBanRen", ColumnName = "承办人", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 64, DefauleValue = "", Remark = "")]
        public string ChengBanRen
        {
            get { return _ChengBanRen; }
            set { _ChengBanRen = value; this.OnPropertyChanged("ChengBanRen", value); }
        }

        private int _ChengBanRenID;
        /// <summary>
        /// 承办人ID
        /// </summary>
        [FieldMapping(PropertyName = "ChengBanRenID", ColumnName = "承办人ID", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.Int32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int ChengBanRenID
        {
            get { return _ChengBanRenID; }
            set { _ChengBanRenID = value; this.OnPropertyChanged("ChengBanRenID", value); }
        }

        /// <summary>
        /// DateTime is a value type, so although the column is declared nullable this property
        /// cannot hold null; an unset value reads as DateTime.MinValue.
        /// </summary>
        private DateTime _ChengBanShiJian;
        /// <summary>
        /// 承办时间
        /// </summary>
        [FieldMapping(PropertyName = "ChengBanShiJian", ColumnName = "承办时间", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.DateTime, FieldLength = 23, DefauleValue = "", Remark = "")]
        public DateTime ChengBanShiJian
        {
            get { return _ChengBanShiJian; }
            set { _ChengBanShiJian = value; this.OnPropertyChanged("ChengBanShiJian", value); }
        }

        /// <summary>
        /// At 512 this is the longest VarChar length declared in the class.
        /// </summary>
        private string _ChengBanYiJian;
        /// <summary>
        /// 承办意见
        /// </summary>
        [FieldMapping(PropertyName = "ChengBanYiJian", ColumnName = "承办意见", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 512, DefauleValue = "", Remark = "")]
        public string ChengBanYiJian
        {
            get { return _ChengBanYiJian; }
            set { _ChengBanYiJian = value; this.OnPropertyChanged("ChengBanYiJian", value); }
        }

        private int _HuoDongID;
        /// <summary>
        /// 活动ID
        /// </summary>
        [FieldMapping(PropertyName = "HuoDongID", ColumnName = "活动ID", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.Int32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int HuoDongID
        {
            get { return _HuoDongID; }
            set { _HuoDongID = value; this.OnPropertyChanged("HuoDongID", value); }
        }

        private string _HuoDongMingCheng;
        /// <summary>
        /// 活动名称
        /// </summary>
        [FieldMapping(PropertyName = "HuoDongMingCheng", ColumnName = "活动名称", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 40, DefauleValue = "", Remark = "")]
        public string HuoDongMingCheng
        {
            get { return _HuoDongMingCheng; }
            set { _HuoDongMingCheng = value; this.OnPropertyChanged("HuoDongMingCheng", value); }
        }

        /// <summary>
        /// Columns typed Float in the mapping are held as double with FieldLength 18, as are
        /// ShengYuShiXian and YanChiShiJian; the mapping allows null for all three, but each starts
        /// at 0 and cannot hold null.
        /// </summary>
        private double _HuoDongShiXian;
        /// <summary>
        /// 活动时限
        /// </summary>
        [FieldMapping(PropertyName = "HuoDongShiXian", ColumnName = "活动时限", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.Float, FieldLength = 18, DefauleValue = "", Remark = "")]
        public double HuoDongShiXian
        {
            get { return _HuoDongShiXian; }
            set { _HuoDongShiXian = value; this.OnPropertyChanged("HuoDongShiXian", value); }
        }

        /// <summary>
        /// ID0 is the only property declared with PrimaryKeyMapping instead of FieldMapping, and it
        /// carries no IsNullable flag; the KeyGenerator named on the class-level mapping is set
        /// beside this one key.
        /// </summary>
        private int _ID0;
        /// <summary>
        /// ID0
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "ID0", ColumnName = "ID0", FieldType = ZalraVia.ORM.Mapping.FieldType.Int32, FieldLength = 10, Remark = "")]
        public int ID0
        {
            get { return _ID0; }
            // A new entity has ID0 equal to 0 until it is assigned, and setting the key goes
            // through the same notification path as every other property.
            set { _ID0 = value; this.OnPropertyChanged("ID0", value); }
        }

        private int _LiuChengID;
        /// <summary>
        /// 流程ID
        /// </summary>
        [FieldMapping(PropertyName = "LiuChengID", ColumnName = "流程ID", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.Int32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int LiuChengID
        {
            get { return _LiuChengID; }
            set { _LiuChengID = value; this.OnPropertyChanged("LiuChengID", value); }
        }

        private string _LiuChengMingCheng;
        /// <summary>
        /// 流程名称
        /// </summary>
        [FieldMapping(PropertyName = "LiuChengMingCheng", ColumnName = "流程名称", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 80, DefauleValue = "", Remark = "")]
        public string LiuChengMingCheng
        {
            get { return _LiuChengMingCheng; }
            set { _LiuChengMingCheng = value; this.OnPropertyChanged("LiuChengMingCheng", value); }
        }

        /// <summary>
        /// Declared with the same VarChar length of 64 as ChengBanRen, just as QianHuoDong below
        /// uses the same 40 as HuoDongMingCheng, so a value can be copied between either pair
        /// without exceeding the declared length.
        /// </summary>
        private string _QianChengBanRen;
        /// <summary>
        /// 前承办人
        /// </summary>
        [FieldMapping(PropertyName = "QianChengBanRen", ColumnName = "前承办人", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 64, DefauleValue = "", Remark = "")]
        public string QianChengBanRen
        {
            get { return _QianChengBanRen; }
            set { _QianChengBanRen = value; this.OnPropertyChanged("QianChengBanRen", value); }
        }

        private string _QianHuoDong;
        /// <summary>
        /// 前活动
        /// </summary>
        [FieldMapping(PropertyName = "QianHuoDong", ColumnName = "前活动", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.VarChar, FieldLength = 40, DefauleValue = "", Remark = "")]
        public string QianHuoDong
        {
            get { return _QianHuoDong; }
            set { _QianHuoDong = value; this.OnPropertyChanged("QianHuoDong", value); }
        }

        private double _ShengYuShiXian;
        /// <summary>
        /// 剩余时限
        /// </summary>
        [FieldMapping(PropertyName = "ShengYuShiXian", ColumnName = "剩余时限", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.Float, FieldLength = 18, DefauleValue = "", Remark = "")]
        public double ShengYuShiXian
        {
            get { return _ShengYuShiXian; }
            set { _ShengYuShiXian = value; this.OnPropertyChanged("ShengYuShiXian", value); }
        }

        /// <summary>
        /// 实体对应数据表名称
        /// </summary>
        public static string TableName
        {
            // Returns the same literal as TableName in the TableMapping attribute on the class;
            // the two are separate strings, so renaming the table means editing both, and being
            // static it can be read without an instance.
            get
            {
                return "FLOWDOINGCASE";
            }
        }

        private double _YanChiShiJian;
        /// <summary>
        /// 延迟时间
        /// </summary>
        [FieldMapping(PropertyName = "YanChiShiJian", ColumnName = "延迟时间", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.Float, FieldLength = 18, DefauleValue = "", Remark = "")]
        public double YanChiShiJian
        {
            get { return _YanChiShiJian; }
            set { _YanChiShiJian = value; this.OnPropertyChanged("YanChiShiJian", value); }
        }

        /// <summary>
        /// The setter accepts any int; nothing in this class restricts YiJiaoFangXiang to
        /// particular values.
        /// </summary>
        private int _YiJiaoFangXiang;
        /// <summary>
        /// 移交方向
        /// </summary>
        [FieldMapping(PropertyName = "YiJiaoFangXiang", ColumnName = "移交方向", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.Int32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int YiJiaoFangXiang
        {
            get { return _YiJiaoFangXiang; }
            set { _YiJiaoFangXiang = value; this.OnPropertyChanged("YiJiaoFangXiang", value); }
        }

        /// <summary>
        /// MelveVelBanRenID is a separate non-nullable int from ChengBanRenID. Both start at 0 on a
        /// new entity.
        /// </summary>
        private int _MelveVelBanRenID;
        /// <summary>
        /// 主承办人ID
        /// </summary>
        [FieldMapping(PropertyName = "MelveVelBanRenID", ColumnName = "主承办人ID", IsNullable = false, FieldType = ZalraVia.ORM.Mapping.FieldType.Int32, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int MelveVelBanRenID
        {
            get { return _MelveVelBanRenID; }
            // The notification uses the property name MelveVelBanRenID, not the column name from
            // the attribute; every setter in this class passes the property name this way.
            set { _MelveVelBanRenID = value; this.OnPropertyChanged("MelveVelBanRenID", value); }
        }
        #endregion -- End. 字段的属性集合 --
        /// <summary>
        /// FLOWDOINGCASE类型的构造函数
        /// </summary>
        public FLOWDOINGCASE () 
        {

        }
    }
}
