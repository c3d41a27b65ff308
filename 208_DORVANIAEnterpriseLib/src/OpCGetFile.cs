/*
 * Internal holder for a file name, size and type with read-write properties. ClassToXML writes
 * them as name, then size, then type, while XMLToClass reads nothing back and the loop and index
 * arguments are unused.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCGetFile 的摘要说明。
	/// </summary>
	internal class OpCGetFile:IXMLSerializable
	{
		private string fileName;
		private int fileSize;
		private int fileType;
		#region interface implemention
		public string FileName
		{
			get {return this.fileName;}
			set {this.fileName=value;}
		}
		public int FileSize
		{
			get {return this.fileSize;}
			set {this.fileSize=value;}
		}
		public int FileType
		{
			get {return this.fileType;}
			set {this.fileType=value;}
		}
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.fileName) ;
			fieldValues.Add(this.fileSize) ;
			fieldValues.Add(this.fileType);
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion

		public OpCGetFile()
		{

		}
	}
}
