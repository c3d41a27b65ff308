/*
 * Serves the workflow requests: next activities, handover trees, and case actions such as
 * hand-over, finish, hand-back, deposit, undeposit and cancel. It also reads the case procedure,
 * the flow and privilege trees, and sends flow messages. Most methods pass straight to static
 * FlowManageOper calls. The two Stream-based variants rebuild a CaseInfo from a form-encoded body
 * and then call their typed counterparts.
 */
using System;
using System.ServiceModel.Activation;
using System.IO;
using System.Collections.Generic;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        public List<FlowNode> GetNextActives(long stepID, string nextBizActiveName)
        {
            // Next activities after the given step, narrowed by the business activity name.
            return FlowManageOper.GetNextActives(stepID, nextBizActiveName);
        }
        public TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo)
        {
            // Only the step ID, direction and next activity ID of the case info are used to build
            // the tree.
            return FlowManageOper.GetHandoverTree(caseInfo.stepID, caseInfo.direction, caseInfo.nextActiveID);
        }
        public string CaseHandOver(CaseInfo caseInfo)
        {
            return FlowManageOper.CaseHandOver(caseInfo);
        }
        /// <summary>
        /// Form-body version of CaseHandOver: the body is read with the system default encoding and
        /// parsed into name/value pairs.
        /// </summary>
        public string CaseHandOver2(Stream stream)
        {
            string strPost = new StreamReader(stream, System.Text.Encoding.Default).ReadToEnd();
            System.Collections.Specialized.NameValueCollection nvc = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(strPost);
            CaseInfo caseInfo = new CaseInfo();
            // Every key must be present, since ToString on a missing value throws. Values are
            // percent-decoded, and UnescapeDataString leaves '+' as '+'.
            caseInfo.CaseNO = Uri.UnescapeDataString(nvc["CaseNo"].ToString()); ;
            caseInfo.projectID = Uri.UnescapeDataString(nvc["projectID"].ToString());
            // activeID, direction, flowID and stepID go through int.Parse, so non-numeric text
            // throws FormatException.
            caseInfo.activeID = int.Parse(Uri.UnescapeDataString(nvc["activeID"].ToString()));
            caseInfo.activeName = Uri.UnescapeDataString(nvc["ActiveName"].ToString());
            caseInfo.direction = int.Parse(Uri.UnescapeDataString(nvc["direction"].ToString()));
            caseInfo.flowID = int.Parse(Uri.UnescapeDataString(nvc["flowID"].ToString()));
            caseInfo.flowName = Uri.UnescapeDataString(nvc["flowName"].ToString());
            caseInfo.nextActiveName = Uri.UnescapeDataString(nvc["nextActiveName"].ToString());
            caseInfo.opinion = Uri.UnescapeDataString(nvc["opinion"].ToString());
            caseInfo.stepID = int.Parse(Uri.UnescapeDataString(nvc["stepID"].ToString()));
            caseInfo.undertakeman = Uri.UnescapeDataString(nvc["undertakeman"].ToString());
            caseInfo.userID = Uri.UnescapeDataString(nvc["userID"].ToString());
            caseInfo.userTrueName = Uri.UnescapeDataString(nvc["userTrueName"].ToString());
            // The rebuilt case goes through the same hand-over path as a JSON-posted one.
            return CaseHandOver(caseInfo);
        }
        public string CaseFinish(CaseInfo caseInfo)
        {
            return FlowManageOper.CaseFinish(caseInfo);

        }

        public string CaseHandBack(CaseInfo caseInfo)
        {
            return FlowManageOper.CaseHandBack(caseInfo);
        }

        public string CaseDeposit(CaseInfo caseInfo)
        {
            return FlowManageOper.CaseDeposit(caseInfo);

        }

        public string CaseUnDeposit(CaseInfo caseInfo)
        {
            return FlowManageOper.CaseUnDeposit(caseInfo);
        }

        public string CaseCancel(CaseInfo caseInfo)
        {
            return FlowManageOper.CaseCancel(caseInfo);
        }

        public ResultDataTable FetchCaseProcedure(string caseNo)
        {
            // Case steps for a case number, returned as the operation's table result.
            return FlowManageOper.FetchCaseProcedure(caseNo);


        }

        public TreeNodeSerializable GetFlowsTreeInThisSystem(string systemName)
        {

            return FlowManageOper.GetFlowTreeToNamedSystem(systemName);

        }

        public TreeNodeSerializable GetDefaultPriveligeTree(CaseInfo caseInfo)
        {

            // The project ID, flow name, the three filter fields and HasHideDepart select the
            // tree; the rest of the case info is not read.
            return FlowManageOper.GetDepartPriveligeManTree(caseInfo.projectID, caseInfo.flowName, caseInfo.FilterTopDepart, caseInfo.FilterDefaultDepart, caseInfo.FilterDefaultRole, caseInfo.HasHideDepart);

        }

        public TreeNodeSerializable GetStepHandoverFilterTreeToUsers(CaseInfo caseInfo)
        {

            return FlowManageOper.GetHandOverTreeFilterByConditions(caseInfo);
        }


        public TreeNodeSerializable GetHandoverFilterHFTree(CaseInfo caseInfo)
        {
            // This tree comes from StartFlowManage.MakeHandOverTree rather than FlowManageOper.
            StartFlowManage sfm = new StartFlowManage();
            return sfm.MakeHandOverTree(caseInfo);

        }

        /// <summary>
        /// Form-body version of GetHandoverFilterHFTree, with the same rules: every key present,
        /// and HasHideDepart, activeID, flowID and stepID numeric.
        /// </summary>
        public TreeNodeSerializable GetHandoverFilterHFTree2(Stream stream)
        {
            string strPost = new StreamReader(stream, System.Text.Encoding.Default).ReadToEnd();
            System.Collections.Specialized.NameValueCollection nvc = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(strPost);
            CaseInfo caseinfo = new CaseInfo(); ;
            caseinfo.FilterDefaultDepart = Uri.UnescapeDataString(nvc["FilterDefaultDepart"].ToString());
            caseinfo.FilterDefaultRole = Uri.UnescapeDataString(nvc["FilterDefaultRole"].ToString());
            caseinfo.FilterTopDepart = Uri.UnescapeDataString(nvc["FilterTopDepart"].ToString());
            caseinfo.HasHideDepart = int.Parse(Uri.UnescapeDataString(nvc["HasHideDepart"].ToString()));
            caseinfo.activeID = int.Parse(Uri.UnescapeDataString(nvc["activeID"].ToString()));
            caseinfo.CaseNO = Uri.UnescapeDataString(nvc["caseNo"].ToString());
            caseinfo.flowID = int.Parse(Uri.UnescapeDataString(nvc["flowID"].ToString()));
            caseinfo.nextActiveID = Uri.UnescapeDataString(nvc["nextActiveID"].ToString());
            caseinfo.nextActiveName = Uri.UnescapeDataString(nvc["nextActiveName"].ToString());
            caseinfo.projectID = Uri.UnescapeDataString(nvc["projectID"].ToString());
            caseinfo.stepID = int.Parse(Uri.UnescapeDataString(nvc["stepID"].ToString()));
            caseinfo.undertakeman = Uri.UnescapeDataString(nvc["undertakeman"].ToString());
            caseinfo.userID = Uri.UnescapeDataString(nvc["userID"].ToString());
            caseinfo.userTrueName = Uri.UnescapeDataString(nvc["userTrueName"].ToString());
            // The rebuilt case goes through the typed method, so both routes give the same tree.
            return GetHandoverFilterHFTree(caseinfo);

        }

        /// <summary>
        /// Sends the case's flow messages and returns error text only.
        /// </summary>
        public string CaseSendMessage(CaseInfo caseinfo)
        {
            string outCode = "";
            string outInfo = "";
            try
            {
                ProjectMessageOper pmo = new ProjectMessageOper();
                // The status code is discarded; outInfo holds whatever the operation reported.
                pmo.SendMultiMessage(caseinfo.FlowMessages, out outCode, out outInfo);

            }
            catch (Exception ex)
            {
                outInfo = ex.Message.ToString();
            }
            // On an exception the message replaces outInfo, so the caller always receives a string
            // and never an exception.
            return outInfo;
        }

    }
}
