/*
 * Wraps a list of any item type with a status, a current page index and a total record count for
 * AJAX replies, and defines that status. Constructors create both the list and the status, so an
 * empty result still serializes with both present.
 */
using System.Collections.Generic;

namespace MapgisCity_BRITENIX_GL
{
    /// <summary>
    /// 数据及状态打包，同时包含operationState和Result[]两部分，用于向AJAX返回带状态信息的数据集
    /// type可表示multiTable时该Result对应的table名，若为singleTable或不需要使用，可忽略
    /// </summary>
    public class Results<T>
    {
        public Results()
        {
            say = new Status();
            getMe = new List<T>();
            // Both counters start at 0; totalRcdNum is set separately and is not derived from
            // getMe.Count.
            currentPageIndex = 0;
            totalRcdNum = 0;
        }

        public Status say
        {
            get;
            set;
        }
        public List<T> getMe
        {
            get;
            set;
        }
        public int currentPageIndex
        {
            get;
            set;
        }
        public int totalRcdNum
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 表示某一 ExcuteResult 的执行状态和相关信息，用于向AJAX返回带状态信息的FALSE或其他
    /// </summary>
    public class Status
    {
        public Status()
        {
            // A new Status holds "0001", which is not one of the single-digit codes documented
            // below, so success must be set explicitly.
            statusCode = "0001";
            errMsg = "";
        }
        /// <summary>
        /// 执行状态码，规定取值：<br />
        /// 	0 -- 成功<br />
        /// 	1 -- 客户端错误或没指定(getMe字段未定义)<br />
        /// 	2 -- 服务器端操作失败<br />
        /// </summary>
        public string statusCode
        {
            get;
            set;
        }

        /// <summary>
        /// 错误信息描述。当statucCode!=0时，该字段可用于填写详细错误信息
        /// </summary>
        public string errMsg
        {
            get;
            set;
        }
    }
}
