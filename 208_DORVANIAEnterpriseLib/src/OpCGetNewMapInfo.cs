/*
 * Wraps a single set-only map id and writes it as the only value of the serialization list;
 * XMLToClass does nothing, and the loop and index arguments are ignored.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCGetNewMapInfo 的摘要说明。
	/// </summary>
	public class OpCGetNewMapInfo :IXMLSerializable
	{
		private long mapID;
		public long MapID
		{
			set{this.mapID=value;}
		}
		#region interface implemention
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.mapID);
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion

		public OpCGetNewMapInfo()
		{

		}
	}
}
