/*
 * Holds one public information notice: ID, title, reporter, target department, a Sort order,
 * content, attached file and report time, all strings except Sort.
 */
namespace CityServer.CaseCenter
{
    //信息公开模型
    public class PublicMessageInfoModel
    {
        public string ID;
        public string Title;
        public string Reporter;
        public string ToDepartment;
        public int Sort;
        public string Content;
        public string File;
        public string ReportTime;

        /// <summary>
        /// Every field starts as an empty string or zero, so no field is null after construction.
        /// </summary>
        public PublicMessageInfoModel()
        {
            this.ID = "";
            this.Title = "";
            this.Reporter = "";
            this.ToDepartment = "";
            this.Sort = 0;
            this.Content = "";
            this.File = "";
            this.ReportTime = "";

        }
    }
}
