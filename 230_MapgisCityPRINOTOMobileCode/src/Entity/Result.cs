/*
 * Generic reply envelope returned by every service operation. ResultCode is a status or count
 * whose meaning depends on the operation, ResultMessage carries text including error detail, and
 * resultContent holds the payload as an array of T.
 */
using System;

namespace MapgisCity_PRINOTO_Mobile.Code.Entity
{
    /// <summary>
    /// 返回信息对象
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Result<T>
    {
        /// <summary>
        /// 返回结果代码
        /// </summary>
        public Int32 ResultCode
        {
            get;
            set;
        }
        /// <summary>
        /// 具体信息，当发生错误时存储错误信息
        /// </summary>
        public string ResultMessage
        {
            get;
            set;
        }
        /// <summary>
        /// 返回结果内容
        /// </summary>
        public T[] resultContent
        {
            get;
            set;
        }
    }
}
