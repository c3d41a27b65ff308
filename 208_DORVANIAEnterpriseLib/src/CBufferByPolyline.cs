/*
 * Carries a buffer request over GLine geometries together with their attribute structure and rows,
 * the buffer and trace radii, and the result layer type and name. Apart from the geometry type it
 * matches CBufferByPoint and CBufferByPolygon.
 */
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class CBufferByPolyline
    {
        /// <summary>
        /// Kept by reference, so later edits to the caller's array are visible here; null and empty
        /// arrays pass through unchanged.
        /// </summary>
        private GLine[] line;
        private CAttStruct attStrct;
        private CAttDataRow[] attRows;
        private double bufferRadius;
        private XClsType resultLayerType;
        private string resultLayerName;
        private double traceRadius;
        
        public double TraceRadius
        {
            get { return traceRadius; }
            set { traceRadius = value; }
        }

        public GLine[] Line
        {
            get { return line; }
            set { line = value; }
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
