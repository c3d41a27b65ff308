/*
 * Lists one project's progress summary as a plain property bag of nine strings, dates and the
 * progress value included. undoneProject has the same members except PROJECTPROGRESS, and adds an
 * int id.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectProgress
    {
        //计划名称
        public string PROJECTNAME { get; set; }
        //项目编号
        public string PROJECTNUM { get; set; }
        //工程地点
        public string PROJECTADDRESS { get; set; }
        //委托单位
        public string EMPLOYER { get; set; }
        //发起人
        public string SPONSORNAME { get; set; }
        //发起时间
        public string SPONSORTIME { get; set; }
        //登记时间
        public string REGISTERTIME { get; set; }
        //开工时间
        public string WORKSTARTDATE { get; set; }
        //工程进度
        public string PROJECTPROGRESS { get; set; }

    }
}
