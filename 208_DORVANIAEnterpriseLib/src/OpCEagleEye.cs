/*
 * Holds the inputs of an image request (a pixel height and width, an image file name, a rate, a
 * rectangle and a map id) behind set-only properties, and appends them to a flat value list for
 * serialization. Reading back is not done, since XMLToClass leaves the object unchanged.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCEagleEye 的摘要说明。
	/// </summary>
	public class OpCEagleEye:IXMLSerializable
	{
		private ushort height;
		private ushort width;
		private string imageFileName;
		private double rate;
		private OpCRect eagleRectangle;
		private long mapID;
		public long MapID
		{
            set{mapID=value;}
		}
		public ushort Height
		{
			set{height=value;}
		}
		public ushort Width
		{
			set{width=value;}
		}
		public string ImageFileName
		{
			set{imageFileName=value;}
		}
		public double Rate
		{
			set{rate=value;}
		}
		public OpCRect EagleRect
		{
			set{eagleRectangle=value;}
		}
		#region interface implemention
		public  void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.height);
			fieldValues.Add(this.width);
			fieldValues.Add(this.imageFileName);
			fieldValues.Add(this.rate);
			// The rectangle is written as four separate numbers in XMin, YMin, XMax, YMax order,
			// so EagleRect must be assigned before serializing or the property access fails.
			fieldValues.Add(eagleRectangle.XMin);
			fieldValues.Add(eagleRectangle.YMin);
			fieldValues.Add(eagleRectangle.XMax);
			fieldValues.Add(eagleRectangle.YMax);
			fieldValues.Add(this.mapID);
		}

		public  void XMLToClass(IEnumerator myEnumerator)
		{

		}
		#endregion

		public OpCEagleEye()
		{

		}
	}
}
