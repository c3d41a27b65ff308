/*
 * Keeps one application-wide error object in a lazily created shared instance. SetAppException
 * stores it, GetAppException returns the last stored value or null, and DisposeAppException clears
 * it.
 */
using System;

namespace MelveTec.UI.Exceptions
{
    public class ExceptionManager
    {
        static ExceptionManager m_ExceptionManager;
        public static ExceptionManager Instance
        {
            get
            {
                if (m_ExceptionManager == null)
                    m_ExceptionManager = new ExceptionManager();
                return m_ExceptionManager;
            }
        }

        ExceptionManager()
        { }

        /// <summary>
        /// A single slot shared by every caller of Instance; each set replaces the earlier value,
        /// and any object type is accepted.
        /// </summary>
        private object m_SysError;
        /// <summary>
        /// 设置系统错误
        /// </summary>
        /// <param name="Exception"></param>
        public void SetAppException(object Exception)
        {
            m_SysError = Exception;
        }

        /// <summary>
        /// 得到系统错误
        /// </summary>
        /// <returns></returns>
        public object GetAppException()
        {
            return m_SysError;
        }

        /// <summary>
        /// 释放为系统错误分配的空间
        /// </summary>
        public void DisposeAppException()
        {
            m_SysError = null;
        }
    }
}
