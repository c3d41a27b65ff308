namespace MelveTec.DataTblCtrlLayer {
    using ZalraVia.ORM.Common;
    using ZalraVia.ORM.Mapping;
    using ZalraVia.ORM.Mapping.AttrMapping;
    using System;
    
    
    /// <summary>
    /// Maps one row of LANDFLOWGLOB. Every setter stores the value before it calls
    /// OnPropertyChanged, so a listener that reads the property back sees the new value. The
    /// KeyGenerator here and on the other tables names the scheme the ORM uses to fill the primary
    /// key.
    /// </summary>
    [TableMappingAttribute(TypeName="LANDFLOWGLOB", TableName="LANDFLOWGLOB", IsTable=true, KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
    public class LANDFLOWGLOB : AbstractEntity {
        
        private string _AnJianBianHao;
        
        private string _AnJianMingCheng;
        
        private string _AnJianZhuangTai;
        
        private System.DateTime _BanJieShiJian;
        
        private string _BaoLiuZiDuan1;
        
        private string _BaoLiuZiDuan2;
        
        private string _BeiZhu;
        
        private int _ChengBanRenID;
        
        private System.DateTime _ChengBanShiJian;
        
        private string _ChengBanYiJian;
        
        private string _COID;
        
        private int _DuBanID;
        
        private int _FenZuID;
        
        private string _GongZuoSuoHuaShiJian;
        
        private int _HuiBanBiaoZhi;
        
        private int _HuoDongID;
        
        private int _ID0;
        
        private string _IP;
        
        private string _ISDEL;
        
        private string _JOINTID;
        
        private int _LiShiBiaoZhi;
        
        private int _LiuChengID;
        
        private int _LiuShuiHao;
        
        private int _MuLiuChengRuKouID0;
        
        private int _PRESET_HOUR;
        
        private int _PRESTEP;
        
        private double _ShiXian;
        
        private int _STATES;
        
        private string _TYPE;
        
        private int _XianZhuangBiaoZhi;
        
        private double _YanChiShiJian;
        
        private string _YiBanShiJian;
        
        private int _YiJiaoFangXiang;
        
        private int _MelveVelBanRen;

        /// <summary>
        /// This and the other columns with IsNullable=false must be set before saving. The entity
        /// does not check them, so a null string reaches the database as-is.
        /// </summary>
        [FieldMappingAttribute(PropertyName="AnJianBianHao", ColumnName="案件编号", IsNullable=false, FieldType=FieldType.VARCHAR, FieldLength=50, DefauleValue="", Remark="")]
        public string AnJianBianHao {
            get {
                return this._AnJianBianHao;
            }
            set {
                this._AnJianBianHao = value;
                this.OnPropertyChanged("AnJianBianHao", value);
            }
        }

        [FieldMappingAttribute(PropertyName="AnJianMingCheng", ColumnName="案件名称", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=128, DefauleValue="", Remark="")]
        public string AnJianMingCheng {
            get {
                return this._AnJianMingCheng;
            }
            set {
                this._AnJianMingCheng = value;
                this.OnPropertyChanged("AnJianMingCheng", value);
            }
        }

        /// <summary>
        /// The column is VARCHAR(1), so any state code written here must be a single character.
        /// </summary>
        [FieldMappingAttribute(PropertyName="AnJianZhuangTai", ColumnName="案件状态", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=1, DefauleValue="", Remark="")]
        public string AnJianZhuangTai {
            get {
                return this._AnJianZhuangTai;
            }
            set {
                this._AnJianZhuangTai = value;
                this.OnPropertyChanged("AnJianZhuangTai", value);
            }
        }

        /// <summary>
        /// The column may hold NULL, but DateTime is a value type. An unset value is
        /// default(DateTime), which is 0001-01-01, not null. The same holds for ChengBanShiJian and
        /// UTime.
        /// </summary>
        [FieldMappingAttribute(PropertyName="BanJieShiJian", ColumnName="办结时间", IsNullable=true, FieldType=FieldType.DATETIME, FieldLength=23, DefauleValue="", Remark="")]
        public System.DateTime BanJieShiJian {
            get {
                return this._BanJieShiJian;
            }
            set {
                this._BanJieShiJian = value;
                this.OnPropertyChanged("BanJieShiJian", value);
            }
        }

        [FieldMappingAttribute(PropertyName="BaoLiuZiDuan1", ColumnName="保留字段1", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=40, DefauleValue="", Remark="")]
        public string BaoLiuZiDuan1 {
            get {
                return this._BaoLiuZiDuan1;
            }
            set {
                this._BaoLiuZiDuan1 = value;
                this.OnPropertyChanged("BaoLiuZiDuan1", value);
            }
        }

        [FieldMappingAttribute(PropertyName="BaoLiuZiDuan2", ColumnName="保留字段2", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=80, DefauleValue="", Remark="")]
        public string BaoLiuZiDuan2 {
            get {
                return this._BaoLiuZiDuan2;
            }
            set {
                this._BaoLiuZiDuan2 = value;
                this.OnPropertyChanged("BaoLiuZiDuan2", value);
            }
        }

        [FieldMappingAttribute(PropertyName="BeiZhu", ColumnName="备注", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=40, DefauleValue="", Remark="")]
        public string BeiZhu {
            get {
                return this._BeiZhu;
            }
            set {
                this._BeiZhu = value;
                this.OnPropertyChanged("BeiZhu", value);
            }
        }

        [FieldMappingAttribute(PropertyName="ChengBanRenID", ColumnName="承办人ID", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int ChengBanRenID {
            get {
                return this._ChengBanRenID;
            }
            set {
                this._ChengBanRenID = value;
                this.OnPropertyChanged("ChengBanRenID", value);
            }
        }

        [FieldMappingAttribute(PropertyName="ChengBanShiJian", ColumnName="承办时间", IsNullable=true, FieldType=FieldType.DATETIME, FieldLength=23, DefauleValue="", Remark="")]
        public System.DateTime ChengBanShiJian {
            get {
                return this._ChengBanShiJian;
            }
            set {
                this._ChengBanShiJian = value;
                this.OnPropertyChanged("ChengBanShiJian", value);
            }
        }

        [FieldMappingAttribute(PropertyName="ChengBanYiJian", ColumnName="承办意见", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=512, DefauleValue="", Remark="")]
        public string ChengBanYiJian {
            get {
                return this._ChengBanYiJian;
            }
            set {
                this._ChengBanYiJian = value;
                this.OnPropertyChanged("ChengBanYiJian", value);
            }
        }

        [FieldMappingAttribute(PropertyName="COID", ColumnName="COID", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=32, DefauleValue="", Remark="")]
        public string COID {
            get {
                return this._COID;
            }
            set {
                this._COID = value;
                this.OnPropertyChanged("COID", value);
            }
        }

        /// <summary>
        /// Marked nullable, yet int cannot carry null, so "no value" surfaces as 0. The same
        /// applies to FenZuID, MuLiuChengRuKouID0, PRESET_HOUR, PRESTEP, MelveVelBanRen and the
        /// nullable integer columns of ZDBWF_JOINT.
        /// </summary>
        [FieldMappingAttribute(PropertyName="DuBanID", ColumnName="督办ID", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int DuBanID {
            get {
                return this._DuBanID;
            }
            set {
                this._DuBanID = value;
                this.OnPropertyChanged("DuBanID", value);
            }
        }

        [FieldMappingAttribute(PropertyName="FenZuID", ColumnName="分组ID", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int FenZuID {
            get {
                return this._FenZuID;
            }
            set {
                this._FenZuID = value;
                this.OnPropertyChanged("FenZuID", value);
            }
        }

        [FieldMappingAttribute(PropertyName="GongZuoSuoHuaShiJian", ColumnName="工作所花时间", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=40, DefauleValue="", Remark="")]
        public string GongZuoSuoHuaShiJian {
            get {
                return this._GongZuoSuoHuaShiJian;
            }
            set {
                this._GongZuoSuoHuaShiJian = value;
                this.OnPropertyChanged("GongZuoSuoHuaShiJian", value);
            }
        }

        [FieldMappingAttribute(PropertyName="HuiBanBiaoZhi", ColumnName="会办标志", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int HuiBanBiaoZhi {
            get {
                return this._HuiBanBiaoZhi;
            }
            set {
                this._HuiBanBiaoZhi = value;
                this.OnPropertyChanged("HuiBanBiaoZhi", value);
            }
        }

        [FieldMappingAttribute(PropertyName="HuoDongID", ColumnName="活动ID", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int HuoDongID {
            get {
                return this._HuoDongID;
            }
            set {
                this._HuoDongID = value;
                this.OnPropertyChanged("HuoDongID", value);
            }
        }

        /// <summary>
        /// The primary key. The KeyGenerator on the class attribute is what supplies it, so callers
        /// creating new rows normally leave it at 0.
        /// </summary>
        [PrimaryKeyMappingAttribute(PropertyName="ID0", ColumnName="ID0", FieldType=FieldType.INTEGER, FieldLength=10, Remark="")]
        public int ID0 {
            get {
                return this._ID0;
            }
            set {
                this._ID0 = value;
                this.OnPropertyChanged("ID0", value);
            }
        }

        [FieldMappingAttribute(PropertyName="IP", ColumnName="IP", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=100, DefauleValue="", Remark="")]
        public string IP {
            get {
                return this._IP;
            }
            set {
                this._IP = value;
                this.OnPropertyChanged("IP", value);
            }
        }

        /// <summary>
        /// VARCHAR(1) like AnJianZhuangTai, so only a one-character marker fits.
        /// </summary>
        [FieldMappingAttribute(PropertyName="ISDEL", ColumnName="ISDEL", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=1, DefauleValue="", Remark="")]
        public string ISDEL {
            get {
                return this._ISDEL;
            }
            set {
                this._ISDEL = value;
                this.OnPropertyChanged("ISDEL", value);
            }
        }

        [FieldMappingAttribute(PropertyName="JOINTID", ColumnName="JOINTID", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=32, DefauleValue="", Remark="")]
        public string JOINTID {
            get {
                return this._JOINTID;
            }
            set {
                this._JOINTID = value;
                this.OnPropertyChanged("JOINTID", value);
            }
        }

        /// <summary>
        /// Non-nullable integer flag whose values are defined by CaseHistoryFlag, where 0 means
        /// current, 1 archived, 4 deleted and 16 deposit.
        /// </summary>
        [FieldMappingAttribute(PropertyName="LiShiBiaoZhi", ColumnName="历史标志", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int LiShiBiaoZhi {
            get {
                return this._LiShiBiaoZhi;
            }
            set {
                this._LiShiBiaoZhi = value;
                this.OnPropertyChanged("LiShiBiaoZhi", value);
            }
        }

        [FieldMappingAttribute(PropertyName="LiuChengID", ColumnName="流程ID", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int LiuChengID {
            get {
                return this._LiuChengID;
            }
            set {
                this._LiuChengID = value;
                this.OnPropertyChanged("LiuChengID", value);
            }
        }

        [FieldMappingAttribute(PropertyName="LiuShuiHao", ColumnName="流水号", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int LiuShuiHao {
            get {
                return this._LiuShuiHao;
            }
            set {
                this._LiuShuiHao = value;
                this.OnPropertyChanged("LiuShuiHao", value);
            }
        }

        [FieldMappingAttribute(PropertyName="MuLiuChengRuKouID0", ColumnName="母流程入口ID0", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int MuLiuChengRuKouID0 {
            get {
                return this._MuLiuChengRuKouID0;
            }
            set {
                this._MuLiuChengRuKouID0 = value;
                this.OnPropertyChanged("MuLiuChengRuKouID0", value);
            }
        }
        
        [FieldMappingAttribute(PropertyName="PRESET_HOUR", ColumnName="PRESET_HOUR", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=18, DefauleValue="", Remark="")]
        public int PRESET_HOUR {
            get {
                return this._PRESET_HOUR;
            }
            set {
                this._PRESET_HOUR = value;
                this.OnPropertyChanged("PRESET_HOUR", value);
            }
        }
        
        [FieldMappingAttribute(PropertyName="PRESTEP", ColumnName="PRESTEP", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int PRESTEP {
            get {
                return this._PRESTEP;
            }
            set {
                this._PRESTEP = value;
                this.OnPropertyChanged("PRESTEP", value);
            }
        }

        /// <summary>
        /// Nullable DOUBLE mapped to a non-nullable double, so a missing limit reads as 0.0. The
        /// unit is not fixed here; TimeUnit in the Basic namespace offers Hour and Day.
        /// </summary>
        [FieldMappingAttribute(PropertyName="ShiXian", ColumnName="时限", IsNullable=true, FieldType=FieldType.DOUBLE, FieldLength=53, DefauleValue="", Remark="")]
        public double ShiXian {
            get {
                return this._ShiXian;
            }
            set {
                this._ShiXian = value;
                this.OnPropertyChanged("ShiXian", value);
            }
        }

        [FieldMappingAttribute(PropertyName="STATES", ColumnName="STATES", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int STATES {
            get {
                return this._STATES;
            }
            set {
                this._STATES = value;
                this.OnPropertyChanged("STATES", value);
            }
        }
        
        /// <summary>
        /// Must stay equal to TableName in the TableMappingAttribute above. Code using this
        /// property and the ORM using the attribute would otherwise address different tables.
        /// </summary>
        public static string TableName {
            get {
                return "LANDFLOWGLOB";
            }
        }

        /// <summary>
        /// VARCHAR(1), so only one-character type codes can be stored.
        /// </summary>
        [FieldMappingAttribute(PropertyName="TYPE", ColumnName="TYPE", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=1, DefauleValue="", Remark="")]
        public string TYPE {
            get {
                return this._TYPE;
            }
            set {
                this._TYPE = value;
                this.OnPropertyChanged("TYPE", value);
            }
        }
        /// <summary>
        /// Non-nullable integer whose values line up with CaseCurentFlag, where 0 is done and 1 is
        /// in progress.
        /// </summary>
        [FieldMappingAttribute(PropertyName="XianZhuangBiaoZhi", ColumnName="现状标志", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int XianZhuangBiaoZhi {
            get {
                return this._XianZhuangBiaoZhi;
            }
            set {
                this._XianZhuangBiaoZhi = value;
                this.OnPropertyChanged("XianZhuangBiaoZhi", value);
            }
        }

        /// <summary>
        /// Same nullable-to-double mapping as ShiXian, so an absent delay is indistinguishable from
        /// a delay of 0.
        /// </summary>
        [FieldMappingAttribute(PropertyName="YanChiShiJian", ColumnName="延迟时间", IsNullable=true, FieldType=FieldType.DOUBLE, FieldLength=18, DefauleValue="", Remark="")]
        public double YanChiShiJian {
            get {
                return this._YanChiShiJian;
            }
            set {
                this._YanChiShiJian = value;
                this.OnPropertyChanged("YanChiShiJian", value);
            }
        }

        [FieldMappingAttribute(PropertyName="YiBanShiJian", ColumnName="已办事件", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=200, DefauleValue="", Remark="")]
        public string YiBanShiJian {
            get {
                return this._YiBanShiJian;
            }
            set {
                this._YiBanShiJian = value;
                this.OnPropertyChanged("YiBanShiJian", value);
            }
        }

        /// <summary>
        /// Stores a HandoverDirection value as its integer code, so renumbering that enum changes
        /// the meaning of rows already saved.
        /// </summary>
        [FieldMappingAttribute(PropertyName="YiJiaoFangXiang", ColumnName="移交方向", IsNullable=false, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int YiJiaoFangXiang {
            get {
                return this._YiJiaoFangXiang;
            }
            set {
                this._YiJiaoFangXiang = value;
                this.OnPropertyChanged("YiJiaoFangXiang", value);
            }
        }

        [FieldMappingAttribute(PropertyName="MelveVelBanRen", ColumnName="主承办人", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int MelveVelBanRen {
            get {
                return this._MelveVelBanRen;
            }
            set {
                this._MelveVelBanRen = value;
                this.OnPropertyChanged("MelveVelBanRen", value);
            }
        }
    }
    
    /// <summary>
    /// Maps SUPERVISEINFO, one supervision setting per owner, with the flow codes and names kept as
    /// delimited lists.
    /// </summary>
    [TableMappingAttribute(TypeName="SUPERVISEINFO", TableName="SUPERVISEINFO", IsTable=true, KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
    public class SUPERVISEINFO : AbstractEntity {
        private string _FLOWIDS;
        private string _FLOWNAMES;
        private int _ID0;
        private string _OWNERCODE;
        private string _OWNERNAME;

        /// <summary>
        /// Per the remark, a list of supervision type codes separated by a semicolon. The
        /// 2000-character limit caps how many codes fit.
        /// </summary>
        [FieldMappingAttribute(PropertyName="FLOWIDS", ColumnName="FLOWIDS", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=2000, DefauleValue="", Remark="督办类型代码列表，以；号分割")]
        public string FLOWIDS {
            get {
                return this._FLOWIDS;
            }
            set {
                this._FLOWIDS = value;
                this.OnPropertyChanged("FLOWIDS", value);
            }
        }

        /// <summary>
        /// The matching list of type names, split the same way as FLOWIDS.
        /// </summary>
        [FieldMappingAttribute(PropertyName="FLOWNAMES", ColumnName="FLOWNAMES", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=2000, DefauleValue="", Remark="督办类型名称列表，以；号分割")]
        public string FLOWNAMES {
            get {
                return this._FLOWNAMES;
            }
            set {
                this._FLOWNAMES = value;
                this.OnPropertyChanged("FLOWNAMES", value);
            }
        }

        [PrimaryKeyMappingAttribute(PropertyName="ID0", ColumnName="ID0", FieldType=FieldType.INTEGER, FieldLength=10, Remark="编号(主键)")]
        public int ID0 {
            get {
                return this._ID0;
            }
            set {
                this._ID0 = value;
                this.OnPropertyChanged("ID0", value);
            }
        }

        /// <summary>
        /// Required, up to 60 characters. The entity does not enforce either rule; the database
        /// does.
        /// </summary>
        [FieldMappingAttribute(PropertyName="OWNERCODE", ColumnName="OWNERCODE", IsNullable=false, FieldType=FieldType.VARCHAR, FieldLength=60, DefauleValue="", Remark="督办拥有者代码(非空)")]
        public string OWNERCODE {
            get {
                return this._OWNERCODE;
            }
            set {
                this._OWNERCODE = value;
                this.OnPropertyChanged("OWNERCODE", value);
            }
        }

        [FieldMappingAttribute(PropertyName="OWNERNAME", ColumnName="OWNERNAME", IsNullable=false, FieldType=FieldType.VARCHAR, FieldLength=60, DefauleValue="", Remark="督办拥有者名称(非空)")]
        public string OWNERNAME {
            get {
                return this._OWNERNAME;
            }
            set {
                this._OWNERNAME = value;
                this.OnPropertyChanged("OWNERNAME", value);
            }
        }
        
        /// <summary>
        /// Must match TableName in the class attribute.
        /// </summary>
        public static string TableName {
            get {
                return "SUPERVISEINFO";
            }
        }
    }
    
    /// <summary>
    /// TypeName is upper case but the physical table name is mixed case. Any raw SQL built from
    /// TableName should use "ZDBwf_Joint" as given, because case-sensitive databases treat the two
    /// spellings differently.
    /// </summary>
    [TableMappingAttribute(TypeName="ZDBWF_JOINT", TableName="ZDBwf_Joint", IsTable=true, KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
    public class ZDBWF_JOINT : AbstractEntity {

        private string _AllSubUser;

        private string _IsBack;

        private int _NeedUsers;

        private int _StepId;

        private int _ToNode;

        private int _ToUser;

        private int _UID;

        private int _UserId;

        private System.DateTime _UTime;

        /// <summary>
        /// Limited to 50 characters, which caps how many entries a combined user value can hold.
        /// </summary>
        [FieldMappingAttribute(PropertyName="AllSubUser", ColumnName="AllSubUser", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=50, DefauleValue="", Remark="")]
        public string AllSubUser {
            get {
                return this._AllSubUser;
            }
            set {
                this._AllSubUser = value;
                this.OnPropertyChanged("AllSubUser", value);
            }
        }

        /// <summary>
        /// VARCHAR(1), so only a single-character marker fits.
        /// </summary>
        [FieldMappingAttribute(PropertyName="IsBack", ColumnName="IsBack", IsNullable=true, FieldType=FieldType.VARCHAR, FieldLength=1, DefauleValue="", Remark="")]
        public string IsBack {
            get {
                return this._IsBack;
            }
            set {
                this._IsBack = value;
                this.OnPropertyChanged("IsBack", value);
            }
        }

        [FieldMappingAttribute(PropertyName="NeedUsers", ColumnName="NeedUsers", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int NeedUsers {
            get {
                return this._NeedUsers;
            }
            set {
                this._NeedUsers = value;
                this.OnPropertyChanged("NeedUsers", value);
            }
        }

        /// <summary>
        /// The property name differs from the column name only in case ("stepId"). The mapping uses
        /// ColumnName, so renaming the property alone does not change the column. The same applies
        /// to ToNode and ToUser.
        /// </summary>
        [FieldMappingAttribute(PropertyName="StepId", ColumnName="stepId", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int StepId {
            get {
                return this._StepId;
            }
            set {
                this._StepId = value;
                this.OnPropertyChanged("StepId", value);
            }
        }
        
        /// <summary>
        /// Returns the mixed-case physical name, matching TableName in the attribute rather than
        /// TypeName.
        /// </summary>
        public static string TableName {
            get {
                return "ZDBwf_Joint";
            }
        }

        [FieldMappingAttribute(PropertyName="ToNode", ColumnName="toNode", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int ToNode {
            get {
                return this._ToNode;
            }
            set {
                this._ToNode = value;
                this.OnPropertyChanged("ToNode", value);
            }
        }

        [FieldMappingAttribute(PropertyName="ToUser", ColumnName="toUser", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int ToUser {
            get {
                return this._ToUser;
            }
            set {
                this._ToUser = value;
                this.OnPropertyChanged("ToUser", value);
            }
        }

        /// <summary>
        /// Primary key of the joint table, filled by the key generator named on the class.
        /// </summary>
        [PrimaryKeyMappingAttribute(PropertyName="UID", ColumnName="UID", FieldType=FieldType.INTEGER, FieldLength=10, Remark="")]
        public int UID {
            get {
                return this._UID;
            }
            set {
                this._UID = value;
                this.OnPropertyChanged("UID", value);
            }
        }

        [FieldMappingAttribute(PropertyName="UserId", ColumnName="UserId", IsNullable=true, FieldType=FieldType.INTEGER, FieldLength=10, DefauleValue="", Remark="")]
        public int UserId {
            get {
                return this._UserId;
            }
            set {
                this._UserId = value;
                this.OnPropertyChanged("UserId", value);
            }
        }

        [FieldMappingAttribute(PropertyName="UTime", ColumnName="UTime", IsNullable=true, FieldType=FieldType.DATETIME, FieldLength=23, DefauleValue="", Remark="")]
        public System.DateTime UTime {
            get {
                return this._UTime;
            }
            set {
                this._UTime = value;
                this.OnPropertyChanged("UTime", value);
            }
        }
    }
}

namespace MelveTec.WorkFlowDotNet {
    
    /// <summary>
    /// Serializable, so every field type must also be serializable, including HandOverInfoStru.
    /// Being a struct, it is copied on assignment, so changing a copy does not change the original.
    /// </summary>
    [System.Serializable]
    public struct UserNodeStru {
        public string NodeText;
        public int NodeGroupUserID;
        public int ActiveID;
        public string NodeDefaultUser;
        public int UndertakeManCode;
        public int preUndertakeManCode;
        public HandOverInfoStru HandInfo;
    }
    
    /// <summary>
    /// Numeric values are meaningful to storage: they match the integers held in XianZhuangBiaoZhi.
    /// All (-1) is a query filter value, not a stored state.
    /// </summary>
    public enum CaseCurentFlag {
        All = -1,
        Done = 0,
        Doing = 1,
    }
    
    /// <summary>
    /// NowDoing and Current share the value 0, and Done and Archive share 1, so each pair compares
    /// equal, and Enum.ToString or Enum.Parse round trips cannot tell which name was meant. Delete
    /// (4) and deposit (16) are powers of two, but the type has no Flags attribute, so the enum
    /// itself declares no combination.
    /// </summary>
    public enum CaseHistoryFlag {
        All = -1,
        NowDoing = 0,
        Done = 1,
        Current = 0,
        Archive = 1,
        Delete = 4,
        deposit = 16,
        // The name the case meeting query uses for cases whose flow has ended.
        流转结束 = Done,
    }
    
    /// <summary>
    /// Each reverse movement uses the negated code of its forward partner: Back and Forward,
    /// DrawBack (-3), WinToReturn and ReturnToWin, InToSubFlow and OutFromSubFlow. BackToAllocate
    /// (-2) pairs with Allocate. Changing one value of a pair breaks that symmetry for any caller
    /// that compares by sign or negates a code.
    /// </summary>
    public enum HandoverDirection {
        Back = -1,
        Local = 0,
        Forward = 1,
        Allocate = 2,
        DrawBack = -3,
        WinToReturn = 4,
        ReturnToWin = -4,
        InToSubFlow = 5,
        OutFromSubFlow = -5,
        BackToAllocate = -2,
        // A hand-over whose caller names no direction (316's hand-back to the previous step's activity).
        Undefined = 3,
        // The names the case hand-over control and the flow manager use for the same directions.
        BACK = Back,
        LOCAL = Local,
        FORWARD = Forward,
        SGNT = Allocate,
        RETURN_SGNT = BackToAllocate,
        PA_REPORT = ReturnToWin,
        PA_ENDANDNEXT = WinToReturn,
        PA_STARTFLOW = InToSubFlow,
        PA_RETURNFLOW = OutFromSubFlow,
        HD_FORWARD = Forward,
        HD_LOCAL = Local,
        HD_BACK = Back,
        HD_ALLOCA = Allocate,
        HD_TOALLOCA = BackToAllocate,
        HD_MAKEBACK = ReturnToWin,
        HD_DRAW = DrawBack,
        // The names the city workflow support class uses (direction 1, 0, -1).
        NEXT = Forward,
        HORIZONTAL = Local,
        PRE = Back,
        // The names 288's FlowCaseBaseOpera uses: the usual and the forward hand-over (both to the next step), the refusal back.
        通常移交 = Forward,
        前向移交 = Forward,
        拒绝返回 = Back,
        // The names 322's patrol service gives the directions its steps offer (RuntimeQuery.GetStepHandoverDirection): lateral,
        // onward, to the window and back from it, into and out of a subflow, the section chief's allocation and its return, drawing back.
        HandoverExceptCurrectUnit = Local,
        HandoverToUnit = Forward,
        HandoverToSW = ReturnToWin,
        BackToSW = WinToReturn,
        IntoSubCourse = InToSubFlow,
        OutofSubCourse = OutFromSubFlow,
        HandoverBackTo_CL = Allocate,
        HandoverBackTo_KYGLY = BackToAllocate,
        BackToLastActivity = DrawBack,
        // The names 259's mobile plug-in uses: a hand-over to the next step, a case sent back.
        Approve = Forward,
        Revert = Back,
        // The names 001's patrol pages use: the plan case dispatched to the patrollers of the next step.
        parallel = Forward,
        Feedback = Forward,
        // The further names the workflow web service's direction list tests for.
        Backward = 10,
        SideLeft = 11,
        Return = 12,
        SuspendCoWork = 13,
        FinishCoWork = 14,
        ShareCoWork = 15,
        Join = 16,
        Pull = 17,
    }
    
    /// <summary>
    /// Implementations return true on success. The return value is the only outcome reported
    /// through this interface.
    /// </summary>
    public interface IAcceptBehavior {
        bool execute(MelveTec.WorkFlowDotNet.Parameter.AcceptInfo ai);
    }
    
    /// <summary>
    /// CreateNewCaseNo and CreateNewCase both take the same NewCaseInfo and return the case number
    /// as a string.
    /// </summary>
    public interface ICaseBehavior {
        string CreateNewCaseNo(MelveTec.WorkFlowDotNet.Parameter.NewCaseInfo info);
        string CreateNewCase(MelveTec.WorkFlowDotNet.Parameter.NewCaseInfo info);
        bool DeleteOneCase(string caseNo);
    }
    
    public interface IHandOverBehavior {
        bool execute(MelveTec.WorkFlowDotNet.Parameter.HandOverInfo info);
    }

    /// <summary>
    /// Supplies the database handler and membership query to workflow behaviours, so these can run
    /// against whatever context the caller passes in.
    /// </summary>
    public interface IWfContext {
        ZalraVia.QuickDataBase.IDataBaseHandler getDbHandler();
        MelveTec.Membership.IMembershipQuery getMembershipQuery();
    }

    /// <summary>
    /// Starts at 1, so default(NodeDoingType), which is 0, matches no named member.
    /// </summary>
    public enum NodeDoingType {
        ViewCaseDoing = 1,
        JointMeeting = 2,
        Recorrecting = 3,
    }
    
    /// <summary>
    /// Unknown is 0, so a default or unset value reads as Unknown rather than Green. The levels
    /// rise with their number, so ordered comparisons such as "at least Yellow" depend on this
    /// numbering.
    /// </summary>
    public enum MwStateLevel {
        Unknown = 0,
        Green = 1,
        Yellow = 2,
        Red = 3,
    }
}

namespace MelveTec.WorkFlowDotNet.Basic {
    
    /// <summary>
    /// Hour is 0, so an unset TimeUnit means hours.
    /// </summary>
    public enum TimeUnit {
        Hour = 0,
        Day = 1,
    }
}
