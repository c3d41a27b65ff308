/*
 * Converts between FLOWNODE database rows and MwFlowNode, a serializable in-memory node of a flow.
 * The internal constructor reads a row, turning two string columns into doubles, and both 1/0
 * integer columns and "Y" strings into bools. ToEntity reverses this into a new FLOWNODE, writing
 * 1/0 and "Y"/"N". ConvertNodes runs a whole row array through that constructor. The properties
 * are plain get/set wrappers over the fields, so a node can be built, edited and written back
 * without touching the database.
 */
using System;

using MelveTec.DataTblCtrlLayer;
using System.Text;

namespace MelveTec.WorkFlowModel.Entity
{
    [Serializable]
    public class MwFlowNode : MwEntityBase
    {
        #region 定义变量
        private int m_id;
        private string m_name;
        private int m_flowID;
        private double m_timelimit;
        /// <summary>
        /// MinLimit and WakeTime are kept as doubles but come from string columns, so they are
        /// parsed on read and formatted on write.
        /// </summary>
        private double m_MinLimit;
        private double m_WakeTime;
        private int m_MeetRole;
        private int m_NodeType;
        private string m_BeiZhu;
        private int m_JieDianID;
        private bool m_CheckFrontNodeDone;
        private int m_SubFlowID;
        private int m_UnionFlag;
        private int m_RoleFilterDeep;
        private int m_ReferActiveActivity;
        private int m_Type;
        private int m_CooperateFlag;
        private int m_SequenceNo;
        private bool m_CanReturnToWin;
        private bool m_IsCollectionActivity;
        private bool m_CalculateTime;
        private bool m_KeyNode;
        private bool m_SendSms;
        private bool m_SendMsm;
        private bool m_CanEnd;
        private bool m_ReadOnly;
        /// <summary>
        /// Taken from the same source column as m_MeetRole; ToEntity merges the two back into one
        /// column.
        /// </summary>
        private bool m_JointMeeting;
        #endregion

        #region 构造和类型转换
        public MwFlowNode() { }

        /// <summary>
        /// Reads every column the class maps; ft must not be null, or the first line throws
        /// NullReferenceException.
        /// </summary>
        internal MwFlowNode(FLOWNODE ft)
        {
            m_id = Convert.ToInt32(ft.HuoDongID);
            m_name = ft.JieDianMingCheng;
            m_flowID = Convert.ToInt32(ft.LiuChengID);
            m_BeiZhu = ft.BeiZhu;
            m_timelimit = ft.BanLiShiXian;
            // double.TryParse sets m_MinLimit to 0 when the string is null, empty or not a number
            // in the current culture, so such input yields 0 rather than an exception.
            double.TryParse(ft.ZuiDuanShiXian, out m_MinLimit);
            m_MeetRole = ft.HuiBanJiaoSeID;  // 会办角色 1-（会办|加收）角色多选 0 - （或签|抢办）角色单选；
            m_NodeType = ft.JieDianLeiXing;   //角色选择方式  1 ：选择 0：不选择
            // Same rule as for m_MinLimit: an unparsable value becomes 0.
            double.TryParse(ft.XianShiTiXing, out m_WakeTime);
            m_JieDianID = ft.JieDianID;
            m_SubFlowID = ft.ZiLiuChengID;
            m_UnionFlag = ft.LianHeBiaoZhi;
            m_RoleFilterDeep = ft.JiaoSeGuoLvShenDu;
            m_ReferActiveActivity = ft.CanZhaoHuoDong;
            m_Type = ft.LeiXing;
            m_CooperateFlag = ft.BenJieDianXieBanBiaoZhi;
            m_SequenceNo = ft.XuHao;
            //int 类型转bool 类型 
            m_CheckFrontNodeDone = ft.ShiFouJianChaQianMianZaiBan ==1;
            m_CanReturnToWin = ft.BuZhengGongNeng == 1;
            m_IsCollectionActivity = ft.HuiZongJieDian == 1;
            m_CalculateTime = ft.JiSuanShiXian == 1;
            //char 类型转bool 类型 
            m_KeyNode = ft.KEYNODE == "Y";
            m_SendMsm = ft.SENDMSM == "Y";
            m_SendSms = ft.SENDSMS == "Y";
            m_CanEnd = ft.CANEND == "Y";
            m_ReadOnly = ft.READONLY == "Y";
            //整数类型转 bool 类型 
            m_JointMeeting = ft.HuiBanJiaoSeID == 1;
 
        }

        

        /// <summary>
        /// 活动类型转换
        /// </summary>
        public static MwFlowNode[] ConvertNodes(FLOWNODE[] nodes)
        {
            // A null array returns null and an empty array returns an empty array. A null element
            // makes the constructor throw.
            if (nodes == null) return null;
            MwFlowNode[] ret = new MwFlowNode[nodes.Length];

            for (int i = 0; i < nodes.Length; i++)
            {
                ret[i] = new MwFlowNode(nodes[i]);
            }
            return ret;
        }
        #endregion

        #region 定义属性
        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public double TimeLimit
        {
            get { return m_timelimit; }
            set { m_timelimit = value; }
        }

        public int  FlowID
        {
            get { return m_flowID; }
            set { m_flowID = value; }
        }

        public double MinLimit
        {
            get { return m_MinLimit; }
            set { m_MinLimit = value; }
        }

        public double WakeTime
        {
            get { return m_WakeTime; }
            set { m_WakeTime = value; }
        }

        public int NodeType
        {
            get { return m_NodeType; }
            set { m_NodeType = value; }
        }

        public int  SubFlowID
        {
            get { return m_SubFlowID; }
            set { m_SubFlowID = value; }
        }

        public int MeetRole
        {
            get { return m_MeetRole; }
            set { m_MeetRole = value; }
        }

