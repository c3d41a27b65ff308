/*
 * Maps one row of the MF_WRXAttachment table to an object: the TableMapping attribute names the
 * table and a TIMESTAMP key generator, and each property carries a mapping attribute giving its
 * column, type and length. Every setter stores the new value in its backing field and then calls
 * OnPropertyChanged with the property name and that value. The static TableName repeats the table
 * name so callers can use it without an instance.
 */
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.ORM.Mapping.FormatHelp.TextMappingHepler;
using System;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// 业务附件表
    /// </summary>
    [TableMapping(TypeName = "MF_WRXATTACHMENT", TableName = "MF_WRXAttachment", IsTable = true, KeyGenerator = "TIMESTAMP")]
    public class MF_WRXATTACHMENT : AbstractEntity
    {
        /// <summary>
        /// All fields keep their defaults, so string properties start as null and UploadTime starts
        /// as DateTime.MinValue until assigned.
        /// </summary>
        public MF_WRXATTACHMENT()
        {
        }



        /// <summary>
        /// Backing field for the primary key, mapped as nvarchar(255); unlike the other mappings,
        /// this one sets no IsNullable.
        /// </summary>
        private string _Id0;
        /// <summary>
        /// ID
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "Id0", ColumnName = "Id0", FieldType = FieldType.nvarchar, FieldLength = 255, Remark = @"ID")]
        public string Id0
        {
            get { return _Id0; }
            set
            {
                _Id0 = value;
                // The name is passed as a string literal, so renaming the property means updating
                // this literal and the attribute's PropertyName together.
                OnPropertyChanged("Id0", value);
            }
        }

        private string _CaseNo;
        /// <summary>
        /// 案卷编号
        /// </summary>
        [FieldMapping(PropertyName = "CaseNo", ColumnName = "CaseNo", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = @"", Remark = @"案卷编号")]
        public string CaseNo
        {
            get { return _CaseNo; }
            set
            {
                _CaseNo = value;
                OnPropertyChanged("CaseNo", value);
            }
        }

        /// <summary>
        /// FolderId has no summary and an empty Remark, so the mapping records no description for
        /// this column.
        /// </summary>
        private string _FolderId;
        [FieldMapping(PropertyName = "FolderId", ColumnName = "FolderId", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = @"", Remark = @"")]
        public string FolderId
        {
            get { return _FolderId; }
            set
            {
                _FolderId = value;
                OnPropertyChanged("FolderId", value);
            }
        }

        private string _FileName;
        /// <summary>
        /// 文件名称
        /// </summary>
        [FieldMapping(PropertyName = "FileName", ColumnName = "FileName", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = @"", Remark = @"文件名称")]
        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                OnPropertyChanged("FileName", value);
            }
        }

        /// <summary>
        /// Operator and ExtractCode are limited to 64 characters, while the other text columns
        /// allow 255.
        /// </summary>
        private string _Operator;
        /// <summary>
        /// 操作人Id
        /// </summary>
        [FieldMapping(PropertyName = "Operator", ColumnName = "Operator", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 64, DefauleValue = @"", Remark = @"操作人Id")]
        public string Operator
        {
            get { return _Operator; }
            set
            {
                _Operator = value;
                OnPropertyChanged("Operator", value);
            }
        }

        /// <summary>
        /// The column is declared nullable, but DateTime is a value type and cannot hold null, so
        /// an unset time stays DateTime.MinValue; the length 23 equals the character count of
        /// "yyyy-MM-dd HH:mm:ss.fff".
        /// </summary>
        private DateTime _UploadTime;
        /// <summary>
        /// 上传时间
        /// </summary>
        [FieldMapping(PropertyName = "UploadTime", ColumnName = "UploadTime", IsNullable = true, FieldType = FieldType.datetime, FieldLength = 23, DefauleValue = @"", Remark = @"上传时间")]
        public DateTime UploadTime
        {
            get { return _UploadTime; }
            set
            {
                _UploadTime = value;
                OnPropertyChanged("UploadTime", value);
            }
        }

        private string _ExtractCode;
        /// <summary>
        /// 文件提取码
        /// </summary>
        [FieldMapping(PropertyName = "ExtractCode", ColumnName = "ExtractCode", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 64, DefauleValue = @"", Remark = @"文件提取码")]
        public string ExtractCode
        {
            get { return _ExtractCode; }
            set
            {
                _ExtractCode = value;
                OnPropertyChanged("ExtractCode", value);
            }
        }

        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        [FieldMapping(PropertyName = "Remark", ColumnName = "Remark", IsNullable = true, FieldType = FieldType.nvarchar, FieldLength = 255, DefauleValue = @"", Remark = @"备注")]
        public string Remark
        {
            get { return _Remark; }
            set
            {
                _Remark = value;
                OnPropertyChanged("Remark", value);
            }
        }

        /// <summary>
        /// Returns the same text as the TableMapping TableName, so the two must be changed
        /// together.
        /// </summary>
        public static string TableName
        {
            get { return "MF_WRXAttachment"; }
        }
    }
}
