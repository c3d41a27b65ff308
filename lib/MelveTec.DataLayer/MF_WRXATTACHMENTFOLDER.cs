/*
 * Maps MF_WRXAttachmentFolder rows to an entity and pairs it with a data access class built on
 * EntityHandler. Every column is a nullable string, the key Id0 included, and StepId and Optional
 * allow 64 characters while the rest allow 255. Each setter stores its value, then calls
 * OnPropertyChanged with the property name and value. Changes therefore have to go through the
 * properties rather than the fields to be reported.
 */
using System;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// The attachment folders of one case (CaseNO), made from the workflow's MF_WSATTACHMENT templates (Template holds the template's Id0); MF_WRXATTACHMENT rows point at Id0.
    /// </summary>
    [TableMapping(TypeName = "MF_WRXATTACHMENTFOLDER", TableName = "MF_WRXAttachmentFolder", IsTable = true, KeyGenerator = "TIMESTAMP")]
    public class MF_WRXATTACHMENTFOLDER : AbstractEntity
    {
        /// <summary>
        /// Returns the mixed-case name of the mapping's TableName, not the upper-case TypeName.
        /// </summary>
        public static string TableName { get { return "MF_WRXAttachmentFolder"; } }

        public MF_WRXATTACHMENTFOLDER()
        {
        }

        /// <summary>
        /// A string key, whose value on insert comes from the KeyGenerator named in the mapping.
        /// Other rows refer to a folder by this value, so it must not change once saved.
        /// </summary>
        private string _Id0;
        [PrimaryKeyMapping(PropertyName = "Id0", ColumnName = "Id0", FieldType = FieldType.nvarchar, FieldLength = 255, Remark = "")]
        public string Id0
        {
            get { return _Id0; }
            set
            {
                _Id0 = value;
                OnPropertyChanged("Id0", value);
            }
        }

        private string _CaseNO;
        [FieldMapping(PropertyName = "CaseNO", ColumnName = "CaseNO", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = "", Remark = "")]
        public string CaseNO
        {
            get { return _CaseNO; }
            set
            {
                _CaseNO = value;
                OnPropertyChanged("CaseNO", value);
            }
        }

        /// <summary>
        /// Holds at most 64 characters, fewer than the other text columns.
        /// </summary>
        private string _StepId;
        [FieldMapping(PropertyName = "StepId", ColumnName = "StepId", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 64, DefauleValue = "", Remark = "")]
        public string StepId
        {
            get { return _StepId; }
            set
            {
                _StepId = value;
                OnPropertyChanged("StepId", value);
            }
        }

        /// <summary>
        /// Stored as text, like every column here, so the template's Id0 must be written in the
        /// same form it has in the template table.
        /// </summary>
        private string _Template;
        [FieldMapping(PropertyName = "Template", ColumnName = "Template", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = "", Remark = "")]
        public string Template
        {
            get { return _Template; }
            set
            {
                _Template = value;
                OnPropertyChanged("Template", value);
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

        /// <summary>
        /// A 64-character text column, not a flag, so its values are whatever callers write.
        /// </summary>
        private string _Optional;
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
    /// Data access for MF_WRXAttachmentFolder; the given entity's field values serve as the query filter and as the row to save.
    /// </summary>
    public class DAO4MF_WRXATTACHMENTFOLDER : EntityHandler<MF_WRXATTACHMENTFOLDER>
    {
        /// <summary>
        /// Passes both arguments straight to EntityHandler and adds no members of its own.
        /// </summary>
        public DAO4MF_WRXATTACHMENTFOLDER(MF_WRXATTACHMENTFOLDER entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }
}
