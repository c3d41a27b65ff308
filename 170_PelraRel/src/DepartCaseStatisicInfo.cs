using System;

namespace PelraRel
{
    /// <summary>
    /// Case counts per department.
    /// </summary>
    public class DepartCaseStatisicInfo
    {
        /// <summary>
        /// 部门名称
        /// </summary>
        public string 部门名称;
        /// <summary>
        /// 上报事件数
        /// </summary>
        public Int32 上报事件数;
        /// <summary>
        /// 失效事件数
        /// </summary>
        public Int32 失效事件数;
        /// <summary>
        /// 关闭事件数无到场
        /// </summary>
        public Int32 关闭事件数无到场;
        /// <summary>
        /// 回退结束工单数已到场
        /// </summary>
        public Int32 回退结束工单数已到场;
        /// <summary>
        /// 回退结束工单数已处理
        /// </summary>
        public Int32 回退结束工单数已处理;
        /// <summary>
        /// 进行中工单数
        /// </summary>
        public Int32 进行中工单数;
        /// <summary>
        /// 正常结束工单数
        /// </summary>
        public Int32 正常结束工单数;
    }
}
