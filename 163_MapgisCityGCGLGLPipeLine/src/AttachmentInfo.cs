/*
 * Describes one uploaded file linked to a project and bid section, with name, code, size, type,
 * path, uploader and time. The constructor fills every property so that none reads null: text
 * fields become empty and the two flags take fixed defaults.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class AttachmentInfo
    {
        public AttachmentInfo()
        {
            ID = "";
            ProjectID = "";
            BidSectionID = "";
            FileName = "";
            FileCode = "";
            FileSize = "";
            FileType = "";
            FileParentType = "";
            FilePath = "";
            Uploader = "";
            UploadTime = "";
            Remark = "";
            // IsFullPath starts as the string "0" and EXIST as "1". Both are text, so checks on
            // them compare strings rather than numbers.
            IsFullPath = "0";
            EXIST = "1";
        }
        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        public string FileName { get; set; }
        public string FileCode { get; set; }
        public string FileSize { get; set; }
        public string FileType { get; set; }
        public string FileParentType { get; set; }
        public string FilePath { get; set; }
        public string Uploader { get; set; }
        public string UploadTime { get; set; }
        public string Remark { get; set; }
        public string IsFullPath { get; set; }
        public string EXIST { get; set; }
    }
}
