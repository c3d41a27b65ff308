/*
 * Holds one row of completed-case statistics: a name in 名称, one Int32 counter per handling
 * category, and 总计 as a separate total field. No member here adds the counters into 总计, so
 * whatever fills the row must keep the total consistent.
 */
using System;

namespace PelraRel
{
    public class CaseDoneNumModel
    {

        /// <summary>
        /// Sets 名称 to an empty string so the row never carries a null name. Counters it skips, such
        /// as 水质正常处理, still start at zero by the Int32 default.
        /// </summary>
        public CaseDoneNumModel()
        {
            名称 = "";
            水质 = 0;
            水压 = 0;
            移表 = 0;
            漏点定位 = 0;
            管线定位 = 0;
            大口径 = 0;
            小口径正常 = 0;
            小口径自理 = 0;
            小口径查不漏 = 0;
            小口径转报 = 0;
            阀门井 = 0;
            消防栓 = 0;
            正常处理 = 0;
            用户自理 = 0;
            转报其他部门 = 0;
            查不漏 = 0;
            总管段 = 0;
            总计 = 0;
        }
        //名称
        public string 名称;
        //完成件数
        public Int32 水质;
        public Int32 水质正常处理;
        public Int32 水质用户自理;
        public Int32 水质转报;
        public Int32 水压;
        public Int32 水压正常处理;
        public Int32 水压用户自理;
        public Int32 水压转报;
        public Int32 移表;
        public Int32 漏点定位;
        public Int32 管线定位;
        public Int32 大口径;
        public Int32 小口径正常;
        public Int32 小口径自理;
        public Int32 小口径查不漏;
        public Int32 小口径转报;
        public Int32 阀门井;
        public Int32 消防栓;
        public Int32 正常处理;
        public Int32 用户自理;
        public Int32 转报其他部门;
        public Int32 查不漏;
        public Int32 总管段;

        /// <summary>
        /// 总计
        /// </summary>
        public int 总计;
    }
}
