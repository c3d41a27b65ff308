/*
 * Plain classes without serialization attributes. SCJingSai holds a name and a list of
 * SCDanHaoItem, and each item's three strings are set by one of its constructors.
 */
using System.Collections.Generic;

namespace CityServer.IntegratedServer
{
    public class SCJingSai
    {
        public string xingming;

        /// <summary>
        /// The empty constructor leaves items null, so the list must be assigned before anything is
        /// added.
        /// </summary>
        public List<SCDanHaoItem> items;

        public SCJingSai()
        {

        }

    }

    public class SCDanHaoItem
    {
        public string danhaoxiang;

        public string zonghao;

        public string danhaoliang;

        public SCDanHaoItem()
        {

        }

        public SCDanHaoItem(string dhx)
        {
            danhaoxiang = dhx;
        }

        public SCDanHaoItem(string dhx, string zh, string dh)
        {
            danhaoxiang = dhx;
            zonghao = zh;
            danhaoliang = dh;
        }
    }
}
