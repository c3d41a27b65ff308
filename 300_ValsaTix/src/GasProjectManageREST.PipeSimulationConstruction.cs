/*
 * Handles pipe pressure-test registration: two NDT detail lookups by case number, and a
 * test-record add that returns the operation's string directly.
 */
using System.ServiceModel.Activation;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {

        #region NDT-管道打压登记
        public Results<NDTDetailExInfo> GetNDTDetailExByCaseNo(string caseNO)
        {
            Results<NDTDetailExInfo> result = new Results<NDTDetailExInfo>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            // Detail list by case number from CaseManageOper, with the status pair copied.
            result.getMe = cmo.GetNDTDetailExByCaseNo(caseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;

        }
        public Results<NDTDetailExInfo> GetNDTDetailEx1ByCaseNo(string caseNO)
        {
            Results<NDTDetailExInfo> result = new Results<NDTDetailExInfo>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            // A second detail variant, GetNDTDetailEx1ByCaseNo, wrapped in the same way.
            result.getMe = cmo.GetNDTDetailEx1ByCaseNo(caseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;

        }

        public string NDTTestAdd(string ID, string testManID, string testMan, string isQualified, string plateNum, string testType, string attachment, string unReason)
        {
            NDTOper ndt = new NDTOper();
            // All eight fields go through as text, and whatever string the operation returns is
            // the whole response.
            return ndt.NDTTestAdd(ID, testManID, testMan, isQualified, plateNum, testType, attachment, unReason);
        }

        #endregion
}
}
