/*
 * Serves the workflow REST operations by building a FlowCaseBaseOpera for the caller's userid or
 * by forwarding to static WorkFlowSupport helpers, and returns their results unchanged. POST
 * operations read the whole body as UTF-8, split it into name/value pairs and percent-decode
 * caseNum and activeName. The WorkFlowService base derives service, configuration and
 * plugin-description paths from the executing DLL's file name. As a service behaviour, it also
 * adds a FaultErrorHandler to every channel dispatcher when the host applies dispatch behaviour.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MelveTec.WorkFlowDotNet.Utility;
using Peldavia.MapGISCitySvr.Lawer.Base;

using RalveNia.DAL.Model;
using RalveNia.BLL.CityWorkFlowDLL;
using MelveTec.WorkFlowDotNet;
namespace Peldavia.MapGISCitySvr.CityServer_WorkFlow
{
    /// <summary>
    /// fh返回数据
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// A new Rnt reports failure with an empty message until a caller sets success.
        /// </summary>
        public Rnt()
        {
            this.success = false;
            this.msg = "";
        }

        /// <summary>
        /// The Order values make success serialize before msg.
        /// </summary>
        [DataMember(Order = 1)]
        public bool success { get; set; }
        [DataMember(Order = 2)]
        public string msg { get; set; }
    }
    [DataContract]
    public class HandOverRequestInfo
    {
        public string caseNum { get; set; }
        public string activeName { get; set; }
    }

    /// <summary>
    /// 实现接口
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WorkFlowREST : WorkFlowService, IWorkFlowREST
    {
        /// <summary>
        /// 获得可移交的人员列表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="caseNum"></param>
        /// <param name="activeName"></param>
        /// <returns></returns>
        public TreeNodeSerializable getHandoverUserList(string userid, string caseNum, string activeName)
        {
            // A fresh instance is made per request, so nothing held by this object is shared
            // between the concurrent calls that ConcurrencyMode.Multiple allows.
            FlowCaseBaseOpera caseOpera = new FlowCaseBaseOpera(userid);
            // The POST variant passes the same false flag, so both routes yield the same tree for
            // the same case number and activity name.
            return caseOpera.GetStepHandoverToUsers(caseNum, activeName, false);
        }

        /// <summary>
        /// 获得可移交的人员列表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public TreeNodeSerializable getHandoverUserListPost(string userid, Stream stream)
        {
            FlowCaseBaseOpera caseOpera = new FlowCaseBaseOpera(userid);
            // Reads the entire request body into one UTF-8 string before any field is looked up.
            string sled = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            NameValueCollection PostData = Tools.FillFromString(sled);
            // A missing field becomes an empty string, never null. A present one is
            // percent-decoded, so "A%20B" becomes "A B", while "a+b" stays "a+b" because
            // UnescapeDataString does not treat '+' as a space.
            string caseNum = PostData["caseNum"] != null ? Uri.UnescapeDataString(PostData["caseNum"].ToString()) : "";
            string activeName = PostData["activeName"] != null ? Uri.UnescapeDataString(PostData["activeName"].ToString()) : "";
            return caseOpera.GetStepHandoverToUsers(caseNum, activeName, false);
        }

        /// <summary>
        /// 获得可编辑的人员列表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public TreeNodeSerializable editUndertakeUserList(string userid, Stream stream)
        {
            FlowCaseBaseOpera caseOpera = new FlowCaseBaseOpera(userid);
            string sled = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            NameValueCollection PostData = Tools.FillFromString(sled);
            string caseNum = PostData["caseNum"] != null ? Uri.UnescapeDataString(PostData["caseNum"].ToString()) : "";
            string activeName = PostData["activeName"] != null ? Uri.UnescapeDataString(PostData["activeName"].ToString()) : "";
            // Parsing matches getHandoverUserListPost; only this call differs, going to
            // GetEditUndertakeToUsers with the same false flag.
            return caseOpera.GetEditUndertakeToUsers(caseNum, activeName, false);
        }

        /// <summary>
        /// 委托人员编辑案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseNum"></param>
        /// <param name="opinionMsg"></param>
        /// <returns></returns>
        public string EditUndertakeMan(string userID, string caseNum, string opinionMsg)
        {
            // The query value opinion reaches this parameter through the contract's parameter
            // name, so the different name here does not affect binding.
            return WorkFlowSupport.EditUndertakeMan(userID, caseNum, opinionMsg);
        }

        /// <summary>
        /// 根据属性编码返回属性对应的信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public List<DataDict> GetSelectItemList(string userid, string nodeName)
        {
            // userid only selects the route; the lookup uses nodeName alone.
            return WorkFlowSupport.GetDataDictByName(nodeName);
        }
        /// <summary>
        /// 根据字典名称和节点Id返回节点名称
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="dictionaryName"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public string getDictionaryNodeNameByNodeId(string userid,string dictionaryName,string nodeId)
        {
            // userid is unused here as well; the result depends only on dictionaryName and nodeId.
            return WorkFlowSupport.getDictionaryNodeNameByNodeId(dictionaryName, nodeId); 

        }
         /// <summary>
        /// 根据属性编码返回属性对应的信息
        /// </summary>
        /// <param name="userid"></param>
         /// <returns></returns>
        public List<DataDict> getDictionaryValues(string userid)
        {
            return WorkFlowSupport.getDictionaryValues();
        }

        /// <summary>
        /// 获得下一步案件办理人节点树
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable WFGetCaseSecondNodeUndertakemen(string flowName)
        {
            return WorkFlowSupport.WFGetSecondNodUndertakemenTree(flowName);
        }
    }

    /// <summary>
    ///  工作流操作服务设定
    /// </summary>
    public class WorkFlowService : IServiceLawer, IDisposable, IServiceBehavior
    {
        public string GetDllFullName()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        public string GetServiceDic()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // This is plain concatenation, so ServicesPath must already end with a separator; with
            // "Flow" the result is ServicesPath immediately followed by "Flow".
            return EnvironmentTool.ServicesPath + dllName;
        }

        public string GetAssemblyFilePath()
        {
            // With DLL name "Flow" this yields ConfCenterCityInterface followed by
            // \Assembly\Flow\Assembly.xml, the file InstanceSmallProjectBox reads.
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" +
                   Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        }

        public string GetConfigDic()
        {
            // Ends in a backslash so callers can append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" +
                 Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }


        protected IWorkFlowFactory InstanceSmallProjectBox()
        {
            // Builds a new IWorkFlowFactory from the description at GetAssemblyFilePath on every
            // call, so renaming the DLL changes which file is read.
            return AssemblyTool.IPlugInstance<IWorkFlowFactory>(GetAssemblyFilePath(), "Project", "");
        }//end method

        #region IServiceBehavior 成员

        public void AddBindingParameters(
            ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection bindingParameters)
        {
            return;
        }

        public void ApplyDispatchBehavior(
          ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by every dispatcher of the host.
            IErrorHandler errorHandler = new FaultErrorHandler();

            // Each dispatcher is cast to ChannelDispatcher; any other kind would throw
            // InvalidCastException and stop the host from opening.
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)channelDispatcherBase).ErrorHandlers.Add(errorHandler);
            }
        }

        public void Validate(
            ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Accepts any service description without checks.
            return;
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion


    }
}
