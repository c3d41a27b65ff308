namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡查点位状态的标志位（PPPoint.PointState、FBPoint.PointState）：1 到位，2 反馈
    /// </summary>
    public enum PPPointState
    {
        /// <summary>到位</summary>
        Send = 1,
        /// <summary>反馈</summary>
        Reply = 2
    }
}
