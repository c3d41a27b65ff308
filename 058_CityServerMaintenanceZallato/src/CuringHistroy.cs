namespace CityServer.Maintenance.Zallato
{
    //养护历史
    public class CuringHistroy
    {
        /// <summary>
        /// The before, during and after photo fields sit beside the general photo field. None of
        /// these fields has an initializer, so any field left unset stays null.
        /// </summary>
        public string ID; //养护编号
        public string GISLayer; //GIS图层
        public string GISNo; //GISID
        public string geometry; //空间位置                                   
        public string feedbackSite; //反馈地点
        public string feedbackdistance; //反馈距离
        public string feedbackTime; //反馈时间
        public string feedbackMan; //反馈人员
        public string department; //专办坐席
        public string isCuring; // 养护执行状态
        public string curingTarget; // 异常目标
        public string curingRemark; //异常情况说明
        public string curingContent; //养护内容
        public string isChange; //是否需要换件
        public string remark; //备注
        public string photo; //图片
        public string beforePhoto;
        public string duringPhoto;
        public string afterPhoto;
        public string workHour; //作业工时      
        public string material; //耗用材料
        public string caseNo; //所属案卷
    }
}
