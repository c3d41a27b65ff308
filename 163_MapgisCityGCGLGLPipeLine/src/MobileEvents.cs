/*
 * Holds one reported event for a project and bid section, with type and subtype, amount, reporter,
 * time, position, photo, detail and remark. The constructor sets all twelve properties to empty
 * strings, so none is null on a new object. Money included, parsing it as a number fails until a
 * value is assigned.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class MobileEvents
    {
        public MobileEvents()
        {
            ID = "";
            ProjectID = "";
            BidSectionID = "";
            Type = "";
            SubType = "";
            Money = "";
            Reporter = "";
            ReportTime = "";
            Position = "";
            Photo = "";
            Detail = "";
            Remark = "";
        }
        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        public string Type { get; set; }
        public string SubType { get; set; }
        public string Money { get; set; }
        public string Reporter { get; set; }
        public string ReportTime { get; set; }
        public string Position { get; set; }
        public string Photo { get; set; }
        public string Detail { get; set; }
        public string Remark { get; set; }
    }
}
