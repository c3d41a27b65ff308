/*
 * Holds one process-wide IResourceLoader that callers can replace through the setter.
 */
using ZalraVia.Commons.Resource.Implement;

namespace ZalraVia.Commons.Resource
{
    /// <summary>
    /// 用于添加
    /// </summary>
    public class GlobalResourceLoader
    {
        private static IResourceLoader m_ResourceLoader = null;

        public static IResourceLoader ResourceLoader
        {
            get
            {
                // When nothing is set, or null was assigned, the next read creates a default
                // ResourceLoader.
                if (m_ResourceLoader == null)
                {
                    m_ResourceLoader = new ResourceLoader();
                }
                return m_ResourceLoader;
            }
            set { m_ResourceLoader = value; }
        }
    }


}
