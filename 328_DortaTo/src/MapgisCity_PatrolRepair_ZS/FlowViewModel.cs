/*
 * Holds one workflow view record: FlowViewModel, nested in DortaTo, carries nine string properties
 * for the flow name, activity name, view module, ID, label and type, plus Active and SortID
 * values.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Script.Serialization;

namespace MapgisCity_PatrolRepair_ZS
{
    public class DortaTo
    {
        #region 工作流视图
        public class FlowViewModel
        {
            /// <summary>
            /// Every property starts as an empty string, not null, so a fresh instance can be read
            /// without null checks.
            /// </summary>
            public FlowViewModel()
            {
                ID = "";
                FlowName = "";
                ActiveName = "";
                ViewModule = "";
                ViewID = "";
                ViewLabel = "";
                ViewType = "";
                Active = "";
                SortID = "";
            }
            public string ID { get; set; }
            public string FlowName { get; set; }
            public string ActiveName { get; set; }
            public string ViewModule { get; set; }
            public string ViewID { get; set; }
            public string ViewLabel { get; set; }
            public string ViewType { get; set; }
            public string Active { get; set; }
            /// <summary>
            /// SortID is text, so ordinal string ordering puts "10" before "9".
            /// </summary>
            public string SortID { get; set; }
        }

        #endregion
    }
}
