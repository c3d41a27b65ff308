using System.Collections.Generic;

namespace TelnoDex
{
    /// <summary>
    /// 编辑反馈数据类
    /// 表-PubCaseInfo ：CaseNo、FlowName -- 案件编号、流程名称
    /// 表-PubEventInfo：EventCode、EventName -- 事件编号、事件名称、FlowName固定为Gis
    /// </summary>
    public class GisInfoModel
    {
        /// <summary>
        /// TableName, FieldGroup, OldAtt, NewAtt and the Verify* fields are not set here, so they
        /// stay null; the others start as "" or 0.
        /// </summary>
        public GisInfoModel()
        {
            ID = 0;
            CaseNo = "";
            LayerName = "";
            UpdateState = "";//更新状态
            Reporter = "";//上报人
            ReportTime = "";
            Operation = "";//操作类型：更新、新建、删除
            XY = "";
            Photo = "";
            Vidio = "";
            // WebRow is created here, so the web row list is never null after construction.
            WebRow = new List<TableColumn>();
        }
        /// <summary>
        /// 唯一编号
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo { get; set; }
        /// <summary>
        /// 图层信息 泄漏点
        /// </summary>
        public string LayerName { get; set; }
        /// <summary>
        /// 表名 = CaseNo，可以确定表设计界面的节点反馈表格
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 字段集设计（逗号分隔）
        /// </summary>
        public string FieldGroup { get; set; }
        /// <summary>
        /// 更新状态 已更新
        /// </summary>
        public string UpdateState { get; set; }
        /// <summary>
        /// 上报人
        /// </summary>
        public string Reporter { get; set; }
        /// <summary>
        /// 上报时间 2019-09-23 12:28:32
        /// </summary>
        public string ReportTime { get; set; }
        /// <summary>
        /// 操作类型：更新、新建、删除
        /// </summary>
        public string Operation { get; set; }
        /// <summary>
        /// 地图定位
        /// </summary>
        public string XY { get; set; }
        /// <summary>
        /// 原始属性
        /// </summary>
        public string OldAtt { get; set; }
        /// <summary>
        /// 新的属性数据
        /// </summary>
        public string NewAtt { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public string Photo { get; set; }
        /// <summary>
        /// 视频
        /// </summary>
        public string Vidio { get; set; }
        /// <summary>
        /// web端
        /// </summary>
        public List<TableColumn> WebRow { get; set; }
        /// <summary>
        /// 确认人
        /// </summary>
        public string VerifyMan { get; set; }
        /// <summary>
        /// 确认人部门
        /// </summary>
        public string VerifyDepart { get; set; }
        /// <summary>
        /// 确认时间
        /// </summary>
        public string VerifyTime { get; set; }

    }
}
