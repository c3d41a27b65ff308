/*
 * Holds a supervision setting read from a SUPERVISEINFO row: an id, an owner code and name, and
 * semicolon-separated flow ids and names. FlowCodesArray converts between the stored id string and
 * an int array in both directions. The filter flag is worked out once in the row constructor and
 * can be set freely afterwards.
 */
using System;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 督办配置信息，包括哪些类型的任务、步骤会被添加督办，以及添加督办的负责人
    /// </summary>
    [Serializable]
    public class MwFlowSuperviseInfo : MwEntityBase
    {
        /// <summary>
        /// Each field mirrors a SUPERVISEINFO column, except the flag, which is derived from
        /// m_OWNERNAME.
        /// </summary>
        bool m_bFilterByChangerMan;
        string m_FLOWIDS;
        string m_FLOWNAMES;
        int m_ID0;
        int m_OWNERCODE;
        string m_OWNERNAME;

        public MwFlowSuperviseInfo()
        { }
        internal MwFlowSuperviseInfo(SUPERVISEINFO sup)
        {
            this.m_ID0 = sup.ID0;
            // An owner code that is empty or not numeric leaves m_OWNERCODE at 0.
            int.TryParse(sup.OWNERCODE, out m_OWNERCODE);
            this.m_FLOWIDS = sup.FLOWIDS;
            this.m_FLOWNAMES = sup.FLOWNAMES;
            this.m_OWNERNAME = sup.OWNERNAME;
            // The flag comes from the owner name column and is true only when that column is
            // exactly "1".
            m_bFilterByChangerMan = m_OWNERNAME == "1";
        }

        public bool FilterByChangerMan
        {
            get { return m_bFilterByChangerMan; }
            set { m_bFilterByChangerMan = value; }
        }

        /// <summary>
        /// 流程标识串，分别是StepDefine,FlowDefine,AgencyFlow的标识串
        /// 多个标识用分号分开（分别用着字端三种类型），例如StepDefine类型的为 1;2
        /// </summary>
        public string FlowCodes
        {
            get { return m_FLOWIDS; }
            set { m_FLOWIDS = value; }
        }

        public int[] FlowCodesArray
        {
            get
            {
                // Null or an empty string gives null, not an empty array.
                if (string.IsNullOrEmpty(m_FLOWIDS))
                {
                    return null;
                }
                // Each piece between semicolons is parsed on its own. A piece that fails to parse
                // stays 0, so "1;;x;3" gives [1, 0, 0, 3].
                string[] str = m_FLOWIDS.Split(';');
                int[] iStr = new int[str.Length];
                for (int i = 0; i < iStr.Length; i++)
                {
                    int.TryParse(str[i], out iStr[i]);
                }
                return iStr;
            }
            set
            {
                // The ids are joined with semicolons and the trailing one is removed, so [1, 2]
                // becomes "1;2;" and then "1;2". A null or empty array leaves "", which the getter
                // reads back as null.
                m_FLOWIDS = "";
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        m_FLOWIDS += value[i].ToString() + ";";
                    }
                }
                if (m_FLOWIDS.EndsWith(";"))
                {
                    m_FLOWIDS = m_FLOWIDS.Substring(0, m_FLOWIDS.Length - 1);
                }
            }
        }

        /// <summary>
        /// 流程名称串，区分三种类型（StepDefine,FlowDefine,AgencyFlow）
        /// 多个名称用分号分开
        /// </summary>
        ///FLOWNAMES
        public string FlowNames
        {
            get { return m_FLOWNAMES; }
            set { m_FLOWNAMES = value; }
        }

        /// <summary>
        /// 标识
        /// </summary>
        ///ID0
        public int ID0
        {
            get { return m_ID0; }
            set { m_ID0 = value; }
        }

        /// <summary>
        /// 拥有人代码
        /// </summary>
        ///OWNERCODE
        public int OwerCode
        {
            get { return m_OWNERCODE; }
            set { m_OWNERCODE = value; }
        }

        /// <summary>
        /// 拥有人名称
        /// </summary>
        ///OWNERNAME
        public string OwnerName
        {
            get { return m_OWNERNAME; }
            set { m_OWNERNAME = value; }
        }
    }
}
