/*
 * Maps one row of TIANCHONGCITBL to an ORM entity and pairs it with a data-access class over a
 * database handler. Its key is an Int64, where FLOW_LABEL and MATERIALLISTTBL use Int32, and every
 * other column is a nullable string. Each setter writes its backing field and then calls
 * OnPropertyChanged with the property name and the new value. DAO4TIANCHONGCITBL only forwards its
 * entity and handler to EntityHandler.
 */
using System;

using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowExtend.DataLayer
{
    /// <summary>
    /// 实体Class [TIANCHONGCITBL] MapInfo:[TABLE-TIANCHONGCITBL].
    /// </summary>
    [TableMappingAttribute(TypeName = "TIANCHONGCITBL", TableName = "TIANCHONGCITBL", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE" )]
    public class TIANCHONGCITBL : AbstractEntity
    {

        #region "Private Members"
        /// <summary>
        /// The Int64 key matches the FT_INTEGER type with length 19 in its attribute, since
        /// 9223372036854775807, the largest Int64, has 19 digits. The seven string fields that
        /// follow stay null until set.
        /// </summary>
        private System.Int64 _ID0;
        private System.String _CASETYPE;
        private System.String _TCTYPE;
        private System.String _SPCONTENT;
        private System.String _USERID;
        private System.String _OWNERTYPE;
        private System.String _UNUSED1;
        private System.String _UNUSED2;
        #endregion

        #region Public Properties

        /// <summary>
        /// Class TableName.
        /// </summary>
        public static string TableName
        {
            // Returns the same literal as TableName in the class attribute, so both must change
            // together.
            get { return @"TIANCHONGCITBL"; }
        }
        #endregion

        


        #region "Ctor & Dtor."
        /// <summary>
        /// A new instance has ID0 equal to 0 and every string property null.
        /// </summary>
        public TIANCHONGCITBL(): base() { }
        #endregion

        #region "Public Members"

        /// <summary>
        /// 映射字段 键[ID0](非空)
        /// </summary>
        [PrimaryKeyMappingAttribute( PropertyName = "ID0", ColumnName = "ID0", FieldType =  FieldType.FT_INTEGER, FieldLength =  19, Remark = "主键(主键)")]
        public System.Int64 ID0
        {
            get
            {
                 return _ID0;
            }
            set
            {
                // Assigning before notifying means OnPropertyChanged is raised with the value the
                // getter now returns.
                _ID0 = value;
                OnPropertyChanged("ID0", value);
            }
        }

        /// <summary>
        /// 映射字段 [CASETYPE] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "CASETYPE", ColumnName = "CASETYPE", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  200, DefauleValue = "",  Remark = "案卷类型")]
        public System.String CASETYPE
        {
            get
            {
                 return _CASETYPE;
            }
            set
            {
                _CASETYPE = value;
                OnPropertyChanged("CASETYPE", value);
            }
        }

        /// <summary>
        /// 映射字段 [TCTYPE] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "TCTYPE", ColumnName = "TCTYPE", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  100, DefauleValue = "",  Remark = "填充词类型")]
        public System.String TCTYPE
        {
            get
            {
                 return _TCTYPE;
            }
            set
            {
                _TCTYPE = value;
                OnPropertyChanged("TCTYPE", value);
            }
        }

        /// <summary>
        /// 映射字段 [SPCONTENT] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "SPCONTENT", ColumnName = "SPCONTENT", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  2147483647, DefauleValue = "",  Remark = "审批语内容")]
        public System.String SPCONTENT
        {
            // SPCONTENT's FieldLength is 2147483647, which is Int32.MaxValue, so its mapping
            // declares no limit narrower than an int.
            get
            {
                 return _SPCONTENT;
            }
            set
            {
                // As in every setter here, the string is stored whatever its length; FieldLength
                // values are not checked.
                _SPCONTENT = value;
                OnPropertyChanged("SPCONTENT", value);
            }
        }

        /// <summary>
        /// 映射字段 [USERID] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "USERID", ColumnName = "USERID", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  80, DefauleValue = "",  Remark = "用户序号")]
        public System.String USERID
        {
            get
            {
                 return _USERID;
            }
            set
            {
                _USERID = value;
                OnPropertyChanged("USERID", value);
            }
        }

        /// <summary>
        /// 映射字段 [OWNERTYPE] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "OWNERTYPE", ColumnName = "OWNERTYPE", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  50, DefauleValue = "",  Remark = "拥有者类型，Common公共")]
        public System.String OWNERTYPE
        {
            get
            {
                 return _OWNERTYPE;
            }
            set
            {
                _OWNERTYPE = value;
                OnPropertyChanged("OWNERTYPE", value);
            }
        }

        /// <summary>
        /// 映射字段 [UNUSED1] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "UNUSED1", ColumnName = "UNUSED1", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  200, DefauleValue = "",  Remark = "备用")]
        public System.String UNUSED1
        {
            get
            {
                 // UNUSED1 and UNUSED2 carry full mapping attributes to columns of the same name,
                 // exactly like the columns above them.
                 return _UNUSED1;
            }
            set
            {
                _UNUSED1 = value;
                OnPropertyChanged("UNUSED1", value);
            }
        }

        /// <summary>
        /// 映射字段 [UNUSED2] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "UNUSED2", ColumnName = "UNUSED2", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  200, DefauleValue = "",  Remark = "备用")]
        public System.String UNUSED2
        {
            get
            {
                 return _UNUSED2;
            }
            set
            {
                _UNUSED2 = value;
                OnPropertyChanged("UNUSED2", value);
            }
        }
        #endregion

    }

    /// <summary>
    /// 实体Class TIANCHONGCITBL 对应的数据库缺省操作类.
    /// </summary>
    public class DAO4TIANCHONGCITBL : EntityHandler<TIANCHONGCITBL>
    {
        #region "Ctor & Dtor."
        
        /// <summary>
        /// Hands the entity and handler unchanged to EntityHandler&lt;TIANCHONGCITBL&gt;; this
        /// class declares nothing else.
        /// </summary>
        public DAO4TIANCHONGCITBL(TIANCHONGCITBL entity, IDataBaseHandler handler)
            : base(entity, handler) { }
        #endregion
    }
}
