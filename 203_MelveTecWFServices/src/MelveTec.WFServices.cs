/*
 * Exposes the workflow engine as SOAP web services in four groups: model lookups by activity, a
 * generic remote method caller, case operations (create, finish a step, hand over, archive) and
 * runtime queries over steps. Each web method converts between wire-friendly types (long and int
 * arrays, strings, and plain field classes such as HandoverInfo and StepInfoPack) and the engine's
 * own types. It then delegates to static helpers such as FlowManage, WFCaseDrivers, RuntimeQuery
 * and SysObjects. Failures come back mostly as null or as a non-empty message string rather than
 * as exceptions, so callers must check for both. The handover user tree is built in one overload
 * of GetStepHandoverToUsers, which both public tree methods funnel into.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Data;
using System.Web.UI.WebControls;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.EgovInterface;
using MelveTec.EgovInterface.Runtime;
using MelveTec.EgovInterface.DataProvider;
using MelveTec.Security;
using MelveTec.Utility;

using MelveTec.ServiceProtocol.Proxy;
using MelveTec.ServiceProtocol;
using MelveTec.ServiceProtocol.DataType;
using TreeNodeSerializable = MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable;

namespace MelveTec.WFServices
{
    /// <summary>
    /// 提供流程建模，节点解析等
    /// </summary>
    [WebService(Namespace = "http://MelveTec.WFServices.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class WorkFlowModelProvider : WebService
    {
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        /// <summary>
        /// 根据节点ID获取节点的第一个功能ID
        /// </summary>
        [WebMethod]
        public long GetFirstFunctionCodeByActivtyID(long ActivityID)
        {
            // Passes the id straight through, so the result is whatever the flow manager returns
            // for that activity; ActivityID is not validated here.
            return MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(ActivityID);
        }

        /// <summary>
        /// 根据节点ID获取所有功能ID
        /// </summary>
        [WebMethod]
        public long[] GetFunctionCodesByActivtyID(long ActivityID)
        {
            return MelveTec.EgovInterface.FunctionCodeLibCtrl.GetFunctionIDsByActivityID(ActivityID);
        }

        /// <summary>
        /// 根据节点ID获取下一步节点ID
        /// </summary>
        [WebMethod]
        public long[] GetNextActivitiesByActivityID(long ActivityID)
        {
            // Only the ID of each flow node is copied out, so callers get one long per next
            // activity, in the order GetNextActives returned the nodes.
            MwFlowNode[] nodes = MelveTec.EgovInterface.FlowManage.GetNextActives(ActivityID);
            // A null result and an empty result both give null, so a client never receives an
            // empty array; an activity with no successors returns null.
            if (nodes != null && nodes.Length > 0)
            {
                long[] ret = new long[nodes.Length];
                int i = 0;
                foreach (MwFlowNode node in nodes)
                {
                    ret[i] = node.ID;
                    i++;
                }
                return ret;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据节点ID获取接受人
        /// </summary>
        [WebMethod]
        public string[] GetAcceptorsByByActivityID(long ActivityID)
        {
            return MelveTec.EgovInterface.FlowManage.GetAcceptorsByActivityID(ActivityID);
        }
    }


    /// <summary>
    /// 方法调用接口
    /// </summary>
    [WebService(Namespace = "http://MelveTec.WFServices.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class WorkMethodCaller : System.Web.Services.WebService
    {
        /// <summary>
        /// 方法调用接口
        /// </summary>
        /// <param name="url">调用地址</param>
        /// <param name="methodname">函数名</param>
        /// <param name="args">与方法签名个数、顺序一致的函数参数列表</param>
        /// <returns>方法返回值</returns>
        [WebMethod]
        public string Call(String url, String methodname, Object[] args)
        {
            // 参数错误
            if (String.IsNullOrEmpty(url)
                || String.IsNullOrEmpty(methodname))
            {
                // This message is an ordinary string, the same type as a successful result. The
                // check covers null or empty url and methodname only; args may be null and is
                // passed through as is.
                return "url,op参数错误";
            }

            // 方法调用 方法执行
            Object retValues = MelveTec.ServiceProtocol.Proxy.WServiceCaller.InvokeWebService(url, methodname, args);
            // The remote return value is flattened with ToString, so an int 5 comes back as "5". A
            // null remote result gives null.
            if (retValues != null)
            {
                return retValues.ToString();
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 流程引擎,基本流程操作
    /// </summary>
    [WebService(Namespace = "http://MelveTec.WFServices.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class WorkFlowEngine : System.Web.Services.WebService
    {
        [WebMethod]
        public KeyValuePairCollection HelloWorld(string X, string Y)
        {
            DataTable table = new DataTable("Mydatatable");
            table.Columns.Add("列1");
            table.Columns.Add("列2");
            table.Columns.Add("列3");
            table.Columns.Add("列4");
            table.Columns.Add("列5"); 
            table.Rows.Add(1,2,3,4,5); 
            table.Rows.Add("1","2","3","4","5");

            DataSet dsResult = new DataSet();
            dsResult.Tables.Add(table);

            Hashtable value = new Hashtable();
            value.Add("参数1", "para1");
            value.Add("参数2", "para2");

            X = "hao ";
            Y = "不好";

            // The caller receives this collection with two entries: "test" mapped to 1 and "test2"
            // mapped to 2.
            KeyValuePairCollection t = new KeyValuePairCollection();
            t.Add("test", 1);
            t.Add("test2", 2);
            return t;
        }

        /// <summary>
        /// 创建一个新案件绑定到流程上
        /// </summary>
        /// <param name="FlowID">流程ID</param>
        /// <param name="UserID">创建者ID</param>
        /// <param name="CustomCaseNo">案件编号，关联数据层的唯一ID</param>
        /// <param name="CaseName">案件名称</param>
        /// <returns>失败返回null,成功则案件编号</returns>
        [WebMethod]
        public string CreateNewCase(int UserID, int FlowID, string CustomCaseNo, string CaseName)
        {
            // New cases start in the engine's default case state, and an empty string is passed as
            // the last argument to the driver.
            String CaseState = WorkFlowConst.DefaultCaseState;
            MwCaseStep step = WFCaseDrivers.CreateNewCase(UserID, FlowID, CustomCaseNo, CaseName, CaseState, "");

            // A null first step means creation failed. On success, the CaseNo of the returned step
            // is what the client gets back.
            if (step != null)
            {
                return step.CaseNo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 将指定步骤设置为完成状态
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <returns>操作是否成功</returns>
        [WebMethod]
        public bool SetThisStepFinish(long StepID0, long FunctionID)
        {
            // Always reports true. The bool only tells that the driver call returned without
            // throwing, not what the driver did.
            WFCaseDrivers.SetThisStepFinish(StepID0, FunctionID);
            return true;
        }

        /// <summary>
        /// 通过步骤ID和移交方向，将该步骤移交下去
        /// </summary>
        /// <param name="info">移交信息包</param>
        [WebMethod]
        public string HandoverThisStep(HandoverInfo info, ActivityAndUserPolymer[] Polymer)
        {
            if (info != null)
            {
                // Only the step, current user, direction and opinion are copied into the engine
                // structure; its other fields keep their defaults here.
                HandOverInfoStru infostru=new HandOverInfoStru();
                infostru.ID0=info.StepID0;
                infostru.CurrentManCode=info.CurrentUserID;
                // HandDirection is cast without a range check, so any int the client sends becomes
                // a HandoverDirection value.
                infostru.HandDirect=(HandoverDirection)info.HandDirection;
                infostru.CaseOption=info.Opinion;

                // Polymer is handed to the driver unchanged. A non-empty string from the driver is
                // its error message, which is relayed verbatim.
                string errMsg = WFCaseDrivers.HandoverThisStep(infostru,Polymer);
                if(!string.IsNullOrEmpty(errMsg))
                    return errMsg;

                // Success is signalled by an empty string, while a null info gives the fixed
                // parameter-error text instead.
                return "";
            }
            else
            {
                return "参数错误";
            }
        }

        /// <summary>
        /// 通过步骤ID和移交方向，将该步骤移交下去
        /// </summary>
        /// <param name="info">移交信息包</param>
        [WebMethod]
        public string HandoverThisStepAuto(HandoverInfo info)
        {
            if (info != null)
            {
                HandOverInfoStru infostru = new HandOverInfoStru();
                infostru.ID0 = info.StepID0;
                infostru.CurrentManCode = info.CurrentUserID;
                infostru.HandDirect = (HandoverDirection)info.HandDirection;
                infostru.CaseOption = info.Opinion;

                // Uses the same packing as HandoverThisStep, but no activity and user list is
                // passed, so the driver chooses the targets itself.
                string errMsg = WFCaseDrivers.HandoverThisStepAuto(infostru);
                if(!string.IsNullOrEmpty(errMsg))
                    return errMsg;

                return "";
            }
            else
            {
                return "参数错误";
            }
        }

        /// <summary>
        /// 将案件设置为办结
        /// </summary>
        /// <param name="CaseNo">案件编号，用于保证接口简洁</param>
        [WebMethod]
        public void SetThisCaseArchive(string CaseNo, long StepID)
        {
            // Returns nothing, so a client can only learn of a failure through an exception.
            WFCaseDrivers.SetThisCaseArchives(CaseNo, StepID);
        }
    }

    /// <summary>
    /// 移交信息包，用于流程移交接口传递的参数
    /// </summary>
    [Serializable]
    public class HandoverInfo
    {
        /// <summary>
        /// Public fields are what the SOAP serializer exposes. StepID0 is an int here, while the
        /// query methods take step ids as long.
        /// </summary>
        public int StepID0;
        public int CurrentUserID;
        public int HandDirection;
        public string Opinion;
    }


    /// <summary>
    /// 流程查询，提供流程运行类的数据查询
    /// </summary>
    [WebService(Namespace = "http://MelveTec.WFServices.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class WorkFlowQuery : System.Web.Services.WebService
    {
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }


        /// <summary>
        /// 获取指定步骤信息包
        /// </summary>
        [WebMethod]
        public StepInfoPack GetStepInfoByID(long StepID0)
        {
            // Non-positive ids such as 0 or -1 return null before any lookup.
            if (StepID0 <= 0) return null;
            MwCaseStep step = SysObjects.entityManager.GetCaseStepInfo(StepID0);

            if (step != null)
            {
                // Combines the stored step with separate model lookups. The flow and activity
                // names come from FlowManage, and FunctionsID lists every function id of the
                // step's activity. StepID0 is the requested id echoed back.
                StepInfoPack pack = new StepInfoPack();
                pack.StepID0 = StepID0;
                pack.FlowID = step.FlowID;
                pack.ActivityID = step.ActiveID;
                pack.CaseNo = step.CaseNo;
                pack.CaseName = step.CaseName;
                pack.FlowName = FlowManage.GetFlowNameByFlowID(step.FlowID);
                pack.ActivityName = FlowManage.GetNodeNameByActiveID(step.ActiveID);
                pack.FunctionsID = FunctionCodeLibCtrl.GetFunctionIDsByActivityID(step.ActiveID);

                return pack;
            }
            else
            {
                return null;
            }
            
        }

        /// <summary>
        /// 获取用户正在参加的步骤列表
        /// </summary>
        [WebMethod]
        public string[] GetUserDoingSteps(int userID)
        {
            if (userID > 0)
            {
                // The query returns at most 300 step ids starting at index 0; this method never
                // requests later pages.
                int maxCount = 300;
                int beginIndex = 0;

                QueryFilterCollection queryFilters = new QueryFilterCollection();
                queryFilters.Add(new QueryFilter(QueryFilterEnum.FilterTaskDoing));
                queryFilters.Add(new QueryFilter(QueryFilterEnum.FilterTaskQueryMode)); 
                queryFilters.Add(new QueryFilter(QueryFilterEnum.FilterPageMaxSum, maxCount.ToString()));
                queryFilters.Add(new QueryFilter(QueryFilterEnum.FilterPageBeginIndex, beginIndex.ToString()));
                // Super admins get no executor filter, so they see in-progress steps of all users,
                // still capped at 300. Everyone else sees only steps where they are the executor.
                if (MemberQuery.IsSuperAdmin(Convert.ToInt32(userID)) == false)
                    queryFilters.Add(new QueryFilter(QueryFilterEnum.FilterTaskExecutor, userID.ToString()));

                QueryStepData query = new QueryStepData(queryFilters);
                // Step ids come back as strings, not numbers.
                String[] StepIDs = query.Query();
                return StepIDs;
            }
            else
            {
                return null;
            }
        }



        /// <returns>
        /// 向前移交:Step.Forward:-1,
        /// 向后移交:Step.Backward:0,
        /// 侧移:Step.SideLeft:1,
        /// 调：Step.Pull:2,
        /// 回退移：Step.Return:-2,
        /// 协办:Step.SuspendCoWork:4,
        /// 结束协办:Step.FinishCoWork:5,
        /// 协办共享:Step.ShareCoWork:-4,
        /// 子案件合并:Step.Join:-5
        /// </returns>
        [WebMethod]
        public int[] GetStepHandoverDirection(long StepID0)
        {
            // Asks the runtime which directions are allowed from this step. A null or empty answer
            // becomes null for the client.
            HandoverDirection[] directions = RuntimeQuery.Instance.GetStepHandoverDirection(StepID0, 127L);
            if (directions == null || directions.Length == 0)
            {
                return null;
            }
            else
            {
                // Each enum member is translated to the integer code listed in the returns
                // comment, so [Forward, Pull] becomes [-1, 2]. Members not named in the switch are
                // dropped, so the result can be shorter than directions.
                ArrayList arry = new ArrayList();
                foreach (HandoverDirection dirs in directions)
                {
                    switch (dirs)
                    { 
                        case HandoverDirection.Forward: arry.Add(-1); break;
                        case HandoverDirection.Backward: arry.Add(0); break;
                        case HandoverDirection.SideLeft: arry.Add(1); break;
                        case HandoverDirection.Return: arry.Add(-2); break;
                        case HandoverDirection.SuspendCoWork: arry.Add(4); break;
                        case HandoverDirection.FinishCoWork: arry.Add(5); break;
                        case HandoverDirection.ShareCoWork: arry.Add(-4); break;
                        case HandoverDirection.Join: arry.Add(-5); break;
                        case HandoverDirection.Pull: arry.Add(2); break;

                    }
                }

                // ToArray(typeof(int)) builds a typed int array, so the as cast succeeds. If no
                // direction matched a case, the result is an empty array, not null.
                return arry.ToArray(typeof(int)) as int[];
            }
        }

        /// <summary>
        /// 获取指定步骤的上一个步骤信息
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <returns>以XML形式返回的步骤信息，无则返回null</returns>
        [WebMethod]
        public string GetStepFrontActivities(long StepID0)
        {
            // The front activities come as a Hashtable serialized to XML. An empty table gives
            // null, just like a missing one.
            Hashtable value = RuntimeQuery.Instance.GetStepFrontActivities(StepID0);
            if (value != null && value.Count > 0)
            {
                return DataConvert.HashtableToXml(value);
            }
            return null;
        }


        // 获取指定步骤的移交人信息，以TreeNode的XML形式返回
        [WebMethod]
        public string GetStepHandoverToUsers(long StepID, int Direction, bool userFilter, string Opinion)
        {
            // The client's int is cast directly to HandoverDirection, not translated from the
            // codes of GetStepHandoverDirection. A BackToActivityID of 0 is passed.
            return GetStepHandoverToUsers(StepID, (HandoverDirection)Direction, userFilter, Opinion, 0);
        }

        [WebMethod]
        public string GetStepHandoverBackUsers(long StepID, int BackToActivityID, bool userFilter, string Opinion)
        {
            // Always uses Forward and supplies the target activity chosen by the client. Otherwise
            // it shares the same tree-building path.
            return GetStepHandoverToUsers(StepID, HandoverDirection.Forward, userFilter, Opinion, BackToActivityID);
        }

        /// <summary>
        /// Public but not a web method; it is the shared worker behind the two tree methods above.
        /// </summary>
        public string GetStepHandoverToUsers(long StepID, HandoverDirection Direction, bool userFilter, string Opinion, int BackToActivityID)
        {
            // The empty "list" root is wrapped so the engine can fill the serializable form by
            // ref. The result is copied back into root before serializing.
            TreeNode root = new TreeNode("list");
            TreeNodeSerializable t = new TreeNodeSerializable(root);
            MwCaseStep step = CaseManage.GetCaseStepInfo(StepID);
            // An unknown step gives null, while a fill failure gives a message string. By type
            // alone, callers cannot tell that text from the XML.
            if (step == null)
                return null;
            HandOverInfoStru handoverInfo = new HandOverInfoStru();
            handoverInfo.ActiveID = step.ActiveID;
            handoverInfo.CaseNo = step.CaseNo;
            handoverInfo.CaseOption = Opinion;
            handoverInfo.FlowID = step.FlowID;
            handoverInfo.HandDirect = Direction;


            bool doNotFilter = false;
            // The engine fills t with candidate activities and users for the chosen direction, and
            // userFilter is passed through unchanged.
            string errMsg = SysObjects.workflow.SmartHandOver_FillHandOverTree(handoverInfo, ref t, userFilter, out doNotFilter, BackToActivityID);
            if (!String.IsNullOrEmpty(errMsg))
            {
                return "填充移交信息失败,详细信息：" + errMsg;
            }

            // Copies the filled tree back into root; without this step the XML would hold only the
            // empty "list" node.
            t.ToTreeNode(root);
            return DataConvert.TreeNodeToXml(root);
        }
    }

    /// <summary>
    /// 案件步骤信息包
    /// </summary>
    public class StepInfoPack
    {
        /// <summary>
        /// StepID0 echoes the requested id. The other fields come from the step record and from
        /// model lookups in GetStepInfoByID.
        /// </summary>
        public long StepID0;
        public int FlowID;
        public string FlowName;
        public string ActivityName;
        public int ActivityID;
        public string CaseNo;
        public string CaseName;
        public long[] FunctionsID;
    }
}
