/*
 * Maps one row of table FLOWTEMPRLA to an entity and gives it a typed data-access handler.
 * FLOWTEMPRLA holds the lines of a flow diagram, keyed by the pair 流程ID and 线ID, and each line
 * joins the node in STNOD to the node in ENDNOD. Every property setter stores the value and then
 * raises OnPropertyChanged under the same name given in its mapping attribute, so the base
 * AbstractEntity is told of each change. DAO4FLOWTEMPRLA ties one such entity to an
 * IDataBaseHandler, and the ORM then reads or writes the row through it.
 */
using System;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.ORM.Mapping;
using ZalraVia.QuickDataBase.Common;
using ZalraVia.QuickDataBase;

namespace MelveTec.DataTblCtrlLayer
{
    #region 流程线实体类
    /// <summary>
    /// EntityName
    /// </summary>
    /// 
    [TableMapping(TypeName = "FLOWTEMPRLA", 
        TableName = "FLOWTEMPRLA", IsTable = true,
        KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOWTEMPRLA : AbstractEntity
    {
        /// <summary>
        /// Gives the same table name as the TableMapping attribute, so callers that build SQL text
        /// can use it without reading the attribute.
        /// </summary>
        public static string TableName
        {
            get { return "FLOWTEMPRLA"; }
        }

        /// <summary>
        /// Every field keeps its default, so a new entity has 0 in each integer and null in DAT and
        /// both strings until the setters run.
        /// </summary>
        public FLOWTEMPRLA()
        {

        }
        //流程ID
        private int _LiuChengID;
        //线ID
        private int _XianID;
        //开始节点ID
        private int _STNOD;
        //结束节点ID
        private int _ENDNOD;
        //折线点个数
        private int _LEN;
        //折线点信息
        private byte[] _DAT;
        //流程线上分布的规码ID
        private int _GuiZeID;
        //存储线是否具有分组路由
        private int _FenZu;
        //存储线是否是退回线
        private int _TuiHuiBiaoJi;
        //备注
        private string _BeiZhu;
        //条件表达式
        private string _TiaoJianBiaoDaShi;

        #region 属性映射
        /// <summary>
        /// LiuChengID
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "LiuChengID",
            ColumnName = "流程ID",
            FieldType=FieldType.Integer32,
            FieldLength = 10,
            Remark = "")]
        public int LiuChengID
        {
            // LiuChengID and XianID both carry PrimaryKeyMapping, so one row is picked out only by
            // both values together.
            get { return _LiuChengID; }
            set
            {
                _LiuChengID = value;
                this.OnPropertyChanged("LiuChengID", value);
            }
        }
        /// <summary>
        /// XianID
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "XianID",
            ColumnName = "线ID",
            FieldType=FieldType.Integer32,
            FieldLength = 10,
            Remark = "")]
        public int XianID
        {
            // Unique only together with LiuChengID, so the same XianID may appear again under
            // another 流程ID.
            get { return _XianID; }
            set
            {
                _XianID = value;
                this.OnPropertyChanged("XianID", value);
            }
        }
        /// <summary>
        /// STNOD
        /// </summary>
        [FieldMapping(PropertyName = "STNOD",
            ColumnName = "STNOD",
            FieldType=FieldType.Integer32,
            FieldLength = 10,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public int STNOD
        {
            // Holds the 节点ID of a FLOWNODE row in the same 流程ID; GetNeighborActivities matches the
            // current node against this column to find the nodes that follow it.
            get { return _STNOD; }
            set
            {
                _STNOD = value;
                this.OnPropertyChanged("STNOD", value);
            }
        }
        /// <summary>
        /// ENDNOD
        /// </summary>
        [FieldMapping(PropertyName = "ENDNOD",
            ColumnName = "ENDNOD",
            FieldType=FieldType.Integer32,
            FieldLength = 10,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public int ENDNOD
        {
            // GetNeighborActivities matches the current node against this column to find the nodes
            // that come before it, so STNOD to ENDNOD gives the direction of the line.
            get { return _ENDNOD; }
            set
            {
                _ENDNOD = value;
                this.OnPropertyChanged("ENDNOD", value);
            }
        }
        /// <summary>
        /// LEN
        /// </summary>
        [FieldMapping(PropertyName = "LEN",
            ColumnName = "LEN",
            FieldType=FieldType.Integer32,
            FieldLength = 10,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public int LEN
        {
            // Nothing in the entity checks this count against the contents of DAT; the two are
            // stored and set independently.
            get { return _LEN; }
            set
            {
                _LEN = value;
                this.OnPropertyChanged("LEN", value);
            }
        }
        /// <summary>
        /// DAT
        /// </summary>
        [FieldMapping(PropertyName = "DAT",
            ColumnName = "DAT",
            FieldType = FieldType.Binary,
            FieldLength = 2147483647,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public byte[] DAT
        {
            // FieldLength 2147483647 is int.MaxValue, which leaves the binary column without a
            // practical size limit. The setter keeps the array reference it is given, so a later
            // change to that array by the caller also changes the entity's value.
            get { return _DAT; }
            set
            {
                _DAT = value;
                this.OnPropertyChanged("DAT", value);
            }
        }
        /// <summary>
        /// GuiZeID
        /// </summary>
        [FieldMapping(PropertyName = "GuiZeID",
            ColumnName = "规则ID",
            FieldType=FieldType.Integer32,
            FieldLength = 10,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public int GuiZeID
        {
            // Being an int, this property cannot hold null even though the mapping allows it, and
            // a new entity carries 0.
            get { return _GuiZeID; }
            set
            {
                _GuiZeID = value;
                this.OnPropertyChanged("GuiZeID", value);
            }
        }
        /// <summary>
        /// FenZu
        /// </summary>
        [FieldMapping(PropertyName = "FenZu",
            ColumnName = "分组",
            FieldType=FieldType.Integer32,
            FieldLength = 10,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public int FenZu
        {
            // Kept as a plain integer, so any value passes the setter; the entity does not limit
            // it to 0 or 1.
            get { return _FenZu; }
            set
            {
                _FenZu = value;
                this.OnPropertyChanged("FenZu", value);
            }
        }
        /// <summary>
        /// TuiHuiBiaoJi
        /// </summary>
        [FieldMapping(PropertyName = "TuiHuiBiaoJi",
            ColumnName = "退回标记",
            FieldType=FieldType.Integer32,
            FieldLength = 10,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public int TuiHuiBiaoJi
        {
            // Stored as given with no check on its range, and it starts at 0 on a new entity.
            get { return _TuiHuiBiaoJi; }
            set
            {
                _TuiHuiBiaoJi = value;
                this.OnPropertyChanged("TuiHuiBiaoJi", value);
            }
        }
        /// <summary>
        /// BeiZhu
        /// </summary>
        [FieldMapping(PropertyName = "BeiZhu",
            ColumnName = "备注",
            FieldType=FieldType.String,
            FieldLength = 256,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public string BeiZhu
        {
            // The 256 limit is only declared in the mapping; the setter neither trims nor rejects
            // a longer string.
            get { return _BeiZhu; }
            set
            {
                _BeiZhu = value;
                this.OnPropertyChanged("BeiZhu", value);
            }
        }
        /// <summary>
        /// TiaoJianBiaoDaShi
        /// </summary>
        [FieldMapping(PropertyName = "TiaoJianBiaoDaShi",
            ColumnName = "条件表达式",
            FieldType=FieldType.String,
            FieldLength = 512,
            IsNullable=true,
            DefauleValue = "",
            Remark = "")]
        public string TiaoJianBiaoDaShi
        {
            // The setter stores the text unchanged; the 512 limit is declared only in the mapping.
            get { return _TiaoJianBiaoDaShi; }
            set
            {
                _TiaoJianBiaoDaShi = value;
                this.OnPropertyChanged("TiaoJianBiaoDaShi", value);
            }
        }

        #endregion
    }


    /// <summary>
    /// Adds no members of its own and takes every operation from EntityHandler; as with
    /// DAO4FLOWNODE, the caller sets key properties on the entity and then calls a method such as
    /// GetOne.
    /// </summary>
    public class DAO4FLOWTEMPRLA : EntityHandler<FLOWTEMPRLA>
    {
        /// <summary>
        /// Passes the entity and handler straight to the base, which runs its queries through that
        /// handler.
        /// </summary>
        public DAO4FLOWTEMPRLA(FLOWTEMPRLA entity, IDataBaseHandler handler)
            : base(entity, handler)
        { }
    }
    #endregion
}
