/*
 * Holds one surveyor's entry for a project: unit, name and int ID, approval flag, description,
 * time and image reference, with everything but the two IDs kept as strings.
 */
namespace ValsaTix
{
    public class ProjectSurveyDetail
    {
        public int ID { get; set; }
        public int ProjectID { get; set; }
        public string SurveyUnit { get; set; }
        public string SurveyMan { get; set; }
        public int SurveyManID { get; set; }
        public string IsApproved { get; set; }
        public string SurveyDescription { get; set; }
        public string SurveyTime { get; set; }
        public string SurveyImg { get; set; }
    }
}
