/*
 * function:   单设施维修单详情
*/
using System.Data.Common;
using CityServer.DataTypes;
using System.Xml.Serialization;

namespace TordaNia
{
    // 案件详情
    public class SubDeviceCaseItem : TelnoDex.CaseItem
    {
        /// <summary>
        /// The empty body adds no setup. The base CaseItem constructor runs first, and the six
        /// fields below stay null until assigned.
        /// </summary>
        public SubDeviceCaseItem()
        {
        }
        public string  设施故障地址;
        public string  设施类别;
        public string 维护内容;
        public string 设施口径;
        public string 派工时间;
        public string 情况说明;
    }
}
