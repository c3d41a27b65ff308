/*
 * Defines PatrolInterface, a public class with no members of its own that takes all of its
 * behavior from TelnoDex.CaseManagerInjection.
 */
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.CaseManage;
using Peldavia.MapGISCitySvr.Lawer.MessageManage;
using Peldavia.MapGISCitySvr.Lawer.Database;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using Robot;

namespace MapgisCity_ProjectManage_JM
{
    public class PatrolInterface : TelnoDex.CaseManagerInjection
    {
        /// <summary>
        /// Only forwards to the base parameterless constructor, so building an instance does
        /// exactly what the base does.
        /// </summary>
        public PatrolInterface()
            : base()
        {
        }
    }
}
