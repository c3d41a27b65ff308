/*
 * Builds map-image requests from a base type holding the output file name, display rectangle,
 * pixel size and display flags, plus two subtypes. One subtype appends a map id with a layer tree;
 * the other appends a service name, container name, feature class name, credentials and a layer
 * type. Each subtype's ClassToXML calls the base first, so the sixteen base values always lead.
 * OpCGetMap also records the layer count, and through each layer every child count, in the loop
 * array. All three types only write, since XMLToClass does nothing.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCGetMapBaseCls 的摘要说明。
	/// </summary>
	internal class OpCGetMapBaseCls:IXMLSerializable
	{
		public string imageFileName;
		public OpCRect displayRectangle;
		public ushort height;
		public ushort width; 
		public int transparent;
		public int original;
		public int fileType;
		/// <summary>
		/// showScale through dynamicNote have no properties; they change only through these public
		/// fields and otherwise keep the constructor defaults.
		/// </summary>
		public int showScale;
		public int showCoordinate;
		public int followScale;
		public int bufferShow;
		public int imageQuality;
		public int dynamicNote;
		public OpCRect DisplayRectangle
		{
			set {this.displayRectangle=value;}
		}
		public string ImageFileName
		{
			set{this.imageFileName=value;}
		}
		public ushort Height
		{
			set{this.height=value;}
		}
		public ushort Width
		{
			set{this.width=value;}
		}
		public int Transparent
		{
			set {this.transparent=value;}
		}
		public int Original
		{
			set {this.original=value;}
		}
		public int FileType
		{
			set {this.fileType=value;}
		}
        #region interface implemention
        public virtual void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            fieldValues.Add(this.imageFileName);
            // The rectangle is written as four numbers, XMin, YMin, XMax, YMax, right after the
            // file name.
            fieldValues.Add(this.displayRectangle.XMin);
            fieldValues.Add(this.displayRectangle.YMin);
            fieldValues.Add(this.displayRectangle.XMax);
            fieldValues.Add(this.displayRectangle.YMax);
            fieldValues.Add(this.height);
            fieldValues.Add(this.width);
            fieldValues.Add(this.transparent);
            fieldValues.Add(this.original);
            fieldValues.Add(this.fileType);
            fieldValues.Add(this.showScale);
            fieldValues.Add(this.showCoordinate);
            fieldValues.Add(this.followScale);
            fieldValues.Add(this.bufferShow);
            fieldValues.Add(this.imageQuality);
            fieldValues.Add(this.dynamicNote);
        }

        public virtual void XMLToClass(IEnumerator myEnumerator)
        {

        }
        #endregion

        public OpCGetMapBaseCls()
        {
            // transparent, fileType, height and width get no value here and stay zero until set,
            // and imageFileName stays null.
            this.original = 0;
            this.showScale = 1;
            this.showCoordinate = 0;
            this.followScale = 0;
            this.bufferShow=1;
            this.imageQuality=1;
            this.dynamicNote=1;
            // A fresh rectangle is created so that ClassToXML can read its coordinates even when
            // DisplayRectangle is never set.
            this.displayRectangle=new OpCRect();
        }
	}

	/// <summary>
	/// OpCGetMap 的摘要说明。
	/// </summary>
	internal class OpCGetMap:OpCGetMapBaseCls
	{
		private long mapID;
		private int layerCount;
		private OpCLayerInformation[] layerInfoTree;

		public int LayerCount
		{
			set{this.layerCount = value;}
		}
		public long MapId
		{
			set { this.mapID = value;}
		}
		public OpCLayerInformation[] LayerInfoTree
		{
			set{layerInfoTree=value;}
		}
        #region interface implemention
        public override void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            // The base values come first; the map id and layer count follow them.
            base.ClassToXML(ref fieldValues, ref loop, ref index);
            fieldValues.Add(this.mapID);
            fieldValues.Add(layerCount);
            // The count is recorded in loop before the null check, so a null tree still uses one
            // slot and writes the count with no layer values after it.
            loop[index++] = Convert.ToUInt16(layerCount);
            if (this.layerInfoTree == null)
                return;
            // The foreach covers every element of the array, not layerCount of them, and runs only
            // when layerCount is positive. Each layer then records its own child counts in the
            // following loop slots.
            if (layerCount > 0 && layerInfoTree != null)
            {
                foreach (OpCLayerInformation layerInfo in this.layerInfoTree)
                {
                    layerInfo.ClassToXML(ref fieldValues, ref loop, ref index);
                }
            }
        }

        public override void XMLToClass(IEnumerator myEnumerator)
        {
        }
        #endregion

		public OpCGetMap()
		{
            // The base constructor has already set these same defaults before this body runs, so
            // both places hold the values OpCGetMap starts with.
            this.original = 0;
            this.showScale = 1;
            this.showCoordinate = 0;
            this.followScale = 0;
            this.bufferShow=1;
            this.imageQuality=1;
            this.dynamicNote=1;
            this.displayRectangle=new OpCRect();
		}
	
	}
	
	/// <summary>
	/// 显示分析结果的GetMap类
	/// </summary>
	internal class OpCGetMap2:OpCGetMapBaseCls
	{
		/// <summary>
		/// These five strings plus the layer type are appended after the sixteen base values.
		/// </summary>
		private string spacialAnalyseRltFName;
		private string spacialAnalyseRltHDFName;

		private string netServiceName;
		private string userName;
		private string password;

		public string NetServiceName
		{
			get { return this.netServiceName;}
			set { this.netServiceName = value; }
		}
		public string UserName
		{
			get { return this.userName; }
			set { this.userName = value; }
		}
		public string Password
		{
			get { return this.password;}
			set { this.password = value; }
		}

		#region classmethod
		/// <summary>
		/// Defaults to FeatureClass and is written as its hash code, which is the numeric value for
		/// an int-backed enum.
		/// </summary>
		private LayerTypeEnum layerType=LayerTypeEnum.FeatureClass;
		public LayerTypeEnum LayerType
		{ 
			get {return layerType;}
			set {layerType=value;}
		}
		#endregion

        #region interface implemention
        public override void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            base.ClassToXML(ref fieldValues, ref loop, ref index);

            // After the base values the order is service name, container name, feature class name,
            // user name, password, layer type.
            fieldValues.Add(this.netServiceName);

            fieldValues.Add(this.spacialAnalyseRltHDFName);
            fieldValues.Add(this.spacialAnalyseRltFName);
            fieldValues.Add(this.userName);
            fieldValues.Add(this.password);
            fieldValues.Add(this.layerType.GetHashCode());
        }

        public override void XMLToClass(IEnumerator myEnumerator)
        {
        }
        #endregion

        public OpCGetMap2()
        {
            this.original = 0;
            this.showScale = 1;
            this.showCoordinate = 0;
            this.followScale = 0;
            this.bufferShow = 1;
            this.imageQuality = 1;
            this.dynamicNote = 1;
            this.displayRectangle = new OpCRect();

            // Every string is given a value, so a fresh instance writes no null strings from this
            // subtype.
            this.spacialAnalyseRltHDFName = "";
            this.spacialAnalyseRltFName = "";

            this.netServiceName = "MapGisLocal";
            this.userName = "";
            this.password = "";
        }
		public string HDFName
		{
			get {return this.spacialAnalyseRltHDFName;}
			set {this.spacialAnalyseRltHDFName=value;}
		}
		public string FclsName
		{
			get {return this.spacialAnalyseRltFName;}
			set {this.spacialAnalyseRltFName=value;}
		}
	}

}
