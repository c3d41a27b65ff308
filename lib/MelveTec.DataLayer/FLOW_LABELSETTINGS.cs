/*
 * Maps a row of FLOW_LABELSETTINGS to an entity and pairs it with a data access class. The four
 * properties follow their attribute mappings, with ID0 as the key. Each setter stores its value,
 * then reports the property name and the new value through OnPropertyChanged.
 * DAO4FLOW_LABELSETTINGS hands the entity and a database handler to EntityHandler, which runs the
 * queries and saves.
 */
using System;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowExtend.DataLayer
{
    /// <summary>
    /// Which label (FLOW_LABEL) a user put on a case.
    /// </summary>
    [TableMapping(TypeName = "FLOW_LABELSETTINGS", TableName = "FLOW_LABELSETTINGS", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    public class FLOW_LABELSETTINGS : AbstractEntity
    {
        /// <summary>
        /// Returns the same name as the mapping's TableName, for code that needs it without reading
        /// attributes.
        /// </summary>
        public static string TableName { get { return "FLOW_LABELSETTINGS"; } }

        public FLOW_LABELSETTINGS()
        {
        }

        /// <summary>
        /// The value of a new key comes from the KeyGenerator named in the table mapping.
        /// </summary>
        private int _ID0;
        [PrimaryKeyMapping(PropertyName = "ID0", ColumnName = "ID0", FieldType = FieldType.FT_INT, FieldLength = 10, Remark = "")]
        public int ID0
        {
            get { return _ID0; }
            set
            {
                _ID0 = value;
                OnPropertyChanged("ID0", value);
            }
        }

        private string _AnJianBianHao;
        [FieldMapping(PropertyName = "AnJianBianHao", ColumnName = "案件编号", IsNullable = true, FieldType = FieldType.FT_VARCHAR, FieldLength = 100, DefauleValue = "", Remark = "")]
        public string AnJianBianHao
        {
            get { return _AnJianBianHao; }
            set
            {
                _AnJianBianHao = value;
                OnPropertyChanged("AnJianBianHao", value);
            }
        }

        private int _BiaoQianID;
        /// <summary>
        /// The mapping allows NULL, but the property is a plain int, so it reads 0 until it is set.
        /// </summary>
        [FieldMapping(PropertyName = "BiaoQianID", ColumnName = "标签ID", IsNullable = true, FieldType = FieldType.FT_INT, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int BiaoQianID
        {
            get { return _BiaoQianID; }
            set
            {
                _BiaoQianID = value;
                OnPropertyChanged("BiaoQianID", value);
            }
        }

        private int _YongHuID;
        /// <summary>
        /// Like BiaoQianID, this reads 0 until it is set, though the column may be NULL.
        /// </summary>
        [FieldMapping(PropertyName = "YongHuID", ColumnName = "用户ID", IsNullable = true, FieldType = FieldType.FT_INT, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int YongHuID
        {
            get { return _YongHuID; }
            set
            {
                _YongHuID = value;
                OnPropertyChanged("YongHuID", value);
            }
        }

    }

    /// <summary>
    /// Data access for FLOW_LABELSETTINGS; the given entity's field values serve as the query filter and as the row to save.
    /// </summary>
    public class DAO4FLOW_LABELSETTINGS : EntityHandler<FLOW_LABELSETTINGS>
    {
        /// <summary>
        /// Passes both arguments straight to EntityHandler and adds no members of its own.
        /// </summary>
        public DAO4FLOW_LABELSETTINGS(FLOW_LABELSETTINGS entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }
}
