/*
 * Serializable pair of URL patterns for address rewriting. LookFor holds the pattern matched
 * against incoming request URLs, and SendTo holds the internal URL that the request is rewritten
 * to.
 */
using System;

namespace MelveTec.UI.EbpAdapt.Rewriter
{
    /// <summary>
    /// 地址重写规则对象
    /// </summary>
    [Serializable]
    public class RewriterRule
    {
        private string _lookFor;
        private string _sendTo;

        /// <summary>
        /// 外部请求的Url地址规则
        /// </summary>
        public string LookFor
        {
            get { return _lookFor; }
            set { _lookFor = value; }
        }

        /// <summary>
        /// 重写请求后内部对应的Url地址规则
        /// </summary>
        public string SendTo
        {
            get { return _sendTo; }
            set { _sendTo = value; }
        }
    }
}
