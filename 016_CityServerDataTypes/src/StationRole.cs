/*
 * A list of station groups, each with an ID, a name and a StationIDs list. The outer list starts
 * empty, but each StationIDs is null until set, and GroupInfo has no station list.
 */
using System.Collections.Generic;
namespace CityServer.DataTypes
{
    public class StationRole
    {
        public StationRole()
        {
            StationRoleLists = new List<StationRoleItem>();
        }
        public List<StationRoleItem> StationRoleLists;
        
    }

    public class StationRoleItem
    {
        public int GroupID;
        public string GroupName;
        public List<int> StationIDs;
    }

    public class GroupInfo
    {
        public int GroupID;
        public string GroupName;
    }
}
