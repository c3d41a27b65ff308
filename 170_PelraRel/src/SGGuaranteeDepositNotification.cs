/*
 * Sets the construction tip count of quality guarantee deposits.
 * ProjectManageOper.GetSGQualityGuaranteeDepositWithPaging returns page 1 of up to 1000 records
 * sorted by 立项日期 ascending with every filter empty. Its out total becomes tip.Count.
 */
using System.Collections.Generic;
using CityServer.LogManager;
using CityWorkFlow;
using Robot;
namespace PelraRel
{
    /// <summary>
    /// 施工提醒  (质保金到期)
    /// </summary>
    public class SGGuaranteeDepositNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string desc, mstrReturn;
            int total = 0, count = 0;

            //在列表中运算
            ProjectManageOper oper = new ProjectManageOper();
            List<QualityGuaranteeDepositModel> mManwayInfos = oper.GetSGQualityGuaranteeDepositWithPaging(1000, 1,
                "立项日期", "asc", "", "", "", "", "", out count, out desc, out mstrReturn, out total);
            // A non-blank error string or a negative total returns false and leaves tip unchanged.
            if (!string.IsNullOrWhiteSpace(mstrReturn) || total < 0)
                return false;

            tip.Count = total;
            return true;
        }
        
    }
}
