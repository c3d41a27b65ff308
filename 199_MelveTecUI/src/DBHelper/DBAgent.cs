/*
 * Obsolete static data-access facade whose members no longer touch a database. Every query and
 * execute method throws NotSupportedException, and the connection properties report false or empty
 * values. The name helpers hand back their input unchanged. The type is marked obsolete as an
 * error, so any reference to it outside other obsolete code fails to compile.
 */
using System;
using System.Collections;
using System.Data;
using ZalraVia.Configuration;
using MelveTec.UI.Framework;

namespace MelveTec.UI.DBHelper
{
    /// <summary>
    /// 数据访问执行者，向外输出数据库访问统一门面，内部实现为定制的SQL优先DBHelper。
    /// 所有接口兼容Egov2.0，某些传统用法不再推荐，迁移时相关细节请注意了。
    /// <para>此类型已经过时，请使用此UI/eGovernmental.net/Membership/DBHelper/DBAgent.cs中相应类型代替。</para>
	/// </summary>
    [Obsolete("本类型已经过时",true)]
    public class DBAgent
    {
        #region static 基本属性
        /// <summary>
        /// Both database-kind flags are false, so callers that branch on them take neither
        /// database-specific path.
        /// </summary>
        public static bool DBIsOracle { get { return false; } }
        public static bool DBIsSQLServer { get { return false; } }
        public static string Connection_String { get { return ""; } }
        public static string Oracle_DBOwner { get { return ""; } }
        #endregion

        public static DataSet GetDataSetBy(string SQL)
        {
            throw new NotSupportedException("本方法不再被支持");
        }

        public static int ExecuteNonQuery(string SQL)
        {
            throw new NotSupportedException("本方法不再被支持");
        }

        [Obsolete("本方法已经废除", true)]
        public static object ExecuteScalarBase(string SQL)
        {
            throw new NotSupportedException("本方法不再被支持");
        }

        public static bool DeleteBase(string tblName, string Keyword, string KeywordValue)
        {
            throw new NotSupportedException("本方法不再被支持");
        }

        /// <summary>
        /// 这个方法涉及值传输区域安全问题，已经推荐不使用。
        /// <para>由于值传区域在安全中心类型中已经过时，因此本方法已经废除</para>
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="ht"></param>
        /// <param name="filterColumnName"></param>
        /// <returns></returns>
        [Obsolete("本方法已经废除", true)]
        public static bool SaveData(string tableName, Hashtable ht, string filterColumnName)
        {
            throw new NotSupportedException("本方法不再被支持");
        }

        #region ExecuteReader & ExecuteNonQuery & ExecuteQuery
        [Obsolete("本方法已经废除", true)]
        public static IDataReader ExecuteReader(string Sql, params IDataParameter[] commandParameters)
        {
            throw new NotSupportedException("本方法不再被支持");
        }

        [Obsolete("本方法已经废除", true)]
        public static string GetAdaptParameter(string paraName)
        {
            // Always returns "?", whatever name is passed.
            return "?";
        }


        /// <summary>
        /// Returns the field name as given, with no quoting or prefix added.
        /// </summary>
        public static string FixFieldNameInSql(string fieldName)
        {
            return fieldName;
        }

        public static string FixTableName(string TblName)
        {
            return TblName;
        }
        [Obsolete("本方法已经废除", true)]
        public static int ExecuteNonQuery(string Sql, params IDataParameter[] commandParameters)
        {
            throw new NotSupportedException("本方法不再被支持");
        }

        [Obsolete("本方法已经废除", true)]
        public static int ExecuteQuery(out DataSet Ds, string Sql, params IDataParameter[] commandParameters)
        {
            // The out parameter must be assigned before the throw for the method to compile.
            Ds = null;
            throw new NotSupportedException("本方法不再被支持");
        }
        #endregion



    }
}
