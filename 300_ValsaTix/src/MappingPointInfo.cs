/*
 * Pairs a result wrapper with its row type. MappingPointListResult reports success, an error text
 * and a list of MappingPoint rows. A new wrapper starts as a failure with an empty message and an
 * empty, non-null list, so callers can iterate list even when nothing was added.
 */
using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 获取关联测绘任务返回列表类
    /// </summary>
    public class MappingPointListResult
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public bool isSuccess;

        /// <summary>
        /// 如果执行失败，返回执行失败的具体原因
        /// </summary>
        public string errMsg;

        /// <summary>
        /// 操作成功后返回的关联测绘任务
        /// </summary>
        public List<MappingPoint> list;

        /// <summary>
        /// 获取关联测绘任务属性的初始化方法
        /// </summary>
        public MappingPointListResult()
        {
            isSuccess = false;
            errMsg = "";
            list = new List<MappingPoint>();
        }
    }

    /// <summary>
    /// 关联测绘任务信息类
    /// </summary>
    public class MappingPoint
    {
        /// <summary>
        /// All eight fields are strings that the constructor empties; the two fields named in
        /// Chinese characters are ordinary identifiers and must be referenced exactly as written.
        /// </summary>
        public string MAPPINGCODE, MAPPINGTYPE, MAPPINGSTATE,
        MAPPINGPOSITION, IMPORTTIME, PUBLISHSTATE, 任务下达时间, 反馈时间;

        /// <summary>
        /// 关联测绘任务信息属性的初始化方法
        /// </summary>
        public MappingPoint()
        {
            this.MAPPINGCODE = "";
            this.MAPPINGTYPE = "";
            this.MAPPINGSTATE = "";
            this.MAPPINGPOSITION = "";
            this.IMPORTTIME = "";
            this.PUBLISHSTATE = "";
            this.任务下达时间 = "";
            this.反馈时间 = "";
        }
    }
 
}
