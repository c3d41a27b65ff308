/*
 * Defines a database exception that carries a DBExceptionType, which says whether the database or
 * the application side is out of date. The caller picks the type when constructing the exception
 * and can read or change it later through Type.
 */
using System;

namespace MelveTec.UI.Exceptions
{
    /// <summary>
    /// 数据库发生的异常
    /// </summary>
    public class DBException : Exception
    {
        private DBExceptionType m_type;
        public DBExceptionType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public DBException(DBExceptionType type)
        {
            m_type = type;
        }

        #region 数据库异常类型
        public enum DBExceptionType : int
        {
            /// <summary>
            /// 数据库版本过期，要求升级应用程序
            /// </summary>
            DBNeedUpgrade,

            /// <summary>
            /// 应用程序版本过期，要求升级数据库
            /// </summary>
            ApplicationNeedUpgrad
        }
        #endregion

        private const string ApplicationNeedUpgrad = "ApplicationNeedUpgrad";
        private const string DBNeedUpgrade = "DBNeedUpgrade";
    }
}
