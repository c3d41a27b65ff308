/*
 * Serves meeting material and attachment requests: a paged meeting message list, adding messages,
 * and saving, fetching and deleting attachments. It also has a report attachment lookup that goes
 * through SpecialReportOper. Most calls copy the status pair from their operation, but the add
 * call reports only error text and the report lookup reports nothing.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 材料扫描
        public Results<MeetingManage> GetAllMeetingMsg(string UserName, string Sender, string pageSize, string pageIndex, string sortFields, string direction, string dataFrom, string dataTo)
        {
            Results<MeetingManage> result = new Results<MeetingManage>();//返回结果
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;//总共有多少行
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            MeetingManageOper smo = new MeetingManageOper();
            // dataFrom and dataTo come after the out parameters in the operation's signature.
            List<MeetingManage> MeetingManage = smo.GetAllMeetingMsg(UserName, Sender, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo, dataFrom,dataTo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe=MeetingManage;
            // Page metadata is set only when size and index are positive and a sort field is
            // named; otherwise it keeps its defaults.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = intPageIndex;
                result.totalRcdNum = totalRcdNum;
            }
            return result;
        }


        public Status AddMeetingMsg(List<MeetingManage> pbList)
        {
            Status result = new Status();//返回结果
            string errMsg = "";
            MeetingManageOper msgModle = new MeetingManageOper();
            // Only an error message comes back from the add, so statusCode stays at the Status
            // default.
            msgModle.AddMeetingMsg(pbList, out errMsg);
            result.errMsg = errMsg;
            return result;
        }



        public Status SaveMeetingAttachmentInfo(List<Attachment> fileInfos) {
        
            Status result = new Status();//返回结果
            string outCode = "";
            string outInfo = "";
            MeetingManageOper smo = new MeetingManageOper();
            // Saves a batch of attachment records in one call and returns only the status pair.
            smo.SaveMeetingAttachmentInfo(fileInfos, out outCode, out outInfo);
            result.statusCode = outCode;
            result.errMsg = outInfo;
            return result;
        }

        public Results<Attachment> GetMeetingAttachmentByGUID(string GUID)
        {
            Results<Attachment> result = new Results<Attachment>();//返回结果
            string outCode = "";
            string outInfo = "";
            MeetingManageOper smo = new MeetingManageOper();
            // Attachments with the given GUID; the operation's list replaces getMe.
            result.getMe = smo.GetMeetingAttachmentByGUID(GUID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        public Results<Attachment> GetReportAttachmentByGUID(string GUID)
        {
            Results<Attachment> result = new Results<Attachment>();//返回结果
            SpecialReportOper smo = new SpecialReportOper();
            // Uses SpecialReportOper rather than the meeting operation, and no status is copied.
            result.getMe = smo.GetReportAttachmentByGUID(GUID);
            return result;
        }

        public Results<int> DeleteMeetingAttachmentInfo(string ID)
        {
            Results<int> result = new Results<int>();//返回结果
             string outCode = "";
            string outInfo = "";
            MeetingManageOper smo = new MeetingManageOper();
            // Deletes by ID text, and the integer result is wrapped with the status pair.
            int returnValue =smo.DeleteMeetingAttachmentInfo(ID, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion
    }
}
