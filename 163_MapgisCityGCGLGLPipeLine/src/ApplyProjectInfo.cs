/*
 * Holds one project application as text-only properties, from ProjectID and ProjectNO through the
 * applicant and apply time. The empty constructor assigns nothing, so each property reads null
 * until it is set.
 */
namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ApplyProjectInfo
    {
        public string ID { set; get; }
        public string ProjectID { set; get; }
        public string ProjectNO { set; get; }    
        public string ProjectName { set; get; }
        public string ProjectAddr { set; get; }
        public string ProjectContent { set; get; }       
        public string ProjectType { set; get; }
        public string ApplyDepartment { set; get; }
        public string ProjectManager { set; get; }
        public string Remark { set; get; }
        public string ApplymanID { get; set; }
        public string Applyman { get; set; }
        public string ApplyTime { get; set; }
        

        public ApplyProjectInfo()
        {

        }
    }
}
