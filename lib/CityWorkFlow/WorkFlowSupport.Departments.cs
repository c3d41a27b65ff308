using System;
using System.Collections.Generic;
using CityServer.Lawer;

namespace CityWorkFlow.Module
{
    public partial class WorkFlowSupport
    {
        /// <summary>
        /// The user's department names (GetDepartmentByUserID3's, the first first), as 176, 179, 180
        /// and 101 read the first of them; an empty name when the user has none.
        /// </summary>
        public static List<string> GetDepartmentByUserID2(int userID)
        {
            return new List<string> { GetDepartmentByUserID3(userID) };
        }

        /// <summary>
        /// The first-level department (a FLOW_GROUPS row of type 1) of the department of that name: the
        /// one whose code begins the department's code, as 300 joins them; the shortest such code
        /// when several do, "" when there is none.
        /// </summary>
        public static string GetOneLevelDep(string departName)
        {
            object name = DataBaseHelper.ExecuteScalar("select top 1 o.名称 from FLOW_GROUPS g join FLOW_GROUPS o on left(g.编码, len(o.编码)) = o.编码 and o.类型 = 1 " +
                "where g.名称 = @name order by len(o.编码)", DbPara.New("name", departName ?? ""));
            return name == null || name == DBNull.Value ? "" : name.ToString();
        }
    }
}