        public string Remark
        {
            get { return m_BeiZhu; }
            set { m_BeiZhu = value; }
        }

        /// <summary>
        /// 流程线图里面的ID
        /// </summary>
        public int IdInFlow
        {
            // Backed by m_JieDianID, which FlowRoute pairs with FlowID to match a line's start or
            // end node. ID holds the separate activity ID.
            get { return m_JieDianID; }
            set { m_JieDianID = value; }
        }

        public int  UnionFlag
        {
            get { return m_UnionFlag; }
            set { m_UnionFlag = value; }
        }

        public int RoleFilterDeep
        {
            get { return m_RoleFilterDeep; }
            set { m_RoleFilterDeep = value; }
        }

        public int  ReferActiveActivity
        {
            get { return m_ReferActiveActivity; }
            set { m_ReferActiveActivity = value; }
        }

        /// <summary>
        /// FilterType reads and writes m_Type, which is filled from the LeiXing column.
        /// </summary>
        public int FilterType
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// 本节点检查前面节点的提交标志,转为bool
        /// </summary>
        public bool  CheckFrontNodeDone
        {
            get { return m_CheckFrontNodeDone; }
            set { m_CheckFrontNodeDone = value; }
        }

        public int CooperateFlag
        {
            get { return m_CooperateFlag; }
            set { m_CooperateFlag = value; }
        }

        /// <summary>
        /// 连接角色组里面的HuoDongId
        /// </summary>
        public int SequenceNo
        {
            get { return m_SequenceNo; }
            set { m_SequenceNo = value; }
        }

        public bool CanReturnToWin
        {
            get { return m_CanReturnToWin; }
            set { m_CanReturnToWin = value; }
        }

        public bool IsCollectionActivity
        {
            get { return m_IsCollectionActivity; }
            set { m_IsCollectionActivity = value; }
        }

        public bool CalculateTime
        {
            get { return m_CalculateTime; }
            set { m_CalculateTime = value; }
        }

        public bool  KeyNode
        {
            get { return m_KeyNode; }
            set { m_KeyNode = value; }
        }

        public bool SendSms
        {
            get { return m_SendSms; }
            set { m_SendSms = value; }
        }

        /// <summary>
        /// Separate from SendSms: each maps to its own column, SENDMSM and SENDSMS.
        /// </summary>
        public bool SendMsm
        {
            get { return m_SendMsm; }
            set { m_SendMsm = value; }
        }
        
         public bool  CanEnd
        {
            get { return m_CanEnd; }
            set { m_CanEnd = value; }
        }

        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public bool JointMeeting
        {
            get { return m_JointMeeting; }
            set { m_JointMeeting = value; }
        }
        #endregion

        #region 特殊操作
        /// <summary>
        /// Writes only the ID, name, flow, timing fields and MeetRole; flags and IDs such as
        /// IdInFlow are left out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.Append("[FLOWNODE:");
            b.Append("活动ID=" + ID);
            b.Append(";活动名称=" + Name);
            b.Append(";流程ID=" + FlowID);
            b.Append(";活动时限=" + TimeLimit);
            b.Append(";最小时限=" + MinLimit);
            b.Append(";限时提醒=" + WakeTime);
            b.Append(";会办角色组=" + MeetRole);
            b.Append("]");
            return b.ToString();

        }

        #endregion

        /// <summary>
        /// Builds a new FLOWNODE from the fields. A round trip through the constructor keeps
        /// values, except that any non-"Y" string comes back as "N" and any value other than 1 in
        /// the 1/0 columns comes back as 0.
        /// </summary>
        internal FLOWNODE ToEntity()
        {
            FLOWNODE model = new FLOWNODE();
            model.HuoDongID = m_id;
            model.JieDianMingCheng = m_name;
            model.LiuChengID = m_flowID;
            model.BeiZhu = m_BeiZhu;
            model.BanLiShiXian = m_timelimit;
            // double.ToString uses the current culture, matching the culture that TryParse used
            // when reading.
            model.ZuiDuanShiXian = m_MinLimit.ToString();
            model.HuiBanJiaoSeID = m_MeetRole;
            model.JieDianLeiXing = m_NodeType;
            model.XianShiTiXing = m_WakeTime.ToString();
            model.JieDianID = m_JieDianID;
            model.ZiLiuChengID = m_SubFlowID;
            model.LianHeBiaoZhi = m_UnionFlag;
            model.JiaoSeGuoLvShenDu = m_RoleFilterDeep;
            model.CanZhaoHuoDong = m_ReferActiveActivity;
            model.LeiXing = m_Type;
            model.BenJieDianXieBanBiaoZhi = m_CooperateFlag;
            model.XuHao = m_SequenceNo;
            //int 类型转bool 类型 
            model.ShiFouJianChaQianMianZaiBan = m_CheckFrontNodeDone ? 1 : 0;
            model.BuZhengGongNeng = m_CanReturnToWin ? 1 : 0;
            model.HuiZongJieDian = m_IsCollectionActivity ? 1 : 0;
            model.JiSuanShiXian = m_CalculateTime ? 1 : 0;
            //char 类型转bool 类型 
            model.KEYNODE =  m_KeyNode ? "Y":"N";
            model.SENDMSM =  m_SendMsm?"Y":"N";
            model.SENDSMS = m_SendSms ? "Y" : "N";
            model.CANEND = m_CanEnd ? "Y" : "N";
            model.READONLY = m_ReadOnly ? "Y" : "N";
            //整数类型转 bool 类型 
            model.HuiBanJiaoSeID = (m_MeetRole == 0 || m_MeetRole == 1) ? (m_JointMeeting ? 1 : 0) : m_MeetRole;
            return model;
        }

    }
}
