/*
 * Holds one statistics row of business counts by type under a time label, with a meter diameter
 * label, a note, and total columns such as 新装合计, 扩缩表合计 and 合计. The class only stores values, so
 * the code that fills it must keep the totals consistent with the counts.
 */
using System;

namespace PelraRel
{
    public class ProfessionReportModel
    {
        /// <summary>
        /// Empties the two labels and 备注 and zeroes the listed counts. 管道工程 is not listed, but as
        /// an Int32 it starts at zero anyway.
        /// </summary>
        public ProfessionReportModel()
        {
            时间 = "";
            新装 = 0;
            新装总表分户 = 0;
            缩表 = 0;
            扩表 = 0;
            改装 = 0;
            迁移 = 0;
            基建 = 0;
            临时 = 0;
            水表复装 = 0;
            表位整改 = 0;
            其他 = 0;
            新装合计 = 0;
            合计 = 0;
            备注 = "";
            水表口径 = "";
            扩缩表合计 = 0;
            用户户数 = 0;
            用水征询 = 0;
            绿化用水 = 0;
            消防用水 = 0;
            施工用水 = 0;
            总表接水 = 0;
            一户一表 = 0;
        }
        public string 时间;
        public Int32 新装;
        public Int32 新装总表分户;
        public Int32 缩表;
        public Int32 扩表;
        public Int32 改装;
        public Int32 迁移;
        public Int32 基建;
        public Int32 临时;
        public Int32 水表复装;
        public Int32 表位整改;
        public Int32 管道工程;
        public Int32 其他;
        public Int32 新装合计;
        public Int32 合计;
        public string 备注;
        public string 水表口径;
        public Int32 扩缩表合计;
        public Int32 用户户数;
        public Int32 用水征询;
        public Int32 绿化用水;
        public Int32 消防用水;
        public Int32 施工用水;
        public Int32 总表接水;
        public Int32 一户一表;
    }
}
