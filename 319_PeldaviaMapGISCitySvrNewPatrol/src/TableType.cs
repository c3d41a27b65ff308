namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 表类型
    /// </summary>
    public enum TableType
    {
        /// <summary>
        /// MA表
        /// </summary>
        MA = 0,
        /// <summary>
        /// MF表
        /// </summary>
        MF = 1
    }
}
