/*
 * Loads the pre-acceptance records of one project, joining the launching unit through
 * CIV_RENTELIN_PROJECT_DEPART and the finish time through LANDFLOWGLOB by case number. DISTINCT
 * merges rows that repeat in every selected column. Each row becomes a PreAcceptanceReport, and a
 * project with no rows gives null instead of an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;

namespace ValsaTix
{
    public class PreAcceptanceReportOper
    {
        public  List<PreAcceptanceReport> PreAcceptanceReport(int  ProjectID)
        {
           List<PreAcceptanceReport> pList = new List<PreAcceptanceReport>();
            //这里起别名是* t1 特指案件信息表CIV_RENTELIN_PROJECT_PREACCEPTANCE
            //t2 特指建设单位信息表CIV_RENTELIN_PROJECT_DEPART
            //t3 特指工作流表 LANDFLOWGLOB

            string sql = string.Format(@"select distinct t1.CASENO,LAUNCHUNIT,[LAUNCHTIME],[DESCRIPTION],办结时间
                from  [CIV_RENTELIN_PROJECT_PREACCEPTANCE] t1 left join [CIV_RENTELIN_PROJECT_DEPART] t2 on t1.LAUNCHUNITID=t2.GROUPID
                left join [LANDFLOWGLOB] t3 on t1.CASENO=t3.案件编号
                where t1.ProjectID='{0}'",ProjectID);
            // This overload takes no error parameter, so any failure information stays with the
            // helper.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            // With no rows the method returns null, so callers must handle both null and a filled
            // list.
            if (dt.Rows.Count > 0 && dt !=null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    PreAcceptanceReport pp = new PreAcceptanceReport();
                    pp.CaseNO = dr["CASENO"].ToString();
                    pp.Description = dr["DESCRIPTION"].ToString();
                    pp.LaunchTime = CityServer.Lawer.DBTool.ToDateString(dr["LAUNCHTIME"]);
                    pp.LaunchUnit = dr["LAUNCHUNIT"].ToString();
                    // 办结时间 comes from the left-joined LANDFLOWGLOB and is copied as plain text,
                    // while LaunchTime is formatted through DBTool.ToDateString.
                    pp.竣工日期 = dr["办结时间"].ToString();
                    pList.Add(pp);
                }
            }
            else
            {
                return null;
            }
            return pList;

        }
    }
}
