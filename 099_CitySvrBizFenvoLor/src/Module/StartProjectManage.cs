/*
 * Serves a staff member's task views in one fixed flow. FetchProsfectDoingList pages through the
 * user's pending cases at a fixed activity, joined to task and project rows. GetProspectTask
 * returns one task together with its project name and address. Both methods parse their string
 * arguments to integers first, so bad input gives an error result before any query runs, and both
 * return the DataTable as a single JSON string.
 */
using System;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft;

namespace CitySvr_Biz_FenvoLor.Module
{
    class StartProjectManage
    {
        #region 勘察人员
        /// <summary>
        /// 获取勘察人员的勘察任务单
        /// </summary>
        public static ResultData<string> FetchProsfectDoingList(string uid, string startIndex, string endIndex)
        {
            // startIndex and endIndex are inclusive, 1-based ranks over the user's cases ordered
            // by ID0 descending. For example, 1 and 10 return the ten cases with the highest ID0,
            // and 11 and 20 return the next ten.
            ResultData<string> resultData = new ResultData<string>();
            try
            {
                string error = "";

                int userId, start, end;
                if (!int.TryParse(uid, out userId) || !int.TryParse(startIndex, out start) || !int.TryParse(endIndex, out end))
                {
                    throw new Exception("传递参数有误");
                }

                // The state column holds the same value on every row: the newest detail ID
                // recorded by this user, or null if there is none. Cases with no matching task row
                // are removed by the IS NOT NULL filter.
                string strSql = @"  select *,(select top(1) ID from CIV_RENTELIN_PROJECT_SURVEY_DETAIL where SurveyManID={0} order by ID desc) as state from (
                                  select maint.ID as projectID,maint.projectName,maint.projectAddr, 
                                  surveyt.ID as taskID,
                                  doingt.[承办时间] as time, doingt.[承办意见] as opinion
                                          , ROW_NUMBER() OVER (ORDER BY ID0 desc) as rank0
                                  from [FLOWDOINGCASE] as doingt 
                                  left join [CIV_RENTELIN_PROJECT_SURVEY] as surveyt on doingt.案件编号=surveyt.CaseNo
                                  left join CIV_RENTELIN_PROJECT_MAIN as maint on  surveyt.[ProjectID]=maint.ID
                                  where doingt.流程名称='开工报告' and doingt.[活动名称]='勘察确认' and doingt.承办人ID={0} and surveyt.ID is not null
                                  ) as temp where rank0 between {1} and {2}";

                // All three values are integers, so the formatted query contains only numbers.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(strSql, userId, start, end), out error);
                // A null table means the query failed. An empty page, for example when start is
                // higher than the number of cases, still counts as success.
                if (dt != null)
                {
                    resultData.Success();
                    resultData.DataList.Add(JsonConvert.SerializeObject(dt));
                    return resultData;
                }
                else
                {
                    resultData.Exception(new Exception(error));
                    return resultData;
                }
            }
            catch (Exception ex)
            {
                resultData.Exception(ex);
                return resultData;
            }
        }

        /// <summary>
        /// 获取勘察人员的勘察任务单任务
        /// </summary>
        public static ResultData<string> GetProspectTask(string prospectTaskID)
        {
            ResultData<string> resultData = new ResultData<string>();
            try
            {
                string error = "";

                int taskId;
                if (!int.TryParse(prospectTaskID, out taskId))
                {
                    throw new Exception("传递参数有误");
                }

                // The three state columns are always the constant 1. Because of the left join, a
                // task whose project row is missing is still returned, with null name and address.
                string strSql = @"select 1 as stateConstruct,1 as stateSurvy,1 as stateBuild,
                          maint.projectName,maint.projectAddr,taskt.* from [CIV_RENTELIN_PROJECT_SURVEY] as taskt 
                          left join [CIV_RENTELIN_PROJECT_MAIN] as maint on taskt.ProjectID=maint.ID
                          where taskt.ID={0}";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(strSql, taskId), out error);
                // An unknown task ID gives an empty table, which still counts as success.
                if (dt != null)
                {
                    resultData.Success();
                    resultData.DataList.Add(JsonConvert.SerializeObject(dt));
                    return resultData;
                }
                else
                {
                    resultData.Exception(new Exception(error));
                    return resultData;
                }
            }
            catch (Exception ex)
            {
                resultData.Exception(ex);
                return resultData;
            }
        }


        #endregion
    }
}
