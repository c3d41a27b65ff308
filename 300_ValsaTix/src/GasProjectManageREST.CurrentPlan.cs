/*
 * Runs a project's first dispatch and a repeated first dispatch through CaseManageOper, returning
 * the integer outcome and the status pair.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 安装报批-生成审批文件
        public Results<int> WalkingFirstDispatch(FirstDispatchInfo fdi)
        {
            string statusCode = "";
            string errMsg = "";
            Results<int> result = new Results<int>();
            CaseManageOper cmo = new CaseManageOper();
            // The local out variables here are named statusCode and errMsg, but they fill the same
            // envelope fields as outCode and outInfo do elsewhere.
            int returnValue = cmo.doingFirstDispatch(fdi, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(returnValue);
            return result;
        }
        #endregion

        #region 安装报批-监理派遣

        public Results<int> WalkingRepeatFirstDispatch(FirstDispatchInfo fdi)
        {
            string statusCode = "";
            string errMsg = "";
            Results<int> result = new Results<int>();
            CaseManageOper cmo = new CaseManageOper();
            // The repeated dispatch uses a separate operation method with the same input type, so
            // the caller picks first or repeated dispatch by which endpoint it calls.
            int returnValue = cmo.RepeatFirstDispatch(fdi, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(returnValue);
            return result;

        }

        #endregion
    }
}
