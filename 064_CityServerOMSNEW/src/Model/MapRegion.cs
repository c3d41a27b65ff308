/*
 * Data holders for map locating. MapRegion is one named rectangle, and MapRegionPlan groups region
 * names with their combined rectangle, system type, creator and creation time. UserInfo and
 * FieldDisplayModal are separate holders. Every field is a string, including coordinates, ids and
 * times, so any parsing is left to callers.
 */
using System.Web;

namespace CityServer.OMSNew.Model
{
    /// <summary>
    /// 定位范围
    /// </summary>
    public class MapRegion
    {
        public string id;       //定位的范围ID

        public string regionName;        //定位的范围名称

        public string regionRange;    //定位的范围矩形范围（X1，Y1；X2，Y2）
    }

    /// <summary>
    /// 定位范围方案
    /// </summary>
    public class MapRegionPlan
    {
        public string planID;       //方案ID

        /// <summary>
        /// Several region names sit in this one string, separated by commas.
        /// </summary>
        public string regionName;   //地图的范围名称，多范围之间逗号分隔

        public string systemType;   //系统类型：市政系统，规划管理，城市规划，数字城市，综合发展系统

        public string sRegionName;   //方案描述

        public string regionRange;    //方案中所有范围的矩形范围（X1，Y1；X2，Y2）

        public string creator;        //用户ID

        public string createTime;    //创建方案的时间
    }

    public class UserInfo
    {
        public string userID;

        public string userDept;

        public string userName;

        public string userPhone;
    }

    public class FieldDisplayModal
    {
        public string serviceName;

        public string fieldList;
    }
}
