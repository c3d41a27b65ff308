/*
 * Builds a GetMap XML fragment from a name and a 64-bit index. Both are set through write-only
 * properties before ToString is called, which produces <GetMap><a>name</a><b>index</b></GetMap>.
 */
using System;
using System.Text;

namespace DORVANIA.EnterpriseLib
{
    class GetMap
    {
        private string m_HDFName;
        public string HDFName
        {
            set { m_HDFName = value; }
        }
        private Int64 m_nIndex;
        public Int64 Index
        {
            set { m_nIndex = value; }
        }

        public override string ToString()
        {
            //<GetMap>
            //<a>String</a>
            //<b>Integer</b>
            //</GetMap>
            StringBuilder sb = new StringBuilder(256);
            sb.Append("<GetMap>");
            sb.Append("<a>");
            // HDFName must be set first, because calling ToString on a null field throws; the
            // index instead defaults to 0.
            sb.Append(m_HDFName.ToString());
            sb.Append("</a><b>");
            sb.Append(m_nIndex.ToString());
            sb.Append("</b></GetMap>");
            return sb.ToString();
        }

        public GetMap()
        {
        }
    }


}
