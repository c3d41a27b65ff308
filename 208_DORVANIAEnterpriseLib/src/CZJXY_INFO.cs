/*
 * Stores one station's label coordinates as text, tagged with a station ID and a sequence number,
 * with a Clone that copies all four fields into a new instance.
 */
using System;

namespace DORVANIA.EnterpriseLib
{
    using CZID = System.Int32;
    using SEQ = System.Int32;
    /// <summary>
    /// 站名坐标信息
    /// </summary>
    /// 
    internal class CZJXY_INFO
    {
        #region 变量定义
        public CZID czID;           //车站车站ID
        public SEQ czSeq;
        public string stringX;      //该站名X坐标
        public string stringY;      //该站名Y坐标
        #endregion 变量定义

        public CZJXY_INFO Clone()
        {
            CZJXY_INFO tempInfo = new CZJXY_INFO();
            tempInfo.czID = this.czID;
            tempInfo.czSeq = this.czSeq;
            // Both coordinate strings must be non-null, since Clone is called on each of them and
            // a null one throws NullReferenceException.
            tempInfo.stringX = this.stringX.Clone().ToString();
            tempInfo.stringY = this.stringY.Clone().ToString();
            return tempInfo;
        }
    }
}
