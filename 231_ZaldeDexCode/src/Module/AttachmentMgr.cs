/*
 * Project attachment operations as thin wrappers over MeterProjectMgr, turning its out-parameter
 * style into Status or Results<AttachmentInfo> return values. Every method creates a fresh
 * MeterProjectMgr and passes its arguments through unchanged. It then copies the out statusCode
 * and errMess into the envelope it returns. The class has no fields, so nothing is shared between
 * calls, and any required call order is up to the backend. Update and delete methods return only a
 * Status, while read methods also return the attachment list. Each drawing kind (CAD, PsDoc, SG,
 * JG) and the settlement protocol has its own update/get pair.
 */
using RalveNia.BLL.PRINOTO_MeterProject;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using ZaldeDex.Code.Entity;
using System.Collections.Generic;

namespace ZaldeDex.Code.Module
{
    /// <summary>
    /// 水表项目附件管理
    /// </summary>
    public class AttachmentMgr
    {
        /// <summary>
        /// C# requires the callee to assign out parameters, so the empty initial values are always
        /// replaced, and the new Status's defaults are overwritten by what DeleteAttachmentInfo
        /// reports. Nothing here catches exceptions, so a throwing backend call propagates to the
        /// caller and no Status is returned.
        /// </summary>
        public Status DeleteAttachmentInfo(int ID)
        {
            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterProjectMgr mpmgr = new MeterProjectMgr();
            mpmgr.DeleteAttachmentInfo( ID, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }
        /// <summary>
        /// All rows for one project, with no type or parent filter.
        /// </summary>
        public Results<AttachmentInfo> GetAttachmentInfo(int projectID)
        {
            Results<AttachmentInfo> Results = new Results<AttachmentInfo>();
            string statusCode = "";
            string errMess = "";
            List<AttachmentInfo>  infos = new MeterProjectMgr().GetAttachmentInfo(projectID, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            // Assigned without a null check, so getMe becomes null whenever the backend returns
            // null, replacing the empty list the Results constructor made.
            Results.getMe = infos;
            return Results;
     }
        /// <summary>
        /// The whole list goes to UpdateAttachmentInfors in one call; any effect of a null or empty
        /// list is decided there.
        /// </summary>
        public Status UpdateAttachmentInfos(List<AttachmentInfo> infos)
        {
            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterProjectMgr mgr = new MeterProjectMgr();
            mgr.UpdateAttachmentInfors( infos, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }
        /// <summary>
        /// Narrows the lookup by type and parent, which are forwarded as given, including null or
        /// empty strings.
        /// </summary>
        public Results<AttachmentInfo> GetAttachmentInfor(int projectID, string type, string parent)
        {
            Results<AttachmentInfo> Results = new Results<AttachmentInfo>();
            string statusCode = "";
            string errMess = "";
            List<AttachmentInfo> infos = new MeterProjectMgr().GetAttachmentInfors( projectID, type, parent, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            // Unlike GetAttachmentInfo, the constructor's empty list is kept when the backend
            // returns null or no rows, so getMe is never null from this method.
            if (infos != null && infos.Count > 0)
            {
                Results.getMe = infos;
            }
            return Results;
        }

        /// <summary>
        /// 获取用于填充到上传面板的附件
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public Results<AttachmentInfo> GetAttachmentForUploadPanel(string projectID, string fileType)
        {
            Results<AttachmentInfo> Results = new Results<AttachmentInfo>();
            string statusCode = "";
            string errMess = "";
            // projectID is a string here, unlike the int-typed lookups, and is forwarded without
            // parsing.
            List<AttachmentInfo> infos = new MeterProjectMgr().GetAttachmentForUpload(projectID, fileType, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            // Same guard as GetAttachmentInfor: with null or zero rows, getMe stays an empty list.
            if (infos != null && infos.Count > 0)
            {
                Results.getMe = infos;
            }
            return Results;
        }

        #region 施工图纸
        /// <summary>
        /// CAD drawings are sent as one list to UpdateCADDrawingInfo; the result is reported only
        /// through the returned Status.
        /// </summary>
        public Status UpdateCADDrawingInfo(List<AttachmentInfo> infos)
        {
            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterProjectMgr mgr = new MeterProjectMgr();
            mgr.UpdateCADDrawingInfo(infos, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }
        public Results<AttachmentInfo> GetCADDrawingInfo(int projectID)
        {
            Results<AttachmentInfo> Results = new Results<AttachmentInfo>();
            string statusCode = "";
            string errMess = "";
            List<AttachmentInfo> infos = new MeterProjectMgr().GetCADDrawingInfo(projectID, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            // No null guard here either, so a null from GetCADDrawingInfo leaves getMe null.
            Results.getMe = infos;
            return Results;
        }
        #endregion
        #region 施工单图纸
        /// <summary>
        /// Same Status-only pattern as UpdateCADDrawingInfo, targeting UpdatePsDocInfo.
        /// </summary>
        public Status UpdatePsDocInfo(List<AttachmentInfo> infos)
        {
            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterProjectMgr mgr = new MeterProjectMgr();
            mgr.UpdatePsDocInfo( infos, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }
        public Results<AttachmentInfo> GetPsDocInfo(int projectID)
        {
            Results<AttachmentInfo> Results = new Results<AttachmentInfo>();
            string statusCode = "";
            string errMess = "";
            List<AttachmentInfo> infos = new MeterProjectMgr().GetPsDocInfo(projectID, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            // getMe takes whatever GetPsDocInfo returns, including null.
            Results.getMe = infos;
            return Results;
        }
        #endregion
        #region 出水口坐标转换图纸

        /// <summary>
        /// Same update pattern, sending the list to UpdateSGDrawingInfo.
        /// </summary>
        public Status UpdateSGDrawingInfo(List<AttachmentInfo> infos)
        {
            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterProjectMgr mgr = new MeterProjectMgr();
            mgr.UpdateSGDrawingInfo( infos, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }
        public Results<AttachmentInfo> GetSGDrawingInfo(int projectID)
        {
            Results<AttachmentInfo> Results = new Results<AttachmentInfo>();
            string statusCode = "";
            string errMess = "";
            List<AttachmentInfo> infos = new MeterProjectMgr().GetSGDrawingInfo(projectID, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            // Unguarded assignment, as in the other per-kind getters.
            Results.getMe = infos;
            return Results;
        }
        #endregion
        #region 竣工图纸
        /// <summary>
        /// Same update pattern, sending the list to UpdateJGDrawingInfo.
        /// </summary>
        public Status UpdateJGDrawingInfo(List<AttachmentInfo> infos)
        {
            Status zt = new Status();
            string statusCode = "";
            string errMess = "";
            MeterProjectMgr mgr = new MeterProjectMgr();
            mgr.UpdateJGDrawingInfo( infos, out statusCode, out errMess);
            zt.statusCode = statusCode;
            zt.errMsg = errMess;
            return zt;
        }
        public Results<AttachmentInfo> GetJGDrawingInfo(int projectID)
        {
            Results<AttachmentInfo> Results = new Results<AttachmentInfo>();
            string statusCode = "";
            string errMess = "";
            List<AttachmentInfo> infos = new MeterProjectMgr().GetJGDrawingInfo(projectID, out statusCode, out errMess);
            Results.say.statusCode = statusCode;
            Results.say.errMsg = errMess;
            // Unguarded assignment, so getMe may be null.
            Results.getMe = infos;
            return Results;
        }
        #endregion

        public Results<AttachmentInfo> GetSettlementProtocolInfo(int projectID)
        {
            Results<AttachmentInfo> results = new Results<AttachmentInfo>();
            string statusCode = "";
            string errMess = "";
            // The backend method name is plural (GetSettlementProtocolInfos), while this wrapper's
            // name is singular.
            List<AttachmentInfo> infos = new MeterProjectMgr().GetSettlementProtocolInfos( projectID, out statusCode, out errMess);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMess;
            // Unguarded, like the drawing getters.
            results.getMe = infos;
            return results;
        }
        /// <summary>
        /// Paired with GetSettlementProtocolInfo; no row count is returned, only the Status.
        /// </summary>
        public Status UpdateSettleProtocolAttachment(List<AttachmentInfo> infos)
        {
            Status status = new Status();
            string statusCode = "";
            string errMess = "";
            MeterProjectMgr pNotifyMgr = new MeterProjectMgr();
            pNotifyMgr.UpdateSettleProtocolAttachment(infos, out statusCode, out errMess);
            status.statusCode = statusCode;
            status.errMsg = errMess;
            return status;
        }
    }
}
