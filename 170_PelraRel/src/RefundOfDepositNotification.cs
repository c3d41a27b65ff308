/*
 * Sets the deposit refund tip count. ProjectManageOper.GetRefundOfDeposit returns page 1 of up to
 * 1000 records sorted by ID ascending, with 未确认 passed as one of the filter arguments.
 */
using System.Collections.Generic;
using CityServer.LogManager;
using CityWorkFlow;
using Robot;
namespace PelraRel
{
    /// <summary>
    /// 质保金和农民工保证金退还表
    /// </summary>
    public class RefundOfDepositNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string desc, mstrReturn;
            int total = 0, count = 0;

            //在列表中运算
            ProjectManageOper oper = new ProjectManageOper();
            List<QualityGuaranteeDepositModel> mManwayInfos = oper.GetRefundOfDeposit(1000, 1,
                "ID", "asc", "", "", "", "未确认", "", out count, out desc, out mstrReturn, out total);
            if (!string.IsNullOrWhiteSpace(mstrReturn) || total < 0)
                return false;

            // Unlike the guarantee deposit notifications, this one gives the tip the out count,
            // while total only feeds the failure check above.
            tip.Count = count;
            return true;
        }

    }
}
