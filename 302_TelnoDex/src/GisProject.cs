using System.Collections.Generic;

namespace TelnoDex
{
    /// <summary>
    /// Gis编辑器专用工程类
    /// </summary>
    public class GisProject
    {
        /// <summary>
        /// 工程ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 事件编号
        /// </summary>
        public string EventCode { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo{ get; set; }
        /// <summary>
        /// 事件状态
        /// </summary>
        public string EventState{ get; set; }
        /// <summary>
        /// 时间名称
        /// </summary>
        public string EventName{ get; set; }
        /// <summary>
        /// 上报人姓名
        /// </summary>
        public string ReporterName{ get; set; }
        /// <summary>
        /// 上报方
        /// </summary>
        public string ReporterDepart{ get; set; }
        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime{ get; set; }
        /// <summary>
        /// 事件环节
        /// </summary>
        public string UpdateTime { get; set; }
        /// <summary>
        /// 更新状态
        /// </summary>
        public string UpdateStatus{ get; set; }
        /// <summary>
        /// 是否更新
        /// </summary>
        public int IsUpdate{ get; set; }
        /// <summary>
        /// 包围盒
        /// </summary>
        public string BoundRect { get; set; }
        /// <summary>
        /// 是否采集完成
        /// </summary>
        public int IsGatherFinish { get; set; }
        /// <summary>
        /// 管点管线表是否导出
        /// </summary>
        public string IsExportedPointLineTable { get; set; }
        /// <summary>
        /// 施工项目名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 施工项目天气情况
        /// </summary>
        public string ProjectState { get; set; }
        /// <summary>
        /// 采集员名称
        /// </summary>
        public string GatherPersonName { get; set; }
    }

    /// <summary>
    /// 一个工程与其关联许多GIS编辑数据。
    /// </summary>
    public class GisProjectWithGisData : GisProject
    {
        /// <summary>
        /// GIS编辑数据
        /// </summary>
        public List<GisData> gisDatas = new List<GisData>();
    }
}
