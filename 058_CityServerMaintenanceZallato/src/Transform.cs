/*
 * Plain record of a project name and three count fields, all kept as strings.
 */
namespace CityServer.Maintenance.Zallato
{
    public class Transform
    {
        public string name; //工程名称
        public string typeNum; //转户户数
        public string peopleNum; //施工面积
        public string money; //施工长度
    }
}
