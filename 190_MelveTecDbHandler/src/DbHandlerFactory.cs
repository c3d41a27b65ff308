/*
 * Hands out DistributeDbHandle objects through a single shared factory that is built on first
 * access. DbHandleObject requests the handle type from the inherited GetObject. CreateLocalObject
 * builds the handle directly when a local instance is needed. RegisterObjects registers the same
 * type with the remote services.
 */
using System;


using MelveTec.Distribute;

namespace MelveTec.DbHandler
{
    public class DbHandlerFactory:DistributeAbstractFactory
    {
        /// <summary>
        /// 局部对象，可以本地创建的类,返回Object
        /// </summary>
        protected override object CreateLocalObject(Type tObj)
        {
            if (tObj == typeof(DistributeDbHandle))
                return new DistributeDbHandle();
            // Every other type is rejected, so each new type this factory serves needs its own
            // branch here and in RegisterObjects.
            throw new NotSupportedException("不支持的类型" + tObj.ToString());
        }

        protected static DistributeAbstractFactory g_factory = null;
        
        /// <summary>
        /// 单一实例，最好程序开始是BindRemoteServer()
        /// </summary>
        public static DbHandlerFactory Instance
        {
            get
            {
                if (g_factory == null)
                    g_factory = new DbHandlerFactory();
                return (DbHandlerFactory)g_factory;
            }
        }

        public DistributeDbHandle DbHandleObject
        {
            get
            {
                object obj = GetObject(typeof(DistributeDbHandle), true);
                // The cast assumes GetObject returns a DistributeDbHandle when asked for that
                // type.
                return (DistributeDbHandle)obj;
            }
        }

        /// <summary>
        /// 向每个远程服务注册对象
        /// </summary>
        public override bool RegisterObjects()
        {

            ReisteOneRemoteObjects(typeof(DistributeDbHandle), true);
            return true;
        }
    }
}
