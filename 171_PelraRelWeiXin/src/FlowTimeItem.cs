/*
 * Data pair of a case number and a time string.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
namespace PelraRel_WeiXin
{
    public class FlowTimeItem
    {
        public string caseNo;
        public string timestrs;
    }
}
