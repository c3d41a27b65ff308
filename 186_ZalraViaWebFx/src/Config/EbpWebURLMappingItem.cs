/*
 * Holds one URL mapping from a source to a destination, and whether that mapping is a redirect.
 */
namespace ZalraVia.WebFx.Config
{
    /// <summary>
    /// URL映射体 定义
    /// </summary>
    public class EbpWebURLMappingItem
    {
        private string m_source;
        private string m_destination;
        private bool m_redirect;

        public EbpWebURLMappingItem(string src,string des,string redirectType)
        {
            this.m_source = src;
            this.m_destination = des;
            // This is a redirect only when redirectType equals "redirect", ignoring case. For
            // example, "Redirect" gives true, while "rewrite" or null gives false.
            this.m_redirect =  string.Compare("redirect",redirectType,true)==0;
        }

        public string Source
        {
            get
            {
                return m_source;
            }
        }

        public string Destination
        {
            get
            {
                return m_destination;
            }
        }

        public bool IsRedirect
        {
            get
            {
                return this.m_redirect;
            }
        }
    }
}
