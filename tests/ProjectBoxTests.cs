/*
 * Exercises the project box REST service on two fronts. First, offline tasks on the sample map:
 * each is made, looked up by the login name or user ID that holds it, handed on to other users,
 * and refused in its error cases. Second, the hand-over tree of a workflow case, which is created
 * through the workflow engine's SOAP service. Replies are WCF data-contract XML, so elements are
 * addressed by the service's contract namespace and the serialization Arrays namespace. Tasks
 * pulls one attribute from each returned Feature, so a whole task list can be compared as a plain
 * array.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 309's project box at Services/Peldavia_MapGISCitySvr_OBVERELProjectBox/REST/OBVERELProjectBoxREST.svc: the
    /// GIS server stand-in's offline tasks on the map tests/GisMaps/sample.json (published as an old map service),
    /// made, listed by the users who hold them and handed on; and a workflow case's hand-over tree.
    /// </summary>
    [TestFixture]
    public class ProjectBoxTests
    {
        private const string Service = "/Services/Peldavia_MapGISCitySvr_OBVERELProjectBox/REST/OBVERELProjectBoxREST.svc/";
        /// <summary>
        /// The data-contract namespace of the service's reply types, such as IsSuccess, Msg and
        /// Feature.
        /// </summary>
        private static readonly XNamespace Ns = "http://schemas.datacontract.org/2004/07/Peldavia.MapGISCitySvr.OBVERELProjectBox";
        /// <summary>
        /// The standard WCF namespace in which dictionaries (KeyValueOfstringstring) and double
        /// arrays are serialized.
        /// </summary>
        private static readonly XNamespace Arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";

        private static XElement Get(string operation)
        {
            return XElement.Parse(Site.Get(Service + operation));
        }

        /// <summary>The tasks' values of an attribute.</summary>
        private static string[] Tasks(XElement list, string key)
        {
            // For each Feature, finds the attribute pair whose Key matches and returns its Value,
            // in reply order. Single throws if a feature lacks the key or has it twice.
            return list.Descendants(Ns + "Feature").Select(f => f.Descendants(Arrays + "KeyValueOfstringstring")
                .Single(kv => (string)kv.Element(Arrays + "Key") == key).Element(Arrays + "Value").Value).ToArray();
        }

        [Test]
        public void TasksAreMadeListedByTheirHoldersAndHandedOn()
        {
            // The test expects the first two tasks to get CaseIDs 1 and 2, so any tasks file left
            // by an earlier run is deleted first. File.Delete does nothing when the file is
            // absent.
            File.Delete(Path.Combine(GisMaps.Folder, "sample.tasks.json"));
            // The map service is disposed at the end of the block, even when an assertion fails.
            using (var map = new OldMapService("sample"))
            {
                // The polygon's four points are (0,0), (200,0), (200,200) and (0,0), so its ring
                // closes on its first point.
                string make = "CreatNewTask?LayerIds=0,1&GeometryType=Polygon&Geometry=0,0,200,0,200,200,0,0&TaskName=" + Uri.EscapeDataString("东街巡查")
                    + "&State=new&NodeName=" + Uri.EscapeDataString("外业") + "&Remark=r&LoginName=wang&MapServerName=" + map.Name;
                Assert.That((string)Get(make).Element(Ns + "IsSuccess"), Is.EqualTo("true"));
                // A task made from a file is held by the users listed in underUserIDs, which is
                // why user 9 finds it below.
                Assert.That((string)Get("CreatNewTaskByFile?GeometryType=Envelope&Geometry=0,0,100,50&TaskName=t2&State=new&NodeName=n1&Remark=r&LoginUserID=7&MapServerName="
                    + map.Name + "&fileUrl=a.zip&underUserIDs=8,9").Element(Ns + "IsSuccess"), Is.EqualTo("true"));

                XElement held = Get("GetTaskList?LoginName=wang&mapServerName=" + map.Name);
                Assert.That(Tasks(held, "TaskName"), Is.EqualTo(new[] { "东街巡查" }));
                // The geometry's first four doubles come back exactly as sent: 0, 0, 200, 0.
                Assert.That(held.Descendants(XName.Get("double", Arrays.NamespaceName)).Select(d => d.Value).Take(4), Is.EqualTo(new[] { "0", "0", "200", "0" }));
                Assert.That(Tasks(Get("GetTaskListByLoginUserID?loginUserID=9&mapServerName=" + map.Name), "TaskName"), Is.EqualTo(new[] { "t2" }));

                // Hands case 1 on to li and zhao at node 内业; afterwards zhao holds it and wang
                // holds nothing.
                Assert.That((string)Get("TransferOneTask?CaseID=1&UserIDs=li,zhao&NodeName=" + Uri.EscapeDataString("内业") + "&Remark=go&MapServerName=" + map.Name + "&LoginName=wang")
                    .Element(Ns + "IsSuccess"), Is.EqualTo("true"));
                Assert.That(Tasks(Get("GetTaskList?LoginName=zhao&mapServerName=" + map.Name), "NodeName"), Is.EqualTo(new[] { "内业" }));
                Assert.That((string)Get("GetTaskList?LoginName=wang&mapServerName=" + map.Name).Element(Ns + "Msg"), Is.EqualTo("查询结果为空"));
                // All registered tasks are listed by CaseID, 1 and then 2.
                Assert.That(Tasks(Get("GetAllTaskRegInfo?mapServerName=" + map.Name), "CaseID"), Is.EqualTo(new[] { "1", "2" }));

                // A name already held and a task that is not there are refused by the GIS server; a request without its values by the service.
                Assert.That((string)Get(make).Element(Ns + "Msg"), Is.EqualTo("ErrTaskExist"));
                // Case 99 was never made.
                Assert.That((string)Get("TransferOneTask?CaseID=99&UserIDs=li&NodeName=n&Remark=&MapServerName=" + map.Name + "&LoginName=wang").Element(Ns + "Msg"), Is.EqualTo("ErrTaskNotExist"));
                // An empty LoginName is rejected by the service before any lookup.
                Assert.That((string)Get("GetTaskList?LoginName=&mapServerName=" + map.Name).Element(Ns + "Msg"), Is.EqualTo("查询条件非法"));
            }
        }

        [Test]
        public void ACasesHandOverTreeNamesTheNextStepAndItsUsers()
        {
            // Makes sure the test flow exists before a case is opened on it.
            WorkflowData.EnsureFlow();
            const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", Wf = "http://MelveTec.WFServices.org/";
            // A fresh custom case number each run, e.g. "PBX-" followed by 12 hex digits, so
            // reruns never collide.
            string caseNo = "PBX-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // CreateNewCase answers with the custom case number it was given.
            Assert.That(Soap.Result(Soap.Call(Engine, Wf, "CreateNewCase", "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + WorkflowData.FlowId
                + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>办件</CaseName>"), Wf, "CreateNewCase"), Is.EqualTo(caseNo));

            // The tree for the start activity must name the next step 审核 and its user 测试乙.
            string tree = Site.Get(Service + "GetStaffInfo?ActiveID=" + WorkflowData.StartActivity + "&CaseNo=" + caseNo + "&FlowID=" + WorkflowData.FlowId);
            StringAssert.Contains("审核", tree);
            StringAssert.Contains("测试乙", tree);
            // Without an ActiveID, the service answers 参数无效.
            StringAssert.Contains("参数无效", Site.Get(Service + "GetStaffInfo?ActiveID=&CaseNo=" + caseNo + "&FlowID=" + WorkflowData.FlowId));
        }
    }
}
