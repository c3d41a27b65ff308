using CitySupport;
using Newtonsoft.Json;
namespace PelraRel
{
    /// <summary>
    /// 管件统计（勘察设计图纸表）
    /// <para>sde.DESIGN_PAPER_MAINTAIN 图纸管线信息表，由工程录入</para>
    /// </summary>
    public class DesignPaperMaintainModel
    {
        /// <summary>
        /// 管件表主键(系统参数)
        /// </summary>
        public int ID
        {
            // Primary key of the pipe-fitting row; the system assigns it, so callers leave it
            // unset when creating a row.
            get; set;
        }
        /// <summary>
        /// 管材
        /// </summary>
        public string 管材
        {
            // Pipe material, held as free text exactly as entered for the drawing.
            get; set;
        }
        /// <summary>
        /// 公称直径
        /// </summary>
        public string 管径
        {
            // Nominal diameter kept as a string, so callers must parse it before doing any
            // arithmetic or sorting by size.
            get; set;
        }
        /// <summary>
        /// 管线长度
        /// </summary>
        public string 管长
        {
            // Pipe length kept as a string; summing lengths requires parsing each value first.
            get; set;
        }
        /// <summary>
        /// 工单编号（工程编号）
        /// </summary>
        public string 工单编号
        {
            // Work order number that ties this pipe row to its project.
            get; set;
        }
        /// <summary>
        /// 设计图纸文号
        /// </summary>
        public string 设计图号
        {
            // Design drawing number; one drawing can have several pipe rows.
            get; set;
        }
    }
}
