/*
 * Carries the display parameters for one map drawing request. WMS_GetMap fills an instance, sets
 * opName to GVP_MapServer.GetMap and passes it to GisSeverClient.SendRequest, which is why the
 * class is serializable and derives from BaseSerialOper. Fields that the caller leaves unset keep
 * their default values.
 */
using System;

using System.ServiceModel;
using Peldavia.MapGISCitySvr.OGC;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Activation;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using GeoIntelligenceServer.ImsBaseOper;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Config;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Lawer.Log;

namespace Peldavia.MapGISCitySvr.OGC
{
    //*** 地图显示参数类
    [Serializable]//把一个对象变成流的状态，便于保存及用于网络传输数据
    public class PwMapDispOpr : BaseSerialOper
    {
        public PwMapDispOpr()
        {

        }
        public int nWidth;
        public int nHeight;
        public int nBBoxSR;
        /// <summary>
        /// rcBox is created with the instance, so callers can assign xmin, ymin, xmax and ymax
        /// directly.
        /// </summary>
        public D_Rect rcBox = new D_Rect();
        /// <summary>
        /// Holds one '1' or '0' per layer row, comma-separated, e.g. "1,0,1".
        /// </summary>
        public string strLayerState;
        public string strLayerStyle;
        public string strLayerDefs;
        public int nTransparent;
        public int nDpi;
        public string strImgType;
        public string strThemeState;
        // What 258's Map also sets for the mobile map with its labels: dynamic labels on (1) or off (0) and the
        // annotation layers drawn.
        public int bDynDispLabel;
        public string strAnnotation;
    }

}
