using TelnoDex;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 可编辑累积案件实体类,应用于累漏可直接编辑表格
    /// </summary>
    public class CaseEditableItemForMAL : CaseEditableItem
    {
        /// <summary>
        /// 漏量统计
        /// </summary>
        public MLModal mlTJ;
        /// <summary>
        /// 案件统计
        /// </summary>
        public ALModal alTJ;
    }
    /// <summary>
    /// 累漏可直接编辑表格导出参数
    /// 漏量统计
    /// </summary>
    public class MLModal
    {
        /// <summary>
        /// 总漏量
        /// </summary>
        public double lsSum;
        /// <summary>
        /// 开挖
        /// </summary>
        public int kwSum;
        /// <summary>
        /// 号井
        /// </summary>
        public int hjSum;
        /// <summary>
        /// 河沟
        /// </summary>
        public int hgSum;
        /// <summary>
        /// 树下
        /// </summary>
        public int sxSum;
    }
    /// <summary>
    /// 累漏可直接编辑表格导出参数
    /// 案件统计
    /// </summary>
    public class ALModal
    {
        /// <summary>
        /// 总漏量
        /// </summary>
        public double lsSum;
        /// <summary>
        /// 开挖
        /// </summary>
        public int kwSum;
        /// <summary>
        /// 未修
        /// </summary>
        public int wxSum;
        /// <summary>
        /// 管线更新
        /// </summary>
        public int gxSum;
        /// <summary>
        /// 远端未漏
        /// </summary>
        public int ydwlSum;
        /// <summary>
        /// 迁延
        /// </summary>
        public int qsSum;
        /// <summary>
        /// 无动
        /// </summary>
        public int wdSum;
    }
}
