/*
 * Shapes one valve-operation case: CaseItemFM repeats the per-case, per-event and per-valve fields
 * flat, and also holds lists of CaseInfoFM, EventInfoFM and ValveModel rows for the same case.
 */
using System.Collections.Generic;

namespace CityServer.GeneralPorject.Model
{
    public class CaseItemFM
    {
        public string caseNo;
        public string eventCode;
        public string activeName;
        public string 最终开度;
        public string 阀门状态;
        public string 备注;
        public string 执行人员;
        public string 执行时间;
        public string 上报时间;
        public string 上报人;
        public string 操作原因;
        public string 事件备注;
        public string 编号;
        public string 坐标位置;
        public string 口径;
        public string 阀门类型;
        public string 操作类型;
        public string 开度要求;
        public List<CaseInfoFM> caselist;
        public List<EventInfoFM> eventlist;
        /// <summary>
        /// fmlist takes ValveModel rows, such as those ValveSwitchModel.Convert builds; Convert
        /// copies switchState into 开度要求.
        /// </summary>
        public List<ValveModel> fmlist;
    }

    public class CaseInfoFM
    {
        public string caseNo;
        public string 最终开度;
        public string 阀门状态;
        public string 备注;
        public string 执行人员;
        public string 执行时间;

    }

    public class EventInfoFM
    {
        public string eventCode;
        public string 上报时间;
        public string 上报人;
        public string 操作原因;
        public string 事件备注;
    }
}
