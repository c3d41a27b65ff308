/*
 * One area's evaluation row: id, name, pipe length, MNF daily flow ratio and flow per unit of pipe
 * length.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DMAMnfEvalData
    {
        public string dmaId;
        public string dmaName;
        public double pipeLength;//管段长度
        public double mnfDailyFlowRate;//MNF日流量比
        public double nFlowPerUnitPipe;//km/d
    }
}
