/*
 * Hands out shared objects either as remoting proxies or as instances built locally, and registers
 * server types. GetObject checks a cache keyed by type name, then uses DistributeSetting to choose
 * between connecting to a remote address and calling the subclass's CreateLocalObject, and caches
 * the result either way. RegisterObjects is the server-side hook that calls ReisteOneRemoteObjects
 * once for each type.
 */
using System;
using System.Collections;


using System.Runtime.Remoting;
using System.Threading;

namespace MelveTec.Distribute
{
    public abstract class DistributeAbstractFactory
    {
        /// <summary>
        /// Maps a type's simple Name to the object returned for it, so types with the same Name in
        /// different namespaces share one entry; entries are never removed.
        /// </summary>
        private Hashtable g_ht = new Hashtable();
        /// <summary>
        /// 创建本地对象
        /// </summary>
        /// <returns></returns>
        protected abstract object CreateLocalObject(Type tObj);

        protected object GetObject(Type tObj, bool reuse)
        {
            //先在本地查找
            string strName = tObj.Name;
            object obj = g_ht[strName];

            if (obj != null)
                return obj;

            if (DistributeSetting.GetInstance().isRemote())
            {
                // The URI is the configured service address plus "/" and the type name, which
                // matches the name ReisteOneRemoteObjects publishes each type under.
                obj = Activator.GetObject(tObj, DistributeSetting.GetInstance().GetRemoteAddr(strName));

                if (obj == null)
                {
                    throw new ApplicationException("连接到应用服务器出错");
                }

                Monitor.Enter(g_ht);
                try
                {
                    g_ht[strName] = obj;
                }
                finally
                {
                    Monitor.Exit(g_ht);
                }
                return obj;
            }

            obj = CreateLocalObject(tObj);
            Monitor.Enter(g_ht);
            try
            {
                g_ht[strName] = obj;
            }
            finally
            {
                Monitor.Exit(g_ht);
            }

            return obj;
        }

        #region 服务端的公共支持
        public abstract bool RegisterObjects();

        protected bool ReisteOneRemoteObjects(Type tType, bool bIsSingleton)
        {
            if (bIsSingleton)
            {
                RemotingConfiguration.RegisterWellKnownServiceType(tType, tType.Name, WellKnownObjectMode.Singleton);
            }
            else
            {
                RemotingConfiguration.RegisterWellKnownServiceType(tType, tType.Name, WellKnownObjectMode.SingleCall);
            }
            return true;
        }
        #endregion
    }
}
