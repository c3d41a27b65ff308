/*
 * Plain data holder for a route record, holding its id, name, executor, creator, status, stored
 * path, latest track and timestamps kept as strings.
 */
namespace CityServer.ElraDor.Model
{
    public class LineData
    {
        public int id;
        public string name;
        public string executorId;//线路操作者ID
        public string executor;//线路操作者

        public string creater;
        public string createTime;
        public string status;
        public string path;

        public string createId;//工单创建人id
        public string newPath;//最近轨迹

        public string updateTime; // 更新时间
    }
}
