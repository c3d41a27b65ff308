/*
 * Records a project event or log sent from the mobile client as one new row and replies with that
 * row's identity. The reporter's group name is looked up first, from the user, role and group
 * tables. It is then inserted together with the item's fields, and any missing text field is
 * stored as an empty string. The new ID comes back as ResultCode, so a value above zero means
 * success and -1 means failure, with ResultMessage giving the reason.
 */
using System;
using Robot;
using CityServer.Lawer;
using MapgisCity_BRITENIX_GL_Mobile;

namespace CitySvr_Biz_FenvoLor.Module
{
    /// <summary>
    /// An event or log reported on a project from the mobile client: a row of 300's CIV_GD_RENTELIN_PROJECT_EVENTANDLOG
    /// (the reports 300's 稽查管理 lists and audits), the reporter's group taken as 233's ReportEvent takes it; its ID
    /// as the answer's code, as there (no file held it).
    /// </summary>
    public static partial class EventAndLog
    {
        public static Result<string> ReportEventAndLog(CitySvr_Biz_FenvoLor.Entity.EventAndLogItem item)
        {
            Result<string> result = new Result<string>();
            int projectID;
            // A null item, or a project ID that is not a whole number (for example "12a"), returns
            // -1 here before any database call is made.
            if (item == null || !int.TryParse(item.projectid, out projectID))
            {
                result.ResultCode = -1;
                result.ResultMessage = "工程为空";
                return result;
            }
            string err;
            // Only groups of type 1 count. If the user has no such group, the scalar is null and
            // Convert.ToString turns it into an empty string, so the report is still stored, with
            // an empty group.
            string group = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT T3.名称 FROM FLOW_USERS T1,FLOW_USER_ROLE T2,FLOW_GROUPS T3 WHERE T1.用户ID=T2.用户ID AND T2.机构ID=T3.机构ID AND T3.类型=1 AND T1.用户ID=@uid",
                out err, new DbParam("uid", DBTool.ToInt(item.ReportID))));
            // Source and state are fixed literals and EXIST is always 1. The trailing
            // SCOPE_IDENTITY makes the scalar result the identity of the row this statement
            // inserted.
            string sql = @"INSERT INTO CIV_GD_RENTELIN_PROJECT_EVENTANDLOG (EVENTSOURCE,EVENTSTATE,EVENTTYPE,EVENTCLASS,DISTRICTNAME,ADDRESS,DESCRIPTION,IMAGES,AUDIOS,REPORTERID,REPORTERNAME,REPORTERGROUP,REPORTTIME,
                POSITION,REASON,USERCODE,USERNAME,USERTEL,CHECKEDDEPT,EXIST,MONEY,PROJECTID) VALUES ('手持端','未处理',@type,@class,@district,@address,@description,@images,@audios,@reporterID,@reporter,@group,@time,
                @position,@reason,@userCode,@userName,@userTel,@checkedDept,1,@money,@projectID); SELECT SCOPE_IDENTITY()";
            object id = DatabaseHelper.Instance.ExecuteScalar(sql, out err, new DbParam("type", item.EventType ?? ""), new DbParam("class", item.EventClass ?? ""), new DbParam("district", item.DistrictName ?? ""),
                new DbParam("address", item.Address ?? ""), new DbParam("description", item.Description ?? ""), new DbParam("images", item.ImageUrl ?? ""), new DbParam("audios", item.AudiosUrl ?? ""),
                new DbParam("reporterID", DBTool.ToInt(item.ReportID)), new DbParam("reporter", item.ReportName ?? ""), new DbParam("group", group), new DbParam("time", DateTime.Now),
                new DbParam("position", item.Position ?? ""), new DbParam("reason", item.Reason ?? ""), new DbParam("userCode", item.UserCode ?? ""), new DbParam("userName", item.UserTrueName ?? ""),
                new DbParam("userTel", item.UserTel ?? ""), new DbParam("checkedDept", item.CHECKEDDEPT ?? ""), new DbParam("money", item.money ?? ""), new DbParam("projectID", projectID));
            int svrID = DBTool.ToInt(id);
            // Any ID that is not above zero counts as failure and returns -1 with the text the
            // insert left in err, so callers can test success by ResultCode > 0.
            if (svrID <= 0)
            {
                result.ResultCode = -1;
                result.ResultMessage = err;
                return result;
            }
            result.ResultCode = svrID;
            return result;
        }
    }
}
