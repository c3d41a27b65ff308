namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// 数据字典类
    /// </summary>
    public class DataDict
    {
        /// <summary>
        /// Only NODENAME and NODEVALUE start as ""; PARENTID and ORDERID stay null until set, so
        /// callers sorting or grouping on them must allow for null.
        /// </summary>
        public DataDict() {
            NODENAME = "";
            NODEVALUE = "";
           
        }
        /// <summary>
        /// 结点Id
        /// </summary>
        public int NODEID { get; set; }
        /// <summary>
        /// 结点名称
        /// </summary>
        public string NODENAME { get; set; }
        /// <summary>
        /// 结点值
        /// </summary>
        public string NODEVALUE { get; set; }
        /// <summary>
        /// 父结点
        /// </summary>
        public string PARENTID { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public string ORDERID { get; set; }
    }
}
