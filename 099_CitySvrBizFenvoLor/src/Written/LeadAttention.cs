/*
 * Returns one page of the projects a leader is actively following, packed as a single JSON string.
 * All three arguments are parsed as integers first. The query then numbers the followed rows from
 * the newest follow record down and keeps the numbers from start to end inclusive. Every failure,
 * from bad input to a database error, is reported through the result's Exception and never thrown
 * to the caller.
 */
using System;
using Robot;
using CityServer.Lawer;
using System.Data;
using Newtonsoft.Json;

namespace CitySvr_Biz_FenvoLor.Module
{
    /// <summary>
    /// The projects a leader follows (300's CIV_RENTELIN_PROJECT_LEADERFOCUS, which 300's LeaderFocus
    /// module keeps), a page of them by row numbers as the surveyors' tasks are paged (no file held it).
    /// </summary>
    public static class LeadAttention
    {
        public static ResultData<string> FetchLeadAttentionProject(string uid, string startIndex, string endIndex)
        {
            ResultData<string> resultData = new ResultData<string>();
            try
            {
                int userId, start, end;
                // An argument that is not an integer throws into the catch below, so the caller
                // gets an exception result and not an empty page.
                if (!int.TryParse(uid, out userId) || !int.TryParse(startIndex, out start) || !int.TryParse(endIndex, out end))
                {
                    throw new Exception("传递参数有误");
                }
                string error = "";
                // Only rows with ISFOCUS = 1 whose project still has EXIST = 1 are numbered.
                // Ordering by focus.ID descending puts the latest follow first, so start 1 and end
                // 10 gives the ten most recent. Numbers begin at 1, so a start of 0 acts like 1.
                string strSql = @"select * from (
                                  select maint.ID as projectID, maint.projectName, maint.projectAddr, maint.PROJECTSTATE as projectstate, focus.ID as focusID,
                                         ROW_NUMBER() OVER (ORDER BY focus.ID desc) as rank0
                                  from [CIV_RENTELIN_PROJECT_LEADERFOCUS] as focus
                                  inner join [CIV_RENTELIN_PROJECT_MAIN] as maint on focus.PROJECTID = maint.ID
                                  where focus.LEADERID = @uid and focus.ISFOCUS = 1 and maint.EXIST = 1
                                  ) as temp where rank0 between @start and @end";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out error, DbParam.New("uid", userId), DbParam.New("start", start), DbParam.New("end", end));
                if (dt != null)
                {
                    resultData.Success();
                    // The whole table becomes one JSON array string, stored as the only list item,
                    // so an empty page still succeeds with an empty array.
                    resultData.DataList.Add(JsonConvert.SerializeObject(dt));
                    return resultData;
                }
                // A null table means the query failed, and the helper's error text becomes the
                // exception message.
                resultData.Exception(new Exception(error));
                return resultData;
            }
            catch (Exception ex)
            {
                resultData.Exception(ex);
                return resultData;
            }
        }
    }
}
