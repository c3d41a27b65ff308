/*
 * Maps one row of the FLOW_LABEL table to an object for the ZalraVia ORM, and pairs it with a
 * data-access class bound to a database handler. The mapping attributes tie each property to a
 * column, a type and a length. Every setter stores the value and then reports the change through
 * OnPropertyChanged, so the base entity is told which columns were touched. DAO4FLOW_LABEL adds no
 * behaviour of its own and hands the entity and handler straight to EntityHandler.
 */
using System;

using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowExtend.DataLayer
{
    /// <summary>
    /// 实体Class [FLOW_LABEL] MapInfo:[TABLE-FLOW_LABEL].
    /// </summary>
    [TableMappingAttribute(TypeName = "FLOW_LABEL", TableName = "FLOW_LABEL", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE" )]
    public class FLOW_LABEL : AbstractEntity
    {

        #region "Private Members"
        /// <summary>
        /// Backing fields hold the column values; on a new entity the Int32 ones start at 0 and the
        /// strings at null.
        /// </summary>
        private System.Int32 _ID0;
        private System.Int32 _YongHuID;
        private System.String _LeiXingMingCheng;
        private System.String _LeiXingYanSe;
        private System.String _TuPianLuJing;
        private System.String _BeiZhu;
        #endregion

        #region Public Properties

        /// <summary>
        /// Class TableName.
        /// </summary>
        public static string TableName
        {
            // Returns the same literal as TableName in the class attribute, so renaming the table
            // means changing both.
            get { return @"FLOW_LABEL"; }
        }
        #endregion

        


        #region "Ctor & Dtor."
        /// <summary>
        /// Leaves every field at its default, so a fresh instance has ID0 and YongHuID equal to 0
        /// and every string null.
        /// </summary>
        public FLOW_LABEL(): base() { }
        #endregion

        #region "Public Members"

        /// <summary>
        /// 映射字段 键[ID0](非空)
        /// </summary>
        [PrimaryKeyMappingAttribute( PropertyName = "ID0", ColumnName = "ID0", FieldType =  FieldType.FT_INT, FieldLength =  10, Remark = "")]
        public System.Int32 ID0
        {
            get
            {
                 return _ID0;
            }
            set
            {
                // The field is written before OnPropertyChanged runs, so anything reacting to the
                // notice reads the new value through the getter.
                _ID0 = value;
                OnPropertyChanged("ID0", value);
            }
        }

        /// <summary>
        /// 映射字段 [YongHuID] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "YongHuID", ColumnName = "用户ID", IsNullable =  true, FieldType =  FieldType.FT_INT, FieldLength =  10, DefauleValue = "",  Remark = "")]
        public System.Int32 YongHuID
        {
            // The attribute maps this property to a column whose name differs from the property
            // name, and the string properties below do the same, so the database sees the
            // ColumnName values, not these identifiers.
            get
            {
                 return _YongHuID;
            }
            set
            {
                // The attribute marks the column nullable, but an Int32 cannot hold null, so an
                // unassigned value reads as 0.
                _YongHuID = value;
                OnPropertyChanged("YongHuID", value);
            }
        }

        /// <summary>
        /// 映射字段 [LeiXingMingCheng] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "LeiXingMingCheng", ColumnName = "类型名称", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  100, DefauleValue = "",  Remark = "")]
        public System.String LeiXingMingCheng
        {
            get
            {
                 return _LeiXingMingCheng;
            }
            set
            {
                _LeiXingMingCheng = value;
                OnPropertyChanged("LeiXingMingCheng", value);
            }
        }

        /// <summary>
        /// 映射字段 [LeiXingYanSe] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "LeiXingYanSe", ColumnName = "类型颜色", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  100, DefauleValue = "",  Remark = "")]
        public System.String LeiXingYanSe
        {
            get
            {
                 return _LeiXingYanSe;
            }
            set
            {
                _LeiXingYanSe = value;
                OnPropertyChanged("LeiXingYanSe", value);
            }
        }

        /// <summary>
        /// 映射字段 [TuPianLuJing] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "TuPianLuJing", ColumnName = "图片路径", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  200, DefauleValue = "",  Remark = "")]
        public System.String TuPianLuJing
        {
            get
            {
                 return _TuPianLuJing;
            }
            set
            {
                _TuPianLuJing = value;
                OnPropertyChanged("TuPianLuJing", value);
            }
        }

        /// <summary>
        /// 映射字段 [BeiZhu] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "BeiZhu", ColumnName = "备注", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  1000, DefauleValue = "",  Remark = "")]
        public System.String BeiZhu
        {
            get
            {
                 return _BeiZhu;
            }
            set
            {
                _BeiZhu = value;
                OnPropertyChanged("BeiZhu", value);
            }
        }
        #endregion

    }

    /// <summary>
    /// 实体Class FLOW_LABEL 对应的数据库缺省操作类.
    /// </summary>
    public class DAO4FLOW_LABEL : EntityHandler<FLOW_LABEL>
    {
        #region "Ctor & Dtor."
        
        /// <summary>
        /// Passes the entity and handler unchanged to EntityHandler, which supplies all data
        /// access; the class adds no members beyond closing the generic type over FLOW_LABEL.
        /// </summary>
        public DAO4FLOW_LABEL(FLOW_LABEL entity, IDataBaseHandler handler)
            : base(entity, handler) { }
        #endregion
    }
}
