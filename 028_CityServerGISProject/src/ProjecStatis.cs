/*
 * Plain data holders: Poit is an X/Y coordinate pair, and ProjecStatis pairs a pojName with point
 * counts and line values keyed by type.
 */
using System.Collections.Generic;

namespace CityServer.GISProject
{
    public class Poit
    {
        public double X;
        public double Y;
        /// <summary>
        /// Leaves X and Y at 0.
        /// </summary>
        public Poit()
        { 
        }
        public Poit(double X,double Y)
        {
            this.X = X;
            this.Y = Y;
        }
    }
    /// <summary>
    /// 工程量统计
    /// </summary>
    public class ProjecStatis
    {
        public string pojName;
        /// <summary>
        /// 点线类型
        /// </summary>
        public Dictionary<string, int> points;
        public Dictionary<string, double> lines;
    }
}
