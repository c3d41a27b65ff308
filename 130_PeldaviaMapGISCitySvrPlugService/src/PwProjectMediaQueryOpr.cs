using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 绘制在工程中使用图片的请求
    /// </summary>
    [Serializable]
    public class PwProjectMediaQueryOpr : BaseSerialOper
    {
        /// <summary>
        /// 图层编号
        /// </summary>
        public Int64 nLayerId;
        /// <summary>
        /// 查询目标记录编号
        /// </summary>
        public long nOid;
    }
}
