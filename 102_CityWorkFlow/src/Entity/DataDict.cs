/*
 * Holds one data-dictionary entry. The constructor starts the name and value as empty strings
 * rather than null.
 */
namespace CityWorkFlow.Entity
{
    public class DataDict
    {
        public DataDict()
        {
                NODENAME = "";   NODEVALUE = "";
        }
        public int NODEID { get; set; }   //节点ID
        public string NODENAME { get; set; }   //节点名称
        public string NODEVALUE { get; set; }   //节点值
        public string PARENTID { get; set; }   //PARENTID
        public string ORDERID { get; set; }

    }
}
