/*
 * Describes one station in an attached-transfer relation: its name, its ID, its position, the
 * sign-coded flag and the line index it attaches to. Clone copies every field into a new instance.
 * The PointF position is a struct, so the copy gets its own value and moving one does not move the
 * other.
 */
using System;
using System.Drawing;



namespace DORVANIA.EnterpriseLib
{
    using CZID = System.Int32;
    using LCZID = System.Int32;
    using SEQ = System.Int32;
    using SECTIONID = System.Int32;

    /// <summary>
    /// 挂靠换乘信息
    /// </summary>
    /// 
    internal class GJHC_INFO
    {
        #region 变量定义
        /// <summary>
        /// 两栋站的名称
        /// </summary>
        public string szName;


        /// <summary>
        /// 挂靠换乘车站的标志：
        /// ＝0：该站未被挂靠；
        /// ＞0：该站被其他车站挂靠
        /// ＜0：该站挂靠别的站
        /// </summary>
        public Int16 iGjczFlag;
        /// <summary>
        /// 挂靠换乘车站的ID
        /// </summary>
        public CZID lCzIndex;
        /// <summary>
        /// 挂靠换乘车站的坐标位置
        /// </summary>
        public PointF ddPos;
        /// <summary>
        /// 挂靠换乘车站对应挂靠线路的序列；
        /// 例如
        /// 车站C挂靠线路1上的B车站，挂靠线路2上的D车站，
        /// 则G.lGjczXl = 1，表示C站挂靠到1号线路上的B站；
        /// </summary>
        public SECTIONID lXlIndex;

        #endregion 变量定义
        public GJHC_INFO Clone()
        {
            GJHC_INFO tempInfo = new GJHC_INFO();
            // szName must be non-null here, otherwise Clone throws NullReferenceException. The
            // remaining fields are value types and are copied by plain assignment.
            tempInfo.szName = this.szName.Clone().ToString();
            tempInfo.iGjczFlag = this.iGjczFlag;
            tempInfo.lCzIndex = this.lCzIndex;
            tempInfo.ddPos = this.ddPos;
            tempInfo.lXlIndex = this.lXlIndex;

            return tempInfo;
        }
    }
}
