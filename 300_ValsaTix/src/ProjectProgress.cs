/*
 * Stores one progress entry for a project as settable properties: a stage code kept as a string,
 * the operator's name and int ID, and an operation time kept as a string.
 */
using System;

namespace ValsaTix
{
    public class ProjectProgress
    {
        public int ID { get; set; }
        public int ProjectID { get; set; }
        /// <summary>
        /// 进度环节，1012 施工方案，1014，1016 
        /// </summary>
        public string Progress { get; set; }
        public string OperateTime { get; set; }
        public string OperateMan { get; set; }
        public int OperateManID { get; set; }
        /// <summary>
        /// 进度EXCEL路径 
        /// </summary>
        public string Description { get; set; }
    }
}
