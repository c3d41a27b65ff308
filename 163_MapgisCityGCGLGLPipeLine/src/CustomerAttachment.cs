/*
 * Describes one uploaded file tied to a project, a bid section, an activity name and
 * CustomerLabelID, with its name, code, size, type, path, uploader and time. The constructor gives
 * every property a non-null value: empty text for most fields and fixed string flags for two.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class CustomerAttachment
    {
        public CustomerAttachment()
        {
            ID = "";
            ProjectID = "";
            BidSectionID = "";
            ActiveName = "";
            CustomerLabelID = "";
            FileName = "";
            FileCode = "";
            FileSize = "";
            FileType = "";
            FileParentType = "";
            FilePath = "";
            Uploader = "";
            UploadTime = "";
            Remark = "";
            // IsFullPath defaults to "0" and EXIST to "1", both as strings, so a new object
            // carries both values before any assignment. Tests on them must compare text.
            IsFullPath = "0";
            EXIST = "1";
        }
        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        public string ActiveName { get; set; }
        public string CustomerLabelID { get; set; }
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
