/*
 * Defines the serializable requests sent to the GIS server: PwPressLine carries a bounding
 * rectangle, image size, layer and field IDs, and a connection string and SQL for drawing, while
 * PwStreamInfo carries only the rectangle and layer IDs.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    [Serializable]
    public class PwPressLine : BaseSerialOper
    {
        /// <summary>
        /// Created up front so callers can set its bounds without a null check.
        /// </summary>
        public D_Rect Rect = new D_Rect();

        public int nWidth;
        public int nHeight;
        public string strLayerIDs;
        public string strFldIDs;
        public int nTransparent;
        public int nDpi;
        public string strConnect;
        public string strSQL;

        public PwPressLine()
        {
        }
    }

    [Serializable]
    public class PwStreamInfo : BaseSerialOper
    {
        public D_Rect Rect = new D_Rect();

        public string strLayerIDs;

        public PwStreamInfo()
        {
        }
    }
}
