/*
 * Reply of WatermeterPojApply and TwoSuppliesWork_BH: error message and applyNo.
 */
namespace PelraRel_WeiXin
{
    public class WXRet
    {
        public string errMsg;
        public string applyNo;
    }
}
