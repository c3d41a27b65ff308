/*
 * Exposes the hotline cases, the materials' store and the event statistics as thin wrappers over
 * the data layer. Each operation creates a new CaseManageOper or calls the static
 * EventStatisticsOper, gets statusCode and errMsg back through out parameters, and copies them
 * into a Status or into the answer's say. The paged calls parse the page size and page index from
 * text and echo the parsed index back together with the data layer's total count. A single value
 * returned by the data layer goes into the getMe list, and test is the only method that reaches
 * the database or the network itself.
 */
namespace CityServer.TZ
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using CityServer.Lawer;
    using CityServer.TZ.DAL;
    using CityServer.TZ.Model;
    using Robot;
    using TelnoDex;
    using DBTool = CityServer.Lawer.DBTool;

    /// <summary>
    /// The service class of the contract IREST (the part holds no file of it), written from the contract
    /// and the classes it stands on: the hotline cases and the materials' store (DAL/CaseManageOper), the
    /// event statistics (EventStatisticsOper). Each operation hands its parameters on, paging numbers parsed
    /// as the sibling services parse them, and puts the status it gets in its answer.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// The hotline web service's address answers (testUrl given), or the main database does.
        /// </summary>
        public string test(string testUrl)
        {
            string error = "";
            if (string.IsNullOrWhiteSpace(testUrl))
            {
                // When no address is given, the check reads one row of FLOW_USERS instead, and
                // DBTool.ToString turns the scalar into text.
                string name = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out error));
                // A non-empty error from the query is returned in place of the name, so an answer
                // that is a user's name shows the database replied.
                return error != "" ? error : name;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(testUrl);
                // Timeout is in milliseconds, so an address that never answers fails after 10
                // seconds instead of holding the call.
                request.Timeout = 10000;
                // The response is disposed at once because only whether GetResponse throws
                // matters; HttpWebRequest raises an error status such as 404 as a WebException,
                // which lands in the catch.
                using (request.GetResponse())
                {
                }
                return "成功";
            }
            catch (Exception ex)
            {
                // The exception's message follows the failure text, so the caller sees the cause,
                // such as a timeout or an unresolved host.
                return "失败：" + ex.Message;
            }
        }

        public Status HotLineAssign(string hotCaseNo, List<TableValue> items)
        {
            Status status = new Status();
            string statusCode;
            string errMsg;
            // CaseManageOper's methods do not share one order for their out parameters: this one
            // takes errMsg before statusCode, GetMaterialInfo the reverse, so each call must
            // follow its own signature or the two strings swap silently.
            new CaseManageOper().HotLineAssign(hotCaseNo, items, out errMsg, out statusCode);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        public Results<MaterialStore> GetMaterialInfo(string materialTypeNo, string materialNameNo, string materialUnitNo)
        {
            Results<MaterialStore> results = new Results<MaterialStore>();
            string statusCode;
            string errMsg;
            // Here statusCode comes before errMsg, the reverse of HotLineAssign.
            results.getMe = new CaseManageOper().GetMaterialInfo(materialTypeNo, materialNameNo, materialUnitNo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<MaterialItem> GetAllMaterialInfo()
        {
            Results<MaterialItem> results = new Results<MaterialItem>();
            string statusCode;
            string errMsg;
            results.getMe = new CaseManageOper().GetAllMaterialInfo(out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<MaterialStoreInfo> MaterialStoreInfos(string pageSize, string pageIndex, string materialType, string materialName, string materialSpec, string fields)
        {
            Results<MaterialStoreInfo> results = new Results<MaterialStoreInfo>();
            string statusCode;
            string errMsg;
            int totalNum;
            int pageIndex1 = 0;
            int pageSize1 = 0;
            // int.TryParse writes 0 when the text does not parse, so "20" and "3" pass size 20 and
            // page 3, while "" or "abc" pass 0. The zero initialisers above are overwritten either
            // way.
            int.TryParse(pageIndex, out pageIndex1);
            int.TryParse(pageSize, out pageSize1);
            // Out parameters run totalNum, errMsg, statusCode here, another order to keep when
            // changing the call.
            results.getMe = new CaseManageOper().MaterialStoreInfos(pageSize1, pageIndex1, materialType, materialName, materialSpec, fields, out totalNum, out errMsg, out statusCode);
            results.totalRcdNum = totalNum;
            // The parsed index is echoed rather than the raw text, so a request for page "x"
            // reports page 0.
            results.currentPageIndex = pageIndex1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Status CloseWork()
        {
            Status status = new Status();
            string statusCode;
            string errMsg;
            new CaseManageOper().CloseWork(out errMsg, out statusCode);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        public Results<int> SaveMaterialInfo(MaterialInfo data)
        {
            Results<int> results = new Results<int>();
            string statusCode;
            string errMsg;
            // The data layer's int result becomes the one item of getMe and is added whatever
            // status comes back.
            results.getMe.Add(new CaseManageOper().SaveMaterialInfo(data, out statusCode, out errMsg));
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<RepairModel> RepairFormsInfo(string pageSize, string pageIndex, string dateFrom, string dateTo, string fields, string isRepair, bool print)
        {
            Results<RepairModel> results = new Results<RepairModel>();
            string statusCode;
            string errMsg;
            int totalNum;
            int pageIndex1 = 0;
            int pageSize1 = 0;
            int.TryParse(pageIndex, out pageIndex1);
            // Paging follows the same TryParse rule as MaterialStoreInfos, so unparsable text
            // becomes 0.
            int.TryParse(pageSize, out pageSize1);
            // The date range, the isRepair text and the print flag reach the data layer unchanged;
            // any filtering by them happens there.
            results.getMe = new CaseManageOper().RepairFormsInfo(pageSize1, pageIndex1, dateFrom, dateTo, fields, isRepair, print, out totalNum, out errMsg, out statusCode);
            results.totalRcdNum = totalNum;
            results.currentPageIndex = pageIndex1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<string> DeleteMaterialSpec(string deleteMaterialSpecNo)
        {
            Results<string> results = new Results<string>();
            string statusCode;
            string errMsg;
            // Nothing is returned from the deletion, so the answer carries only its status and an
            // empty getMe.
            new CaseManageOper().DeleteMaterialSpec(deleteMaterialSpecNo, out errMsg, out statusCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<Value> GetMaterialDiffInfo(string no, string type)
        {
            Results<Value> results = new Results<Value>();
            string statusCode;
            string errMsg;
            // no and type are passed as given; choosing which word-book list to read from them is
            // the data layer's.
            results.getMe = new CaseManageOper().GetMaterialDiffInfo(no, type, out errMsg, out statusCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<string> UpdateMaterialInfo(string wbno, string materialtype, string materialName, string materialSpec, string materialUnit, string dealPerson)
        {
            Results<string> results = new Results<string>();
            string statusCode;
            string errMsg;
            new CaseManageOper().UpdateMaterialInfo(wbno, materialtype, materialName, materialSpec, materialUnit, dealPerson, out errMsg, out statusCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<string> AddMaterialInfo(string text, string materialtypeNo, string materialNameNo, string materialUnitNo, string userNo)
        {
            Results<string> results = new Results<string>();
            string statusCode;
            string errMsg;
            string no = new CaseManageOper().AddMaterialInfo(text, materialtypeNo, materialNameNo, materialUnitNo, userNo, out errMsg, out statusCode);
            // Only a non-blank number is placed in getMe, so a null or whitespace result yields an
            // empty list rather than one blank item.
            if (!string.IsNullOrWhiteSpace(no))
            {
                results.getMe.Add(no);
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<EventDep> GetDepartment()
        {
            Results<EventDep> results = new Results<EventDep>();
            string statusCode;
            string errMsg;
            // EventStatisticsOper is called statically, unlike CaseManageOper, and its out order
            // is errMsg then statusCode.
            results.getMe = EventStatisticsOper.GetDepartment(out errMsg, out statusCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<string> EventDataTotal(string dateFrom, string dateTo, string eventType, string department, string reportPerson)
        {
            Results<string> results = new Results<string>();
            string statusCode;
            string errMsg;
            results.getMe = EventStatisticsOper.EventDataTotal(dateFrom, dateTo, eventType, department, reportPerson, out errMsg, out statusCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<string> ExportEventDataTotal(string dateFrom, string dateTo, string eventType, string department, string reportPerson)
        {
            Results<string> results = new Results<string>();
            string statusCode;
            string errMsg;
            // The export takes the same five filters as EventDataTotal, and whatever strings it
            // returns become getMe as they are.
            results.getMe = EventStatisticsOper.ExportEventDataTotal(dateFrom, dateTo, eventType, department, reportPerson, out errMsg, out statusCode);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public ResultsEx<string> ExportCase(CaseOverviewParam param)
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string statusCode;
            string errMsg;
            // ExportCase takes statusCode before errMsg, and its answer is a ResultsEx rather than
            // a Results.
            string file = new CaseManageOper().ExportCase(param, out statusCode, out errMsg);
            // A blank file name is left out, so the client sees an empty list and must read the
            // status to learn why.
            if (!string.IsNullOrWhiteSpace(file))
            {
                results.getMe.Add(file);
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
    }
}
