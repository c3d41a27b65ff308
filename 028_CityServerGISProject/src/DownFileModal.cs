/*
 * Plain field holder for a type, an export parameter string, a pojNos string list and a noFile
 * flag.
 */
using System.Collections.Generic;

namespace CityServer.GISProject
{
    public class DownFileModal
    {
        #region 字段

        public string type;
        public string exportParams;
        public List<string> pojNos;
        public bool noFile;

        #endregion
    }
}
