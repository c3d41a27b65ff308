/*
 * Reads an overlay result as a feature count followed by that many geometries. Each geometry is
 * parsed by OpCFeatureGeometry.XMLToClass from the same enumerator.
 */
using System;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// OpCOverlayByIDPntSeq。
    /// </summary>
    public class OpCOverlayByIDPntSeq : IXMLSerializable
    {
        //要素的个数
        public int iFeatureNum;
        //要素的几何坐标点集
        public OpCFeatureGeometry[] pInfo;
        #region IXMLSerializable 成员

        public virtual void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
        }

        public virtual void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
            iFeatureNum = Convert.ToInt32(myEnumerator.Current); myEnumerator.MoveNext();
            pInfo = new OpCFeatureGeometry[iFeatureNum];
            for (int i = 0; i < iFeatureNum; i++)
            {
                pInfo[i] = new OpCFeatureGeometry();
                pInfo[i].XMLToClass(myEnumerator);
                // One value is skipped after every geometry, including the last, so that value is
                // never read as geometry data.
                myEnumerator.MoveNext();
            }
        }

        #endregion
    }
}
