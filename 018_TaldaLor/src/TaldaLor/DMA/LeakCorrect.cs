/*
 * Four independent correction terms, each computed from one or two measured values with fixed
 * factors. A term is 0 when its input is out of range. The methods share no state and can be
 * called in any order.
 */
using System;
using CityServer.Lawer;
using System.Data.SqlClient;

namespace CityServer.DMA
{
    public class LeakCorrect
    {
        /// <summary>
        /// Returns 0.08 × jmSupply / supply rounded to four decimals, or 0 when supply is zero or
        /// negative; e.g. jmSupply 500 and supply 10000 give 0.004.
        /// </summary>
        public static double CalcR1(double jmSupply, double supply)
        {
            double r1 = 0;
            try
            {
                if (supply > 0)
                {
                    r1 = Math.Round(0.08 * jmSupply/supply,4);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return r1;
        }

        /// <summary>
        /// Supply is first divided by 10000, then r2 = 0.99 × (dn75 / scaled − 0.0693), clamped to
        /// the range −0.03 to 0.03. E.g. dn75 1 and supply 10000 give 0.99 × 0.9307 ≈ 0.921, which
        /// clamps to 0.03. Zero or negative supply returns 0.
        /// </summary>
        public static double CalcR2(double dn75,double supply)
        {
            double r2 = 0;
            try
            {
                if (supply > 0)
                {
                    supply = supply / 10000;
                    r2 = 0.99 * (dn75/supply - 0.0693);
                    if (r2 > 0.03)
                    {
                        r2 = 0.03;
                    }
                    else if (r2 < -0.03)
                    {
                        r2 = -0.03;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return r2;
        }

        /// <summary>
        /// A step function of pressure: 0 up to 0.35, 0.005 above 0.35 up to 0.55, 0.01 above 0.55
        /// up to 0.75, and 0.02 above 0.75. Each band excludes its lower bound and includes its
        /// upper one, so exactly 0.55 gives 0.005.
        /// </summary>
        public static double CalcR3(double avgPress)
        {
            double r3 = 0;
            try
            {
                if (avgPress > 0.35 && avgPress <= 0.55)
                {
                    r3 = 0.005;
                }
                else if (avgPress > 0.55 && avgPress <= 0.75)
                {
                    r3 = 0.01;
                }
                else if (avgPress > 0.75)
                {
                    r3 = 0.02;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return r3;
        }

        /// <summary>
        /// Returns 0.01 only when maxDepth is strictly above 1.4; exactly 1.4 or less gives 0.
        /// </summary>
        public static double CalcR4(double maxDepth)
        {
            double r4 = 0;
            try
            {
                if (maxDepth > 1.4)
                {
                    r4 = 0.01;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return r4;
        }
    }
}
