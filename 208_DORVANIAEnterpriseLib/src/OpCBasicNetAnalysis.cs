/*
 * Builds a network analysis request and flattens it into the IXMLSerializable value stream.
 * ClassToXML appends scalars and X/Y coordinate pairs to fieldValues in a fixed order. It also
 * writes each coordinate array's length into loop and advances index. The receiving side depends
 * on that order, so fields must not be reordered or skipped.
 */
namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 空间分析请求参数类
    /// </summary>
    public class OpCBasicNetAnalysis : IXMLSerializable
    {
        /// <summary>
        /// 标识定义（即返回结果是以何种几何形式发送至客户端）
        /// </summary>
        public FlgTypeEnum FlgType
        {
            get { return flgType; }
            set { flgType = value; }
        }
        private FlgTypeEnum flgType = FlgTypeEnum.line;
        private long mapID;
        /// <summary>
        /// 地图数据ID
        /// </summary>
        public long MapID
        {
            set { mapID = value; }
        }

        private long layerIndex;//层ID
        /// <summary>
        /// 层ID
        /// </summary>
        public long LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        /// <summary>
        /// 节点数量
        /// </summary>
        private int NodeNum;
        /// <summary>
        ///节点数量
        /// </summary>
        public int NodeNumber
        {
            get { return NodeNum; }
            set { NodeNum = value; }
        }
        private double radius;//半径
        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        private OpCPoint2D[] m_Nodes;//节点有序集合
        /// <summary>
        /// 节点有序集合
        /// </summary>
        public OpCPoint2D[] Nodes
        {
            get { return m_Nodes; }
            set { m_Nodes = value; }
        }

        /// <summary>
        /// barNum is sent as the obstacle count and must equal barPoints.Length. Whenever barNum is
        /// positive, every element of barPoints is written.
        /// </summary>
        public int barNum;//障碍点数量
        public OpCPoint2D[] barPoints;//障碍点集合

        /// <summary>
        /// Starts with zero counts and one-element arrays, so a fresh request writes no
        /// coordinates: both coordinate loops require their count to be above zero.
        /// </summary>
        public OpCBasicNetAnalysis()
        {
            NodeNum = 0;
            barNum = 0;
            m_Nodes = new OpCPoint2D[1];
            barPoints = new OpCPoint2D[1];
        }

        #region IXMLSerializable 成员

        /// <summary>
        /// Field order is layerIndex, NodeNum, node pairs, barNum, obstacle pairs, radius, mapID.
        /// Two loop slots are filled, first NodeNum and then barNum. Example: NodeNum 2 and barNum
        /// 0 add 1+1+4+1+0+1+1 = 9 values, and loop gets 2 then 0.
        /// </summary>
        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            fieldValues.Add(this.layerIndex);//1
            fieldValues.Add(this.NodeNum);//2
            if (this.NodeNum > 0 && this.m_Nodes != null)
            {
                // Iterates the whole array rather than NodeNum entries, so the array length must
                // match the count written just before it. The count is cast to ushort for loop, so
                // it must stay within 0..65535.
                foreach (OpCPoint2D pPt2d in this.m_Nodes)
                {
                    fieldValues.Add(pPt2d.X);//1,2,3
                    fieldValues.Add(pPt2d.Y);//1,2,3
                }
            }
            //loop
            loop[index++] = (ushort)this.NodeNum;
            fieldValues.Add(this.barNum);//3
            if (this.barNum > 0 && this.barPoints != null)
            {
                foreach (OpCPoint2D pPt2d in this.barPoints)
                {
                    fieldValues.Add(pPt2d.X);//1,2,3
                    fieldValues.Add(pPt2d.Y);//1,2,3
                }
            }
            //loop
            loop[index++] = (ushort)this.barNum;
            fieldValues.Add(this.radius);//4
            fieldValues.Add(this.mapID);//5
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
            //没实现
        }

        #endregion
    }
}
