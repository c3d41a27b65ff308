/*
 * Hands out the query, store and runtime membership implementations, each built around the
 * caller's IDataBaseHandler and returned only through its interface. The factory keeps no state,
 * so every call creates a new object, and the three objects share nothing except the handler
 * passed in. Each method rejects a null handler with ArgumentNullException before constructing
 * anything, so no implementation ever receives a null handler from here.
 */
using System;

using ZalraVia.QuickDataBase;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.Membership
{
    public class MembershipContext
    {
        #region 创建含有构建应用程序视图的对象

        /// <summary>
        /// 创建MembershipQuery对象
        /// </summary>
        /// <param name="handler">数据库操作类对象</param>
        /// <returns>包含构建应用程序视图的信息</returns>
        /// <example>
        /// MembershipContext context = new MembershipContext();
        /// MembershipQuery query     = context.CreateMembershipQuery(handler);
        /// </example>
        public IMembershipQuery CreateMembershipQuery(IDataBaseHandler handler)
        {
            // The exception is thrown without a parameter name, so its message does not say which
            // argument was null.
            if (handler == null)
                throw new ArgumentNullException();
            return new MelveTec.Membership.Implements.MembershipQuery(handler);
        }

        /// <summary>
        /// 创建MembershipStore对象
        /// </summary>
        /// <param name="handler">数据库操作类对象</param>
        /// <returns>构建应用程序视图的数据存储对象</returns>
        /// <example>
        /// MembershipContext context = new MembershipContext();
        /// MembershipStore    store  = context.CreateMembershipStore(handler);
        /// </example>
        public IMembershipStore CreateMembershipStore(IDataBaseHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException();
            return new MelveTec.Membership.Implements.MembershipStore(handler);
        }

        /// <summary>
        /// 创建MembershipRuntime对象
        /// </summary>
        /// <param name="handler">数据获取的对象</param>
        /// <returns>构建应用程序视图对象</returns>
        /// <example>
        /// MembershipContext context = new MembershipContext();
        /// MembershipRuntime   store = context.CreateMembershipRuntime(handler);
        /// </example>
        public IMembershipRuntime CreateMembershipRuntime(IDataBaseHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException();
            return new MelveTec.Membership.Implements.MembershipRuntime(handler);
        }

        #endregion
    }
}
