/*
 * Data-contract wrapper holding a string success flag, a message and a FieldLimit list, serialized
 * in that order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;



namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// 一栋楼宇中各层平均限额的统计
    /// </summary>
    [DataContract]
    public class FieldLimitResult
    {
        [DataMember(Order = 0)]
        public string Success;

        [DataMember(Order = 1)]
        public string Message;

        [DataMember(Order = 2)]
        public List<FieldLimit> data;

        public FieldLimitResult()
        {
            // Defaults to the string "false" and an empty, non-null list until a caller fills
            // them.
            Success = "false";
            Message = "";
            data = new List<FieldLimit>();
        }
    }
}
