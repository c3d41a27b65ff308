/*
 * Keeps static DataTables and int-keyed dictionaries of DataTables for the whole process, each
 * created empty at type load, so every caller reads and fills the same shared instances.
 */
namespace CityServer.Lawer.GISServerK9
{
    using System.Collections.Generic;
    using System.Data;

    public class SHDataCatch
    {
        public static DataTable FCLS = new DataTable();
        /// <summary>
        /// These dictionaries start with no entries, so an indexer lookup throws until a table is
        /// added under that key.
        /// </summary>
        public static Dictionary<int, DataTable> MADic = new Dictionary<int, DataTable>();
        public static Dictionary<int, DataTable> MFDic = new Dictionary<int, DataTable>();
        public static Dictionary<int, DataTable> MNEDic = new Dictionary<int, DataTable>();
        public static Dictionary<int, DataTable> MNNDic = new Dictionary<int, DataTable>();
        public static DataTable NCLS = new DataTable();
        public static DataTable NETFCLS = new DataTable();
    }
}
