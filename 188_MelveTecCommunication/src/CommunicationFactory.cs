/*
 * Hands out a shared InnerMessage. The static Instance property creates the factory on first use.
 * InnerMessageObject then asks GetObject, which builds the object once through CreateLocalObject,
 * stores it in a hashtable and returns that stored copy on every later call.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using ZalraVia.QuickDataBase;
using ZalraVia.DbConfiguration;

namespace MelveTec.Communication
{
    public class CommunicationFactory
    {
        protected static CommunicationFactory g_factory = null;
        /// <summary>
        /// Cache of created objects keyed by the type's short Name. A missing key reads as null,
        /// which is what triggers creation in GetObject.
        /// </summary>
        private Hashtable m_ObjHash = new Hashtable();

        public CommunicationFactory()
        {
        }
        public static CommunicationFactory Instance
        {
            get
            {
                if (g_factory == null)
                    g_factory = new CommunicationFactory();
                return g_factory;
            }
        }
        public InnerMessage InnerMessageObject
        {
            get
            {
                object obj = GetObject(typeof(InnerMessage), true);
                return (InnerMessage)obj;
            }
        }

        private object GetObject(Type type, bool reuse)
        {
            object theObj = m_ObjHash[type.Name];
            if (theObj == null)
            {
                theObj = CreateLocalObject(type);
                m_ObjHash[type.Name] = theObj;
            }
            return theObj;
        }

        protected object CreateLocalObject(
            Type tObj)
        {
            if (tObj == typeof(InnerMessage))
            {
                // The handler is read from the DbConfigInfo database context only when the object
                // is first built. Because the object is then cached, later replacing that
                // context's handler does not reach it.
                IDataBaseHandler handler = DbConfigInfo.Instance.DataBaseContext.Handler;
                return new InnerMessage(handler);
            }
            else
            {
                // Any type other than InnerMessage is rejected, and the message ends with the
                // type's name.
                throw new System.NotSupportedException("不支持的类型" + tObj.ToString());
            }
        }
    }
}
