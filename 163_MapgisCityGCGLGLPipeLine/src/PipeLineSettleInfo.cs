/*
 * Holds one pipe bore and length entry for a project and bid section. ID starts as "-1" rather
 * than empty, while every other field starts as empty text; Bore and Length are strings.
 */
using System.Web;
namespace MapgisCity_GCGL_GL_PipeLine
{
    public class PipeLineSettleInfo
    {
        public PipeLineSettleInfo()
        {
            ID = "-1";
            ProjectID = "";
            BidSectionID = "";
            Bore = "";
            this.Length = "";
            Mark = "";
            Exist = "";
        }
        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        public string Bore { get; set; }
        public string Length { get; set; }
        public string Mark { get; set; }
        public string Exist { get; set; }

    }
}
