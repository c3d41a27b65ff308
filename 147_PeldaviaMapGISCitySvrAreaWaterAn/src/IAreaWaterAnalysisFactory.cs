using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.AreaWaterAnalysis
{
    /// <summary>
    /// 风险分析工厂（约定获取追踪图层、通过属性计算得到累计结果）
    /// </summary>
    public interface IAreaWaterAnalysisFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 获得分析子列表信息
        /// </summary>
        /// <param name="Sublist_In">输入参数</param>
        AWAnalysisSublist_Out _Getsublist(AWAnalysisSublist_In Sublist_In);

        /// <summary>
        /// 获取累计结果
        /// </summary>
        /// <param name="Calc_In">输入参数</param>
        AWAnalysisCalc_Out _AWACalculate(AWAnalysisCalc_In Calc_In);

    }
}
