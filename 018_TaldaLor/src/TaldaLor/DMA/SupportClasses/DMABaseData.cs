/*
 * Descriptive record for one DMA area: its identity, polygon text, parent link, user and
 * branch-pipe counts, build and completion state, pipe lengths, number of child areas and tree
 * level.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DMABaseData
    {
        public string id;
        public string areaName;
        public string geometry;
        public string parentId;
        public string parentName;
        public int userNum;//服务用户数
        public string buildTime;//建设时间
        public double pipeLength;
        public int childNum;//下级dma总数
        public string completionStatus;//竣工状态
        public double mainPipeLength;//管长
        public int serviceBranchPipeNum;//服务支管数
        public int level;
    }
}
