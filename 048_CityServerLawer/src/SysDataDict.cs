/*
 * One SYSDATADICTIONARY row as filled by BizCommon.GetSysDictionary; name and value start empty,
 * and every ID except NODEID is kept as raw text.
 */
namespace CityServer.Lawer
{
    public class SysDataDict
    {
        public SysDataDict()
        {
            NODENAME = "";
            NODEVALUE = "";
        }
        public int NODEID { get; set; }
        public string NODENAME { get; set; }
        public string NODEVALUE { get; set; }
        public string PARENTID { get; set; }
        public string ORDERID { get; set; }
    }
}
