/*
 * Holds the status fields shared by service results: success starts false, source starts as
 * Service, and each message and token string starts empty until set.
 */
using System;
using CityServer.CaseCenter.Model;

namespace CityServer.OMS
{
    /// <summary>
    /// 基本类型返回结果
    /// </summary>
    public class BaseResult
    {
        public Boolean success = false;
        public ErrorSource source = ErrorSource.Service;
        public String message = "";
        // 指明错误原因，仅在Android Dll中使用
        public String messageEx = "";
        /// <summary>
        /// 返回基本类型token
        /// </summary>
        public String token = "";
    }
}
