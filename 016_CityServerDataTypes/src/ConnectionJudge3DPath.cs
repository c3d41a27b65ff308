using System.Collections.Generic;

namespace CityServer.DataTypes
{
    /// <summary>
    /// 连通性分析结果的定义
    /// </summary>
    public class ConnectionJudge3DPath
    {
        /// <summary>
        /// 返回代码,'0000'为返回成功
        /// </summary>
        public string code = "0000";
        /// <summary>
        /// 返回的描述信息
        /// </summary>
        public string strErr;

        /// <summary>
        /// 3d路径数组，首层是要素，二层是空间点，三层是xyz
        /// </summary>
        public List<List<List<double>>> path;

        /// <summary>
        /// Stays null unless assigned. By contrast, code defaults to "0000", so a fresh instance
        /// already reads as success.
        /// </summary>
        public List<FeatureSet> featureSets;
    }
}
