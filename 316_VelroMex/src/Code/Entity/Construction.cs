/*
 * Plain data holders for construction sites and their patrol feedback, with no logic; every
 * property starts at its type default (null, 0 or false) until it is set.
 */
namespace VelroMex.Code.Entity
{
    /// <summary>
    /// 施工工地实体类
    /// </summary>
    public class Construction
    {
        public int projectId { get; set; }
        public string projectNo { get; set; }
        public string projectName { get; set; }
        public string projectType { get; set; }
        public string projectManager { get; set; }
        public string projectBuilder { get; set; }
        public string projectAddr { get; set; }
        public string projectStation { get; set; }
        public string position { get; set; }
        public bool hasFocus { get; set; }
        public double distance { get; set; }
        public bool isTodayFeedBack { get; set; }
        public string constructionWorker { get; set; }//施工班组
        public string projectDept { get; set; }//建设单位
        public string responsiblePerson { get; set; }//责任人
    }

    /// <summary>
    /// A patrol feedback record for a site; ID is a string here, unlike the integer projectId, and
    /// patrolTime is kept as text.
    /// </summary>
    public class ConstructionFeedBack
    {
        public string ID { get; set; }
        public string patrolDescription { get; set; }
        public string patrolTime { get; set; }
        public string patrolMan { get; set; }
    }
}
