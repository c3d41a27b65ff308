/*
 * Maps rows of table ZdBwf_tempRight to an entity with an integer UID primary key and three
 * nullable columns: NodeAttribleId, GrantType and GrantObjId. Each property setter stores its
 * value and then calls OnPropertyChanged with the property name and the new value.
 * DAO4ZDBWF_TEMPRIGHT pairs an instance with an IDataBaseHandler so the row can be read or written
 * by key.
 */
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping.AttrMapping;

namespace MelveTec.DataTblCtrlLayer
{
    /// <summary>
    /// Entity for ZdBwf_tempRight.
    /// </summary>
    [TableMapping(TypeName = "ZDBWF_TEMPRIGHT", TableName = "ZdBwf_tempRight", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    public class ZDBWF_TEMPRIGHT : AbstractEntity
    {		
	    /// <summary>
	    /// The constructor sets nothing, so on a new instance the int fields are 0 and _GrantObjId
	    /// is null until a setter runs.
	    /// </summary>
	    private int _UID;
        private int _NodeAttribleId;
        private int _GrantType;
        private string _GrantObjId;
	    /// <summary>
        /// Table name on which the properties of the class are persisted.
        /// </summary>
        public static string TableName
        {
            get
            {
        	    // Returns the same table name as the TableMapping attribute; the two must be
        	    // changed together.
        	    return "ZdBwf_tempRight";
            }
        }

	    public ZDBWF_TEMPRIGHT()
	    {				
        }


		/// <summary>
        /// Primary key
		/// </summary>
        [PrimaryKeyMapping(PropertyName = "UID", ColumnName = "UID", FieldType = ZalraVia.ORM.Mapping.FieldType.FInteger, FieldLength = 10, Remark = "")]
		public int UID
        {
            get
            {
                return _UID;
            }
            set
            {
                // The field is assigned before OnPropertyChanged runs, so the notification goes
                // out with the new value already stored; the other three setters keep the same
                // order.
                _UID = value;
                OnPropertyChanged("UID", value);
        	    }
        }
	
        /// <summary>
	    ///  节点属性ID
        /// </summary>
        [FieldMapping(PropertyName = "NodeAttribleId", ColumnName = "nodeAttribleId", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.FInteger, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int NodeAttribleId
        {
            get
            {
                return _NodeAttribleId;
            }
            set
            {
                _NodeAttribleId = value;
                OnPropertyChanged("NodeAttribleId", value);
        	    }
        }
	
        /// <summary>
	    ///  权限类型
        /// </summary>
        [FieldMapping(PropertyName = "GrantType", ColumnName = "GrantType", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.FInteger, FieldLength = 10, DefauleValue = "", Remark = "")]
        public int GrantType
        {
            get
            {
                return _GrantType;
            }
            set
            {
                _GrantType = value;
                OnPropertyChanged("GrantType", value);
        	    }
        }
	
        /// <summary>
	    ///  授权对象ID
        /// </summary>
        [FieldMapping(PropertyName = "GrantObjId", ColumnName = "GrantObjId", IsNullable = true, FieldType = ZalraVia.ORM.Mapping.FieldType.FString, FieldLength = 50, DefauleValue = "", Remark = "")]
        public string GrantObjId
        {
            get
            {
                return _GrantObjId;
            }
            set
            {
                // GrantObjId is the only string column, mapped with a length of 50.
                _GrantObjId = value;
                OnPropertyChanged("GrantObjId", value);
        	    }
        }
    }
}
