namespace CityServer.GISProject
{
    /// <summary>
    /// Settings for one map layer. Field names are used as written, so renaming one changes its
    /// serialized name.
    /// </summary>
    public class LayerConfig
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID;
        /// <summary>
        /// 图层名称
        /// </summary>
        public string 图层名称;
        /// <summary>
        /// 反馈表名
        /// </summary>
        public string 反馈表名;
        /// <summary>
        /// 字段集
        /// </summary>
        public string 字段集;
        /// <summary>
        /// GIS图层
        /// </summary>
        public string GIS图层;
        /// <summary>
        /// GIS过滤条件
        /// </summary>
        public string GIS过滤条件;
        /// <summary>
        /// 图层类型
        /// </summary>
        public string 图层类型;
        /// <summary>
        /// 所属站点
        /// </summary>
        public string 所属站点;
        /// <summary>
        /// 图例
        /// </summary>
        public string 图例;
        /// <summary>
        /// 图例图标
        /// </summary>
        public string icoBase64;
        /// <summary>
        /// 关联数据表
        /// </summary>
        public string associatedDataTable;
        /// <summary>
        /// 关联数据名称
        /// </summary>
        public string associatedDataName;
        /// <summary>
        /// 关联数据视图
        /// </summary>
        public string associatedDataView;
    }
}
