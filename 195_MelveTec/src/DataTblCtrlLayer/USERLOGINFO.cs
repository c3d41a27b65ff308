/*
 * Maps one row of the USERLOGINFO table, a per-user login record, to an object. Mapping attributes
 * record each property's column name, type, length and nullability. The class attribute names the
 * table and an "INTEGER-SEQUENCE-COMPATIBLE" key generator for the ID0 primary key. Every setter
 * writes its private backing field and then reports the change through OnPropertyChanged,
 * inherited from AbstractEntity, passing the property name as a string and the new value.
 * DAO4USERLOGINFO binds one such entity to an IDataBaseHandler, so the inherited EntityHandler
 * operations act on that record.
 */
using System;
using ZalraVia.QuickDataBase;
using ZalraVia.ORM;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// 用户登录情况
    /// </summary>
    [TableMapping(TypeName = "USERLOGINFO", TableName = "USERLOGINFO",IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    #region 字段映射表
    public class USERLOGINFO : AbstractEntity
    {
        #region Model

        /// <summary>
        /// 表映射名称
        /// </summary>
        public static string TableName
        {
            // Returns a constant, so the table name is available without an instance. It repeats
            // the TableName given in the TableMapping attribute above, so renaming the table means
            // changing both.
            get
            {
                return "USERLOGINFO";
            }
        }
        #region 变量定义

        /// <summary>
        /// These are the backing fields for the mapped properties. On a new instance the value-type
        /// fields start at 0, 0.0 or DateTime.MinValue until their setter runs.
        /// </summary>
        private int _ID0;
        private int _USERID;
        private string _IP;
        private string _LINE;
        private DateTime _LINEDATE;
        private int _PAGESIZE;
        private int _MESSAGETYPE;
        private string _SKIN;
        private string _FUNMENUEXPAND;
        private string _ATT1;
        private string _ATT2;
        private string _ATT3;
        private DateTime _LSLOADTIME;
        private DateTime _LSOFFTIME;
        private double _HOURS;
        private int _LOADCOUNT;
        #endregion

        /// <summary>
        /// 系统关键序号
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "ID0", ColumnName = "ID0", FieldType = FieldType.Integer, FieldLength = 10, Remark = "")]
        public int ID0
        {
            // Every setter in this class follows the same order: it writes the field first and
            // calls OnPropertyChanged after, so code run by the notification that reads the
            // property already sees the new value. There is no equality check, so assigning the
            // same value again still notifies.
            set
            {
                this._ID0 = value;
                // The name passed is a string literal that matches PropertyName in the mapping
                // attribute. Renaming the property or the attribute value without also changing
                // this literal puts the two out of step.
                this.OnPropertyChanged("ID0",value);
            }
            get
            {
                return this._ID0;
            }
            
        }
        /// <summary>
        /// 用户信息
        /// </summary>
        [FieldMapping(PropertyName = "USERID", ColumnName = "USERID",IsNullable=true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int USERID
        {
            // The column is mapped as nullable, but the property is a plain int and can never
            // return null. On a new instance it returns 0 until it is assigned.
            set
            {
                this._USERID = value;
                this.OnPropertyChanged("USERID", value);
            }
            get
            {
                return this._USERID;
            }
        }
        /// <summary>
        /// IP
        /// </summary>
        [FieldMapping(PropertyName = "IP", ColumnName = "IP", IsNullable = true, FieldType = FieldType.String, FieldLength = 256, DefauleValue = "", Remark = "")]
        public string IP
        {
            set
            {
                this._IP = value;
                this.OnPropertyChanged("IP", value);
            }
            get
            {
                return this._IP;
            }
        }
        /// <summary>
        ///登陆状态
        /// </summary>
        [FieldMapping(PropertyName = "LINE", ColumnName = "LINE", IsNullable = true, FieldType = FieldType.String, FieldLength = 1, DefauleValue = "", Remark = "")]
        public string LINE
        {
            // The column is declared one character long. The setter accepts any string, including
            // null, without checking that length.
            set
            {
                this._LINE = value;
                this.OnPropertyChanged("LINE", value);
            }
            get
            {
                return this._LINE;
            }
        }
        /// <summary>
        /// 登陆时间
        /// </summary>
        [FieldMapping(PropertyName = "LINEDATE", ColumnName = "LINEDATE", IsNullable = true, FieldType = FieldType.DateTime, FieldLength = 23, DefauleValue = "", Remark = "")]
        public DateTime LINEDATE
        { 
            // Like the other DateTime properties, this one cannot hold null and reads as
            // DateTime.MinValue until it is assigned.
            set
            {
                this._LINEDATE = value;
                this.OnPropertyChanged("LINEDATE", value);
            }
            get
            {
                return this._LINEDATE;
            }

            
            
        }
        /// <summary>
        /// 列表分页大小
        /// </summary>
        [FieldMapping(PropertyName = "PAGESIZE", ColumnName = "PAGESIZE", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "列表分页大小")]
        public int PAGESIZE
        {
            // There is no range check, so a page size of 0 or a negative value is stored as given.
            set
            {
                this._PAGESIZE = value;
                this.OnPropertyChanged("PAGESIZE", value);
            }
            get
            {
                return this._PAGESIZE;
            }

        }
        /// <summary>
        /// 消息类型
        /// </summary>
        [FieldMapping(PropertyName = "MESSAGETYPE", ColumnName = "MESSAGETYPE", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "消息类型")]
        public int MESSAGETYPE
        {

            set
            {
                this._MESSAGETYPE = value;
                this.OnPropertyChanged("MESSAGETYPE", value);
            }
            get
            {
                return this._MESSAGETYPE;
            }
        }
        /// <summary>
        /// 皮肤
        /// </summary>
        [FieldMapping(PropertyName = "SKIN", ColumnName = "SKIN", IsNullable = true, FieldType = FieldType.String, FieldLength = 100, DefauleValue = "", Remark = "皮肤")]
        public string SKIN
        {
            set
            {
                this._SKIN = value;
                this.OnPropertyChanged("SKIN", value);
            }
            get
            {
                return this._SKIN;
            }
        }
        /// <summary>
        /// 默认展开功能（第二级）代码
        /// </summary>
        [FieldMapping(PropertyName = "FUNMENUEXPAND", ColumnName = "FUNMENUEXPAND", IsNullable = true, FieldType = FieldType.String, FieldLength = 500, DefauleValue = "", Remark = "默认展开功能（第二级）代码")]
        public string FUNMENUEXPAND
        {

            set
            {
                this._FUNMENUEXPAND = value;
                this.OnPropertyChanged("FUNMENUEXPAND", value);
            }
            get
            {
                return this._FUNMENUEXPAND;
            }
        }
        /// <summary>
        /// 备用1
        /// </summary>
        [FieldMapping(PropertyName = "ATT1", ColumnName = "ATT1", IsNullable = true, FieldType = FieldType.String, FieldLength = 100, DefauleValue = "", Remark = "备用1")]
        public string ATT1
        {
            set
            {
                this._ATT1 = value;
                this.OnPropertyChanged("ATT1", value);
            }
            get
            {
                return this._ATT1;
            }
        }
        /// <summary>
        /// 备用2
        /// </summary>
        [FieldMapping(PropertyName = "ATT2", ColumnName = "ATT2", IsNullable = true, FieldType = FieldType.String, FieldLength = 100, DefauleValue = "", Remark = "备用2")]
        public string ATT2
        {
            set
            {
                this._ATT2 = value;
                this.OnPropertyChanged("ATT2", value);
            }
            get
            {
                return this._ATT2;
            }
        }
        /// <summary>
        /// 备用3
        /// </summary>
        [FieldMapping(PropertyName = "ATT3", ColumnName = "ATT3", IsNullable = true, FieldType = FieldType.String, FieldLength = 100, DefauleValue = "", Remark = "备用3")]
        public string ATT3
        {
            set
            {
                this._ATT3 = value;
                this.OnPropertyChanged("ATT3", value);
            }
            get
            {
                return this._ATT3;
            }
        }

        /// <summary>
        /// This property and the next three carry no summary. Each maps to a nullable column of the
        /// same name and follows the same setter pattern as the rest of the class.
        /// </summary>
        [FieldMapping(PropertyName = "LSLOADTIME", ColumnName = "LSLOADTIME", IsNullable = true, FieldType = FieldType.DateTime, FieldLength = 23, DefauleValue = "", Remark = "")]
        public DateTime LSLOADTIME
        {
            set
            {
                this._LSLOADTIME = value;
                this.OnPropertyChanged("LSLOADTIME", value);
            }
            get
            {
                return this._LSLOADTIME;
            }
        }
        [FieldMapping(PropertyName = "LSOFFTIME", ColumnName = "LSOFFTIME", IsNullable = true, FieldType = FieldType.DateTime, FieldLength = 23, DefauleValue = "", Remark = "")]
        public DateTime LSOFFTIME
        {
            set
            {
                this._LSOFFTIME = value;
                this.OnPropertyChanged("LSOFFTIME", value);
            }
            get
            {
                return this._LSOFFTIME;
            }
        }
        /// <summary>
        /// This is the only floating-point column. Any double, including a negative value, is
        /// stored unchanged.
        /// </summary>
        [FieldMapping(PropertyName = "HOURS", ColumnName = "HOURS", IsNullable = true, FieldType = FieldType.Double, FieldLength = 53, DefauleValue = "", Remark = "")]
        public double HOURS
        {
            set
            {
                this._HOURS = value;
                this.OnPropertyChanged("HOURS", value);
            }
            get
            {
                return this._HOURS;
            }
        }
        /// <summary>
        /// The setter only stores the value it receives and nothing in this class increments the
        /// count, so a caller must read the value, add to it and write it back.
        /// </summary>
        [FieldMapping(PropertyName = "LOADCOUNT", ColumnName = "LOADCOUNT", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int LOADCOUNT
        {
            set
            {
                this._LOADCOUNT = value;
                this.OnPropertyChanged("LOADCOUNT", value);
            }
            get
            {
                return this._LOADCOUNT;
            }
        }
        #endregion
    }

    /// <summary>
    /// Adds nothing to EntityHandler&lt;USERLOGINFO&gt; beyond its constructor, which passes both
    /// the entity and the database handler to the base. Each instance therefore works on the one
    /// entity it was built with.
    /// </summary>
    public class DAO4USERLOGINFO: EntityHandler<USERLOGINFO>
    {
        #region 构造函数
        /// <summary>
        /// 初始化数据对象
        /// </summary>
        public DAO4USERLOGINFO(USERLOGINFO entity, IDataBaseHandler handler) : base(entity, handler)
        {
        }

        #endregion
    }
    #endregion
}
