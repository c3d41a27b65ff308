/*
 * Collects the parameters of a map download or print request into a data contract. The main
 * constructor takes raw request strings and parses them. Numbers go through short.Parse and
 * double.Parse. The geometry filter is built only when both geometry inputs are present, and the
 * tile server string is decoded into a list of URLs. The copy constructor builds a second request
 * from an existing one; it shares most reference members, resets the page layout to zero values
 * and sets printtype to 1. Type reads and writes the private fType enum as its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// 下载请求实体类
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class DownloadInputCon : IExtensibleDataObject
    {
        /// <summary>
        /// Keeps members that incoming data carries but this contract does not declare, so they
        /// survive a round trip through DataContractSerializer.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// Backs the Type property; it is not a data member itself, so only its name travels on the
        /// wire.
        /// </summary>
        ExportEnum fType = ExportEnum.html;
        /// <summary>
        /// bRapidOut, classificationField, imgSize and frameVar carry no DataMember attribute, so
        /// DataContractSerializer neither writes nor reads them.
        /// </summary>
        public bool bRapidOut { get; set; }
        public string classificationField { get; set; }

        /// <summary>
        /// direction, paperscale, printtype and dScale must be numbers in the current culture's
        /// format, because short.Parse and double.Parse throw ArgumentNullException or
        /// FormatException on null, empty or non-numeric text, and then no instance is returned.
        /// </summary>
        public DownloadInputCon(string mapServerName, string geometryType, string geometry,
            int bboxSR, string direction, string layers,                        
            string papersize, string pageedge, string paperscale, int printSR, 
            int dpi, string printtype, string dScale, bool isUnzip,string format,
            string tempvar, string tileserverurl, string screensize, string imgsize,
            string framevar, ExportEnum f, bool brapidout, string classificationField)
        {
            // geometry stays null unless both geometryType and geometry are non-empty; bboxSR is
            // passed both as a number and as its decimal string.
            this.mapServerName = mapServerName;
            //几何查询范围
            if (!string.IsNullOrEmpty(geometryType) && !string.IsNullOrEmpty(geometry))
                this.geometry = new Filter_Con_Geom(geometryType, geometry, bboxSR,bboxSR.ToString(),0);
            //方向
            this.direction = short.Parse(direction);
            //要素操作图层srrayOfLayers
            this.layers = new ExportFilterLayers();
            // layers is always a non-null ExportFilterLayers; its Serialization string is assigned
            // only for non-empty input, and otherwise the freshly constructed instance is kept as
            // is.
            if (!string.IsNullOrEmpty(layers))
            {
                this.layers.Serialization = layers;
            }
            
            //页面信息
            this.papersize = new Papersize(papersize); ;
            this.pageedge = new Pageedge(pageedge);
            this.pagescale = double.Parse(paperscale);

            //输出设备精度
            this.printSR = printSR;
            this.dpi = dpi;
            this.printtype = short.Parse(printtype);
            //屏幕分辨率
            this.dScale = double.Parse(dScale);
            //是否压缩
            this.isUnzip = isUnzip;
            //图片输出格式
            this.format = format;
            //临时对象外观编辑
            this.tempvar = tempvar;
            this.frameVar = framevar;

            // The list is created before decoding, so tileServerUrl is empty, never null, when no
            // tile server string is given.
            this.tileServerUrl = new List<string>();
            bRapidOut = brapidout;

            this.classificationField = classificationField;

            if (!string.IsNullOrEmpty(tileserverurl))
            {
                if (tileserverurl.Contains("||||"))
                {
                    tileserverurl = tileserverurl.Replace("||||", "/");
                    string[] tileArray = tileserverurl.Split('/');
                    foreach(var var in tileArray)
                    {
                        this.tileServerUrl.Add("http://" + var.Replace("|123|", "/"));
                    }
                }
                else
                {
                    this.tileServerUrl.Add("http://" + tileserverurl.Replace("|123|", "/"));
                }
                // Screen and image sizes are parsed from their strings only when a tile server is
                // given; otherwise both are built from an empty string.
                this.screenSize = new Screensize(screensize);
                this.imgSize = new Imgsize(imgsize);
            }
            else
            {
                this.screenSize = new Screensize("");
                this.imgSize = new Imgsize("");
            }
            // Only the last of these assignments takes effect, so the caller's f decides Type.
            fType = ExportEnum.html;
            fType = ExportEnum.json;
            fType = f;
        }

        /// <summary>
        /// mapServerName must be non-null because Clone() is called on it. geometry, layers,
        /// tileServerUrl, screenSize and imgSize refer to the same objects as the source, so adding
        /// to one request's tile list changes the other's.
        /// </summary>
        public DownloadInputCon(DownloadInputCon con)
        {
            this.mapServerName = con.mapServerName.Clone().ToString();
            this.geometry =con.geometry;
            //方向
            this.direction = con.direction;
            //要素操作图层srrayOfLayers
            this.layers = con.layers;
            //页面信息
            this.papersize = new Papersize("0,0"); ;
            // Paper size and page edges are rebuilt from zero strings rather than copied, and
            // printtype is set to 1 instead of taken from the source.
            this.pageedge = new Pageedge("0,0,0,0");
            this.pagescale = (con.pagescale);
            //输出设备精度
            this.printSR = con.printSR;
            this.dpi = con.dpi;
            this.printtype = 1;
            //屏幕分辨率
            this.dScale = con.dScale;
            //是否压缩
            this.isUnzip = con.isUnzip;
            //图片输出格式
            this.format = con.format;
            //临时对象外观编辑
            this.tempvar = con.tempvar;
            //TileServer对象集合
            this.tileServerUrl = con.tileServerUrl;
            //屏幕设备大小
            this.screenSize = con.screenSize;
            this.imgSize = con.imgSize;
            // Type is copied through its string form, which parses back to the same enum value.
            this.Type = con.Type;
            this.frameVar = con.frameVar;
            this.bRapidOut = con.bRapidOut;

            this.classificationField = con.classificationField;
        }

         #region 字段 属性列表

        /// <summary>
        ///  地图服务名称
        ///  例："example"
        /// </summary>
        [DataMember]
        public String mapServerName { get; set; }

        /// <summary>
        /// 每一个输出几何查询的匹配
        /// </summary>
        [DataMember]
        public Filter_Con_Geom geometry { get; set; }

        /// <summary>
        /// 下载方向
        /// 0：文档——纵向（DATA_PORT）
        /// 1：文档——横向（DATA_LAND）
        /// </summary>
        [DataMember]
        public short direction { get; set; }

        /// <summary>
        /// 每个输出的过滤图层结构
        /// </summary>
        [DataMember]
        public ExportFilterLayers layers { get; set; }

        /// <summary>
        /// 输出页面的大小
        /// </summary>
        [DataMember]
        public Papersize papersize { get; set; }

        /// <summary>
        /// 页边
        /// </summary>
        [DataMember]
        public Pageedge pageedge { get; set; }

        /// <summary>
        /// 输出比例尺
        /// </summary>
        [DataMember]
        public double pagescale { get; set; }

        /// <summary>
        /// 输出页面
        /// </summary>
        [DataMember]
        public int printSR { get; set; }

        /// <summary>
        ///  输出设备精度
        /// </summary>
        [DataMember]
        public int dpi { get; set; }

        /// <summary>
        /// 除输出ZMG外为1；输出ZMG时为0；
        /// </summary>
        [DataMember]
        public short printtype { get; set; }

        /// <summary>
        /// 屏幕分辨率
        /// </summary>
        [DataMember]
        public double dScale { get; set; }

        /// <summary>
        /// 压缩
        /// </summary>
        [DataMember]
        public bool isUnzip { get; set; }

        /// <summary>
        /// 图片输出格式
        /// </summary>
        [DataMember]
        public string format { get; set; }

        /// <summary>
        /// 临时对象外观编辑
        /// </summary>
        [DataMember]
        public string tempvar { get; set; }

        /// <summary>
        /// TileServer对象集合
        /// </summary>
        [DataMember]
        public List<string> tileServerUrl { get; set; }

        /// <summary>
        /// 屏幕设备大小
        /// </summary>
        [DataMember]
        public Screensize screenSize { get; set; }

        /// <summary>
        /// 输出影像
        /// </summary>
        public Imgsize imgSize { get; set; }

        /// <summary>
        /// 输出文件类型 html,json,zip
        /// </summary>
        [DataMember]
        public String Type
        {
            get
            {
                return fType.ToString();
            }
            set
            {
                // Enum.Parse here is case-sensitive. It throws ArgumentException for a name
                // ExportEnum lacks and ArgumentNullException for null.
                fType = (ExportEnum)Enum.Parse(typeof(ExportEnum), value);
            }
        }


        /// <summary>
        ///  图框编辑信息
        /// </summary>
        public String frameVar { get; set; }
         #endregion
    }

}
