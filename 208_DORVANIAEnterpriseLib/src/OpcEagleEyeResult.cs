/*
 * Reads an image file name and then an image size from a value enumerator and exposes them
 * read-only; ClassToXML writes nothing.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpcEagleEyeResult 的摘要说明。
	/// </summary>
	public class OpCEagleEyeResult:IXMLSerializable
	{
		private string imageFileName;
		private int nImageSize;
		#region class method
		public string ImageFileName
		{
			get {return this.imageFileName;}
		}
		public int ImageSize
		{
			get {return this.nImageSize;}
		}
		#endregion
		#region interface implemention
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
			this.imageFileName = (string)(myEnumerator.Current);
			myEnumerator.MoveNext();
			// No MoveNext follows this read, so the enumerator is left on the size value rather
			// than past it.
			this.nImageSize = Convert.ToInt32(myEnumerator.Current) ;
		}
		#endregion
		public OpCEagleEyeResult()
		{

		}
	}
}
