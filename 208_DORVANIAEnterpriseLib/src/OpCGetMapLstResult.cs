/*
 * Reads a count followed by that many strings from the value stream into mapDocList, with a count
 * of 0 giving an empty array.
 */
using System;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// OpCGetMapLstResult。
    /// </summary>
    public class OpCGetMapLstResult : IXMLSerializable
    {
        public int mapDocNum;
        public string[] mapDocList;
        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
            mapDocNum = Convert.ToInt32(myEnumerator.Current); myEnumerator.MoveNext();
            this.mapDocList = new string[mapDocNum];
            for (int i = 0; i < this.mapDocNum; i++)
            {
                // This is a direct cast, so each value must be a string or null; any other type
                // throws InvalidCastException.
                this.mapDocList[i] = (string)(myEnumerator.Current);
                myEnumerator.MoveNext();
            }
        }

        #endregion
    }
}
