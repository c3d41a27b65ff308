/*
 * Carries one category record of nine values: its ID, a type ID, a name, a string of parent IDs,
 * an integer extendable flag, an update time, and three table-name strings. The values are filled
 * either through the nine-argument constructor or one by one through the properties. Every
 * property stores and returns its field unchanged, with no parsing or checks. The Serializable
 * attribute lets runtime serialization copy the private fields.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    ///<summary>
    ///巡检计划分类结构类。
    ///</summary>
    [Serializable]
    public class PatrolPlanClassMod
    {
        private int nPpc_ID = 0;
        private int nPpc_Ppt_ID = 0;
        private string strPpc_Name;
        private string strPpc_FatherIds;
        private int nPpc_Extendable = 0;
        /// <summary>
        /// After the empty constructor this stays at default(DateTime), which is DateTime.MinValue,
        /// so an unset update time cannot be told apart from a real value of that same minimum.
        /// </summary>
        private DateTime dtmDatetime;
        private string strPpc_PtFdbkFd_Tab;
        private string strPpc_PtFdbk_Tab;
        private string strPpc_PtPl_Tab;

        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public PatrolPlanClassMod()
            : base()
        { }

        ///<summary>
        /// 构造函数
        ///</summary
        public PatrolPlanClassMod(int nID, int nPpt_ID, string strName, string strFatherIds, int nExtendable, DateTime dtmDatetime,
            string strPtFdbkFd_Tab, string strPtFdbk_Tab, string strPtPl_Tab)
        {
            nPpc_ID = nID;
            nPpc_Ppt_ID = nPpt_ID;
            strPpc_Name = strName;
            strPpc_FatherIds = strFatherIds;
            nPpc_Extendable = nExtendable;
            // The parameter shares the field's name, so "this." is what makes the value reach the
            // field. Without it, the update time would remain at its default.
            this.dtmDatetime = dtmDatetime;
            strPpc_PtFdbkFd_Tab = strPtFdbkFd_Tab;
            strPpc_PtFdbk_Tab = strPtFdbk_Tab;
            strPpc_PtPl_Tab = strPtPl_Tab;
        }
        ///<summary>
        ///巡检计划分类ID
        ///</su
        public int Ppc_ID
        {
            get { return nPpc_ID; }
            set { nPpc_ID = value; }
        }

        ///<summary>
        ///巡检计划类型ID
        ///</su
        public int Ppc_Ppt_ID
        {
            get { return nPpc_Ppt_ID; }
            set { nPpc_Ppt_ID = value; }
        }

        ///<summary>
        ///巡检计划名称
        ///</su
        public string Ppc_Name
        {
            get { return strPpc_Name; }
            set { strPpc_Name = value; }
        }

        ///<summary>
        ///巡检计划父类ID
        ///</su
        public string Ppc_FatherIds
        {
            // The parent IDs are kept as one raw string and never split here, so callers must
            // parse whatever separator the stored text uses.
            get { return strPpc_FatherIds; }
            set { strPpc_FatherIds = value; }
        }

        ///<summary>
        ///是否可扩展
        ///</su
        public int Ppc_Extendable
        {
            get { return nPpc_Extendable; }
            set { nPpc_Extendable = value; }
        }

        ///<summary>
        ///更新时间
        ///</su
        public DateTime UpDatetime
        {
            get { return dtmDatetime; }
            set { dtmDatetime = value; }
        }


        ///<summary>
        ///巡检反馈附件的属性数据地名
        ///</su
        public string Ppc_PtFdbkFd_Tab
        {
            // These three table names are plain strings that are stored and returned as given.
            // Nothing here checks that they are non-null or that the named tables exist.
            get { return strPpc_PtFdbkFd_Tab; }
            set { strPpc_PtFdbkFd_Tab = value; }
        }

        ///<summary>
        ///巡检反馈记录表名
        ///</su
        public string Ppc_PtFdbk_Tab
        {
            get { return strPpc_PtFdbk_Tab; }
            set { strPpc_PtFdbk_Tab = value; }
        }

        ///<summary>
        ///巡检计划记录表名
        ///</su
        public string Ppc_PtPl_Tab
        {
            get { return strPpc_PtPl_Tab; }
            set { strPpc_PtPl_Tab = value; }
        }
    }
}
