/*
 * Describes the SYSDATADICTIONARY table as an entity of integer-keyed nodes and gives it a DAO
 * built on EntityHandler. Each property setter stores its value and reports the change under the
 * same name as its mapping's PropertyName. The tree shape comes only from PARENTID values pointing
 * at other rows' NODEID.
 */
using System;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.WebComponents.DataLayer
{
    /// <summary>
    /// The data dictionary tree: each node points at its parent (PARENTID, -1 for a root).
    /// </summary>
    [TableMapping(TypeName = "SYSDATADICTIONARY", TableName = "SYSDATADICTIONARY", IsTable = true, KeyGenerator = "LOCAL")]
    public class SYSDATADICTIONARY : AbstractEntity
    {
        /// <summary>
        /// Same string as the TableMapping attribute's TableName; change both together.
        /// </summary>
        public static string TableName { get { return "SYSDATADICTIONARY"; } }

        public SYSDATADICTIONARY()
        {
        }

        private int _NODEID;
        /// <summary>
        /// Integer key column; the class's KeyGenerator setting (LOCAL) applies to it.
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "NODEID", ColumnName = "NODEID", FieldType = FieldType.Integer, FieldLength = 10, Remark = "")]
        public int NODEID
        {
            get { return _NODEID; }
            set
            {
                _NODEID = value;
                OnPropertyChanged("NODEID", value);
            }
        }

        private int _PARENTID;
        /// <summary>
        /// A node's children are the rows whose PARENTID equals its NODEID, so changing a NODEID
        /// strands its children unless their PARENTID is updated too.
        /// </summary>
        [FieldMapping(PropertyName = "PARENTID", ColumnName = "PARENTID", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int PARENTID
        {
            get { return _PARENTID; }
            set
            {
                _PARENTID = value;
                OnPropertyChanged("PARENTID", value);
            }
        }

        private string _NODENAME;
        /// <summary>
        /// NODENAME and NODEVALUE are VARCHAR columns of up to 255 characters, unlike the nvarchar
        /// text columns of MF_WSAttachment.
        /// </summary>
        [FieldMapping(PropertyName = "NODENAME", ColumnName = "NODENAME", IsNullable = true, FieldType = FieldType.VARCHAR, FieldLength = 255, DefauleValue = "", Remark = "")]
        public string NODENAME
        {
            get { return _NODENAME; }
            set
            {
                _NODENAME = value;
                OnPropertyChanged("NODENAME", value);
            }
        }

        private string _NODEVALUE;
        [FieldMapping(PropertyName = "NODEVALUE", ColumnName = "NODEVALUE", IsNullable = true, FieldType = FieldType.VARCHAR, FieldLength = 255, DefauleValue = "", Remark = "")]
        public string NODEVALUE
        {
            get { return _NODEVALUE; }
            set
            {
                _NODEVALUE = value;
                OnPropertyChanged("NODEVALUE", value);
            }
        }

        private int _ORDERID;
        /// <summary>
        /// An integer kept with each node; like the other non-key columns, it is nullable in the
        /// table.
        /// </summary>
        [FieldMapping(PropertyName = "ORDERID", ColumnName = "ORDERID", IsNullable = true, FieldType = FieldType.Integer, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int ORDERID
        {
            get { return _ORDERID; }
            set
            {
                _ORDERID = value;
                OnPropertyChanged("ORDERID", value);
            }
        }

    }

    /// <summary>
    /// Data access for SYSDATADICTIONARY; the given entity's field values serve as the query filter and as the row to save.
    /// </summary>
    public class DAO4SYSDATADICTIONARY : EntityHandler<SYSDATADICTIONARY>
    {
        /// <summary>
        /// Passes the entity and handler to EntityHandler unchanged.
        /// </summary>
        public DAO4SYSDATADICTIONARY(SYSDATADICTIONARY entity, IDataBaseHandler handler)
            : base(entity, handler)
        {
        }
    }
}
