/*
 * Response shapes for call-service statistics: each response pairs a message and responseCode
 * string with its result, either two daily rate entries, three account figures or a list of trend
 * points.
 */
using System.Collections.Generic;

namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// One figure with its arrow and rate, all three as strings.
    /// </summary>
    public  class  RateModal
    {
        public string arrow;
        public string num;
        public string rate;
    }
    public class CallServiceDailyResult
    {
        public RateModal callInTimes;
        public RateModal misscallTimes;
    }
    public class CallServiceDailyRes
    {
        public string message;
        public string responseCode;
        public CallServiceDailyResult result;
    }
    public class AccountResult
    {
        public string inServiceAgentAccount;
        public string inWaitingCustomerAccount;
        public string servicedCustomerAccount;
    }
    public class AccountRes
    {
        public string message;
        public string responseCode;
        public AccountResult result;
    }
    /// <summary>
    /// One trend point: a legend label with two integer counts.
    /// </summary>
    public class TrendResult
    {
        public string legend;
        public int orgcallout;
        public int outsideline;
    }
    public class TrendRes
    {
        public string message;
        public string responseCode;
        public List<TrendResult> result;
    }
}
