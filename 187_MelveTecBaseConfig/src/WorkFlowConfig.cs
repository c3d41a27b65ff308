/*
 * Exposes four workflow settings as static properties, each read once from Config.Instance under
 * the WorkFlow type and then kept for the life of the process. Every getter follows the same
 * double-checked pattern: a quick check of its backing field, then a second check inside a lock on
 * one shared object before the value is loaded.
 */
namespace MelveTec.BaseConfig
{
    /// <summary>
    /// 工作流配置操作类
    /// </summary>
    public class WorkFlowConfig : Config
    {
        /// <summary>
        /// Null means not yet loaded. Once loaded, a field is never null again, because GetValue
        /// turns a missing setting into an empty string, so a missing value is also cached and
        /// never looked up again.
        /// </summary>
        private static string m_CaseNoTailMinLength = null;
        private static string m_DefaultCaseState = null;
        private static string m_SextionchiefGroupCode = null;
        private static string m_CreateCaseManGroupCode = null;

        /// <summary>
        /// 案件编号末尾最小长度
        /// </summary>
        public static string CaseNoTailMinLength
        {
            get
            {
                // This unlocked check serves every later call without taking the lock.
                if (m_CaseNoTailMinLength != null)
                    return m_CaseNoTailMinLength;
                lock (lockObj)
                {
                    //双锁检查
                    if (m_CaseNoTailMinLength != null)
                        return m_CaseNoTailMinLength;
                    m_CaseNoTailMinLength = GetValue("CaseNoTailMinLength");
                }
                return m_CaseNoTailMinLength;
            }
        }

        /// <summary>
        /// 案件初始状态Guid
        /// </summary>
        public static string DefaultCaseState
        {
            get
            {
                if (m_DefaultCaseState != null)
                    return m_DefaultCaseState;
                lock (lockObj)
                {
                    //双锁检查
                    if (m_DefaultCaseState != null)
                        return m_DefaultCaseState;
                    m_DefaultCaseState = GetValue("DefaultCaseState");
                }
                return m_DefaultCaseState;
            }
        }

        /// <summary>
        /// 科长组Code
        /// </summary>
        public static string SextionchiefGroupCode
        {
            get
            {
                if (m_SextionchiefGroupCode != null)
                    return m_SextionchiefGroupCode;
                lock (lockObj)
                {
                    //双锁检查
                    if (m_SextionchiefGroupCode != null)
                        return m_SextionchiefGroupCode;
                    m_SextionchiefGroupCode = GetValue("SextionchiefGroupCode");
                }
                return m_SextionchiefGroupCode;
            }
        }


        /// <summary>
        /// 业务员组Code
        /// </summary>
        public static string CreateCaseManGroupCode
        {
            get
            {
                if (m_CreateCaseManGroupCode != null)
                    return m_CreateCaseManGroupCode;
                lock (lockObj)
                {
                    //双锁检查
                    if (m_CreateCaseManGroupCode != null)
                        return m_CreateCaseManGroupCode;
                    m_CreateCaseManGroupCode = GetValue("CreateCaseManGroupCode");
                }
                return m_CreateCaseManGroupCode;
            }
        }

        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <param name="KeyName"></param>
        /// <returns></returns>
        private static string GetValue(string KeyName)
        {
            // A null from GetConfigValue becomes an empty string, and that non-null result is what
            // marks a property as loaded.
            string strConfig = Config.Instance.GetConfigValue(Config.ConfigType.WorkFlow, KeyName);
            return strConfig == null ? "" : strConfig;
        }

        /// <summary>
        /// One lock object is shared by all four properties, so while one setting is loading, a
        /// first load of any other waits.
        /// </summary>
        private static object lockObj = new object();
    }
}
