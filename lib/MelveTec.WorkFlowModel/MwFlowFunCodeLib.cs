using System;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowModel.Entity
{
    /// <summary>
    /// One task (event) of a workflow activity: its event number, name, page URL and the codes of
    /// the page tool buttons (kept comma-separated in FLOW_FUNCODELIB.PAGETOOLCODES).
    /// </summary>
    [Serializable]
    public class MwFlowFunCodeLib : MwEntityBase
    {
        public MwFlowFunCodeLib()
        {
        }

        internal MwFlowFunCodeLib(FLOW_FUNCODELIB entity)
        {
            EventCode = entity.ShiJianHao;
            ActiveID = entity.HuoDongID;
            EventName = entity.ShiJianMingCheng;
            Url = entity.YeMianURL;
            PageTools = entity.PAGETOOLCODES;
        }

        public int EventCode { get; set; }
        public int ActiveID { get; set; }
        public string EventName { get; set; }
        public string Url { get; set; }
        public string PageTools { get; set; }

        public string[] PageToolsList
        {
            get { return string.IsNullOrEmpty(PageTools) ? new string[0] : PageTools.Split(','); }
            set { PageTools = value == null ? "" : string.Join(",", value); }
        }
    }
}
