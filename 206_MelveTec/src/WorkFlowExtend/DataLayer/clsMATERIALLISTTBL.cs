/*
 * Maps one row of MATERIALLISTTBL to an ORM entity and pairs it with a data-access class for that
 * table. Each property carries a mapping attribute giving its column, database type, length and
 * nullability. Each setter first stores the value and then calls OnPropertyChanged with the
 * property's name and the new value. Here the column names match the property names.
 * DAO4MATERIALLISTTBL adds nothing of its own and binds an entity and a database handler through
 * the EntityHandler base.
 */
using System;

using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowExtend.DataLayer
{
    /// <summary>
    /// 实体Class [MATERIALLISTTBL] MapInfo:[TABLE-MATERIALLISTTBL].
    /// </summary>
    [TableMappingAttribute(TypeName = "MATERIALLISTTBL", TableName = "MATERIALLISTTBL", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE" )]
    public class MATERIALLISTTBL : AbstractEntity
    {

        #region "Private Members"
        /// <summary>
        /// Value-type fields start at 0 and string fields at null until a setter fills them.
        /// </summary>
        private System.Int32 _ID0;
        /// <summary>
        /// FLOWID is Int64 to match its FT_INTEGER mapping of length 19, while the Int32 fields use
        /// length 10. These lengths are the digit counts of each type's largest value: 2147483647
        /// has 10 digits and 9223372036854775807 has 19.
        /// </summary>
        private System.Int64 _FLOWID;
        private System.String _CASENAME;
        private System.String _UPMATERIALTYPE;
        private System.String _MATERIALNAME;
        private System.Int32 _MATERIALID;
        private System.Int32 _PAGECONTENT;
        /// <summary>
        /// ISMUST is kept as a string of up to 20 characters rather than a bool, so this class does
        /// not check which values it holds.
        /// </summary>
        private System.String _ISMUST;
        private System.String _REMARK;
        private System.String _RESERVE1;
        private System.String _RESERVE2;
        #endregion

        #region Public Properties

        /// <summary>
        /// Class TableName.
        /// </summary>
        public static string TableName
        {
            // Returns the same literal as TableName in the class attribute; a table rename has to
            // change both.
            get { return @"MATERIALLISTTBL"; }
        }
        #endregion

        


        #region "Ctor & Dtor."
        /// <summary>
        /// Leaves every field at its default: 0 for ID0, FLOWID, MATERIALID and PAGECONTENT, and
        /// null for the strings.
        /// </summary>
        public MATERIALLISTTBL(): base() { }
        #endregion

        #region "Public Members"

        /// <summary>
        /// 映射字段 键[ID0](非空)
        /// </summary>
        [PrimaryKeyMappingAttribute( PropertyName = "ID0", ColumnName = "ID0", FieldType =  FieldType.FT_INT, FieldLength =  10, Remark = "编号(主键)")]
        public System.Int32 ID0
        {
            get
            {
                 return _ID0;
            }
            set
            {
                // The field is assigned before the change is reported, so a listener reading ID0
                // during the notice sees the new key.
                _ID0 = value;
                OnPropertyChanged("ID0", value);
            }
        }

        /// <summary>
        /// 映射字段 [FLOWID] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "FLOWID", ColumnName = "FLOWID", IsNullable =  true, FieldType =  FieldType.FT_INTEGER, FieldLength =  19, DefauleValue = "",  Remark = "流程编号")]
        public System.Int64 FLOWID
        {
            get
            {
                 return _FLOWID;
            }
            set
            {
                _FLOWID = value;
                OnPropertyChanged("FLOWID", value);
            }
        }

        /// <summary>
        /// 映射字段 [CASENAME] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "CASENAME", ColumnName = "CASENAME", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  200, DefauleValue = "",  Remark = "案件名称")]
        public System.String CASENAME
        {
            get
            {
                 return _CASENAME;
            }
            set
            {
                _CASENAME = value;
                OnPropertyChanged("CASENAME", value);
            }
        }

        /// <summary>
        /// 映射字段 [UPMATERIALTYPE] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "UPMATERIALTYPE", ColumnName = "UPMATERIALTYPE", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  50, DefauleValue = "",  Remark = "上传文件类型（是窗口上传得扫描件，还是流程中上传的文件）")]
        public System.String UPMATERIALTYPE
        {
            get
            {
                 return _UPMATERIALTYPE;
            }
            set
            {
                _UPMATERIALTYPE = value;
                OnPropertyChanged("UPMATERIALTYPE", value);
            }
        }

        /// <summary>
        /// 映射字段 [MATERIALNAME] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "MATERIALNAME", ColumnName = "MATERIALNAME", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  1000, DefauleValue = "",  Remark = "材料名称")]
        public System.String MATERIALNAME
        {
            get
            {
                 return _MATERIALNAME;
            }
            set
            {
                _MATERIALNAME = value;
                OnPropertyChanged("MATERIALNAME", value);
            }
        }

        /// <summary>
        /// 映射字段 [MATERIALID] (非空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "MATERIALID", ColumnName = "MATERIALID", IsNullable =  false, FieldType =  FieldType.FT_INT, FieldLength =  10, DefauleValue = "",  Remark = "材料编号(非空)")]
        public System.Int32 MATERIALID
        {
            // MATERIALID is the only non-key column here whose mapping has IsNullable false. A new
            // entity already holds 0, so the non-null rule cannot distinguish an id that was never
            // set from a real 0.
            get
            {
                 return _MATERIALID;
            }
            set
            {
                _MATERIALID = value;
                OnPropertyChanged("MATERIALID", value);
            }
        }

        /// <summary>
        /// 映射字段 [PAGECONTENT] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "PAGECONTENT", ColumnName = "PAGECONTENT", IsNullable =  true, FieldType =  FieldType.FT_INT, FieldLength =  10, DefauleValue = "",  Remark = "材料页数")]
        public System.Int32 PAGECONTENT
        {
            // PAGECONTENT is mapped nullable, but as an Int32 a missing page count still shows as
            // 0 on the object.
            get
            {
                 return _PAGECONTENT;
            }
            set
            {
                _PAGECONTENT = value;
                OnPropertyChanged("PAGECONTENT", value);
            }
        }

        /// <summary>
        /// 映射字段 [ISMUST] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "ISMUST", ColumnName = "ISMUST", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  20, DefauleValue = "",  Remark = "是和否")]
        public System.String ISMUST
        {
            get
            {
                 return _ISMUST;
            }
            set
            {
                _ISMUST = value;
                OnPropertyChanged("ISMUST", value);
            }
        }

        /// <summary>
        /// 映射字段 [REMARK] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "REMARK", ColumnName = "REMARK", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  1000, DefauleValue = "",  Remark = "备注")]
        public System.String REMARK
        {
            get
            {
                 return _REMARK;
            }
            // Setters store strings of any length. REMARK's FieldLength of 1000, like the 100 and
            // 200 on RESERVE1 and RESERVE2, is not enforced here.
            set
            {
                _REMARK = value;
                OnPropertyChanged("REMARK", value);
            }
        }

        /// <summary>
        /// 映射字段 [RESERVE1] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "RESERVE1", ColumnName = "RESERVE1", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  100, DefauleValue = "",  Remark = "备用1")]
        public System.String RESERVE1
        {
            get
            {
                 return _RESERVE1;
            }
            set
            {
                _RESERVE1 = value;
                OnPropertyChanged("RESERVE1", value);
            }
        }

        /// <summary>
        /// 映射字段 [RESERVE2] (可空)
        /// </summary>
        [FieldMappingAttribute( PropertyName = "RESERVE2", ColumnName = "RESERVE2", IsNullable =  true, FieldType =  FieldType.FT_VARCHAR, FieldLength =  200, DefauleValue = "",  Remark = "备用2")]
        public System.String RESERVE2
        {
            get
            {
                 return _RESERVE2;
            }
            set
            {
                _RESERVE2 = value;
                OnPropertyChanged("RESERVE2", value);
            }
        }
        #endregion

    }

    /// <summary>
    /// 实体Class MATERIALLISTTBL 对应的数据库缺省操作类.
    /// </summary>
    public class DAO4MATERIALLISTTBL : EntityHandler<MATERIALLISTTBL>
    {
        #region "Ctor & Dtor."
        
        /// <summary>
        /// Forwards the entity and handler unchanged to EntityHandler&lt;MATERIALLISTTBL&gt;; all
        /// data access comes from that base class.
        /// </summary>
        public DAO4MATERIALLISTTBL(MATERIALLISTTBL entity, IDataBaseHandler handler)
            : base(entity, handler) { }
        #endregion
    }
}
