using TelnoDex;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 项目案件实例
    /// </summary>
    public class CaseItemProjcet: CaseItem
    {
        /// <summary>
        /// 项目编号
        /// </summary>
        public string projectBH;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectMC;
        /// <summary>
        /// These project fields carry no description; values are passed through as strings without
        /// checks.
        /// </summary>
        public string projectLX;
        public string projectGS;
        public string projectGJ;
        public string projectDW;
        /// <summary>
        /// Free-form string like the other project fields.
        /// </summary>
        public string projectBM;
        /// <summary>
        /// 表格序号
        /// </summary>
        public int xuhao;
    }
}
