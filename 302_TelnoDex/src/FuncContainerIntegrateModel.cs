namespace TelnoDex
{
    /// <summary>
    /// 中间层专用事件功能。对应事件服务端办那边的T_FuncContainerIntegrate表的ID,GroupName,LabelName,ViewName,OrderNO
    /// </summary>
    public class FuncContainerIntegrateModel
    {
        /// <summary>
        /// The numeric fields start at 0 and the strings at "". OrderNo gives the sort order of the
        /// functions.
        /// </summary>
        public FuncContainerIntegrateModel()
        {
            ID = 0;
            GroupName = "";
            LabelName = "";
            ViewName = "";
            OrderNo = 0;
        }
        /// <summary>
        /// ID
        /// </summary>
        public int ID {get; set;}

        /// <summary>
        /// 分组名 
        /// </summary>
        public string GroupName{ get; set; }

        /// <summary>
        /// 功能名称
        /// </summary>
        public string LabelName{ get; set; }

        /// <summary>
        /// 视图
        /// </summary>
        public string ViewName{ get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int OrderNo{ get; set; }
    }
}
