/*
 * Hooks into case completion: when a finished case's flow name contains the repair-processing flow
 * name, it logs the call and pushes the case's event code to SendMessageOper.HotInterfaceBackfill.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.TorroTia.CallService;
using System;
using System.Linq;
using System.Security.Cryptography;
using TelnoDex;


namespace CityServer.TorroTia
{
    //维修流程结束 回填热线
    public class PatrolInterface : CaseManagerInjection
    {
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string flowName =param.caseInfo.FlowName;
            if (flowName.Contains("维修处理流程"))
            {
                string taskNo = param.caseInfo.EventCode;
                var dealSendService = new SendMessageOper();
                LogManager.Logger.Append(DateTime.Now, "示范热线回填", "AfterFinish", 1, "热线工单完成",
                    "调用服务", DBTool.GetClientIP());
                // The returned Status is discarded, so backfill failures show up only in the log.
                dealSendService.HotInterfaceBackfill(taskNo);
            }
          
        }
    }
}
