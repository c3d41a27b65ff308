namespace MelveTec.FwPlugin
{
    /// <summary>
    /// Internal, so only types in this assembly such as PluginBase implement it; plugins reach
    /// these methods through PluginBase.
    /// </summary>
    interface ICaseException
    {
        /// <summary>
        /// 发送给内部用户的消息
        /// </summary>
        /// <param name="ri"></param>
        /// <returns></returns>
        bool OnInnerMessage(CaseExceptionInfo ri);

        /// <summary>
        /// 发送给内部用户的Email
        /// </summary>
        /// <param name="ri"></param>
        /// <returns></returns>
        bool OnInnerEmail(CaseExceptionInfo ri);

        /// <summary>
        /// 发送个非内部用户的Email
        /// </summary>
        /// <param name="ri"></param>
        /// <returns></returns>
        bool OnEmail(CaseExceptionInfo ri);

        /// <summary>
        /// 以中间件的形式发送SMS给指定手机,以及内部坐席号
        /// </summary>
        /// <param name="ri"></param>
        /// <returns></returns>
        bool OnSMS(CaseExceptionInfo ri);



        /// <summary>
        /// 挂起
        /// </summary>
        /// <param name="ri"></param>
        /// <returns></returns>
        bool OnAutoHang(CaseExceptionInfo ri);
        /// <summary>
        /// 自定义
        /// </summary>
        /// <param name="ri"></param>
        /// <returns></returns>
        bool OnCustom(CaseExceptionInfo ri);
    }
}
