/*
 * Carries a map name and writes it as the single value of the serialization list; XMLToClass
 * ignores its input and the loop and index arguments are unused.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCLoadMap 的摘要说明。
	/// </summary>
	public class OpCLoadMap:IXMLSerializable
	{
		private string mapName;
		public string MapName
		{
			get {return this.mapName;}
			set {this.mapName=value;}
		}
		#region interface implemention
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.mapName);
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion

		public OpCLoadMap()
		{

		}

	}
}
