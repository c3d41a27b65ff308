/*
 * Serves super-user event reports: a paged list of reported projects and an export through
 * EventReportCheckOper, and adding an event report through QualityInspectManageOper.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {

        public Results<EventReportCheckModel> GetReportedProjects(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<EventReportCheckModel> result = new Results<EventReportCheckModel>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            EventReportCheckOper myOper = new EventReportCheckOper();
            // Reported projects, filtered and paged like the other project lists.
            result.getMe = myOper.GetReportedProjects(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        public List<string> export(string userID)
        {
            EventReportCheckOper myOper = new EventReportCheckOper();
            // The export's string list is returned bare, with no status.
            List<string> urlArr = myOper.export(userID);
            return urlArr;
        }
        public Results<int> addEventReport(string userID, EventReportCheckModel model) {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            QualityInspectManageOper dmo = new QualityInspectManageOper();
            // Adding goes through QualityInspectManageOper rather than the report operation, and
            // the integer is wrapped with the status pair.
            int returnvalue = dmo.addEventReport(userID, model, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnvalue);
            return result;

        }
    }
}
