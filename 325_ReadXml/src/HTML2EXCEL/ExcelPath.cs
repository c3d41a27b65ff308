/*
 * A result with a success flag, a message and an Excel file path, serialized by DataContract under
 * the same names in that order.
 */
using System.Runtime.Serialization;

namespace HTML2EXCEL
{
    [DataContract]
    public class ExcelPath
    {
        [DataMemberAttribute(Order = 0, Name = "success")]
        public bool success { get; set; }

        /// <summary>
        /// 普通属性
        /// </summary>
        [DataMemberAttribute(Order = 1, Name = "msg")]
        public string msg { get; set; }

        /// <summary>
        /// 普通属性
        /// </summary>
        [DataMemberAttribute(Order = 2, Name = "excelPath")]
        public string excelPath { get; set; }
    }
}
