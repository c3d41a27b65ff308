/*
 * Maps one FLOW_SUPERVISION record into a supervision entity. It holds a long ID, the supervisor's
 * ID and name, an opinion, and the time kept as text. The internal constructor copies the record
 * once. After that every value can be replaced through its property, which changes only this
 * in-memory copy.
 */
using System;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.ORM.DataEntities;
using ZalraVia.ORM.DbQueryAdapter;

namespace MelveTec.WorkFlowDotNet.Entity
{
    [Serializable]
    public class MwCaseSupervise : MwEntityBase
    {
        private long m_SupID;
        private long m_SupManID;
        private string m_SupManName;
        private string m_SupOpinion;
        private string m_SupTime;

        internal MwCaseSupervise(FLOW_SUPERVISION Sup)
        {
            // A null record leaves both IDs at 0 and all strings at null.
            if (Sup != null)
            {
                // Convert.ToInt64 turns the record's ID values into long and throws if a value
                // cannot be converted.
                m_SupID = Convert.ToInt64(Sup.DuBanID);
                m_SupManID = Convert.ToInt64(Sup.DuBanRenID);
                m_SupManName = Sup.DuBanRenMingCheng;
                m_SupOpinion = Sup.DuBanYiJian;
                // The time is kept only as its ToString text, so later consumers get a string, not
                // a date value.
                m_SupTime = Sup.DuBanShiJian.ToString();
            }
        }

        public long SupID
        {
            get
            {
                return this.m_SupID;
            }
            set
            {
                this.m_SupID = value;
            }
        }

        public long SupManID
        {
            get
            {
                return this.m_SupManID;
            }
            set
            {
                this.m_SupManID = value;
            }
        }

        public string SupManName
        {
            get
            {
                return this.m_SupManName;
            }
            set
            {
                this.m_SupManName = value;
            }
        }

        public string SupOpinion
        {
            get
            {
                return this.m_SupOpinion;
            }
            set
            {
                this.m_SupOpinion = value;
            }
        }

        public string SupTime
        {
            get
            {
                return this.m_SupTime;
            }
            set
            {
                this.m_SupTime = value;
            }
        }

    }
}
