using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// D_GLC_M 多媒体图片查看
    /// </summary>
    [Serializable]
    public class PwMdiOpr : BaseSerialOper
    {      
        /// <summary>
        /// 图层编号
        /// </summary>
        public Int64 nLayerID;
        /// <summary>
        /// 查询目标记录编号
        /// </summary>
        public long nOID = -1;

        /// <summary>
        /// 图片文件的绝对路径
        /// </summary>
        public string strFile;

        /// <summary>
        /// 工程中使用到的图片标识
        /// </summary>
        public string strGUID;

        /// <summary>
        /// 是否是工程中使用的图片
        /// 0：不是；不为0：是
        /// </summary>
        public int bProjectPic;         
    }
}
