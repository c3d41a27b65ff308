using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡查路线描述类
    /// </summary>
    [DataContract]
    public class PPPathBase
    {
        /// <summary>
        /// 巡查路线描述类
        /// </summary>
        public PPPathBase() 
        {
            // Zero is the starting ID for a route built in code; whether zero means "no route" is
            // decided outside this class.
            ID = 0;
            PathName = "";
            // The constructor never sets PathArrive, so it stays null and is sent as nil unless a
            // caller fills it in.
            PathRange = "";
        }


        /// <summary>
        /// 巡查线路ID号
        /// </summary>
        [DataMember(Order = 1)]
        public int ID { get; set; }

        /// <summary>
        /// 巡查线路名称
        /// </summary>
        [DataMember(Order = 2)]
        public string PathName { get; set; }

        /// <summary>
        /// 巡查线路范围
        /// </summary>
        [DataMember(Order = 3)]
        public string PathRange { get; set; }

        /// <summary>
        /// 巡查线路经过的施工区域集合
        /// </summary>
        [DataMember(Order = 4)]
        public string PathArrive { get; set; }
    }
}
