/*
 * Serves the attachment calls of the REST service. Each method makes its own FlowManageOper and
 * passes its arguments straight through. It then wraps what comes back in a Results, together with
 * the status code and error message that the operation wrote to its out parameters. No state is
 * kept between calls.
 */
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MelveTec.WorkFlowDotNet.Model;
using System.Collections.Generic;
using MelveTec.WorkFlowDotNet;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 上传下载

        /// <summary>
        /// Saves all given attachment records in one call. The single string UpdateAttachmentsInfo
        /// returns becomes the only item of getMe.
        /// </summary>
        public Results<string> SaveAttachmentInfo(List<Attachment> infos)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            FlowManageOper uo = new FlowManageOper();
            string returnValue = uo.UpdateAttachmentsInfo(infos, out statusCode, out errMsg);
            // getMe is added to rather than assigned, so it must already be a list once new
            // Results<string>() has run.
            result.getMe.Add(returnValue);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        public Results<Attachment> GetAttachmentInfos(string projectID, string fileType)
        {
            Results<Attachment> result = new Results<Attachment>();
            string statusCode = "";
            string errMsg = "";
            FlowManageOper uo = new FlowManageOper();
            result.getMe = uo.GetProjectAttachmentList(projectID, fileType, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

        }

        /// <summary>
        /// Same shape as GetAttachmentInfos, except that the selection is by flag and GUID, both
        /// handed unchanged to GetProjectAttachmentList2.
        /// </summary>
        public Results<Attachment> GetAttachmentInfos2(string flag, string GUID)
        {
            Results<Attachment> result = new Results<Attachment>();
            string statusCode = "";
            string errMsg = "";
            FlowManageOper uo = new FlowManageOper();
            result.getMe = uo.GetProjectAttachmentList2(flag, GUID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

        }

        /// <summary>
        /// IDS is one string passed as it is to GetAttachmentsByIDs, which decides how it is split.
        /// </summary>
        public Results<Attachment> GetAttachmentInfosByIDs(string IDS)
        {
            Results<Attachment> result = new Results<Attachment>();
            string statusCode = "";
            string errMsg = "";
            FlowManageOper uo = new FlowManageOper();
            result.getMe = uo.GetAttachmentsByIDs(IDS, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

        }

        public Results<int> DeleteAttachmentInfo(string ID)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            FlowManageOper uo = new FlowManageOper();
            // The status and message both come from this one call, and its int is the only item of
            // getMe.
            int returnValue = uo.DeleteAttachmentInfo(ID, out statusCode, out errMsg);
            result.getMe.Add(returnValue);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion

    }

}
