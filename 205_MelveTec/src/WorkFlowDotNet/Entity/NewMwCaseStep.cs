/*
 * Carries the values a caller fills in when starting a new case: accept time, activity, first
 * flow, main and ordinary handler ids, and remaining working days. Each property wraps a private
 * field whose initial value holds until it is set.
 */
using System;
using MelveTec.DataTblCtrlLayer;
using MelveTec.RunData;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 当需要新建案件时，该类型用来存储新建流程类的信息 
    /// </summary>
    public class NewMwCaseStep
    {
        /// <summary>
        /// 接收时间
        /// </summary>
        public DateTime AcceptTime
        {
            get { return m_AcceptTime; }
            set { m_AcceptTime = value; }
        }

        /// <summary>
        /// 活动ID
        /// </summary>
        public int ActiveID
        {
            get { return m_ActiveID; }
            set { m_ActiveID = value; }
        }
        /// <summary>
        /// 第一个流程的ID
        /// </summary>
        public int FlowID
        {
            get { return m_flowID; }
            set { m_flowID = value; }
        }

        /// <summary>
        /// 主办人ID
        /// </summary>
        public int MainUnderTakeManID
        {
            get { return m_MainUnderTakeManID; }
            set { m_MainUnderTakeManID = value; }
        }

       
        /// <summary>
        /// 剩余工作日
        /// </summary>
        public double SpareTimeDB
        {
            // The type is a double, so fractional working days can be carried.
            get { return m_SpareTimeDB; }
            set { m_SpareTimeDB = value; }
        }

        /// <summary>
        /// 承办人ID
        /// </summary>
        public int UnderTakeManID
        {
            get { return m_UnderTakeManID; }
            set { m_UnderTakeManID = value; }
        }

        /// <summary>
        /// Unset values stay at these starting points: DateTime.MinValue for the accept time and 0
        /// for the ids and remaining days.
        /// </summary>
        private DateTime m_AcceptTime = DateTime.MinValue;
        private int m_ActiveID = 0;
        private int m_flowID = 0;
        private int m_MainUnderTakeManID = 0;
        private double m_SpareTimeDB = 0;
        private int m_UnderTakeManID = 0;

    }
}
