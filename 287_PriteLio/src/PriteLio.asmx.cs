/*
 * Publishes a SOAP web service whose synchronization operations each pass their request straight
 * to the SyncOper method of the same name and return its Status unchanged; the service keeps no
 * state and does no checking of its own.
 */
using System.Web.Services;
using CityServer.SelveLia.Device;

namespace PriteLio
{
    /// <summary>
    /// This namespace qualifies the service's SOAP messages and WSDL, so changing it breaks
    /// existing clients.
    /// </summary>
    [WebService(Namespace = "http://www.gisvendor.example/civ")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class PriteLio : System.Web.Services.WebService
    {

        /// <summary>
        /// Returns a fixed string without calling SyncOper, so it shows the service responds
        /// without touching synchronization.
        /// </summary>
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        /// <summary>
        /// 同步设备入库信息
        /// </summary>
        /// <param name="param">设备相关信息</param>
        /// <returns>处理状态</returns>
        [WebMethod(Description = "同步设备入库信息")]
        public Status SyncEquipInfo(EquipInfo param)
        {
            // Each method name is its SOAP operation name, so renaming one changes the contract;
            // param reaches SyncOper without a null check here.
            return SyncOper.SyncEquipInfo(param);
        }

        /// <summary>
        /// 同步设备调拨信息
        /// </summary>
        /// <param name="param">设备调拨信息</param>
        /// <returns>处理状态</returns>
        [WebMethod(Description = "同步设备调拨信息")]
        public Status SyncEquipAllocateInfo(AllocateInfo param)
        {
            return SyncOper.SyncEquipAllocateInfo(param);
        }

        /// <summary>
        /// 同步设备维修信息
        /// </summary>
        /// <param name="flowId">流程ID</param>
        /// <param name="param">设备维修信息</param>
        /// <returns>处理状态</returns>
        [WebMethod(Description = "同步设备维修信息")]
        public Status SyncEquipMaintenanceInfo(string flowId, MaintenanceInfo param)
        {
            // flowId travels as a separate parameter beside the maintenance data and reaches
            // SyncOper first.
            return SyncOper.SyncEquipMaintenanceInfo(flowId, param);
        }

        /// <summary>
        /// 智能办公设备PDA使用申请变更信息
        /// </summary>
        /// <param name="param">使用申请变更信息</param>
        /// <returns>处理状态</returns>
        [WebMethod(Description = "智能办公设备 PDA 使用申请变更信息同步")]
        public Status SyncApllyPDAInfo(ApllyPDAInfo param)
        {
            return SyncOper.SyncApllyPDAInfo(param);
        }

        /// <summary>
        /// 系统变更信息申请
        /// </summary>
        /// <param name="param">变更申请信息</param>
        /// <returns>处理状态</returns>
        [WebMethod(Description = "系统变更信息同步")]
        public Status SyncSystemChangeInfo(SystemChangeInfo param)
        {
            return SyncOper.SyncSystemChangeInfo(param);
        }

    }
}
