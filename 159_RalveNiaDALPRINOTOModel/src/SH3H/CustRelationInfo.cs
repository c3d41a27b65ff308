/*
 * Pairs the customer identifier S_CID with the S_HM, S_DZ and S_ZD_TOKEN values, each an empty
 * string until set, so none is null after construction.
 */
namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 客户关联关系对象
    /// </summary>
    public class CustRelationInfo
    {
        public CustRelationInfo()
        {
            S_CID = "";
            S_HM = "";
            S_DZ = "";
            S_ZD_TOKEN = "";
        }

        public string S_CID { get; set; }
        public string S_HM { get; set; }
        public string S_DZ { get; set; }
        public string S_ZD_TOKEN { get; set; }
    }
}
