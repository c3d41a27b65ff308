/*
 * Holds one temporary attribute row of a template node as a serializable object. Its constructor
 * copies every column of a ZDBWF_TEMPNODEBUSSATT row. TempNodeAttManage builds these and picks
 * among them by the Type value.
 */
using System;
using MelveTec.DataTblCtrlLayer;
namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 流程模板环节临时属性信息
    /// </summary>
    [Serializable]
    public class MwTempNodeAttInfo
    {
        string m_BtnText;
        string m_IsAllUsers;
        string m_IsLinkToDep;
        string m_IsToUsers;
        int m_NodeID;
        int m_Type;
        int m_UID;

        public MwTempNodeAttInfo()
        {
        }
        /// <summary>
        /// Copies seven columns as they are. The three Is* values stay strings and are not
        /// converted to bool.
        /// </summary>
        public MwTempNodeAttInfo(ZDBWF_TEMPNODEBUSSATT entity)
        {
            m_UID=entity.UID;
            m_Type=entity.Type;
            m_NodeID=entity.NodeId;
            m_IsToUsers=entity.IsToUsers;
            m_IsLinkToDep=entity.IsLinkToDep;
            m_IsAllUsers=entity.IsAllUsers;
            m_BtnText=entity.BtnText;
        }
        public string BtnText
        {
            get { return m_BtnText; }
            set { m_BtnText = value; }
        }

        public string IsAllUsers
        {
            get { return m_IsAllUsers; }
            set { m_IsAllUsers = value; }
        }

        public string IsLinkToDep
        {
            get { return m_IsLinkToDep; }
            set { m_IsLinkToDep = value; }
        }

        public string IsToUsers
        {
            get { return m_IsToUsers; }
            set { m_IsToUsers = value; }
        }

        public int NodeID
        {
            get { return m_NodeID; }
            set { m_NodeID = value; }
        }

        /// <summary>
        /// 操作类型，即按钮类型
        /// NodeDoingType
        /// </summary>
        public int Type
        {
            // TempNodeAttManage compares this with the int value of a NodeDoingType to find a
            // node's attribute of a given kind.
            get { return m_Type; }
            set { m_Type = value; }
        }

        public int UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }
    }
}
