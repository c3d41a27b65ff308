/*
 * Reply shapes for hotline calls: HotLineHF and HotLineNo inherit status and message from
 * HotLineBase and each add a data field of their own inner type. None of these constructors set
 * anything, so strings and lists stay null until filled.
 */
using System.Collections.Generic;

namespace CityServer.Maintenance.LORROVEX
{
    public class HFInfo
    {
        public string hfTime;//隐患结果巡查结果回访时间
        public string hfMethod;//隐患结果巡查结果回访方式
        public string hfComment;//隐患结果巡查结果回访情况
        public string hfPerson;
        public HFInfo()
        {
        }
    }
    public class HF
    {
        public int code;
        public List<HFInfo> data;//包含了 回访时间、回访方式、回访情况 三个属性
        public string msg;
        public HF()
        {
        }
    }

    public class HotLineHF : HotLineBase
    {
        public HF data;
        public HotLineHF()
            : base()
        {
        }
    }

    public class HotLineInfo
    {
        /// <summary>
        /// code is a string here, whereas HF.code is an int, so the two inner replies cannot share
        /// one check of code.
        /// </summary>
        public string code;
        public string data;
        public string msg;
        public HotLineInfo()
        {
        }
    }
    public class HotLineNo : HotLineBase
    {
        public HotLineInfo data;
        public HotLineNo()
        {
        }
    }

    public class HotLineReport
    {
        public string linkPerson;
        public string linkTel;
        public string reflectType;
        public string reflectContent;
        public string cardId;
        public string happenAddress;
        public string remark;
        public HotLineReport()
        {
        }
    }
}
