/*
 * Builds an attribute-selection request from a layer index, a condition string, a map id and
 * paging values, written in that order to the serialization list. The methods are virtual, and
 * OpCGetFclsSel appends its own values after these.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// LayerAttSelectStruct 的摘要说明。
	/// </summary>
	public class OpCAttSelectStru:IXMLSerializable
	{
		private long layerIndex;
		private string attributeCondition;
		private long mapID;
		private long pageIndex;
		#region class method
		public long PageIndex
		{
			get {return this.pageIndex;}
			set {this.pageIndex=value;}
		}
		
		//缺省值：30条记录/页面
		public int recordCountOfPage=30;
		#endregion

		public OpCAttSelectStru()
		{
			this.layerIndex = 0;
			// The condition defaults to the string "0"; a subtype such as OpCGetFclsSel overwrites
			// it after this constructor runs.
			this.attributeCondition = "0";
			this.mapID = 0;
		}
		#region class interface definition
		public long MapID
		{
			get {return this.mapID;}
			set {mapID=value;}
		}
		public long LayerIndex
		{
			get {return this.layerIndex;}
			set {layerIndex=value;}
		}
		public string AttributeCondition
		{
			get {return this.attributeCondition;}
			set {attributeCondition=value;}
		}
		#endregion
		#region interface implemention
		/// <summary>
		/// Example with the defaults: 0, "0", 0, 0, 30 for layer index, condition, map id, page
		/// index and page size.
		/// </summary>
		public virtual void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.layerIndex);
			fieldValues.Add(this.attributeCondition);
			fieldValues.Add(this.mapID);
			fieldValues.Add(this.pageIndex);
			fieldValues.Add(this.recordCountOfPage);
		}

		public virtual void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion
	}
}
