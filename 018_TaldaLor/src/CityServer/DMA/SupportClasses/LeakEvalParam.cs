/***************************************
 * 管漏评估附加参数
 * **************************************/
namespace CityServer.DMA.SupportClasses
{
    /// <summary>
    /// Only public double fields and no constructor, so any value a caller does not set stays 0.
    /// </summary>
    public class LeakEvalParam
    {
        //年内的平均工作水压
        public double yearAvgFacPress;
        //大于ф75的管道总长度
        public double dN75AboveLength;
        //最大冻土深度
        public double maxFrozenDepth;
        //夜间用水定额
        public double nightUseQuota;
    }
}
