using System;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// Values are numbered by position from zero, so inserting or reordering members changes the
    /// number every existing client sees; add new codes only at the end.
    /// </summary>
    [Serializable]
    public enum ErrorMsg
    {
        /// <summary>
        /// 登陆已过期
        /// </summary>
        UserIsLogOff,
        /// <summary>
        /// GPS上报成功
        /// </summary>
        GpsReportSuccess,
        /// <summary>
        /// GPS上报失败
        /// </summary>
        GpsReortFalse,
        /// <summary>
        /// 更新手机状态成功
        /// </summary>
        UpdatePhoneStateSuccess,
        /// <summary>
        /// 更新手机状态失败
        /// </summary>
        UpdatePhoneStateFalse,
        /// <summary>
        /// 操作数据库错误
        /// </summary>
        DBOperError,
        /// <summary>
        /// 案件上报成功
        /// </summary>
        EventReportSuccess,
        /// <summary>
        /// 案件上报失败
        /// </summary>
        EventReportFlase,
        /// <summary>
        /// 案件上报反馈成功
        /// </summary>
        EventFedBackSuccess,
        /// <summary>
        /// 案件上报反馈失败
        /// </summary>
        EventFedBackFalse,
        /// <summary>
        /// 设备核查成功
        /// </summary>
        PointCheckSuccess,
        /// <summary>
        /// 阀门核查成功
        /// </summary>
        ValvePointCheckSuccess,
        /// <summary>
        /// 阀门核查失败
        /// </summary>
        ValvePointCheckFalse,
        /// <summary>
        /// 活动上报成功
        /// </summary>
        AttReportSuccess,
        /// <summary>
        /// 活动上报失败
        /// </summary>
        AttReportFalse,
        /// <summary>
        /// 设备抢修失败
        /// </summary>
        BreakSearchFalse,
        /// <summary>
        /// 设备抢修成功
        /// </summary>
        BreakSearchSuccess,
        /// <summary>
        /// 发生其他异常
        /// </summary>
        ErrorUnKnow,
        /// <summary>
        /// 获取消息成功
        /// </summary>
        GetMsgSuccess,
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 失败
        /// </summary>
        Failed
    }
}
