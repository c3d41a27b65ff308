/*
 * Sends a single short flag as the only value of its request, with no loop slot used.
 */
namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// OpCGetMapLst。
    /// </summary>
    public class OpCGetMapLst : IXMLSerializable
    {
        public short flag;
        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            fieldValues.Add(this.flag);
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
        }

        #endregion
    }
}
