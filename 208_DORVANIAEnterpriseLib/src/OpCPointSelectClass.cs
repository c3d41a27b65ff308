/*
 * Builds a point-selection request from a layer index, a point, a search distance, a map id and
 * paging values, and writes them to the serialization list in a fixed order.
 * OpCPointWithAttSelectStru derives from it and appends a question string after the base values,
 * which depends on the base order staying stable.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// PointSelectClass 的摘要说明。
	/// </summary>
	public class OpCPointSelectClass :IXMLSerializable
	{
		private long layerIndex;
		private OpCPoint2D dot;
		private double distance;
		private long mapID;
		private long pageIndex;
		#region class member
		public long PageIndex
		{
			get {return this.pageIndex;}
			set {this.pageIndex=value;}
		}
		public long MapID
		{
			get {return this.mapID;}
			set {this.mapID=value;}
		}
		
		//缺省值：30条记录/页面
		public int recordCountOfPage=30;
		#endregion

		/// <summary>
		/// pageIndex is not set here and keeps its default of zero; recordCountOfPage starts at 30
		/// from its field initializer.
		/// </summary>
		public OpCPointSelectClass()
		{
			dot=new OpCPoint2D(0,0);
			layerIndex=0;
			distance=0;
			mapID=0;
		}
		#region class interface define
		public long LayerIndex
		{
			get {return layerIndex;}
			set {layerIndex=value;}
		}
		public OpCPoint2D Dot
		{
			get {return this.dot;}
			set {this.dot=value;}
		}
		public double Distance
		{
			get {return this.distance;}
			set {this.distance=value;}
		}
		#endregion
		#region interface implemention
		public virtual void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.layerIndex);
			// The point is flattened to its X and Y values, so Dot must be non-null when
			// serializing.
			fieldValues.Add(this.dot.X);
			fieldValues.Add(this.dot.Y);
			fieldValues.Add(this.distance);
			fieldValues.Add(this.mapID);
			fieldValues.Add(this.pageIndex);
			fieldValues.Add(this.recordCountOfPage);
		}

		public virtual void XMLToClass(IEnumerator myEnumerator)
		{
		}

		#endregion
	}

	/// <summary>
	/// opcPointWithAttSelectStru 的摘要说明。
	/// </summary>
	public class OpCPointWithAttSelectStru:OpCPointSelectClass
	{
		private string question;
		public string Question
		{
			get {return this.question;}
			set {this.question=value;}
		}
		#region interface implemention
		public override void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			// The base values come first, so the question is the last value written.
			base.ClassToXML(ref fieldValues,ref loop,ref index);
			fieldValues.Add(this.question);
		}

		public override void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion
		public OpCPointWithAttSelectStru()
		{

		}

	}
}
