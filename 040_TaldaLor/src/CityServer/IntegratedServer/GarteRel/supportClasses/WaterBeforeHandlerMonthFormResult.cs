/*
 * Defines a monthly report line of string columns and a result that carries a note, three
 * sampling-date slots, a station name and the lines.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 调节池月报表
    /// </summary>
    public class WaterBeforeHandlerMonthForm
    {

        public string No;
        public string 检测项目;
        public string 单位;
        public string 检测结果;
        public string 标准限值;
    }

    /// <summary>
    /// 调节池月报表查询结果
    /// </summary>
    [DataContract]
    public class WaterBeforeHandlerMonthFormResult
    {
        public WaterBeforeHandlerMonthFormResult()
        {
            this.备注 = "";
            // Exactly three empty slots are created, while StationName is left null; list entries
            // have no constructor, so their fields start null.
            this.取样日期 = new string[] { "", "", "" };
            this.List = new List<WaterBeforeHandlerMonthForm>();
        }

        [DataMember]
        public string 备注;
        [DataMember]
        public string[] 取样日期;
        [DataMember]
        public string StationName;

        [DataMember]
        public List<WaterBeforeHandlerMonthForm> List;
    }
}
