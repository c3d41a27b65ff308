using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 多媒体文件查询请求
    /// </summary>
    [Serializable]
    public class PwMediaSelectOpr : BaseSerialOper
    {                        
        public long nLayerID;
        public string strDevCon;
        public string strMediaKeyWord;
        /// <summary>
        /// A short, the same underlying type as QUERY_RTYPE.
        /// </summary>
        public short nType;
        public D_Rect rect;
        public long nPolyLen;
        public D_Dot[] pPolyXY;

        /// <summary>
        /// rect is never null after construction, but pPolyXY stays null until set. Keep nPolyLen
        /// equal to the number of points.
        /// </summary>
        public PwMediaSelectOpr()
		{
			rect = new D_Rect();
		}	            
    }

    // D_Rect and D_Dot stood here as copies of the GIS client's (298's BasDefine, used above): built there.
}
