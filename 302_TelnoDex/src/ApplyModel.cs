/*
 * Carries one delay application for a case: who applied, from which unit and station, when, why,
 * its approval state and the requested new time. Every property is a string, and the constructor
 * sets all twelve to an empty string, so none starts as null.
 */
using Peldavia.Security;
using TelnoDex;
using Peldavia_MapGISCitySvr_OfflineSynchronization.MobileFlow;
using CityServer.Lawer;
using MelveTec.EgovInterface;
using Robot;
using System.Xml.Serialization;
namespace TelnoDex
{
    public class ApplyModel
    {
        public ApplyModel()
        {
            ID = "";
            applyMan = "";
            applyDepart = "";
            applyStation = "";
            caseNo = "";
            timeID = "";
            applyTime = "";
            applyReason = "";
            // Status codes are kept as text, so comparisons must use "1", "2" or "3" rather than
            // numbers.
            applyStates = "";
            delayTime = "";
            flowName = "";
            activeName = "";
        }

        /// <summary>
        /// ID is text here, unlike the integer IDs of the configuration classes, so it compares as
        /// a string.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 申请人
        /// </summary>
        public string applyMan { get; set; }

        /// <summary>
        /// 申请人单位
        /// </summary>
        public string applyDepart { get; set; }

        /// <summary>
        /// 申请人位置
        /// </summary>
        public string applyStation { get; set; }

        /// <summary>
        /// 案件编号
        /// </summary>
        public string caseNo { get; set; }

        public string timeID { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        public string applyTime { get; set; }

        /// <summary>
        /// 申请原因
        /// </summary>
        public string applyReason { get; set; }

        /// <summary>
        /// 申请状态
        /// 1 待审批 2 已通过 3 未通过
        /// </summary>
        public string applyStates { get; set; }

        /// <summary>
        /// 延期到的时间
        /// </summary>
        public string delayTime { get; set; }

        public string flowName { get; set; }

        public string activeName { get; set; }
    }
}
