using MelveTec.WorkFlowModel.Entity;
using System.Collections.Generic;

namespace TelnoDex.Model.FlowConfig
{
    /// <summary>
    /// 用于流程节点排序
    /// </summary>
    public class MwFlowNodeSequenceComparer : IComparer<MwFlowNode>
    {
        /// <summary>
        /// 比较排序!
        /// </summary>
        public int Compare(MwFlowNode x, MwFlowNode y)
        {
            //可重复，不会去重
            return x.SequenceNo.CompareTo(y.SequenceNo);
        }
    }
}
