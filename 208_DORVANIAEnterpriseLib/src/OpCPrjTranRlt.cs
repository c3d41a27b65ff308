/*
 * Reads projected points from the value stream: a short count, then that many X/Y pairs into
 * PrjRltPoint.
 */
using System;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// OpCPrjTranRlt。
    /// </summary>
    public class OpCPrjTranRlt : IXMLSerializable
    {
        private short prjPointNum;
        public short PrjPointNum
        {
            get { return prjPointNum; }
            set { prjPointNum = value; }
        }
        private OpCPoint2D[] prjRltPoint;
        public OpCPoint2D[] PrjRltPoint
        {
            get { return prjRltPoint; }
            set { prjRltPoint = value; }
        }
        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
            // The count is read as Int16, and zero gives an empty array. Each point consumes two
            // values, so 3 points read 1 + 6 = 7 values.
            this.prjPointNum = Convert.ToInt16(myEnumerator.Current); myEnumerator.MoveNext();
            prjRltPoint = new OpCPoint2D[prjPointNum];
            for (int i = 0; i < prjPointNum; i++)
            {
                this.prjRltPoint[i].X = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
                this.prjRltPoint[i].Y = Convert.ToDouble(myEnumerator.Current); myEnumerator.MoveNext();
            }
        }

        #endregion
    }
}
