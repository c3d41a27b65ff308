/*
 * Holds one rework entry as six strings: case number, case state, rework person, time, the node
 * where work stopped, and the reason. The constructor empties each one, so none is null.
 */
using Newtonsoft.Json;



namespace PelraRel
{
    /// <summary>
    /// 返工接口
    /// </summary>
    public class ReworkModel
    {

        public string caseNo;  //同一事件编号
        public string caseState; //案卷状态
        public string Reportr; //返工人
        public string ReportTime; //返工时间
        public string currentNode; //停止节点
        public string Reason; //原因

        public ReworkModel()
        {

            caseNo = "";
            caseState = "";
            Reportr = "";
            ReportTime = "";
            currentNode = "";
            Reason = "";
        }



    }
}
