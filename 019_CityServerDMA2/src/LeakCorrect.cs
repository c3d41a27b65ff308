/*
 * Computes four correction terms for leak evaluation, from supply volumes, DN75-and-above pipe
 * length, annual average outlet pressure and maximum frost depth. Each one is a stateless static
 * function that returns 0 when its condition for applying a correction is not met.
 */
using System;

namespace CityServer.DMA2
{
    /// <summary>
    /// 漏损评估修正系数
    /// </summary>
    public class LeakCorrect
    {
        /// <summary>
        /// 修正系数：0.08 × jmSupply / supply，保留4位小数
        /// </summary>
        /// <param name="jmSupply">产销差水量水量</param>
        /// <param name="supply">总水量</param>
        /// <returns></returns>
        static public double CalcR1(double jmSupply, double supply)
        {
            double value = 0;
            try
            {
                // A zero or negative supply returns 0 and skips the division; for example,
                // jmSupply 2000 and supply 10000 give 0.08 × 0.2 = 0.016.
                if (supply > 0)
                    value = Math.Round(0.08 * jmSupply / supply, 4);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return value;
        }

        /// <summary>
        /// DN75及以上管道漏点概率。以每万立方米出水量作为影响因子。
        /// </summary>
        /// <param name="dn75">DN75及以上管道长度</param>
        /// <param name="supply">总出水量</param>
        /// <returns></returns>
        static public double CalcR2(double dn75,double supply)
        {
            double value = 0;
            try
            {
                if (supply > 0)
                {
                    // Supply is expressed in units of ten thousand cubic metres. For example, dn75
                    // = 8 with supply 1,000,000 gives 8 / 100 = 0.08, and 0.99 × (0.08 − 0.0693) ≈
                    // 0.0106.
                    supply = supply / 10000;
                    value = 0.99 * (dn75 / supply - 0.0693);
                    // The result is clamped to the range [-0.03, 0.03]; dn75 = 50 with the same
                    // supply gives about 0.426, which is cut to 0.03.
                    if (value > 0.03)
                    {
                        value = 0.03;
                    }
                    else if (value < -0.03)
                    {
                        value = -0.03;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return value;
        }

        /// <summary>
        /// 按年平均出厂压力取修正系数
        /// </summary>
        /// <param name="avgPress"></param>
        /// <returns></returns>
        static public double CalcR3(double avgPress)
        {
            double value = 0;
            try
            {
                // Each band excludes its lower bound and includes its upper bound, so 0.55 gives
                // 0.005 and 0.56 gives 0.01. Pressures of 0.35 or less, including zero and
                // negative values, give 0.
                if (avgPress > 0.35 && avgPress <= 0.55)
                {
                    value = 0.005;
                }
                else if (avgPress > 0.55 && avgPress <= 0.75)
                {
                    value = 0.01;
                }
                else if (avgPress > 0.75)
                {
                    value = 0.02;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return value;
        }

        /// <summary>
        /// 最大冻土深度大于1.4m为0.01，否则为0
        /// </summary>
        /// <param name="maxDepth"></param>
        /// <returns></returns>
        static public double CalcR4(double maxDepth)
        {
            double value = 0;
            try
            {
                // A depth of exactly 1.4 gives 0.
                if (maxDepth >1.4)
                {
                    value = 0.01;
                }
               
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return value;
        }

    }
}
