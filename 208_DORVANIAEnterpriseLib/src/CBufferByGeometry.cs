/*
 * Bundles geometries to buffer with an attribute structure and attribute rows, plus the buffer
 * radius, trace radius, result layer type and result layer name. Its fields mirror CBufferByPoint,
 * CBufferByPolyline and CBufferByPolygon, except that the input is SFeatureGeometry rather than a
 * single geometry kind.
 */
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class CBufferByGeometry
    {
        /// <summary>
        /// Nothing ties the length of sfGeometry to the length of attRows; both arrays are kept by
        /// reference and may be null.
        /// </summary>
        private SFeatureGeometry[] sfGeometry;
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
        //要素
        public SFeatureGeometry[] SfGeometry
        {
            get { return sfGeometry; }
            set { sfGeometry = value; }
        }
        //属性结构
        public CAttStruct AttStrct
        {
            get { return attStrct; }
            set { attStrct = value; }
        }
        //属性值
        public CAttDataRow[] AttRows
        {
            get { return attRows; }
            set { attRows = value; }
        }
        //半径
        public double BufferRadius
        {
            get { return bufferRadius; }
            set { bufferRadius = value; }
        }
        //结果图层的类型
        public XClsType ResultLayerType
        {
            get { return resultLayerType; }
            set { resultLayerType = value; }
        }
        //结果图层的名称
        public string ResultLayerName
        {
            get { return resultLayerName; }
            set { resultLayerName = value; }
        }
    }
}
