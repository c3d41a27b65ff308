/*
 * Holds the shared IConfigFileLoader and creates a DefaultConfigFileLoader on first access when
 * none is set; setting null brings that default back. DefaultConfig reads Loader while it is being
 * built, so a replacement must be set before that.
 */
namespace ZalraVia.Configuration.XmlLoader
{
    public class ConfigFileLoaderManager
    {
        private static IConfigFileLoader m_loader;

        public static IConfigFileLoader Loader
        {
            
            get
            {
                if (m_loader == null)
                {
                    m_loader = new DefaultConfigFileLoader();
                }
                return m_loader;
            }
        }
        /// <summary>
        /// 设置配置文件的读取器
        /// </summary>
        public static void SetConfigFileLoader(IConfigFileLoader loader)
        {
            m_loader = loader; 
        }
    }
}
