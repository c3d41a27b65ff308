/*
 * Maps one database row to an entity with two integer key columns and two nullable string columns,
 * and pairs it with a data-access class. Each property setter stores the new value in its backing
 * field and then reports the change through OnPropertyChanged with the property's name.
 * DAO4FLOW_ROLE_PURVIEW only hands an entity and a database handler to the generic EntityHandler
 * base.
 */
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping; 
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// 按照活动与机构限制承办人，类（数据表）
    /// </summary>
    [TableMapping(TypeName = "FLOW_ROLE_PURVIEW", TableName = "FLOW_ROLE_PURVIEW", IsTable =true, KeyGenerator="INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOW_ROLE_PURVIEW:AbstractEntity
    {
        /// <summary>
        /// _HuoDongID and _JiGouID back the two properties marked with PrimaryKeyMapping, so a row
        /// is identified by the pair of values rather than by either one alone.
        /// </summary>
        private int _HuoDongID;
        private int _JiGouID;
        private string _MoRenChengBanRen;
        private string _BeiZhu;

        /// <summary>
        /// 表名称 
        /// </summary>
        public static string TableName { get { return "FLOW_ROLE_PURVIEW"; } }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FLOW_ROLE_PURVIEW()
        { 
        }

        /// <summary>
        /// 主键
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "HuoDongID",ColumnName = "活动ID",FieldType = FieldType.Integer,FieldLength = 10,Remark=@"")]
        public int HuoDongID
        {
            get { return _HuoDongID ; }
            // The field is written before OnPropertyChanged runs, so code that reads HuoDongID
            // during the notification already sees the new value. The JiGouID and string setters
            // keep the same order.
            set { _HuoDongID = value;OnPropertyChanged("HuoDongID", value); }
        }

        /// <summary>
        /// 主键
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "JiGouID",ColumnName = "机构ID",FieldType = FieldType.Integer,FieldLength = 10,Remark=@"")]
        public int JiGouID
        {
            get { return _JiGouID ; }
            set { _JiGouID = value;OnPropertyChanged("JiGouID", value); }
        }

        /// <summary>
        /// 字段属性
        /// </summary>
        [FieldMapping(PropertyName = "MoRenChengBanRen",ColumnName = "默认承办人", IsNullable = true, FieldType = FieldType.NVarChar, FieldLength = 200, DefauleValue = @"", Remark = @"")]
        public string MoRenChengBanRen
        {
            get { return _MoRenChengBanRen; }
            // Mapped as a nullable NVarChar of length 200, while BeiZhu is mapped with length 100.
            // Neither setter checks for null or length.
            set { _MoRenChengBanRen = value; OnPropertyChanged("MoRenChengBanRen", value); }
        }

        /// <summary>
        /// 字段属性
        /// </summary>
        [FieldMapping(PropertyName = "BeiZhu", ColumnName = "备注", IsNullable = true, FieldType = FieldType.NVarChar, FieldLength = 100, DefauleValue = @"", Remark = @"")]
        public string BeiZhu
        {
            get { return _BeiZhu; }
            set { _BeiZhu = value; OnPropertyChanged("BeiZhu", value); }
        }
    }

    /// <summary>
    /// 按照活动与机构限制承办人：数据访问类
    /// </summary>
    public class DAO4FLOW_ROLE_PURVIEW : EntityHandler<FLOW_ROLE_PURVIEW>
    {
        public DAO4FLOW_ROLE_PURVIEW(FLOW_ROLE_PURVIEW entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }
}
