/*
 * Rebuilds a network analysis reply from the flat value stream. The reply holds start and end
 * points, the nodes passed through, the result paths, and exactly two per-layer selection results
 * with feature IDs, field names and attribute rows. XMLToClass consumes values strictly in that
 * order, each read taking Current and then advancing, so the enumerator must already sit on the
 * first value. The constructor creates layerSelectResults with two slots, and every XMLToClass
 * call fills both.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 空间分析返回结果类
    /// </summary>
    public class OpCNetAnalysisResult : IXMLSerializable
    {
        private OpCPoint2D start;//节点一
        /// <summary>
        /// 节点一
        /// </summary>
        public OpCPoint2D Start
        {
            get { return start; }
            set { start = value; }
        }
        private OpCPoint2D end;//节点二
        /// <summary>
        /// 节点二
        /// </summary>
        public OpCPoint2D End
        {
            get { return end; }
            set { end = value; }
        }
        private short innerNodeNumber;//途经节点个数
        /// <summary>
        /// 途经节点个数
        /// </summary>
        public short InnerNodeNumber
        {
            get { return innerNodeNumber; }
            set { innerNodeNumber = value; }
        }
        private OpCPoint2D[] innerNodes;//途经节点
        /// <summary>
        /// 途经节点
        /// </summary>
        public OpCPoint2D[] InnerNodes
        {
            get { return innerNodes; }
            set { innerNodes = value; }
        }
        private short pathNumber;//空间分析结果结果路线数量，一般为1
        /// <summary>
        /// 结果路线数量
        /// </summary>
        public short PathNumber
        {
            get { return pathNumber; }
            set { pathNumber = value; }
        }
        private OpCLine[] paths;//结果路线不会超过10条
        /// <summary>
        /// 结果路线
        /// </summary>
        public OpCLine[] Paths
        {
            get { return paths; }
            set { paths = value; }
        }
        public OpCLayerSelectResult[] layerSelectResults;//所有层查询的结果集（属性数据支持动态数组）
        public OpCNetAnalysisResult()
        {
            // Start and end are created here because XMLToClass assigns their X and Y in place
            // rather than creating new points.
            start = new OpCPoint2D();
            end = new OpCPoint2D();
            layerSelectResults = new OpCLayerSelectResult[2];
        }
        private OpCSelectResult sResult;
        public OpCSelectResult SResult
        {
            get { return sResult; }
        }
        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            //未实现
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
            start.X = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
            start.Y = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
            end.X = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
            end.Y = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();

            //途径点
            innerNodeNumber = Convert.ToInt16(myEnumerator.Current); myEnumerator.MoveNext();
            // Zero and negative counts both take the else branch. That branch stores an empty
            // array and skips one value, so an empty node list occupies one slot in the stream.
            if (innerNodeNumber > 0)
            {
                innerNodes = new OpCPoint2D[innerNodeNumber];
                for (short i = 0; i < innerNodeNumber; i++)
                {
                    innerNodes[i].X = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
                    innerNodes[i].Y = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
                }
            }
            else
            {
                innerNodes = new OpCPoint2D[0];
                myEnumerator.MoveNext();
            }

            //网络分析结果路线
            pathNumber = Convert.ToInt16(myEnumerator.Current); myEnumerator.MoveNext();
            // Paths have no empty-case skip: pathNumber 0 gives an empty array, and reading moves
            // straight on to the layer results. Each path is a point count followed by that many
            // X/Y pairs.
            paths = new OpCLine[pathNumber];
            for (short i = 0; i < pathNumber; i++)
            {
                paths[i] = new OpCLine();
                paths[i].PointNumber = Convert.ToUInt16(myEnumerator.Current); myEnumerator.MoveNext();//数量就用类型Line的点数量
                paths[i].ThePoints = new OpCPoint2D[paths[i].PointNumber];
                for (long j = 0; j < paths[i].PointNumber; j++)
                {
                    paths[i].ThePoints[j].X = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
                    paths[i].ThePoints[j].Y = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
                }
            }
            //networkmanual
            for (int i = 0; i < 2; i++)
            {
                // Each layer block is read as LayerIndex (Int64), Count (0..65535) and FieldNumber
                // (0..255). After these come Count feature IDs, FieldNumber field names, and Count
                // rows of FieldNumber values.
                layerSelectResults[i] = new OpCLayerSelectResult();
                layerSelectResults[i].LayerIndex = Convert.ToInt64(myEnumerator.Current); myEnumerator.MoveNext();
                layerSelectResults[i].Count = Convert.ToUInt16(myEnumerator.Current); myEnumerator.MoveNext();
                layerSelectResults[i].FieldNumber = Convert.ToByte(myEnumerator.Current); myEnumerator.MoveNext();//如果是2就有SmID,属性数据不判空
                //FeatureIDs
                long[] featureIDs = new long[layerSelectResults[i].Count];
                ushort j;
                for (j = 0; j < layerSelectResults[i].Count; j++)
                {
                    featureIDs[j] = Convert.ToInt64(myEnumerator.Current);
                    myEnumerator.MoveNext();
                }
                layerSelectResults[i].FeatureIDs = featureIDs;
                //FieldNames
                string[] fieldNames = new string[layerSelectResults[i].FieldNumber];
                int k;
                for (k = 0; k < layerSelectResults[i].FieldNumber; k++)
                {
                    // Field names are cast directly to string, so a value of any other type throws
                    // InvalidCastException.
                    fieldNames[k] = (string)myEnumerator.Current;
                    myEnumerator.MoveNext();
                }
                layerSelectResults[i].FieldNames = fieldNames;
                //PropertyValues
                System.Collections.ArrayList[] propertyValues = new ArrayList[layerSelectResults[i].Count];
                // Builds one ArrayList per feature, holding its values in field-name order.
                // Example: Count 3 and FieldNumber 2 read 3 IDs, 2 names, then 6 values. Values
                // 1–2 go to the first feature, 3–4 to the second and 5–6 to the third.
                for (j = 0; j < layerSelectResults[i].Count; j++)
                {
                    // Exceptions raised while reading a value are caught and dropped, and reading
                    // continues with the next field or row.
                    try
                    {
                        propertyValues[j] = new ArrayList();
                        for (k = 0; k < layerSelectResults[i].FieldNumber; k++)
                        {
                            try
                            {
                                // A null value is stored as null, which keeps each value at the
                                // same position as its field name.
                                if (myEnumerator.Current != null)
                                {
                                    propertyValues[j].Add(myEnumerator.Current);
                                }
                                else
                                {
                                    propertyValues[j].Add(null);
                                }
                                myEnumerator.MoveNext();
                            }
                            catch { }
                        }
                    }
                    catch { }
                }
                layerSelectResults[i].PropertyValues = propertyValues;//k行×j列
            }
        }

        #endregion
    }
}
