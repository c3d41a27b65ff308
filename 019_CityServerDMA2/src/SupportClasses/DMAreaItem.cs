using System.Collections.Generic;

namespace CityServer.DMA2.SupportClasses
{
    /// <summary>
    /// 分区表单数据对象
    /// </summary>
    public class DMAreaItem
    {
        public DMAreaItem()
        {
            // The list is created here so that code building the tree can add sub-areas without a
            // null check, and a leaf area holds an empty list rather than null.
            children = new List<DMAreaItem>();
        }
        public string ID; //ID
        public string parentId;//父ID
        public string parentName;//父名称
        public string blSite;//坐标
        public string areaName;//分区名称
        public string areaLevel;//分区等级,1,2,3
        public string areaPos;//片区位置
        public string areaChargeMan;//负责人名称
        public string areaState;//分区状态.已删除,老化,未建设,在建,生产,暂停,
        public string startTime;//启用时间
        public string endTime;//报废时间
        public string areaSize;//服务面积
        public int areaUserCount;//用户数量
        /// <summary>
        /// Pipe length is in metres, while the service area size is kept as text with no unit fixed
        /// here.
        /// </summary>
        public double areaLineLen;//管线长度,单位(米)
        public int areaDMACount;//多级分区个数
        public double areaTargetLeakageRate;//考核漏失率
        public double areaCurLeakageRate;//实际漏失率
        public double areaTargetProductionSaleDIff;//考核产销差
        public double areaCurProductionSaleDIff;//实际产销差
        public double areaMNFMax;//分区最小夜间流量的最大值
        public double areaMNFTarget;//分区最小夜间流量考核目标
        public string createMan;//创建人姓名
        public string createManId;//创建人id
        public string createTime;//创建时间
        public string lastModifyMan;//修改人
        public string lastModifyManId;//修改人ID
        public string lastModifyTime;//最后修改时间
        public string SORT;//排序号
        public string isDMAArea;//是否为多级分区
        /// <summary>
        /// Both boundary values are in cubic metres, per the existing notes.
        /// </summary>
        public double ABMin;//一级-二级界限值(m³)
        public double BCMin;//二级-三级界限值(m³)
        public double ABUnitFlow;//一级-二级噪音仪分档估算单位流量时长
        public double BCUnitFlow;//二级-三级噪音仪分档估算单位流量时长
        public string IsDMA;//分区类型
        /// <summary>
        /// This count is stored separately from children and nothing here keeps the two equal, so
        /// set both when building the tree.
        /// </summary>
        public int childrenNum;//子局部分区数
        public string business;

        public List<DMAreaItem> children;//局部分区集合
    }
}
