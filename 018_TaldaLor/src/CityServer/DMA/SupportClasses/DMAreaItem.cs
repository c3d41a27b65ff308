using System.Collections.Generic;

namespace CityServer.DMA
{
    /// <summary>
    /// A district metered area as the service hands it out: its row in CIV_DMA_AREA, the
    /// description of its linked sensors and, in the tree, its child districts (QueryConstructReport,
    /// GetDMAreasTree, QueryDMAInfo, AddDMA, EditDMA). It stands in CityServer.DMA so that
    /// CityServer.DMA2's own DMAreaItem, which 019 reaches through CityServer.DMA.SupportClasses,
    /// stays unambiguous there.
    /// </summary>
    public class DMAreaItem
    {
        public string id;
        public string parentId;
        public string parentName;
        public string areaName;
        public string geometry;
        public string completionStatus;//完成状态
        public int userNum;//用户数量
        public string dutyPerson;//负责人
        public string buildTime;//建成时间
        public double pipeLength;//管网长度
        public string office;//营业所
        public double standardPressure;//标准压力
        public int childNum;
        public string linkFlowDes;//流量计量方位：个数
        public string linkPressDes;//压力计量方位：个数
        public List<DMAreaItem> children = new List<DMAreaItem>();
    }
}
