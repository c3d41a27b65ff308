/*
 * Shapes case data for several case kinds: each item pairs a caseNo and eventCode with lists of
 * per-case rows, plus per-event rows for the BG kind, and BurstShowBG holds a min/max range with a
 * colour and remark.
 */
using System.Collections.Generic;

namespace CityServer.GeneralPorject.Model
{
    public class CaseItemGD
    {
        public string caseNo;
        public string eventCode;
        public List<CaseInfoGD> caselist;
        public int countXG;
        public string opinion;
    }

    public class CaseInfoGD
    {
        public string reporter;
        public string reportTime;
        public string address;
        public string gdxy;
        public string overTime;
        public string remark;
        public string eventCode;
    }

    public class CaseItemBG
    {
        public string caseNo;
        public string eventCode;
        public string activeName;
        public string cbTime;
        public List<CaseInfoBG> caselist;
        /// <summary>
        /// eventList is camel-cased here while CaseItemFM uses lower-case eventlist, so any
        /// name-based mapping must keep each spelling.
        /// </summary>
        public List<EventInfoBG> eventList;
    }

    public class CaseInfoBG
    {
        /// <summary>
        /// Every field defaults to an empty string, so a row built from partial data never yields
        /// null for an unset column; EventInfoBG follows the same rule.
        /// </summary>
        public string caseNo = "";
        public string 保险报案时间 = "";
        public string 提交理赔资料时间 = "";
        public string 赔付完成时间 = "";
        public string 赔付结果 = "";
        public string 赔付金额 = "";
        public string 赔付未通过原因 = "";
        public string 赔偿结果 = "";
        public string 赔偿金额 = "";
        public string 未赔偿原因 = "";
        public string 受理时间 = "";
        public string 纠正人员 = "";
        public string 纠正时间 = "";
        public string 纠正完成 = "";
        public string 审核意见 = "";
        public string 是否走赔付流程 = "";
        public string 是否坐标纠正 = "";
        public string 备注说明 = "";
        public string 处理人 = "";
        public string 处理完成时间 = "";
    }

    public class EventInfoBG
    {
        public string eventCode = "";
        public string 爆管类型 = "";
        public string 爆管原因 = "";
        public string 爆管地址 = "";
        public string 爆管口径 = "";
        public string 爆管材质 = "";
        public string 爆管时间 = "";
        public string 上报部门 = "";
        public string 上报人 = "";
        public string 上报时间 = "";
        public string GIS编号 = "";
        public string 设备坐标 = "";
        public string 是否走赔付流程 = "";
        public string 是否坐标纠正 = "";
        public string 处理完成时间 = "";
        public string 处理人 = "";
    }

    public class BurstShowBG
    {
        public string ID;
        /// <summary>
        /// burstmin and burstmax are strings, so range checks need parsing, and a failed parse has
        /// to be handled by the caller.
        /// </summary>
        public string burstmin;
        public string burstmax;
        public string color;
        public string remark;
    }
}
