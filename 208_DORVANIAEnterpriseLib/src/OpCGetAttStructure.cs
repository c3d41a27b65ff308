/*
 * Carries a layer index and a map id, both set-only, and writes them to the serialization list
 * with the layer index first; XMLToClass leaves the object unchanged and the loop and index
 * arguments are unused.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCGetAttStructure 的摘要说明。
	/// </summary>
	public class OpCGetAttStructure:IXMLSerializable
	{
		private long layerIndex;
		private long mapID;
		public long MapID
		{
			set{this.mapID=value;}
		}
		public long LayerIndex
		{
			set{this.layerIndex=value;}
		}
		#region interface implemention
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.layerIndex);
			fieldValues.Add(this.mapID);
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion

		public OpCGetAttStructure()
		{

		}
	}
}
