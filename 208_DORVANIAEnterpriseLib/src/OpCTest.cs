/*
 * Sends the single short op as its whole request, with no loop slot.
 */
namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// OpCTest。
    /// </summary>
    public class OpCTest : IXMLSerializable
    {
        public short op;
        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            fieldValues.Add(this.op);
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
        }

        #endregion
    }
}
