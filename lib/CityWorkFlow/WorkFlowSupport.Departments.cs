using System.Collections.Generic;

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
    }
}
