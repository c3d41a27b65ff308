// Written from PatrolInterface's calls: the answer of the SCADA callbacks (BeforeFinish reads its Code,
// 0 when accepted, and the error text from Message or from Response.msg), and the valve flow's data layer CaseManageOper, which no file
// holds.
using System.Net;
using System.ServiceModel.Web;

namespace CityServer.Maintenance.Zallato
{
    public class PipWxResModal
    {
        public int Code { get; set; }

        public string Message { get; set; }

        public PipWxResponse Response { get; set; }
    }

    public class PipWxResponse
    {
        public string msg { get; set; }
    }

    /// <summary>
    /// The valve open/close update flow's check (阀门启闭更新流程, 审核记录) hands the feature edits of
    /// its record to ChangeFldByAttCon(layers "阀门,排气阀,止回阀", event code): no file names the table its
    /// records stand in nor the GIS fields they change, so it answers 501 (README).
    /// </summary>
    public class CaseManageOper
    {
        public int ChangeFldByAttCon(string layerNames, string eventCode, out string statusCode, out string errMsg)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
