/*
 * Describes one map layer (its ids, flags, bounding rectangle, scale range, label settings and a
 * tree of child layers) and converts it to and from a flat value stream. ClassToXML appends the
 * fields in a fixed order and recurses into the children, recording each child count in the shared
 * loop array. XMLToClass reads the same order back from an enumerator and builds the children
 * recursively. Both methods depend on that order matching exactly, with children placed between
 * childLayerCount and displayIndex, so any field that is added or moved must be changed in both.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// LayerInformation 的摘要说明。
	/// </summary>
	public class OpCLayerInformation :IXMLSerializable
	{
		#region class method
		private int featureClassID;
		private short dynamicNote;
		private short editable;
		private int featureClass;
		private OpCRect layerBound;
		private long layerIndex;
		private string layerName;
		private string featureName;
		private short layerState;
		private double maxScale;
		private double minScale;
		private double scaleSymbolFlag;
		private short selectable;
		private short valid;
		private short visible;
		private short layerType;
		private string fieldName;
		private short noteMode;
		private short font;
		private short fontSize;
		private long fontColor;
		/// <summary>
		/// Must agree with the length of childLayers when serializing, since ClassToXML indexes
		/// childLayers up to this count.
		/// </summary>
		private int childLayerCount;
		/// <summary>
		/// Null until it is set or filled by XMLToClass; while childLayerCount is zero, ClassToXML
		/// never reads it.
		/// </summary>
		private OpCLayerInformation[] childLayers;
        /// <summary>
        /// Written and read after the child layers, so in the stream it follows the whole subtree.
        /// </summary>
        private int displayIndex;

        public string FeatureName
        {
            get { return this.featureName; }
            set { this.featureName = value; }
        }
        public int DisplayIndex
        {
            get { return this.displayIndex; }
            set { this.displayIndex = value; }
        }
        #endregion

        #region class construction
        public OpCLayerInformation()
		{
			this.layerName = "";
			this.fieldName = "";
            this.featureName = "";
			// The bound is created here with zero coordinates, and XMLToClass then overwrites its
			// four coordinates in place.
			this.layerBound = new OpCRect(0.0d,0.0d,0.0d,0.0d);
		}
		#endregion
		#region interface define
		public int FeatureClassID
		{
			get {return this.featureClassID;}
			set {this.featureClassID=value;}
		}
		public short DynamicNote
		{
			get {return this.dynamicNote;}
			set {this.dynamicNote=value;}		
		}
		public short Editable
		{
			get {return this.editable;}
			set {this.editable=value;}		
		}
		public int FeatureClass
		{
			get {return this.featureClass;}
			set {this.featureClass=value;}		
		}
		public OpCRect LayerBound
		{
			get {return this.layerBound;}
			set {this.layerBound=value;}		
		}
		public long LayerIndex
		{
			get {return this.layerIndex;}
			set {this.layerIndex=value;}		
		}
		public string LayerName
		{
			get {return this.layerName;}
			set {this.layerName=value;}		
		}
		public short LayerState
		{
			get {return this.layerState;}
			set {this.layerState=value;}		
		}
		public double MaxScale
		{
			get {return this.maxScale;}
			set {this.maxScale=value;}		
		}
		public double MinScale
		{
			get {return this.minScale;}
			set {this.minScale=value;}		
		}
		public double ScaleSymbolFlag
		{
			get {return this.scaleSymbolFlag;}
			set {this.scaleSymbolFlag=value;}		
		}
		public short Selectable
		{
			get {return this.selectable;}
			set {this.selectable=value;}		
		}
		public short Valid
		{
			get {return this.valid;}
			set {this.valid=value;}		
		}
		public short Visible
		{
			get {return this.visible;}
			set {this.visible=value;}		
		}
		public short LayerType
		{
			get {return this.layerType;}
			set {this.layerType=value;}		
		}
		public string FieldName
		{
			get {return this.fieldName;}
			set {this.fieldName=value;}		
		}
		public short NoteMode
		{
			get {return this.noteMode;}
			set {this.noteMode=value;}		
		}
		public short Font
		{
			get {return this.font;}
			set {this.font=value;}		
		}
		public short FontSize
		{
			get {return this.fontSize;}
			set {this.fontSize=value;}		
		}
		public long FontColor
		{
			get {return this.fontColor;}
			set {this.fontColor=value;}		
		}
		public int ChildLayerCount
		{
			get {return this.childLayerCount;}
			set {this.childLayerCount=value;}		
		}
		public OpCLayerInformation[] ChildLayers
		{
			get {return this.childLayers;}
			set {this.childLayers=value;}		
		}
		#endregion
		#region interface implemention
		/// <summary>
		/// Example: a layer with two children, where the first child has one child of its own. The
		/// layer writes 2 into loop[index], the first child writes 1 into the next slot, the
		/// grandchild writes 0, and the second child writes 0, so index advances by four in
		/// pre-order.
		/// </summary>
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.featureClassID);
			fieldValues.Add(this.dynamicNote);
			fieldValues.Add(this.editable);
			fieldValues.Add(this.featureClass);
			// The rectangle is flattened to four doubles in XMin, YMin, XMax, YMax order, the same
			// order XMLToClass reads them.
			fieldValues.Add(this.layerBound.XMin);
			fieldValues.Add(this.layerBound.YMin);
			fieldValues.Add(this.layerBound.XMax);
			fieldValues.Add(this.layerBound.YMax);
			fieldValues.Add(this.layerIndex);
			fieldValues.Add(this.layerName);
			fieldValues.Add(this.featureName);
			fieldValues.Add(this.layerState);
			fieldValues.Add(this.maxScale);
			fieldValues.Add(this.minScale);
			fieldValues.Add(this.scaleSymbolFlag);
			fieldValues.Add(this.selectable);
			fieldValues.Add(this.valid);
			fieldValues.Add(this.visible);
			fieldValues.Add(this.layerType);
			fieldValues.Add(this.fieldName);
			fieldValues.Add(this.noteMode);
			fieldValues.Add(this.font);
			fieldValues.Add(this.fontSize);
			fieldValues.Add(this.fontColor);
			fieldValues.Add(this.childLayerCount);
			// Convert.ToUInt16 throws OverflowException for a negative count or one above 65535,
			// and loop must have a free slot at index. Index is passed by reference, so each child
			// continues from the next slot.
			loop[index++]=Convert.ToUInt16(this.childLayerCount);
			// Each child's full subtree, including its own displayIndex, is written before the
			// next child starts.
			for(int i=0;i<this.childLayerCount;i++)
			{
				childLayers[i].ClassToXML(ref fieldValues,ref loop,ref index);
			}
            fieldValues.Add(this.displayIndex);
		}

		/// <summary>
		/// The enumerator must be positioned on this layer's first value. Every read is followed by
		/// MoveNext, so on return it points at the value after displayIndex, which is where the
		/// next sibling or the parent's displayIndex starts.
		/// </summary>
		public void XMLToClass(IEnumerator myEnumerator)
		{
			this.featureClassID = Convert.ToInt32(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.dynamicNote = Convert.ToInt16(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.editable = Convert.ToInt16(myEnumerator.Current) ;
			myEnumerator.MoveNext();
			this.featureClass = Convert.ToInt32(myEnumerator.Current) ;
			myEnumerator.MoveNext();

			this.layerBound.XMin = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.layerBound.YMin = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.layerBound.XMax = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.layerBound.YMax = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();

			this.layerIndex = Convert.ToInt64(myEnumerator.Current) ;
			myEnumerator.MoveNext();
			this.layerName = (string)(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.featureName = (string)(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.layerState = Convert.ToInt16(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.maxScale = Convert.ToDouble(myEnumerator.Current) ;
			myEnumerator.MoveNext();
			this.minScale = Convert.ToDouble(myEnumerator.Current) ;
			myEnumerator.MoveNext();
			this.scaleSymbolFlag = Convert.ToDouble(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.selectable =Convert.ToInt16(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.valid =Convert.ToInt16( myEnumerator.Current);
			myEnumerator.MoveNext();
			this.visible =Convert.ToInt16( myEnumerator.Current);
			myEnumerator.MoveNext();
			this.layerType =Convert.ToInt16( myEnumerator.Current);
			myEnumerator.MoveNext();
			this.fieldName = (string)(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.noteMode = Convert.ToInt16(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.font = Convert.ToInt16(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.fontSize = Convert.ToInt16(myEnumerator.Current);
			myEnumerator.MoveNext();
			this.fontColor = Convert.ToInt64(myEnumerator.Current);
			myEnumerator.MoveNext();
			// Convert.ToByte restricts the child count read back to 0..255 and throws
			// OverflowException otherwise, a narrower range than the 16-bit count that ClassToXML
			// accepts.
			this.childLayerCount = Convert.ToByte(myEnumerator.Current);
			myEnumerator.MoveNext();
			// A count of zero gives an empty array rather than null, so ChildLayers is not null
			// after reading.
			this.childLayers = new OpCLayerInformation[this.childLayerCount];
			for(int i=0;i<this.childLayerCount;i++)
			{
				this.childLayers[i] = new OpCLayerInformation();
				// Each child consumes its own values and advances the shared enumerator, so the
				// children are read in the order they were written.
				this.childLayers[i].XMLToClass(myEnumerator);
			}
            // Read only after all the children, matching the order ClassToXML uses.
            this.displayIndex = Convert.ToInt32(myEnumerator.Current);
            myEnumerator.MoveNext();
		}
		#endregion
	}
}
