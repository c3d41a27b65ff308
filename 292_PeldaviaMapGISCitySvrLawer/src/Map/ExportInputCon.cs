/*
 * Carries the parameters of a map export request: map server, extent, layer filter, per-layer
 * definitions, image settings and output type. The string constructor takes the raw request values
 * and starts from the defaults set in Init. It overwrites each default only when the matching
 * input is present. Layers and layerdefs text is handed to the Serialization setters of
 * ExportFilterLayers and ExportFilterLayerDefs.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Drawing.Imaging;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class ExportInputCon:IExtensibleDataObject
    {
        #region 私有字段
        private Envelope bbox = null;
        private ExportFilterLayers layers = null;
        private ExportFilterLayerDefs layerdefs = null;
        private string mapServerName;
        private ImageFormat imageFormat;
        private ExportEnum fType;
        #endregion

        #region 构造函数
        public ExportInputCon()
        {
            // The data-contract serializer does not run constructors, so only instances built in
            // code get the Init defaults.
            Init();
        }
        public ExportInputCon(string mapServerName, string bbox,
            string bboxSR, string layers, string layerdefs, string size, string imageSR, string format, bool transparent, int dpi, string f)
        {
            Init();
            if (!string.IsNullOrEmpty(mapServerName))
            {
                this.MapServer = mapServerName;
            }
            if (!string.IsNullOrEmpty(bbox))
            {
                // Expects "xmin,ymin,xmax,ymax", for example "0,0,100,50"; an empty part keeps the
                // Envelope's own value, and fewer than four parts throws IndexOutOfRangeException.
                string[] boxstr = bbox.Split(',');
                for (int i = 0; i < 4; i++)
                {
                    if (i == 0 && !string.IsNullOrEmpty(boxstr[0]))
                    {
                        this.Bbox.XMin = Double.Parse(boxstr[0]);
                    }
                    if (i == 1 && !string.IsNullOrEmpty(boxstr[1]))
                    {
                        this.Bbox.YMin = Double.Parse(boxstr[1]);
                    }
                    if (i == 2 && !string.IsNullOrEmpty(boxstr[2]))
                    {
                        this.Bbox.XMax = Double.Parse(boxstr[2]);
                    }
                    if (i == 3 && !string.IsNullOrEmpty(boxstr[3]))
                    {
                        this.Bbox.YMax = Double.Parse(boxstr[3]);
                    }
                }
            }
            try
            {
                // A null, empty or non-numeric bboxSR falls through to the catch and becomes 1.
                this.Bbox.SpatialReference.ReferenceID = Int32.Parse(bboxSR);
            }
            catch
            {
                this.Bbox.SpatialReference.ReferenceID = 1;
            }
            if (!string.IsNullOrEmpty(layers))
            {
                // Text such as "show:1,2" is parsed by ExportFilterLayers into a mode and a list
                // of IDs.
                this.Layers.Serialization = layers;
            }
            if (!string.IsNullOrEmpty(layerdefs))
            {
                this.Layerdefs.Serialization = layerdefs;
            }
            if (!string.IsNullOrEmpty(size))
            {
                // Read as "width,height": "800,600" gives Weight 800 and Height 600, while a
                // single value keeps the 1024 by 768 default.
                string[] sizestr = size.Split(',');
                if (sizestr.Length >= 2)
                {
                    this.ImageFormat.Weight = Int32.Parse(sizestr[0]);
                    this.ImageFormat.Height = Int32.Parse(sizestr[1]);
                }
            }
            try
            {
                // Uses the same fallback as bboxSR, so unparseable or missing text gives 1.
                this.ImageFormat.imageSR = Int32.Parse(imageSR);
            }
            catch
            {
                this.ImageFormat.imageSR = 1;
            }
            if (!string.IsNullOrEmpty(format))
            {
                // Must match a formatEnum name exactly, including case, or Enum.Parse throws.
                this.ImageFormat.Format = format;
            }
            this.ImageFormat.TransParent = transparent;
            // Zero or a negative value keeps the default of 96.
            if (dpi > 0)
            {
                this.ImageFormat.DPI = dpi;
            }
            if (!string.IsNullOrEmpty(f))
            {
                // Parsed case-sensitively into ExportEnum and replaces the image default.
                this.ExportF = f;
            }
        }

        /// <summary>
        /// Creates every member object before setting ImageFormat values, because those assignments
        /// go through the new imageFormat; the defaults are an opaque 1024 by 768 gif at 96 dpi
        /// with output type image.
        /// </summary>
        private void Init()
        {
            bbox = new Envelope();
            layers = new ExportFilterLayers();
            layerdefs = new ExportFilterLayerDefs();
            imageFormat = new ImageFormat();
            fType =ExportEnum.html;
            fType = ExportEnum.image;
            this.ImageFormat.Height = 768;
            this.ImageFormat.Weight = 1024;
            this.ImageFormat.DPI = 96;
            this.ImageFormat.Format = "gif";
            this.ImageFormat.TransParent = false;
        }
        #endregion

        #region 属性
        [DataMember]
        public string MapServer
        {
            get { return mapServerName; }
            set { mapServerName = value; }
        }

        /// <summary>
        /// 输出图像的矩形范围
        /// </summary>
        [DataMember]
        public Envelope Bbox
        {
            get { return bbox; }
            set { bbox = value; }
        }
        /// <summary>
        /// 地图服务中要显示的图层的列表serialization 的序列化
        /// </summary>
        [DataMember]
        public ExportFilterLayers Layers
        {
            get { return layers; }
            set { layers = value; }
        }

        /// <summary>
        /// 图层id和图层定义表达式对应关系的序列化,格式：0:name like "%王%"; 1:type = "医院"; 3:type = "机场"
        /// </summary>
        [DataMember]
        public ExportFilterLayerDefs Layerdefs
        {
            get { return layerdefs; }
            set { layerdefs = value; }
        }
        /// <summary>
        /// 输出图片尺寸（宽度和高度）,当格式为png32时将利用屏幕显示的最高分辨率实现地图的渲染，矩形范围bbox的宽高比应与size的宽高比一致
        /// </summary>
        [DataMember]
        public ImageFormat ImageFormat
        {
            get { return imageFormat; }
            set { imageFormat = value; }
        }
        /// <summary>
        /// 输出类型
        /// </summary>
        [DataMember]
        public string ExportF
        {
            // Stored as ExportEnum and exchanged as its name, so setting a name that is not in the
            // enum throws.
            get { return fType.ToString(); }
            set { fType = (ExportEnum)Enum.Parse(typeof(ExportEnum), value, false); }
        }
        #endregion

        #region  IExtensibleDataObject 成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Has no DataMember attribute, so the data-contract serializer ignores it; nothing in this
        /// class sets it.
        /// </summary>
        public string dynamicAnnotationLayers;
    }
}
