/*
 * Describes the MF_WSAttachment table as an entity whose properties each stand for one column, and
 * pairs it with EntityHandler subclasses for that table and for MF_WRXAttachment. The mapping
 * attributes carry the table, key and column layout. Every property setter stores its value and
 * then reports the change by name through OnPropertyChanged. A caller fills in an entity and hands
 * it, with an IDataBaseHandler, to the matching DAO class.
 */
using System;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// The attachment folder templates of a workflow (by FlowCode), copied to each case as MF_WRXATTACHMENTFOLDER.
    /// </summary>
    [TableMapping(TypeName = "MF_WSATTACHMENT", TableName = "MF_WSAttachment", IsTable = true, KeyGenerator = "TIMESTAMP")]
    public class MF_WSATTACHMENT : AbstractEntity
    {
        /// <summary>
        /// Repeats the TableName of the TableMapping attribute, so a table rename has to change
        /// both strings.
        /// </summary>
        public static string TableName { get { return "MF_WSAttachment"; } }

        public MF_WSATTACHMENT()
        {
        }

        private string _Id0;
        /// <summary>
        /// The only key column. The class's KeyGenerator setting (TIMESTAMP) governs how it gets
        /// its value, which is held as text of up to 255 characters.
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "Id0", ColumnName = "Id0", FieldType = FieldType.nvarchar, FieldLength = 255, Remark = "")]
        public string Id0
        {
            get { return _Id0; }
            set
            {
                _Id0 = value;
                // The field is stored before the change is reported, so anything reacting to
                // OnPropertyChanged reads the new value. The name passed equals the mapping's
                // PropertyName, and every setter below keeps both of these rules.
                OnPropertyChanged("Id0", value);
            }
        }

        private string _FlowCode;
        /// <summary>
        /// Ties the folder template to its workflow; the column is nullable, so a template row can
        /// exist without it.
        /// </summary>
        [FieldMapping(PropertyName = "FlowCode", ColumnName = "FlowCode", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = "", Remark = "")]
        public string FlowCode
        {
            get { return _FlowCode; }
            set
            {
                _FlowCode = value;
                OnPropertyChanged("FlowCode", value);
            }
        }

        private string _AttachmentFolder;
        [FieldMapping(PropertyName = "AttachmentFolder", ColumnName = "AttachmentFolder", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = "", Remark = "")]
        public string AttachmentFolder
        {
            get { return _AttachmentFolder; }
            set
            {
                _AttachmentFolder = value;
                OnPropertyChanged("AttachmentFolder", value);
            }
        }

        private string _Catalog;
        [FieldMapping(PropertyName = "Catalog", ColumnName = "Catalog", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = "", Remark = "")]
        public string Catalog
        {
            get { return _Catalog; }
            set
            {
                _Catalog = value;
                OnPropertyChanged("Catalog", value);
            }
        }

        private string _Optional;
        /// <summary>
        /// Optional is capped at 64 characters, unlike the other text columns at 255.
        /// </summary>
        [FieldMapping(PropertyName = "Optional", ColumnName = "Optional", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 64, DefauleValue = "", Remark = "")]
        public string Optional
        {
            get { return _Optional; }
            set
            {
                _Optional = value;
                OnPropertyChanged("Optional", value);
            }
        }

        private string _Remark;
        [FieldMapping(PropertyName = "Remark", ColumnName = "Remark", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = "", Remark = "")]
        public string Remark
        {
            get { return _Remark; }
            set
            {
                _Remark = value;
                OnPropertyChanged("Remark", value);
            }
        }

    }

    /// <summary>
    /// Data access for MF_WSAttachment; the given entity's field values serve as the query filter and as the row to save.
    /// </summary>
    public class DAO4MF_WSATTACHMENT : EntityHandler<MF_WSATTACHMENT>
    {
        /// <summary>
        /// Hands the entity and handler to EntityHandler unchanged, so all reading and saving
        /// behaviour comes from the base class.
        /// </summary>
        public DAO4MF_WSATTACHMENT(MF_WSATTACHMENT entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }
}

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>Data access for MF_WRXAttachment (the files in a case's attachment folders).</summary>
    public class DAO4MF_WRXATTACHMENT : EntityHandler<MF_WRXATTACHMENT>
    {
        /// <summary>
        /// Built the same way as DAO4MF_WSATTACHMENT, but for MF_WRXATTACHMENT rows.
        /// </summary>
        public DAO4MF_WRXATTACHMENT(MF_WRXATTACHMENT entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }
}
