/*
 * Reply of GetPojStatus: a status string and an error message.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
namespace PelraRel_WeiXin
{
    public class PojStatus
    {
        public string errMsg;
        public string status;
    }
}
