/*
 * Holds a line-selection request made of a layer index, a line and a search radius, with defaults
 * of layer 0, a new OpCLine and radius 0.01. Unlike the neighbouring types, it does not implement
 * IXMLSerializable.
 */
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// LineSelectClass 的摘要说明。
	/// </summary>
	public class OpCLineSelectClass
	{
		public OpCLineSelectClass()
		{
			layerIndex=0;
			lineRadius=0.01;
			selectLine=new OpCLine();
		}
		#region class interface define
		public long LayerIndex
		{
			get {return layerIndex;}
			set {layerIndex=value;}
		}
		public double LineRadius
		{
			get {return this.lineRadius;}
			set {this.lineRadius=value;}
		}
		public OpCLine SelectLine
		{
			get {return selectLine;}
			set {selectLine=value;}
		}
		#endregion
		private long layerIndex;
		private OpCLine selectLine;
		private double lineRadius;
	}
}
