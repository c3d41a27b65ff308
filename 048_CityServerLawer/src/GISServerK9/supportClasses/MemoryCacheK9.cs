/*
 * Process-wide cache of the map service dictionary. The first read of mapServerDictionary loads
 * every service through MapServiceInfoManager, later reads return the same instance, and ReLoad
 * drops it so the next read loads again.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using CityServer.DataTypes;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    public class MemoryCacheK9
    {
        #region  get mapServerDictionary and db connection
        private static readonly object m_mapServerDictionaryLocker = new object();
        private static Dictionary<string, MapServiceInfo> m_mapServerDictionary = null;
        public static Dictionary<string, MapServiceInfo> mapServerDictionary
        {
            get
            {
                if (m_mapServerDictionary != null)
                {
                    return m_mapServerDictionary;
                }

                // Threads that find no dictionary queue here, and only the first one loads it. A
                // load that throws leaves an empty dictionary behind.
                lock (m_mapServerDictionaryLocker)
                {
                    if (m_mapServerDictionary == null)
                    {
                        try
                        {
                            var manager = new MapServiceInfoManager();
                            m_mapServerDictionary = manager.LoadAllMapServiceInfoFromConfig();
                        }
                        catch
                        {
                            m_mapServerDictionary = new Dictionary<string, MapServiceInfo>();
                        }
                    }
                }

                return m_mapServerDictionary;
            }
        }

        public static void ReLoad()
        {
            // References taken earlier keep the old dictionary.
            m_mapServerDictionary = null;
        }
        #endregion
    }
}
