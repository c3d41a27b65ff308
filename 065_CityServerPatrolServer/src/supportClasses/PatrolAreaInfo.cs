/*
 * Plain record of one patrol area in public fields with no logic: identity, polygon strings,
 * assigned users, station, parent link and area figures.
 */
namespace CityServer.PatrolServer.supportClasses
{
    public class PatrolAreaInfo
    {
        public string Name;//名称
        public int ID;//ID
        public string PathPolygon;//轨迹点
        public string AreaPolygon;//分局区域
        public int AreaType;
        public string AreaLevels;
        public string Station;
        public string UserIDs;
        public string UserNames;
        public int ParentID;
        public string ParentName;
        public int IsExist;
        public double Area; //面积
        public int hasChild;//是否有子类
    }
}
