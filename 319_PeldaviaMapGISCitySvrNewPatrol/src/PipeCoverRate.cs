/*
 * Carries pipe coverage figures for patrol reporting, per region (RegCoverInfo) and per patrol
 * user (UserCoverInfo), each with planned and patrolled lengths for high, sub-high and low
 * pressure pipe. RtnPipeCoverRate wraps the region rows with a success flag and a message, and
 * starts as a failure with an empty list. Only the region row computes totals; the user row holds
 * just the six lengths.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    [DataContract()]
    public class RtnPipeCoverRate
    {
        public RtnPipeCoverRate()
        {
            isSuccess = false;
            Msg = string.Empty;
            coverInfoList = new List<RegCoverInfo>();
        }

        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

        [DataMember(Order = 3)]
        public List<RegCoverInfo> coverInfoList { get; set; }
    }


    [DataContract()]
    public class RegCoverInfo
    {
        public RegCoverInfo()
        {
            // Only regID is set here; the six length properties stay at the double default of
            // zero, which the totals below then add up.
            regID = 0;
        }

        //所辖分公司ID
        [DataMember(Order=1)]
        public long regID { get; set; }


        /// <summary>
        /// 计划高压管道长度
        /// </summary>
        [DataMember(Order = 2)]
        public double planHighPressPipeLen { get; set; }

        /// <summary>
        /// 已巡检高压管道长度
        /// </summary>
        [DataMember(Order = 3)]
        public double patrolHighPressPipeLen { get; set; }

        /// <summary>
        /// 计划次高压管道长度
        /// </summary>
        [DataMember(Order = 4)]
        public double planMidPressPipeLen { get; set; }

        /// <summary>
        /// 已经巡检次高压管道长度
        /// </summary>
        [DataMember(Order = 5)]
        public double patrolMidPressPipeLen { get; set; }

        /// <summary>
        /// 计划低压管道长度
        /// </summary>
        [DataMember(Order = 6)]
        public double planLowPressPipeLen { get; set; }

        /// <summary>
        /// 已巡检低压管道长度
        /// </summary>
        [DataMember(Order = 7)]
        public double patrolLowPressPipeLen { get; set; }

        /// <summary>
        /// The planned total is the sum of the three planned lengths, for example 2.5 + 1.0 + 0.5 =
        /// 4.0. It is recomputed on every read, so it follows any later change to the parts.
        /// </summary>
        [DataMember(Order = 8)]
        public double planTotalPipeLen
        {
            get
            {
                return planHighPressPipeLen + planMidPressPipeLen + planLowPressPipeLen;
            }
            // The empty setter gives the serializer a set accessor to call. Any value that arrives
            // for this member is dropped, and the total is rebuilt from the parts.
            set { }
        }

        /// <summary>
        /// Works like the planned total but over the three patrolled lengths. Both totals are
        /// serialized after the six parts, as members 8 and 9.
        /// </summary>
        [DataMember(Order = 9)]
        public double patrolTotalPipeLen
        {
            get
            {
                return patrolHighPressPipeLen + patrolMidPressPipeLen + patrolLowPressPipeLen;
            }
            set { }
        }
    }




    /// <summary>
    /// 实际巡检记录长度的结构
    /// </summary>
    [DataContract()]
    public class UserCoverInfo
    {
        public UserCoverInfo()
        {
            // These zeroes match the defaults. patrolUserID is not assigned, so it also starts at
            // zero.
            planHighPressPipeLen = 0;
            patrolHighPressPipeLen = 0;
            planMidPressPipeLen = 0;
            patrolMidPressPipeLen = 0;
            planLowPressPipeLen = 0;
            patrolLowPressPipeLen = 0;
        }

        [DataMember(Order = 1)]
        public long patrolUserID { get; set; }

        /// <summary>
        /// 计划高压管道长度
        /// </summary>
        [DataMember(Order = 2)]
        public double planHighPressPipeLen { get; set; }

        /// <summary>
        /// 已巡检高压管道长度
        /// </summary>
        [DataMember(Order = 3)]
        public double patrolHighPressPipeLen { get; set; }

        /// <summary>
        /// 计划次高压管道长度
        /// </summary>
        [DataMember(Order = 4)]
        public double planMidPressPipeLen { get; set; }

        /// <summary>
        /// 已经巡检次高压管道长度
        /// </summary>
        [DataMember(Order = 5)]
        public double patrolMidPressPipeLen { get; set; }

        /// <summary>
        /// 计划低压管道长度
        /// </summary>
        [DataMember(Order = 6)]
        public double planLowPressPipeLen { get; set; }

        /// <summary>
        /// 已巡检低压管道长度
        /// </summary>
        [DataMember(Order = 7)]
        public double patrolLowPressPipeLen { get; set; }

    }
}
