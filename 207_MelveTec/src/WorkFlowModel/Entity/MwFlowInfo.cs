/*
 * Holds one flow definition row from FLOWCTRLTBL as a serializable object that callers can read
 * and edit. The internal constructor copies each column into a private field and turns the numeric
 * code, state, type and creation time columns into strings. FlowDefinition.GetFlowById builds it.
 * FlowDefinition.SaveData reads the properties back and converts FlowCode, Type and State to
 * integers, so those strings must stay numeric.
 */
using System;
using System.Text ;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
namespace MelveTec.WorkFlowModel.Entity
{
    /// <summary>
    /// flw流程信息类
    /// </summary>
    [Serializable()]
    public class MwFlowInfo : MwEntityBase
    {
        /// <summary>
        /// Backing fields, one for each FLOWCTRLTBL column copied in the constructor.
        /// </summary>
        private int m_LiuChengID;
        private string m_LiuChengMingCheng;
        private double m_LiuChengShiXian;
        private string m_LiuChengBianMa;
        private string m_LiuChengMiaoShu;
        private string m_BeiZhu;
        private string m_LiuChengZhuangTai;
        private string m_ChuangJianRen;
        private string m_ChuangJianShiJian;
        private string m_LiuChengBanBen;
        private string m_SuoShuXiTong;
        private string m_LiuChengLeiXing;
        private string m_BianHaoQianZhui;

        /// <summary>
        /// 带数据对象的构造方法
        /// </summary>
        /// <param name="ft">从数据库中获取的对象</param>
        internal MwFlowInfo(DataTblCtrlLayer.FLOWCTRLTBL ft)
        {
            m_LiuChengID = Convert.ToInt32(ft.LiuChengID);
            m_LiuChengMingCheng = ft.LiuChengMingCheng;
            m_LiuChengShiXian = Convert.ToDouble(ft.LiuChengShiXian);
            // FlowCode, State and Type are kept as text here, but SaveData writes them back
            // through Convert.ToInt32. If one is edited to non-numeric text, SaveData throws
            // FormatException.
            m_LiuChengBianMa = ft.LiuChengBianMa.ToString();
            m_LiuChengMiaoShu = ft.LiuChengMiaoShu;
            m_BeiZhu = ft.BeiZhu;
            m_LiuChengZhuangTai = ft.LiuChengZhuangTai.ToString();
            m_ChuangJianRen = ft.ChuangJianRen;
            m_ChuangJianShiJian = ft.ChuangJianShiJian.ToString();
            m_LiuChengBanBen = ft.LiuChengBanBen;
            m_SuoShuXiTong = ft.SuoShuXiTong;
            m_LiuChengLeiXing = ft.LiuChengLeiXing.ToString();
            m_BianHaoQianZhui = ft.BianHaoQianZhui;
        }

        #region 对外接口

        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            // SaveData uses this value to choose: an ID of 0 or less inserts a new row, and a
            // larger ID updates the stored row.
            get { return m_LiuChengID; }
            set { m_LiuChengID = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return m_LiuChengMingCheng; }
            set { m_LiuChengMingCheng = value; }
        }

        /// <summary>
        /// 有效期限
        /// </summary>
        public double TimeLimit
        {
            get { return m_LiuChengShiXian; }
            set { m_LiuChengShiXian = value; }
        }

        /// <summary>
        /// 流程编码
        /// </summary>
        public string FlowCode
        {
            get { return m_LiuChengBianMa; }
            set { m_LiuChengBianMa = value; }
        }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string Desc
        {
            get { return m_LiuChengMiaoShu; }
            set { m_LiuChengMiaoShu = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return m_BeiZhu; }
            set { m_BeiZhu = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public string State
        {
            get { return m_LiuChengZhuangTai; }
            set { m_LiuChengZhuangTai = value; }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public string Creator
        {
            get { return m_ChuangJianRen; }
            set { m_ChuangJianRen = value; }
        }
        /// <summary>
        /// 版本号
        /// </summary>
        public string Edition
        {
            get { return m_LiuChengBanBen; }
            set { m_LiuChengBanBen = value; }
        }
        /// <summary>
        /// 所属系统
        /// </summary>
        public string InSystem
        {
            get { return m_SuoShuXiTong; }
            set { m_SuoShuXiTong = value; }
        }
        /// <summary>
        /// 活动类型
        /// </summary>
        public string Type
        {
            get { return m_LiuChengLeiXing; }
            set { m_LiuChengLeiXing = value; }
        }
        /// <summary>
        /// 案件编号前缀
        /// </summary>
        public string PreFixCaseNo
        {
            // SaveData writes this back to BianHaoQianZhui. It is separate from the per-year case
            // counter that GetNextCaseSequenceNo keeps on the same row.
            get { return m_BianHaoQianZhui; }
            set { m_BianHaoQianZhui = value; }
        }

        #endregion 对外接口

        /// <summary>
        /// 获取字符串表示形式方法
        /// </summary>
        /// <returns>一个表示当前对象的字符串表示形式</returns>
        public override string ToString()
        {
            // The label uses only ID, FlowCode, Name and TimeLimit. For example, ID 3, code "101",
            // name "Leave" and limit 2.5 give [FLOWCTRLTBL:流程ID=3;流程编码=101;流程名称=Leave;流程时限=2.5].
            // The double is formatted with the current culture, so the decimal separator can vary.
            System.Text.StringBuilder sb = new StringBuilder();
            sb.Append("[FLOWCTRLTBL:");
            sb.Append("流程ID=" + ID);
            sb.Append(";流程编码=" + FlowCode);
            sb.Append(";流程名称=" + Name);
            sb.Append(";流程时限=" + TimeLimit);
            sb.Append("]");
            return sb.ToString();
        }
    }
}
