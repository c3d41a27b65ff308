using System.ServiceModel.Activation;
using CityServer.Lawer;
using SyraTix.Entity;
using VelroMex;
using VelroMex.Code.Common;
using BurstDisplayFieldConfig = VelroMex.Code.Module.BurstDisplayFieldConfig;

namespace CityServer.MobileServer
{
    /// <summary>
    /// The mobile server: the DingTalk and WeChat logins and the burst analysis's display fields, as
    /// 316's mobile business services answer them.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST : IREST
    {
        public ResultData<UserBean> GetDDUserUserBean(string code)
        {
            return new ThreePartREST().GetWUserUserBean(code);
        }

        public ResultData<UserBean> GetWXUserUserBeanV1(string code, string appName)
        {
            return WXModule.GetWXUserUserBean(code, appName);
        }

        public ResultData<UserBean> GetWXUserUserBeanV2(string code, string agentId)
        {
            return WXModule.GetWXUserUserBeanV2(code, agentId);
        }

        public ResultData<BurstDisplayFieldConfig> GetBurstDisplayFields(string burstType)
        {
            return new MobileBusinessREST().GetBurstDisplayFields(burstType);
        }
    }
}
