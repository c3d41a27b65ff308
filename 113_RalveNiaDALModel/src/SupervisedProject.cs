/*
 * A flat record of a supervised project: an int ID and twelve strings for name, number, address,
 * employer, approval details, registration and work-start times, and construction unit.
 */
namespace RalveNia.DAL.Model
{
    public class SupervisedProject
    {
        public int ID { get; set; }
        /// <summary>
        /// The same string set also carries the approving body, the project state and the type id.
        /// </summary>
        public string PROJECTNAME { get; set; }//项目名称
        public string PROJECTNUM { get; set; }//项目编号
        public string PROJECTADDRESS { get; set; }//项目地址
        public string EMPLOYER { get; set; }//建设单位
        public string SPONSORNAME { get; set; }
        public string SPONSORTIME { get; set; }//批复时间
        public string REGISTERTIME { get; set; }//监理单位登记时间
        public string WORKSTARTDATE { get; set; }//作业起始时间
        public string CONSUNIT { get; set; }
        public string SPONSORDEPT { get; set; }        //批复机关
        public string PROJECTSTATE { get; set; } //项目状态
        /// <summary>
        /// TYPEID is a string while ID is an int, so matching it against numeric ids needs
        /// conversion.
        /// </summary>
        public string TYPEID { get; set; }
    }
}
