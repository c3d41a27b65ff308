/*
 * Describes the ZDBWF_TEMPNODEBUSSATT table as an entity and pairs it with a DAO built on
 * EntityHandler. Rows are told apart by NodeId together with Type. Their UID is the value that
 * ZDBWF_TEMPRIGHT rows refer to, so a UID must stay stable once rights point at it. Each setter
 * stores its value and then reports the change under the mapping's PropertyName.
 */
using System;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// The business settings of one workflow node, one row per node and setting type (Type). ZDBWF_TEMPRIGHT rows point at UID.
    /// </summary>
    [TableMapping(TypeName = "ZDBWF_TEMPNODEBUSSATT", TableName = "ZDBWF_TEMPNODEBUSSATT", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    public class ZDBWF_TEMPNODEBUSSATT : AbstractEntity
    {
        /// <summary>
        /// Same string as the TableMapping attribute's TableName, so a rename must change both.
        /// </summary>
        public static string TableName { get { return "ZDBWF_TEMPNODEBUSSATT"; } }

        public ZDBWF_TEMPNODEBUSSATT()
        {
        }

        private int _UID;
        /// <summary>
        /// Integer key, filled under the class's INTEGER-SEQUENCE-COMPATIBLE KeyGenerator. This
        /// table's columns use the FInteger and FString field types rather than the Integer and
        /// nvarchar types of the other tables here.
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "UID", ColumnName = "UID", FieldType = FieldType.FInteger, FieldLength = 10, Remark = "")]
        public int UID
        {
            get { return _UID; }
            set
            {
                _UID = value;
                OnPropertyChanged("UID", value);
            }
        }

        private int _NodeId;
        /// <summary>
        /// Together with Type, this picks out one row. A second row with the same NodeId and Type
        /// pair breaks the one-row-per-setting rule that the table keeps.
        /// </summary>
        [FieldMapping(PropertyName = "NodeId", ColumnName = "NodeId", IsNullable = true, FieldType = FieldType.FInteger, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int NodeId
        {
            get { return _NodeId; }
            set
            {
                _NodeId = value;
                OnPropertyChanged("NodeId", value);
            }
        }

        private int _Type;
        [FieldMapping(PropertyName = "Type", ColumnName = "Type", IsNullable = true, FieldType = FieldType.FInteger, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                OnPropertyChanged("Type", value);
            }
        }

        private string _BtnText;
        /// <summary>
        /// BtnText is limited to 50 characters.
        /// </summary>
        [FieldMapping(PropertyName = "BtnText", ColumnName = "BtnText", IsNullable = true, FieldType = FieldType.FString, FieldLength = 50, DefauleValue = "", Remark = "")]
        public string BtnText
        {
            get { return _BtnText; }
            set
            {
                _BtnText = value;
                OnPropertyChanged("BtnText", value);
            }
        }

        private string _IsLinkToDep;
        /// <summary>
        /// IsLinkToDep, IsToUsers, IsAllUsers and Enabled are flags kept as strings of at most 10
        /// characters, not as booleans. Callers therefore compare text, and a flag can be null
        /// because each column is nullable.
        /// </summary>
        [FieldMapping(PropertyName = "IsLinkToDep", ColumnName = "IsLinkToDep", IsNullable = true, FieldType = FieldType.FString, FieldLength = 10, DefauleValue = "", Remark = "")]
        public string IsLinkToDep
        {
            get { return _IsLinkToDep; }
            set
            {
                _IsLinkToDep = value;
                OnPropertyChanged("IsLinkToDep", value);
            }
        }

        private string _IsToUsers;
        [FieldMapping(PropertyName = "IsToUsers", ColumnName = "IsToUsers", IsNullable = true, FieldType = FieldType.FString, FieldLength = 10, DefauleValue = "", Remark = "")]
        public string IsToUsers
        {
            get { return _IsToUsers; }
            set
            {
                _IsToUsers = value;
                OnPropertyChanged("IsToUsers", value);
            }
        }

        private string _IsAllUsers;
        [FieldMapping(PropertyName = "IsAllUsers", ColumnName = "IsAllUsers", IsNullable = true, FieldType = FieldType.FString, FieldLength = 10, DefauleValue = "", Remark = "")]
        public string IsAllUsers
        {
            get { return _IsAllUsers; }
            set
            {
                _IsAllUsers = value;
                OnPropertyChanged("IsAllUsers", value);
            }
        }

        private string _Enabled;
        [FieldMapping(PropertyName = "Enabled", ColumnName = "Enabled", IsNullable = true, FieldType = FieldType.FString, FieldLength = 10, DefauleValue = "", Remark = "")]
        public string Enabled
        {
            get { return _Enabled; }
            set
            {
                _Enabled = value;
                OnPropertyChanged("Enabled", value);
            }
        }

    }

    /// <summary>
    /// Data access for ZDBWF_TEMPNODEBUSSATT; the given entity's field values serve as the query filter and as the row to save.
    /// </summary>
    public class DAO4ZDBWF_TEMPNODEBUSSATT : EntityHandler<ZDBWF_TEMPNODEBUSSATT>
    {
        /// <summary>
        /// Passes the entity and handler straight to the base constructor and adds no behaviour.
        /// </summary>
        public DAO4ZDBWF_TEMPNODEBUSSATT(ZDBWF_TEMPNODEBUSSATT entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }
}
