/*
 * Binds the DBBase table helpers to ConfigInfo. Table names are resolved with the configured
 * server type and Oracle owner. Table structures and entity base classes use
 * ConfigInfo.DATASERVER_TYPE unless a server type is passed explicitly.
 */
using MelveTec.DBBase;
using MelveTec.Utility;

namespace MelveTec.WebSysModule
{
	#region TblStruHelper
	/// <summary>
	/// 表名辅助类
	/// </summary>
	public abstract class TblStruHelper:BaseTblStruHelper
	{
        static public string GetTableName(string TblName)
        {
            // Reads the server type and Oracle owner from ConfigInfo on every call.
            return GetTableName(ConfigInfo.DATASERVER_TYPE, TblName, ConfigInfo.ORACLE_DBOWNER);
        }
		protected TblStruHelper()
		{
		}
        static public string InvalidDateTimeExpress
        {
            get
            {
                return Resource.InvalidDateTimeExpress;
            }
        }
    }
    #endregion

    /// <summary>
    /// 后台程序实体类的基类
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    abstract public class WebBaseTable:BaseTableClass
    {
		#region tblStru
		/// <summary>
		/// Replaces the base TblStru with a version whose parameterless constructor uses the
		/// configured server type.
		/// </summary>
		public class TblStru:BaseTableClass.TblStru
        {
            public TblStru()
                : base(ConfigInfo.DATASERVER_TYPE)
            {
            }
            public TblStru(DataServerType DbType): base(DbType)
            {
            }
        }
		#endregion
		protected WebBaseTable()
		{
		}
		/// <summary>
		/// 不允许从没有继承过来的类进行访问
		/// </summary>
		protected WebBaseTable(bool isNewRecord, string connectionString):
			base(isNewRecord, connectionString, ConfigInfo.DATASERVER_TYPE)
		{
		}
		/// <summary>
		/// 不允许从没有继承过来的类进行访问
		/// </summary>
        protected WebBaseTable(bool isNewRecord, string connectionString, DataServerType DbType):
			base(isNewRecord, connectionString, DbType)
		{
		}
    }
}
