namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// Patrol record for one GIS feature, identified by its layer and its feature ID. Completion,
    /// distance and time are all kept as strings, and none of them has an initializer.
    /// </summary>
    public class PatrolHistroy
    {
        public string ID; //编号
        public string GISLayer; //GIS图层ID
        public string GISNo; //GISID
        public string isOk; //是否巡检完成
        public string state; //异常状态
        public string remark; //异常备注
        public string photo; //异常照片
        public string geometry; //坐标
        public string feedbackSite; //反馈地点
        public string feedbackdistance; //反馈距离
        public string feedbackTime; //反馈时间
        public string feedbackMan; //反馈人员
    }
}
