/*
 * Models the inputs of a map export request and the plain string formats they arrive in.
 * ExportInputCon gathers an export call's string arguments into typed parts: an Envelope bbox, a
 * layer filter (ExportFilterLayers), per-layer definition strings (ExportFilterLayerDefs), image
 * settings (ImageFormat) and the output type. Each part parses its own compact text through a
 * Serialization property, which the data contract also sends. ExportFilterLayers then resolves
 * that filter against a FeatureLayers set to give the layer IDs or names to draw. The paper,
 * screen, image size, page edge and page scale classes each parse one comma- or colon-separated
 * argument in their constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data.OracleClient;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class ExportInputCon : IExtensibleDataObject
    {
        private string mapServerName;
        /// <summary>
        /// Envelope, filters and ImageFormat are created in Init, so the properties are non-null
        /// after either constructor.
        /// </summary>
        Envelope bbox = null;
        private ImageFormat imageFormat;
        ExportFilterLayers layers = null;
        ExportFilterLayerDefs layerdefs = null;
        private Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum fType;
        public String dynamicAnnotationLayers;
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// Parameterless constructor gives the defaults from Init: a 1024 by 768 gif at 96 DPI, not
        /// transparent, output type image.
        /// </summary>
        public ExportInputCon()
        {
            Init();
        }

        /// <summary>
        /// Null or empty arguments keep the Init defaults. Spatial reference IDs that fail to parse
        /// fall back to 1.
        /// </summary>
        public ExportInputCon(string mapServerName, string bbox, string bboxSR, string layers, string layerdefs, string size, string imageSR, string format, bool transparent, int dpi, string f)
        {
            Init();

            if (!string.IsNullOrEmpty(mapServerName))
            {
                this.MapServer = mapServerName;
            }

            // The text is read as "xmin,ymin,xmax,ymax". For "100,200,300,400" XMin is 100, YMin
            // 200, XMax 300 and YMax 400. An empty part such as "100,,300,400" leaves that one
            // coordinate unchanged.
            if (!string.IsNullOrEmpty(bbox))
            {
                string[] bboxs = bbox.Split(',');
                for (int i = 0; i < 4; i++)
                {
                    if (i == 0 && !string.IsNullOrEmpty(bboxs[0]))
                    {
                        this.Bbox.XMin = double.Parse(bboxs[0]);
                    }
                    if (i == 1 && !string.IsNullOrEmpty(bboxs[1]))
                    {
                        this.Bbox.YMin = double.Parse(bboxs[1]);
                    }
                    if (i == 2 && !string.IsNullOrEmpty(bboxs[2]))
                    {
                        this.Bbox.XMax = double.Parse(bboxs[2]);
                    }
                    if (i == 3 && !string.IsNullOrEmpty(bboxs[3]))
                    {
                        this.Bbox.YMax = double.Parse(bboxs[3]);
                    }
                }
            }
            // int.Parse throws on null, empty or non-numeric text, and the catch turns each of
            // those into reference ID 1.
            try
            {
                this.Bbox.SpatialReference.ReferenceID = int.Parse(bboxSR);
            }
            catch
            {
                this.Bbox.SpatialReference.ReferenceID = 1;
            }

            if (!string.IsNullOrEmpty(layers))
            {
                this.Layers.Serialization = layers;
            }

            if (!string.IsNullOrEmpty(layerdefs))
            {
                this.Layerdefs.Serialization = layerdefs;
            }

            // Size is "first,second": the first number goes to Weight and the second to Height, so
            // "800,600" gives Weight 800 and Height 600. Extra parts are ignored, and a single
            // value leaves both defaults.
            if (!string.IsNullOrEmpty(size))
            {
                string[] sizeVal = size.Split(',');
                if (sizeVal.Length >= 2)
                {
                    this.ImageFormat.Weight = int.Parse(sizeVal[0]);
                    this.ImageFormat.Height = int.Parse(sizeVal[1]);
                }
            }

            try
            {
                this.ImageFormat.imageSR = int.Parse(imageSR);
            }
            catch
            {
                this.ImageFormat.imageSR = 1;
            }
            if (!string.IsNullOrEmpty(format))
            {
                this.ImageFormat.Format = format;
            }


            // Unlike the other arguments, transparent has no "unset" value, so it always
            // overwrites the default.
            this.ImageFormat.TransParent = transparent;

            // Zero or a negative dpi keeps the default of 96.
            if (dpi > 0)
            {
                this.ImageFormat.DPI = dpi;
            }
            // ExportF's setter parses the text as an ExportEnum name, so f must match a member
            // name exactly.
            if (!string.IsNullOrEmpty(f))
            {
                ExportF = f;
            }
        }


        /// <summary>
        /// Builds fresh child objects and sets the defaults. Both constructors call it first so
        /// that the parsing steps can write into the children.
        /// </summary>
        private void Init()
        {
            this.bbox = new Envelope();
            this.layers = new ExportFilterLayers();
            this.layerdefs = new ExportFilterLayerDefs();
            this.imageFormat = new ImageFormat();

            this.fType = Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum.html;
            this.fType = Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum.image;
            this.ImageFormat.Height = 768;
            this.ImageFormat.Weight = 1024;
            this.ImageFormat.DPI = 96;

            this.ImageFormat.Format = "gif";
            this.ImageFormat.TransParent = false;

        }
        [DataMember]
        public string MapServer
        {
            get { return this.mapServerName; }
            set { this.mapServerName = value; }
        }
        [DataMember]
        public Envelope Bbox
        {
            get { return bbox; }
            set { bbox = value; }
        }
        [DataMember]
        public ExportFilterLayers Layers
        {
            get { return layers; }
            set { layers = value; }
        }
        [DataMember]
        public ExportFilterLayerDefs Layerdefs
        {
            get { return layerdefs; }
            set { layerdefs = value; }
        }
        [DataMember]
        public ImageFormat ImageFormat
        {
            get { return imageFormat; }
            set { imageFormat = value; }
        }
        [DataMember]
        public string ExportF
        {
            // Returns the enum member name, so the value sent equals what the setter accepts.
            get { return this.fType.ToString(); ; }
            // Enum.Parse here is case-sensitive and throws ArgumentException for a name ExportEnum
            // does not define.
            set { this.fType = (Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum)Enum.Parse(typeof(Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum), value); }
        }
    }
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class ExportFilterLayers : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// Filter mode. show, include and visible keep only the listed layers; hide and exclude
        /// drop them (see GetLayerIDs).
        /// </summary>
        private ExportFilterLayersTypes type;

        private enum ExportFilterLayersTypes
        {
            show,
            hide,
            include,
            exclude,
            visible
        }
        /// <summary>
        /// Null means "*", no filter: every layer is drawn. An empty list is treated the same way
        /// by GetLayerIDs.
        /// </summary>
        private List<int> layerLst;

        public ExportFilterLayers()
        {
            this.type = ExportFilterLayersTypes.show;
            this.type = ExportFilterLayersTypes.show;
            this.layerLst = new List<int>();
        }

        /// <summary>
        /// Not a DataMember: the list travels only in its text form, through Serialization.
        /// </summary>
        public List<int> LayerLst
        {
            get { return this.layerLst; }
            set { this.layerLst = value; }
        }

        [DataMember]
        public string Serialization
        {
            // Null list gives "*". Otherwise the result is "mode:ids", for example mode hide with
            // list [2,5] gives "hide:2,5", and an empty list gives "hide:".
            get
            {
                if (this.layerLst == null)
                {
                    return "*";
                }
                string strLayers = "";
                for (int i = 0; i < this.layerLst.Count; i++)
                {
                    strLayers += this.layerLst[i].ToString();
                    if (this.layerLst.Count > 1 && i != this.layerLst.Count - 1)
                    {
                        strLayers += ",";
                    }

                }
                return this.type.ToString() + ":" + strLayers;
            }
            set
            {
                // Empty text or "*" clears the filter by setting the list to null.
                if (string.IsNullOrEmpty(value) || value == "*")
                {
                    this.layerLst = null;
                    return;
                }

                string[] strLayers = value.Split(':');
                // Text without exactly one colon matches no branch, so the mode and list stay as
                // they were.
                if (strLayers.Length == 2)
                {
                    // The mode must be one of the five names in lower case, since Enum.Parse is
                    // case-sensitive here.
                    this.type = (ExportFilterLayersTypes)Enum.Parse(typeof(ExportFilterLayersTypes), strLayers[0]);
                    string[] strLayerLst = strLayers[1].Split(',');
                    if (this.layerLst == null)
                    {
                        this.layerLst = new List<int>();
                    }
                    // Clearing first means each assignment replaces the list rather than appending
                    // to it. "show:" therefore gives mode show with an empty list.
                    this.layerLst.Clear();
                    if (!string.IsNullOrEmpty(strLayers[1]))
                    {
                        for (int i = 0; i < strLayerLst.Length; i++)
                        {
                            this.layerLst.Add(int.Parse(strLayerLst[i]));
                        }
                    }


                }
            }
        }
        /// <summary>
        /// Resolves the filter against the layers the caller passes in. With AllIDs {0,1,2,3},
        /// "show:1,3,7" returns {1,3} and "hide:1" returns {0,2,3}. Returns null when the set has
        /// no layers.
        /// </summary>
        public int[] GetLayerIDs(FeatureLayers layers)
        {
            if (layers.Layers == null || layers.Layers.Count < 1)
            {
                return null;
            }

            if (this.layerLst == null || this.layerLst.Count < 1)
            {
                // With no IDs listed, the filter lets every layer through, whatever the mode.
                return layers.AllIDs();
            }

            if (this.type == ExportFilterLayersTypes.show && this.layerLst.Count < 1)
            {
                return layers.AllIDs();
            }
            else if (this.type == ExportFilterLayersTypes.show || this.type == ExportFilterLayersTypes.include || this.type == ExportFilterLayersTypes.visible)
            {
                //权限图层
                List<int> authVisLayIDList = new List<int>(layers.AllIDs());
                if (authVisLayIDList == null || authVisLayIDList.Count < 1)
                {
                    return null;
                }
                // Intersect keeps the order of AllIDs and drops duplicates, so listed IDs that are
                // not in the set, like 7 above, disappear.
                return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Intersect(authVisLayIDList, this.layerLst));
            }
            else if (this.type == ExportFilterLayersTypes.hide || this.type == ExportFilterLayersTypes.exclude)
            {
                List<int> allLayerIDs = new List<int>(layers.AllIDs());
                if (allLayerIDs == null || allLayerIDs.Count < 1)
                {
                    return null;
                }
                // Except also removes duplicates from the result, and IDs in the list that are not
                // in the set have no effect.
                return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Except(allLayerIDs, this.layerLst));
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Maps each ID from GetLayerIDs to its FeatureName through GetFeatureByID, keeping the
        /// same order. Returns null rather than an empty array when no layer remains.
        /// </summary>
        public string[] GetLayerNames(FeatureLayers layers)
        {
            int[] visLayerIDs = this.GetLayerIDs(layers);
            if (visLayerIDs == null)
            {
                return null;
            }
            List<int> visLayerLst = new List<int>(visLayerIDs);
            if (visLayerLst == null || visLayerLst.Count < 1)
            {
                return null;
            }

            List<string> layerNameLst = new List<string>();
            for (int i = 0; i < visLayerLst.Count; i++)
            {
                layerNameLst.Add(layers.GetFeatureByID(visLayerLst[i]).FeatureName);
            }
            return layerNameLst.ToArray();
        }
    }
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class ExportFilterLayerDefs : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// Maps a layer key to its definition text, both held as plain strings.
        /// </summary>
        private Dictionary<string, string> filterConDic;

        public ExportFilterLayerDefs()
        {
            this.filterConDic = new Dictionary<string, string>();
        }

        [DataMember]
        public string Serialization
        {
            // Produces "key:value;key:value". The trailing ';' is cut only when the text is longer
            // than two characters, after which the result is the pairs joined by ';'.
            get
            {
                string strFiltercons = "";
                foreach (KeyValuePair<string, string> item in this.filterConDic)
                {
                    strFiltercons += item.Key + ":" + item.Value;
                    strFiltercons += ";";
                }
                if (strFiltercons.Length > 2)
                {
                    strFiltercons = strFiltercons.Substring(0, strFiltercons.Length - 1);
                }
                return strFiltercons;
            }
            set
            {
                // Splitting on ';', ',' and ':' together turns the text into alternating keys and
                // values. "0:NAME='A';1:POP>5" gives 0 → NAME='A' and 1 → POP>5. A value holding
                // any of these characters is split as well.
                string[] strVals = value.Split(new char[]{';', ',', ':'});
                if (this.filterConDic == null)
                {
                    this.filterConDic = new Dictionary<string, string>();
                }
                this.filterConDic.Clear();
                // Stepping by two reads key/value pairs. With an odd count of parts the last part
                // has no partner and is skipped.
                for (int i = 0; i < strVals.Length - 1; i += 2)
                {
                    if(i+1>=strVals.Length)
                    {
                        continue;
                    }
                    // Dictionary.Add throws ArgumentException when the same key appears twice in
                    // the text.
                    this.filterConDic.Add(strVals[i], strVals[i + 1]);
                }
            }
        }
    }
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Papersize : IExtensibleDataObject
    {
        /// <summary>
        /// Parses "width,height", for example "210,297" gives Width 210 and Height 297. At least
        /// two numeric parts are needed.
        /// </summary>
        public Papersize(string papersize)
        {
            string[] strpapersize = papersize.Split(',');
            this.Width=double.Parse(strpapersize[0]);
            this.Height = double.Parse(strpapersize[1]);
        }
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember]
        public double Height{get;set;}
        [DataMember]
        public double Width{get;set;}
    }
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Screensize : IExtensibleDataObject
    {
        public Screensize(string screensize)
        {
            // Text without a comma, or null or empty text, gives a size of 0 by 0.
            if (!string.IsNullOrEmpty(screensize) && screensize.Contains(","))
            {
                string[] strscreensize = screensize.Split(',');
                this.Width = double.Parse(strscreensize[0]);
                this.Height = double.Parse(strscreensize[1]);
            }
            else
            {
                this.Width = 0;
                this.Height = 0;
            }
        }
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember]
        public double Height { get; set; }
        [DataMember]
        public double Width { get; set; }
    }
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Imgsize : IExtensibleDataObject
    {
        public Imgsize(string imgsize)
        {
            // Same format as Screensize: "width,height", or 0 by 0 when there is no comma.
            if (!string.IsNullOrEmpty(imgsize) && imgsize.Contains(","))
            {
                string[] strimgsize = imgsize.Split(',');
                this.Width = double.Parse(strimgsize[0]);
                this.Height = double.Parse(strimgsize[1]);
            }
            else
            {
                this.Width = 0;
                this.Height = 0;
            }
        }
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember]
        public double Height { get; set; }
        [DataMember]
        public double Width { get; set; }
    }
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Pageedge : IExtensibleDataObject
    {
        /// <summary>
        /// The order is "left,bottom,right,top", so "1,2,3,4" gives left 1, bottom 2, right 3 and
        /// top 4.
        /// </summary>
        public Pageedge(string pageedge)
        {
            string[] strpageedge = pageedge.Split(',');
            this.left = double.Parse(strpageedge[0]);
            this.bottom = double.Parse(strpageedge[1]);
            this.right = double.Parse(strpageedge[2]);
            this.top = double.Parse(strpageedge[3]);
        }
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public double left { get; set; }
         [DataMember]
        public double bottom { get; set; }
         [DataMember]
        public double right { get; set; }
         [DataMember]
        public double top { get; set; }
    }
     [DataContract(Namespace = "http://www.gisvendor.example/civ")]
     public class Pagescale : IExtensibleDataObject
     {
         /// <summary>
         /// Accepts three forms: "full" sets type to "full" and all numbers to 0.
         /// "userdefinedsize:w,h" fills width and height. Any other "name:number" keeps the name as
         /// type and the number as scale. For example "scale:500" gives type "scale" and scale 500.
         /// </summary>
         public Pagescale(string pagescale)
         {
             //完整比例
             if (pagescale == "full")
             {
                 this.type = pagescale;
                 this.height = 0;
                 this.width = 0;
                 this.scale = 0;
             }
             else
             {
                 string[] strpagescale = pagescale.Split(':');
                 //用户定义大小
                 if (strpagescale[0] == "userdefinedsize")
                 {
                     this.type = strpagescale[0];
                     this.width = double.Parse(strpagescale[1].Split(',')[0]);
                     this.height = double.Parse(strpagescale[1].Split(',')[1]);
                     this.scale = 0;
                 }
                 else
                 {
                     this.type = strpagescale[0];
                     this.scale = double.Parse(strpagescale[1]);
                     this.width = 0;
                     this.height = 0;
                 }
             }

         }
         public ExtensionDataObject ExtensionData { get; set; }
         [DataMember]
         public string type{get;set;}
         [DataMember]
         public double width{get;set;}
         [DataMember]
         public double height{get;set;}
         [DataMember]
         public double scale{get;set;}
     }
  }
