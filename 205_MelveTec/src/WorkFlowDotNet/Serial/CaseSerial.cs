/*
 * Serializes one case and the steps it has gone through into an XmlDocument. GenerateCaseToXml
 * writes the declaration and a Cases root. For a non-empty case number it loads the case through
 * CoreDataDAO and hands it to GenerateCase, which writes a Case element with Steps and Transitons
 * children. GenerateCase then loads all steps of the case. For each step it calls GenerateStep to
 * add a Step element, and GenerateTransition to add a From/To edge from the step's predecessor.
 * The helpers take the document and a parent node, so all of them write into one tree.
 */
using System.Xml;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowDotNet.Serial
{
    /// <summary>
    /// 案件的序列化工具
    /// </summary>
    public class CaseSerial
    {
        private IDataBaseHandler m_handler;

        public CaseSerial(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>
        /// 将某案件节点生成Xml
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="xNode"></param>
        /// <param name="Info"></param>
        internal void GenerateCase(XmlDocument xDoc, XmlNode xNode, MwCaseInfo Info)
        {
            //生成Case
            XmlNode xCase = xDoc.CreateElement("Case");
            // The Case element is attached before it is filled; attributes and children added
            // afterwards still appear in the output.
            xNode.AppendChild(xCase);

            XmlAttribute xCaseNo = xDoc.CreateAttribute("CaseNo");
            XmlAttribute xCaseName = xDoc.CreateAttribute("CaseName");
            XmlAttribute xFlowId = xDoc.CreateAttribute("FlowId");
            XmlAttribute xRunningFlag = xDoc.CreateAttribute("RunningFlag");

            xCaseNo.Value = Info.CaseNo;                //案件号
            xCaseName.Value = Info.Name;                //案件名
            xFlowId.Value = Info.Flowid.ToString();     //案件对应流程ID
            // The flag is the inverse of isDone: a finished case is written as 0 and a running one
            // as 1.
            xRunningFlag.Value = Info.isDone() ? "0" : "1"; //是否是借此案件状态

            xCase.Attributes.Append(xCaseNo);
            xCase.Attributes.Append(xCaseName);
            xCase.Attributes.Append(xFlowId);
            xCase.Attributes.Append(xRunningFlag);

            //生成Steps
            XmlNode xSteps = xDoc.CreateElement("Steps");
            xCase.AppendChild(xSteps);

            //生成Transitions
            XmlNode xTransitions = xDoc.CreateElement("Transitons");
            xCase.AppendChild(xTransitions);

            //取得此案件的所有案件节点
            CoreDataDAO dao = new CoreDataDAO(m_handler);
            MwCaseStep[] Steps = dao.GetStepsByCaseNo(Info.CaseNo);
            foreach (MwCaseStep step in Steps)
            {
                //生成Step
                GenerateStep(xDoc, xSteps, step);
                //生成Transition
                if (step.PreStep > 0)
                {
                    GenerateTransition(xDoc, xTransitions, step.PreStep, step.ID);
                }
            }
        }

        /// <summary>
        /// 将某个案件生成为Xml
        /// </summary>
        /// <param name="CaseNo">案件编号,如果为空则不生成案件节点</param>
        /// <returns>流程Xml</returns>
        public XmlDocument GenerateCaseToXml(string CaseNo)
        {
            //创建XmlDocument
            XmlDocument xDoc = new XmlDocument();
            //加入XML的声明段落
            xDoc.AppendChild(xDoc.CreateXmlDeclaration("1.0", "UTF-8", null));

            //根节点
            XmlElement xCases = xDoc.CreateElement("Cases");
            xDoc.AppendChild(xCases);
            // With a null or empty case number the result holds only the declaration and an empty
            // Cases root.
            if (!string.IsNullOrEmpty(CaseNo))
            {
                //准备案件信息
                CoreDataDAO dao = new CoreDataDAO(m_handler);
                MwCaseInfo CaseInfo = dao.GetCaseEntity(CaseNo);

                GenerateCase(xDoc, xCases, CaseInfo);
            }
            return xDoc;
        }

        /// <summary>
        /// 将某走过的案件节点生成Xml
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="xNode"></param>
        /// <param name="Info"></param>
        internal void GenerateStep(XmlDocument xDoc, XmlNode xNode, MwCaseStep Info)
        {
            XmlNode xStep = xDoc.CreateElement("Step");
            xNode.AppendChild(xStep);

            XmlAttribute xId = xDoc.CreateAttribute("Id");
            XmlAttribute xActivityId = xDoc.CreateAttribute("ActivityId");
            XmlAttribute xTransactorId = xDoc.CreateAttribute("TransactorId");
            XmlAttribute xTransactor = xDoc.CreateAttribute("Transactor");
            XmlAttribute xStartTime = xDoc.CreateAttribute("StartTime");
            XmlAttribute xEndTime = xDoc.CreateAttribute("EndTime");
            XmlAttribute xRunningFlag = xDoc.CreateAttribute("RunningFlag");

            xId.Value = Info.ID.ToString();                 //编号
            xActivityId.Value = Info.ActiveID.ToString();   //此节点的活动
            xTransactorId.Value = Info.UnderTakeManID.ToString(); //办理人编号

            // Transactor is also filled from UnderTakeManID, so both transactor attributes hold
            // the same number.
            xTransactor.Value = Info.UnderTakeManID.ToString();

            // Times use the default DateTime.ToString, so their text follows the current culture's
            // format.
            xStartTime.Value = Info.AcceptTime.ToString();  //光标生成时间
            xEndTime.Value = Info.DoneTime.ToString();      //办毕时间
            // The step flag is 1 for the current step and 0 for any other.
            xRunningFlag.Value = Info.isCurrent() ? "1" : "0";

            xStep.Attributes.Append(xId);
            xStep.Attributes.Append(xActivityId);
            xStep.Attributes.Append(xTransactorId);
            xStep.Attributes.Append(xTransactor);
            xStep.Attributes.Append(xStartTime);
            xStep.Attributes.Append(xEndTime);
            xStep.Attributes.Append(xRunningFlag);
        }

        /// <summary>
        /// 将某走过的案件节点对生成Xml
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="xNode"></param>
        /// <param name="From"></param>
        /// <param name="To"></param>
        internal void GenerateTransition(XmlDocument xDoc, XmlNode xNode, int From, int To)
        {
            // Each call adds one edge element under the node passed in; From and To are step IDs.
            XmlNode xStep = xDoc.CreateElement("Transiton");
            xNode.AppendChild(xStep);

            XmlAttribute xFom = xDoc.CreateAttribute("From");
            XmlAttribute xTo = xDoc.CreateAttribute("To");

            xFom.Value = From.ToString();
            xTo.Value = To.ToString();

            xStep.Attributes.Append(xFom);
            xStep.Attributes.Append(xTo);
        }
    }
}
