/*
 * Holds DMAModal, a class with no members, and ConstructItem, a plain set of public fields
 * describing one area row of a table.
 */
namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 管理行业模型
    /// </summary>
    public class DMAModal
    {
    }
    /// <summary>
    /// 管情行业分析表格对象
    /// </summary>
    public class ConstructItem
    {
        public string id;
        public string areaName;
        public string completionStatus;
        public int userNum;
        public double dutyPerson;
        public double pipeLength;
        public string linkInFlowDes;
        public string linkOutFlowDes;
        public string linkPressDes;
        public int childNum;
    }
}
