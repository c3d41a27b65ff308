/*
 * Holds one construction-state report for a project, all as strings, with every field set to the
 * empty string on construction so a fresh instance never carries null.
 */
namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    public class ConstructionStateModel
    {
        public ConstructionStateModel()
        {
            this.ID = "";
            this.ProjectID = "";
            this.State = "";
            this.ReporterID = "";
            this.Reporter = "";
            this.Position = "";
            this.Photos="";
            this.Remark = "";
            this.ReportTime = "";
        }
        public string ID { get; set; }     
        public string ProjectID{ get; set; }     
        public string State{ get; set; }     
        public string ReporterID{ get; set; }     
        public string Reporter{ get; set; }     
        /// <summary>
        /// Position keeps its coordinates as one comma-separated string, and nothing in this class
        /// parses or checks it.
        /// </summary>
        public string Position{ get; set; }     //逗号隔开
        public string Photos { get; set; }
        public string Remark{ get; set; }     
        public string ReportTime{ get; set; }  //yyyy-MM-dd hh:mm:ss
    }
}
