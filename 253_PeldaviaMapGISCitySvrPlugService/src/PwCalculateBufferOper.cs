/*
 * Carries the buffer request built by BufferCalculate: the point, line and region coordinate
 * strings, plus the radius.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    [Serializable]
    public class PwCalculateBufferOper : BaseSerialOper
    {
        public string strDotsInfo;
        public string strLineInfo;
        public string strRegInfo;
        public double dradius;
    }
}
