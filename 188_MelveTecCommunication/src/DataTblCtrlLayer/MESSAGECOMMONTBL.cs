/*
 * Maps the MESSAGECOMMONTBL table and supplies a data-access class for it. Each row links one
 * receiver code to one message ID. InnerMessageCtrl writes one row per role member when a common
 * message is sent. It deletes a receiver's rows when that receiver reads its common messages, and
 * then removes each returned message that has no link rows left.
 */
using ZalraVia.ORM;
using ZalraVia.ORM.Common;
using ZalraVia.ORM.Mapping;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace MelveTec.Communication.DataTblCtrlLayer
{
    /// <summary>
    ///公共工作消息实体类
    /// </summary>
    [TableMapping(TypeName = "MESSAGECOMMONTBL", TableName = "MESSAGECOMMONTBL", IsTable = true, KeyGenerator = "INTEGER-SEQUENCE-COMPATIBLE")]
    public class MESSAGECOMMONTBL : AbstractEntity
    {

        #region static member

        /// <summary>
        /// Static copy of the table name. InnerMessageCtrl uses it to build its raw DELETE
        /// statement, so it must match the TableName in the mapping attribute.
        /// </summary>
        public static string TableName
        {
            get
            {
                return "MESSAGECOMMONTBL";
            }
        }
        #endregion
        #region Constructors
        public MESSAGECOMMONTBL()
        {
        }
        #endregion
        #region private member
        private long _ID;
        private long _MSGID;
        private string _RECEIVE;
        #endregion

        #region properties
        /// <summary>
        ///主键
        /// </summary>
        [PrimaryKeyMapping(PropertyName = "ID", ColumnName = "ID", FieldType = FieldType.Int, FieldLength = 19, Remark = "主键(主键)")]
        public long ID
        {
            get { return this._ID; }
            // Each setter stores the value first, then passes the property name and the new value
            // to OnPropertyChanged from AbstractEntity.
            set { this._ID = value; OnPropertyChanged("ID", value); }
        }
        /// <summary>
        ///消息编号
        /// </summary>
        [FieldMapping(PropertyName = "MSGID", ColumnName = "MSGID", IsNullable = true, FieldType = FieldType.Int, FieldLength = 19, DefauleValue = "", Remark = "消息编号")]
        public long MSGID
        {
            get { return this._MSGID; }
            set { this._MSGID = value; OnPropertyChanged("MSGID", value); }
        }
        /// <summary>
        ///接收者机构用户代码
        /// </summary>
        [FieldMapping(PropertyName = "RECEIVE", ColumnName = "RECEIVE", IsNullable = true, FieldType = FieldType.VarChar, FieldLength = 50, DefauleValue = "", Remark = "接收者机构用户代码")]
        public string RECEIVE
        {
            get { return this._RECEIVE; }
            set { this._RECEIVE = value; OnPropertyChanged("RECEIVE", value); }
        }
        #endregion

    }
    /// <summary>
    /// Data-access wrapper that pairs one entity instance with a database handler. InnerMessageCtrl
    /// builds a new one for every query, count, save or delete.
    /// </summary>
    public class DAO4MESSAGECOMMONTBL : EntityHandler<MESSAGECOMMONTBL>
    {
        public DAO4MESSAGECOMMONTBL(MESSAGECOMMONTBL entity, IDataBaseHandler handler) : base(entity, handler) { }
    }
}
