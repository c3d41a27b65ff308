/*
 * Dictionary tree node: a parent holds its matching child entries in SubItem, while children's
 * SubItem stays null.
 */
using System.Collections.Generic;

namespace MapgisCity_BRITENIX_GL_Mobile
{
    public class EventType
    {
        public string NODEID { get; set; }

        public string NODENNAME { get; set; }

        public string ORDERID { get; set; }

        public List<EventType> SubItem { get; set; }
    }
}
