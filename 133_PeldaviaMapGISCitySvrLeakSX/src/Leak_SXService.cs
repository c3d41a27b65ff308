/*
 * Locates the plug-in that does the leak-plan work and defines the contract that plug-in must
 * meet. Leak_SXService derives its DLL location from the executing assembly, builds the
 * Assembly.xml path from it, and asks AssemblyTool for an ILeak_SXFactory under the key Leak_SX.
 * Each underscore-prefixed method obtains the factory that way and forwards its arguments
 * unchanged. Because the service class implements IServiceBehavior, WCF also applies it as a
 * behavior that installs FaultErrorHandler on every channel dispatcher when the host opens.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.IO;
using System.Reflection;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Leak_SX
{
    /// <summary>
    /// Contract implemented by the plug-in. The service class calls exactly one member of it per
    /// request, after obtaining an instance through InstanceLeak_SX.
    /// </summary>
    public interface ILeak_SXFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 插入新建的疏散方案
        /// </summary>
        /// <param name="planType">方案类型；0为泄漏方案，1为子方案</param>
        /// <param name="PlanName">方案名</param>
        /// <param name="PlanAddr">方案地点</param>
        /// <param name="UserName">用户名</param>
        /// <param name="UserID">用户编号</param>
        /// <param name="AreaRings">面范围，格式为x1@y1,x2@y2|x3@y3,x4@y4|...|xi@yi,xj@yj</param>
        /// <param name="AreaType">面类型</param>
        /// <param name="AreaColor">面颜色</param>
        /// <param name="pointList">关键点表，格式如||ID@position@remark||ID@position@remark||...||ID@position@remark||</param>
        /// <param name="AllowSameName">是否允许同名，不允许同名时，插入会检索方案表中是否有同名</param>
        /// <returns>返回方案编号及执行状态</returns>
        InsertLeakPlanResult InsertLeakPlan(int planType, string PlanName, string PlanAddr, string UserName, string UserID, string AreaRings, string AreaType, string AreaColor, string pointList, bool AllowSameName);

        /// <summary>
        /// 根据方案编号获取泄漏方案，可以多个，方案编号之间用','分割
        /// </summary>
        /// <param name="IDList">方案编号列表</param>
        /// <returns>返回列表及方面执行状态</returns>
        GetLeakPlanResult GetLeakPlan(string IDList);

        /// <summary>
        /// 获取子方案，根据任务编号获取子方案
        /// </summary>
        /// <param name="TaskID">任务编号</param>
        /// <returns>返回查询结果及执行状态</returns>
        GetLeakPlanResult GetLeakSubPlan(string TaskID);

        /// <summary>
        /// 根据编号查询案件列表基本信息
        /// </summary>
        /// <param name="TaskIDs">案件编号列表，编号之间用','分割，若为空或者null表示查询所有案件列表记录</param>
        /// <returns>返回查询结果及执行状态</returns>
        GetTaskListResult GetLeakTaskInfo(string TaskIDs);

        /// <summary>
        /// 导出疏散方案关键点列表
        /// </summary>
        /// <param name="stream">输入流</param>
        /// <returns>返回关键点列表及方面执行状态</returns>
        LeakPlanKeyPointResult ExportKeyPointList(Stream stream);

        /// <summary>
        /// 更新方案基本信息
        /// </summary>
        /// <param name="PlanID">方案编号</param>
        /// <param name="AreaID">面编号</param>
        /// <param name="PlanName">方案名</param>
        /// <param name="PlanAddr">方案地点</param>
        /// <param name="AreaRings">面范围，格式为x1@y1,x2@y2|x3@y3,x4@y4|...|xi@yi,xj@yj</param>
        /// <param name="AreaType">面类型</param>
        /// <param name="AreaColor">面颜色</param>
        /// <param name="pointList">关键点表，格式如'AddID@position@remark||ChangedID@position@remark||DelID||'</param>
        /// <param name="AllowSameName">是否允许同名，不允许同名时，插入会检索方案表中是否有同名</param>
        /// <returns>返回执行状态</returns>
        Rnt UpdateLeakPlan(string PlanID, string AreaID, string PlanName, string PlanAddr, string AreaRings, string AreaType, string AreaColor, string pointList, bool AllowSameName);

        /// <summary>
        /// 更新子方案基本信息
        /// </summary>
        /// <param name="PlanID">方案编号</param>
        /// <param name="AreaID">面编号</param>
        /// <param name="PlanAddr">方案地点</param>
        /// <param name="Advise">方案意见</param>
        /// <param name="AreaRings">面范围，格式为x1@y1,x2@y2|x3@y3,x4@y4|...|xi@yi,xj@yj</param>
        /// <param name="AreaType">面类型</param>
        /// <param name="AreaColor">面颜色</param>
        /// <returns>返回执行状态</returns>
        Rnt UpdateLeakSubPlan(string PlanID, string AreaID, string PlanAddr, string Advise, string AreaRings, string AreaType, string AreaColor);

        /// <summary>
        /// 更新案件信息
        /// </summary>
        /// <param name="TaskChanges">变更内容，格式为'TaskID@IsArrive@ArriveMan@ArriveTime@Remark||TaskID@IsArrive@ArriveMan@ArriveTime@Remark||...||TaskID@IsArrive@ArriveMan@ArriveTime@Remark||'</param>
        /// <returns>返回执行状态</returns>
        Rnt UpdateLeakTask(string TaskChanges);
    }

    /// <summary>
    /// Base of Leak_SXREST. It holds no fields; every path is derived again on each call from the
    /// assembly location and EnvironmentTool settings.
    /// </summary>
    public class Leak_SXService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region IServiceLawer 成员

        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        public string GetServiceDic()
        {
            // GetFileNameWithoutExtension reduces C:/svc/X.dll to X. The name is appended with no
            // separator, so ServicesPath must already end with one.
            string fileName = Path.GetFileNameWithoutExtension(this.GetDllFullName());
            return EnvironmentTool.ServicesPath + fileName;
        }

        public string GetAssemblyFilePath()
        {
            // Yields ConfCenterCityInterface + Assembly\X\Assembly.xml, with no leading separator
            // added before Assembly.
            return EnvironmentTool.ConfCenterCityInterface + @"Assembly\" + System.IO.Path.GetFileNameWithoutExtension(this.GetDllFullName())+@"\Assembly.xml";
        }
        public string GetConfigDic()
        {
            // This path adds a leading backslash, giving base + \Conf\X\ with a trailing
            // backslash.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + System.IO.Path.GetFileNameWithoutExtension(this.GetDllFullName()) + @"\";
        }
        #endregion

        #region IServiceLawerPlug 成员
        /// <summary>
        /// Called again inside every forwarding method, so the Assembly.xml path is rebuilt on each
        /// request. The key Leak_SX and the empty third argument go to AssemblyTool as they are.
        /// </summary>
        protected ILeak_SXFactory InstanceLeak_SX()
        {
            return AssemblyTool.IPlugInstance<ILeak_SXFactory>(this.GetAssemblyFilePath(), "Leak_SX", "");
        }
        #endregion

        #region IServiceBehavior 成员
        /// <summary>
        /// Adds no binding parameters; the method exists only to satisfy IServiceBehavior.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Runs when the host opens. A single FaultErrorHandler instance is shared by all channel
        /// dispatchers. The cast assumes every entry is a ChannelDispatcher; any other entry would
        /// throw InvalidCastException.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler errorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcherBase cd in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)cd).ErrorHandlers.Add(errorHandler);
            }
        }

        /// <summary>
        /// Performs no checks, so this behavior never blocks the host from opening.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        #endregion

        //对象释放
        public void Dispose()
        {

        }
        #region 应用接口
        //应用相关
        #region Interface
        /// <summary>
        /// 插入新建的疏散方案
        /// </summary>
        /// <param name="PlanType">方案类型；0为泄漏方案，1为子方案</param>
        /// <param name="PlanName">方案名</param>
        /// <param name="PlanAddr">方案地点</param>
        /// <param name="UserName">用户名</param>
        /// <param name="UserID">用户编号</param>
        /// <param name="AreaRings">面范围，格式为x1@y1,x2@y2|x3@y3,x4@y4|...|xi@yi,xj@yj</param>
        /// <param name="AreaType">面类型</param>
        /// <param name="AreaColor">面颜色</param>
        /// <param name="pointList">关键点表，格式如||ID@position@remark||ID@position@remark||...||ID@position@remark||</param>
        /// <param name="AllowSameName">是否允许同名，不允许同名时，插入会检索方案表中是否有同名</param>
        /// <returns>返回方案编号及执行状态</returns>
        public InsertLeakPlanResult _InsertLeakPlan(int PlanType, string PlanName, string PlanAddr, string UserName, string UserID, string AreaRings, string AreaType, string AreaColor, string pointList, bool AllowSameName)
        {
            // Forwards the ten arguments in the same order and returns the factory's result
            // unchanged, status included.
            return this.InstanceLeak_SX().InsertLeakPlan(PlanType, PlanName, PlanAddr, UserName, UserID, AreaRings, AreaType, AreaColor, pointList, AllowSameName);
        }

        /// <summary>
        /// 导出疏散方案关键点列表
        /// </summary>
        /// <param name="stream">输入流</param>
        /// <returns>返回关键点列表及方面执行状态</returns>
        public LeakPlanKeyPointResult _ExportKeyPointList(Stream stream)
        {
            // The stream is handed over unread, so reading the request body is left to the
            // factory.
            return this.InstanceLeak_SX().ExportKeyPointList(stream);
        }

       /// <summary>
        /// 根据方案编号获取泄漏方案，可以多个，方案编号之间用','分割
       /// </summary>
        /// <param name="IDList">方案编号列表</param>
        /// <returns>返回列表及方面执行状态</returns>
        public GetLeakPlanResult _GetLeakPlan(string IDList)
        {
            // The ID text reaches the factory exactly as it came from the query string.
            return this.InstanceLeak_SX().GetLeakPlan(IDList);
        }

        /// <summary>
        /// 获取子方案，根据任务编号获取子方案
        /// </summary>
        /// <param name="TaskID">任务编号</param>
        /// <returns>返回查询结果及执行状态</returns>
        public GetLeakPlanResult _GetLeakSubPlan(string TaskID)
        {
            return this.InstanceLeak_SX().GetLeakSubPlan(TaskID);
        }

        /// <summary>
        /// 根据编号查询案件列表基本信息
        /// </summary>
        /// <param name="TaskIDs">案件编号列表，编号之间用','分割，若为空或者null表示查询所有案件列表记录</param>
        /// <returns>返回查询结果及执行状态</returns>
        public GetTaskListResult _GetLeakTaskInfo(string TaskIDs)
        {
            return this.InstanceLeak_SX().GetLeakTaskInfo(TaskIDs);
        }

       /// <summary>
        /// 更新方案基本信息
       /// </summary>
        /// <param name="PlanID">方案编号</param>
        /// <param name="AreaID">面编号</param>
        /// <param name="PlanName">方案名</param>
        /// <param name="PlanAddr">方案地点</param>
        /// <param name="AreaRings">面范围，格式为x1@y1,x2@y2|x3@y3,x4@y4|...|xi@yi,xj@yj</param>
        /// <param name="AreaType">面类型</param>
        /// <param name="AreaColor">面颜色</param>
        /// <param name="pointList">关键点表，格式如'AddID@position@remark||ChangedID@position@remark||DelID||'</param>
        /// <param name="AllowSameName">是否允许同名，不允许同名时，插入会检索方案表中是否有同名</param>
        /// <returns>返回执行状态</returns>
        public Rnt _UpdateLeakPlan(string PlanID, string AreaID, string PlanName, string PlanAddr, string AreaRings, string AreaType, string AreaColor, string pointList, bool AllowSameName)
        {
            // AllowSameName arrives as a bool that the REST layer has already reduced from the
            // form's "1".
            return this.InstanceLeak_SX().UpdateLeakPlan(PlanID, AreaID, PlanName, PlanAddr, AreaRings, AreaType, AreaColor, pointList, AllowSameName);
        }

        /// <summary>
        /// 更新子方案基本信息
        /// </summary>
        /// <param name="PlanID">方案编号</param>
        /// <param name="AreaID">面编号</param>
        /// <param name="PlanAddr">方案地点</param>
        /// <param name="Advice">方案意见</param>
        /// <param name="AreaRings">面范围，格式为x1@y1,x2@y2|x3@y3,x4@y4|...|xi@yi,xj@yj</param>
        /// <param name="AreaType">面类型</param>
        /// <param name="AreaColor">面颜色</param>
        /// <returns>返回执行状态</returns>
        public Rnt _UpdateLeakSubPlan(string PlanID, string AreaID, string PlanAddr, string Advice, string AreaRings, string AreaType, string AreaColor)
        {
            return this.InstanceLeak_SX().UpdateLeakSubPlan(PlanID, AreaID, PlanAddr, Advice, AreaRings, AreaType, AreaColor);
        }

        /// <summary>
        /// 更新案件信息
        /// </summary>
        /// <param name="TaskChanges">变更内容，格式为'TaskID@IsArrive@ArriveMan@ArriveTime@Remark||TaskID@IsArrive@ArriveMan@ArriveTime@Remark||...||TaskID@IsArrive@ArriveMan@ArriveTime@Remark||'</param>
        /// <returns>返回执行状态</returns>
        public Rnt _UpdateLeakTask(string TaskChanges)
        {
             // Returns whatever status object the factory builds; nothing here inspects it.
             return this.InstanceLeak_SX().UpdateLeakTask(TaskChanges);
        }
        #endregion
        #endregion
    }
}
