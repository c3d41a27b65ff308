/*
 * Reads the result of loading a map (its id, its bounding rectangle and a list of top-level
 * layers) from a value enumerator, while OpCLayerInformation.XMLToClass builds each layer and its
 * children. ClassToXML writes nothing, so this type only receives data.
 */
using System;
using System.Collections;
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCLoadMapResult 的摘要说明。
	/// </summary>
	public class OpCLoadMapResult:IXMLSerializable
	{
		private OpCRect mapBound;
		private int layerNumber;
		private OpCLayerInformation[] layerInfoTree;
		private int mapID;
		public OpCLoadMapResult()
		{
			this.mapBound=new OpCRect();
			// LayerInfoTree stays null until XMLToClass runs; afterwards it is an array, which is
			// empty when the layer count is zero.
			this.layerInfoTree=null;
		}
		#region class interface define
		public int MapID
		{
			get{return this.mapID;}
			set{this.mapID=value;}
		}
		public OpCRect MapBound
		{
			get {return this.mapBound;}
			set {this.mapBound = value;}
		}
		public int LayerNumber
		{
			get {return this.layerNumber;}
			set {this.layerNumber = value;}
		}
		public OpCLayerInformation[] LayerInfoTree
		{
			get {return this.layerInfoTree;}
			set {this.layerInfoTree = value;}
		}
		#endregion

		#region interface implemention
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
			this.mapID = Convert.ToInt32(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.mapBound.XMin = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.mapBound.YMin = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.mapBound.XMax = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.mapBound.YMax = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();
			// The top-level layer count goes through Convert.ToByte, so it must be 0..255 or an
			// OverflowException is thrown.
			this.layerNumber =Convert.ToByte(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.layerInfoTree = new OpCLayerInformation[this.layerNumber];
			for(int i=0;i<this.layerNumber;i++)
			{
				this.layerInfoTree[i] = new OpCLayerInformation();
				// The layers share one enumerator, so each layer starts where the previous layer's
				// subtree ended.
				this.layerInfoTree[i].XMLToClass(myEnumerator);
			}		
		}
		#endregion
	}
}
