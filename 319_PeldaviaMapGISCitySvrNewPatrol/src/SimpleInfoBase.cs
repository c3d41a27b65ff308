using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 情况快报的基础类
    /// </summary>
    [DataContract]
    public class SimpleInfoBase
    {
        /// <summary>
        /// 情况快报的基础类
        /// </summary>
        public SimpleInfoBase() 
        {
            // Every field starts empty so a report built in code sends empty text; fields missing
            // from an incoming message stay null, because this constructor is skipped then.
            RTime = "";
            Position = "";
            Reporter = "";
            // Time and position are free strings; nothing here parses or checks their format.
            Desc = "";
        }


        /// <summary>
        /// 上报时间
        /// </summary>
        [DataMember(Order = 1)]
        public string RTime { get; set; }

        /// <summary>
        /// 上传地点
        /// </summary>
        [DataMember(Order = 2)]
        public string Position { get; set; }

        /// <summary>
        /// 上报人
        /// </summary>
        [DataMember(Order = 3)]
        public string Reporter { get; set; }

        /// <summary>
        /// 情况描述
        /// </summary>
        [DataMember(Order = 4)]
        public string Desc { get; set; }
    }
}
