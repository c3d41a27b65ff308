using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.VirtualMeterOper
{
    /// <summary>
    /// Virtual water meter request serialized to XML; the field names are the element names the
    /// server expects.
    /// </summary>
    [Serializable]
    public class PwVirtualMeterOper : BaseSerialOper
    {
        public string OperType;// 虚表基本操作类型 *

        public string OID;// 节点OID

        public string NO;// 虚表编号（默认：VM+流水号）

        public D_Dot pntDot;// 虚表DOT

        public string Position;// 存放位置

        public string Region;// 所属区域

        /// <summary>
        /// 所带水表号，分号分隔
        /// </summary>
        public string Watermeters;// 所带水表号，分号分隔

        public string User;// 负责人

        /// <summary>
        /// 所带水量
        /// </summary>
        public string Total;// 所带水量

        /// <summary>
        /// 漏失率
        /// </summary>
        public string LoseRate;//漏失率

        /// <summary>
        /// 漏失量
        /// </summary>
        public string Lose;// 漏损量

        /// <summary>
        /// 营业区
        /// </summary>
        public string Remark;//营业区

        public D_Rect dRect;// 操作矩形
    }
}
