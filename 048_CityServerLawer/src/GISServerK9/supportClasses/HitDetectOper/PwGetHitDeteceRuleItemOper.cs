/*
 * A request whose single field selects the hit type by an integer code.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.HitDetectOper
{
    [System.Serializable]
    public class PwGetHitDeteceRuleItemOper : BaseSerialOper
    {
        public int nHitType;        //HitType : 1=管线开挖,2=燃气安全间距检查。
    }
}
