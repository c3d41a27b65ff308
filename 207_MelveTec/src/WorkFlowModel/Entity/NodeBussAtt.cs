/*
 * Holds seven values of a template node record as plain properties. An instance is built empty or
 * copied from a ZDBWF_TEMPNODEBUSSATT row by the internal constructor. Unlike MwFlowRolePurview,
 * it does not derive from MwEntityBase, so it has no Clone and no Serializable attribute.
 */
using System;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowModel.Entity
{
    public class NodeBussAtt
    {
        private int m_nodeID;

        public int nodeID
        {
            get { return m_nodeID; }
            set { m_nodeID = value; }
        }

        private int m_type;

        public int type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        private string m_btnText;

        public string btnText
        {
            get { return m_btnText; }
            set { m_btnText = value; }
        }


        private string m_isLinkToDep;

        public string isLinkToDep
        {
            get { return m_isLinkToDep; }
            set { m_isLinkToDep = value; }
        }

        private string m_isToUser;

        public string isToUser
        {
            get { return m_isToUser; }
            set { m_isToUser = value; }
        }

        private string m_isAllUsers;

        public string isAllUsers
        {
            get { return m_isAllUsers; }
            set { m_isAllUsers = value; }
        }

        private string m_Enabled;

        public string Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public NodeBussAtt()
        {
            
        }

        /// <summary>
        /// A null row returns at once, leaving nodeID and type at 0 and the five strings null, the
        /// same state the public constructor gives. Otherwise each value is copied across, with
        /// isToUser taken from IsToUsers.
        /// </summary>
        internal NodeBussAtt(ZDBWF_TEMPNODEBUSSATT ft)
        {
            if(ft==null) return;
            this.m_nodeID = ft.NodeId;
            this.m_type = ft.Type;
            this.m_btnText = ft.BtnText;
            this.m_isLinkToDep = ft.IsLinkToDep;
            this.m_isToUser = ft.IsToUsers;
            this.m_isAllUsers = ft.IsAllUsers;
            this.m_Enabled = ft.Enabled;
        }
    }
}
