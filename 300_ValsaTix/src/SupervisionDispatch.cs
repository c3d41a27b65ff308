/*
 * Records a supervision dispatch for one case: project, case and step identifiers plus a director
 * and an engineer, each with a name, user ID and type. The constructor empties all nine
 * properties.
 */
namespace ValsaTix
{
    /// <summary>
    /// 监理派发信息类
    /// </summary>
    public class SupervisionDispatch
    {
        public SupervisionDispatch()
        {
            ProjectID = "";
            CaseNO = "";
            StepID = "";
            Director = "";
            DirectorUserID = "";
            Engineer = "";
            EngineerUserID = "";
            // The type fields are strings like the rest, and the class keeps no link between a
            // type and its person, so setting one does not reset the other.
            DirectorType = "";
            EngineerType = "";
        }
        public string ProjectID { get; set; }
        public string CaseNO { get; set; }
        public string StepID { get; set; }
        public string Director { get; set; }
        public string DirectorUserID { get; set; }
        public string Engineer { get; set; }
        public string EngineerUserID { get; set; }
        public string DirectorType { get; set; }
        public string EngineerType { get; set; }
    }
}
