using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    ///  反馈选项描述
    /// </summary>
    [DataContract]
    public class FeedBackBase
    {
        /// <summary>
        ///  反馈选项描述
        /// </summary>
        public FeedBackBase()
        {
            // All three strings start empty so a fresh option sends no nil values.
            desc = "";
            value = "";
            // type is a free string telling a quick report option from a task feedback option;
            // this class does not restrict its values.
            type = "";
        }


        /// <summary>
        /// 选项含义：例如"已超时，漏巡"
        /// </summary>
        [DataMember(Order = 1)]
        public string desc { get; set; }

        /// <summary>
        /// 选项值
        /// </summary>
        [DataMember(Order = 2)]
        public string value { get; set; }

        /// <summary>
        ///  情况快报或者任务反馈
        /// </summary>
        [DataMember(Order = 3)]
        public string type { get; set; }
    }
}
