using System;

namespace PelraRel
{
    /// <summary>
    /// GIS editing counts per person, by kind of operation.
    /// </summary>
    public class GisWorkloadStatisticInfo
    {
        /// <summary>
        /// Name starts empty and all counts start at 0.
        /// </summary>
        public GisWorkloadStatisticInfo()
        {
            person = "";
            addNum = 0;
            editNum = 0;
            deleteNum = 0;
            breakNum = 0;
            noUpdateNum = 0;
            total = 0;

        }
        /// <summary>
        /// 人员名
        /// </summary>
        public string person;
        /// <summary>
        /// 新建
        /// </summary>
        public Int32 addNum;
        /// <summary>
        /// 移动
        /// </summary>
        public Int32 editNum;
        /// <summary>
        /// 删除
        /// </summary>
        public Int32 deleteNum;
        /// <summary>
        /// 连片/打断
        /// </summary>
        public Int32 breakNum;
        /// <summary>
        /// 资料更改
        /// </summary>
        public Int32 noUpdateNum;
        /// <summary>
        /// 总计
        /// </summary>
        public int total;
    }
}
