/*
 * Defines the response envelope the REST methods return: a Status holding a code and error text,
 * plus a list of typed rows. It also defines the row types for mileage, case counts, arrival and
 * punctuality rates, and patrol positions. Every field is a string set to empty text by its
 * constructor, so an unset value serializes as empty text rather than null.
 */
using System;
using System.Collections.Generic;
namespace PatrolInterface.Model
{
    /// <summary>
    /// 统一的出参
    /// </summary>
    public class Res<T>
    {
        /// <summary>
        /// Both members are created here, so a new envelope already carries a default status and an
        /// empty list before any caller fills them.
        /// </summary>
        public Res()
        {
            say = new Status();
            getMe = new List<T>();
        }
        /// <summary>
        /// 请求状态
        /// </summary>
        public Status say { get; set; }
        /// <summary>
        /// 返回具体的值
        /// </summary>
        public List<T> getMe { get; set; }
    }
    public class Status
    {
        public Status()
        {
            // The status starts as "1" with empty error text; the REST methods replace both with
            // what the data layer reports.
            statusCode = "1";
            errMsg = "";
        }
        /// <summary>
        /// 请求状态
        /// </summary>
        public String statusCode { get; set; }
        /// <summary>
        /// 请求失败的原因
        /// </summary>
        public String errMsg { get; set; }

    }


    /// <summary>
    /// 里程数据
    /// </summary>
    public class MileageData
    {
        public string date;//日期
        public string mileage;//里程

        /// <summary>
        /// Empty strings rather than null mean a row built field by field never leaves a member
        /// missing.
        /// </summary>
        public MileageData()
        {
            date = "";
            mileage = "";
        }
    }
    public class CaseNum
    {
        public string date;//日期
        public string caseNum;//案件数

        public CaseNum()
        {
            date = "";
            caseNum = "";
        }
    }
    public class ArriveRate
    {
        public string date;//日期
        public string arriveRate;//到位率（已到位人数/总人数）

        public ArriveRate()
        {
            date = "";
            arriveRate = "";
        }
    }

    public class TimelyRate
    {
        public string date;//日期
        public string timelyRate;//到位 准时率（按时到岗人数/已到位人数）

        public TimelyRate()
        {
            date = "";
            timelyRate = "";
        }
    }


    public class PatrolLocation
    {
        public string time;//时间
        public string pos;//坐标

        public PatrolLocation()
        {
            time = "";
            pos = "";
        }
    }

    public class RealtimeLocation
    {
        public string patrolId;
        public string name;//巡防员姓名
        public string pos;//坐标
        public string time;//时间

        public RealtimeLocation()
        {
            patrolId = "";
            name = "";
            pos = "";
            time = "";
        }
    }
}
