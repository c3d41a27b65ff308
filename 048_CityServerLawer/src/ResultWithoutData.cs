/*
 * Mutable status result whose helpers overwrite code and message in place and return the same
 * instance, allowing chaining.
 */
using System;

namespace CityServer.Lawer
{
    /// <summary>
    /// 用于返回不带DataList的
    /// </summary>
    public class ResultWithoutData
    {
        /// <summary>
        /// The value -100 marks failure, so a new instance reads as failed until Success is called.
        /// </summary>
        public int ResultCode = -100;
        public string ResultMessage = "";

        public ResultWithoutData Success()
        {
            ResultCode = 200;
            ResultMessage = "操作成功";
            return this;
        }

        public ResultWithoutData Exception(Exception ex)
        {
            ResultCode = -100;
            ResultMessage = "出现异常，可能原因:\n" + ex.Message;
            return this;
        }
    }
}
