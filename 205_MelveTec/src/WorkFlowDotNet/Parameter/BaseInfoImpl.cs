using System.Collections;

namespace MelveTec.WorkFlowDotNet.Parameter
{
    #region class BaseInfoImpl 参数实现父类

    /// <summary>
    /// 参数实现父类
    /// </summary>
    /// <remarks>内部实现维护了一个Hashtable,用以维护参数项 </remarks>
    public class BaseInfoImpl
    {
        /// <summary>
        /// 内部实现维护了一个Hashtable,用以维护参数项
        /// </summary>
        private Hashtable ht = new Hashtable();
        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="key">参数项标识</param>
        /// <returns></returns>
        public object GetParameter(string key)
        {
            // Unknown keys give null, because Hashtable returns null for a missing key.
            return ht[key];
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="key">参数项标识</param>
        /// <param name="val">参数项值</param>
        public void SetParameter(string key, string val)
        { }
    }
    #endregion
}
