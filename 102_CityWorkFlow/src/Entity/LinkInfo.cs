/*
 * Describes one connecting line in a flow, running from the STNOD node to the ENDNOD node. The
 * constructor sets every int to zero and both strings to empty, so nothing starts null.
 */
namespace CityWorkFlow.Entity
{
    public class LinkInfo
    {
        public LinkInfo()
        {
            FlowID = 0; LineID = 0; STNOD = 0; ENDNOD = 0;
            LEN = ""; DAT = "";
            DELETE = 0;
        }
        public int FlowID { get; set; }  //流程ID
        public int LineID { get; set; }     //连线ID
        public int STNOD { get; set; }    //上节点
        public int ENDNOD { get; set; }   //下节点
        public string LEN { get; set; }       //脚本
        public string DAT { get; set; }
        public int DELETE { get; set; }      //用户控制是否删除
    }
}
