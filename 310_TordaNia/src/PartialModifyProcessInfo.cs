/*
 * One progress record in which every property is a string, including ID, the dimensions and the
 * depths. There is no constructor, so unset fields are null. Numeric checks or sums need parsing
 * first.
 */
namespace TordaNia
{
    public class PartialModifyProcessInfo
    {
        public string 甲方现场负责人 { get; set; }
        public string 工程编号 { get; set; }
        public string 施工单位 { get; set; }
        public string 工程地址 { get; set; }
        public string 配属队伍 { get; set; }
        /// <summary>
        /// ID is a string here, whereas the other records use an int ID, so matching values across
        /// them needs conversion.
        /// </summary>
        public string ID { get; set; }
        public string 工单编号 { get; set; }
        public string 填写时间 { get; set; }
        public string 控制点状态 { get; set; }
        public string 目前进度 { get; set; }
        /// <summary>
        /// The 沟槽断面 length, width and depth are stored as text. No check ensures they are numbers
        /// or positive.
        /// </summary>
        public string 沟槽断面长 { get; set; }
        public string 沟槽断面宽 { get; set; }
        public string 沟槽断面深 { get; set; }
        public string 管底垫层材料 { get; set; }
        public string 管底垫层回填深度 { get; set; }
        public string 沟槽回填材料 { get; set; }
        public string 沟槽回填深度 { get; set; }
        public string 支墩砌筑材料 { get; set; }
        public string 支墩砌筑尺寸长 { get; set; }
        public string 支墩砌筑尺寸宽 { get; set; }
        public string 支墩砌筑尺寸深 { get; set; }
        public string 阀门井室砌筑材料 { get; set; }
        public string 阀门井室砌筑长 { get; set; }
        public string 阀门井室砌筑宽 { get; set; }
        public string 阀门井室砌筑深 { get; set; }
        public string 水表井室砌筑材料 { get; set; }
        public string 水表井室砌筑长 { get; set; }
        public string 水表井室砌筑宽 { get; set; }
        public string 水表井室砌筑深 { get; set; }
        public string 路面恢复材料 { get; set; }
        /// <summary>
        /// These 是否 fields are strings, so the accepted answer values are not fixed by this class.
        /// </summary>
        public string 路面恢复是否平整 { get; set; }
        public string 路面恢复是否下折 { get; set; }
        public string 管道口径 { get; set; }
        public string 管材 { get; set; }
        public string 现场图片 { get; set; }
        /// <summary>
        /// The steel-pipe and PE-pipe fields sit side by side. Nothing here limits which ones may
        /// be filled for a given 管材.
        /// </summary>
        public string 钢管壁厚 { get; set; }
        public string PE管壁厚 { get; set; }
        public string 钢管外防腐 { get; set; }
        public string 钢管内防腐 { get; set; }
        public string 焊缝防腐 { get; set; }
        public string 球磨管接口 { get; set; }
        public string PE管接口 { get; set; }
        public string 焊缝探伤 { get; set; }
        public string 备注 { get; set; }
        public string 填写人 { get; set; }
    }
}
