/*
 * Holds the settings of one filter: name, type, URL pattern, order index, an optional handler and
 * a dispatcher list. It implements IComparable so that sorting a list of these configs puts them
 * in ascending order of their order index.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace ZalraVia.WebFx.Config
{
    public class EbpWebFilterConfig:IComparable<EbpWebFilterConfig>
    {
        private String m_FilterName;
        private String m_FilterType;
        private String m_UrlPattern;
        /// <summary>
        /// The handler is the only value that can be set after construction; the name, type,
        /// pattern and order are fixed by the constructor.
        /// </summary>
        private IHttpHandler m_FilterHandler;
        private int m_OrderIndex = 0;
        private List<String> m_Dispatchers = new List<string>();

        public String FilterName {
            get { return m_FilterName; }
        }
        public String FilterType
        {
            get { return m_FilterType; }
        }
        public String UrlPattern
        {
            get { return m_UrlPattern; }
        }
        public IHttpHandler HttpHandler
        {
            get { return m_FilterHandler; }
            set { m_FilterHandler = value; }
        }
        public List<String> Dispatchers {
            get { return m_Dispatchers; }
        }
        public int Order {
            get { return m_OrderIndex; }
        }

        public EbpWebFilterConfig(String filterName, String filterType, String urlPattern, int order)
        {
            m_FilterName = filterName;
            m_FilterType = filterType;
            m_UrlPattern = urlPattern;
            m_OrderIndex = order;
        }

        private void AddDispatcher(String disp){
            m_Dispatchers.Add(disp);
        }

        public int CompareTo(EbpWebFilterConfig other)
        {
            // Subtracts the two order indexes, so a negative result places this config first. For
            // example, orders 3 and 5 give -2, so the config with order 3 sorts ahead; equal
            // orders give 0. The other config must not be null.
            return m_OrderIndex - other.Order;
        }
    }
}
