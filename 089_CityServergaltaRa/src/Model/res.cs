using System.Collections.Generic;

namespace CityServer.galtara.Model
{
    /// <summary>
    /// 反应结果状态
    /// </summary>
    public class Status
    {
        /// <summary>
        /// 0：查询出错（条件删选不符）
        /// 1：查询成功
        /// </summary>
        public string statusCode { get; set; }

        /// <summary>
        /// 如果statusCode为1，errMsg是空，如果statusCode为0，则errMsg是具体的查询出错原因
        /// </summary>
        public string errMsg { get; set; }

        /// <summary>
        /// The default is success, so a response shows "1" unless an operation sets "0". errMsg is
        /// empty whenever statusCode is "1".
        /// </summary>
        public Status()
        {
            statusCode = "1";
            errMsg = "";
        }
    }

    /// <summary>
    /// 返回数据
    /// </summary>
    public class Res<T>
    {
        ///<summary>
        ///状态
        ///</summary>
        public Status say { get; set; }

        /// <summary>
        /// 查询返回的数据
        /// </summary>
        public List<T> getMe { get; set; }

        /// <summary>
        /// getMe starts as an empty list so an untouched response serializes as [], but callers may
        /// replace it with null.
        /// </summary>
        public Res()
        {
            say = new Status();
            getMe = new List<T>();
        }
    }
}
