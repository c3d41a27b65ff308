/*
 * Has the same shape as the point and polyline buffer inputs, but the geometries are GRegion
 * values. Alongside them go the attribute structure and rows, the buffer and trace radii, and the
 * result layer's type and name.
 */
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class CBufferByPolygon
    {
        private GRegion[] region;
        private CAttStruct attStrct;
        private CAttDataRow[] attRows;
        /// <summary>
        /// Both radii default to 0 and accept any double; no check keeps bufferRadius above zero or
        /// relates it to traceRadius.
        /// </summary>
        private double bufferRadius;
        private XClsType resultLayerType;
        private string resultLayerName;
        private double traceRadius;
        
        public double TraceRadius
        {
            get { return traceRadius; }
            set { traceRadius = value; }
        }
        public GRegion[] Region
        {
            get { return region; }
            set { region = value; }
        }
        public CAttStruct AttStrct
        {
            get { return attStrct; }
            set { attStrct = value; }
        }
        public CAttDataRow[] AttRows
        {
            get { return attRows; }
            set { attRows = value; }
        }
        public double BufferRadius
        {
            get { return bufferRadius; }
            set { bufferRadius = value; }
        }
        public XClsType ResultLayerType
        {
            get { return resultLayerType; }
            set { resultLayerType = value; }
        }
        public string ResultLayerName
        {
            get { return resultLayerName; }
            set { resultLayerName = value; }
        }

    }
}
