/*
 * Carries the parameters of a map export or print request as a data contract, built either from
 * raw request strings or by copying another request. The string constructor parses the numeric
 * fields and decodes the packed tile-server string into a list of http URLs. It builds the
 * geometry filter only when a geometry is given, and loads the layer filter only when a layers
 * string is given. The copy constructor keeps most settings but resets paper size, page edge and
 * print type. The export kind is held as an enum and exchanged as its name through Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Newtonsoft.Json;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://maps.example/civ")]
    public class DownloadInputCon : IExtensibleDataObject
    {
        /// <summary>
        /// Holds members of incoming messages that this contract does not declare, so they survive
        /// a round trip through the data contract serializer.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Backing value for Type; it has no DataMember of its own, so it travels only as the enum
        /// name.
        /// </summary>
        private Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum fType;

        /// <summary>
        /// 是否快速输出
        /// </summary>
        public bool bRapidOut { get; set; }
        /// <summary>
        /// 分类字段
        /// </summary>
        public string classificationField { get; set; }

        /// <summary>
        /// Int16.Parse and Double.Parse below throw on a null or non-numeric direction, paperscale,
        /// printtype or dScale, so callers must pass these as number strings, e.g. "0" or "1.5".
        /// </summary>
        public DownloadInputCon(string mapServerName, string geometryType, string geometry, int bboxSR, string direction, string layers, string papersize, string pageedge,
            string paperscale, int printSR, int dpi, string printtype, string dScale, bool isUnzip, string format, string tempvar, string tileserverurl,
            string screensize, string imgsize, string framevar, Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum f, bool brapidout, string classificationField)
        {
            this.mapServerName = mapServerName;
            // Without both a geometry type and a geometry string the geometry filter stays null.
            if (!string.IsNullOrEmpty(geometryType)
                && !string.IsNullOrEmpty(geometry))
            {
                // bboxSR is passed both as a number and as its text form.
                this.geometry = new Filter_Con_Geom(geometryType, geometry, bboxSR, bboxSR.ToString(), 0d);
            }
            this.direction = Int16.Parse(direction);
            // The layer filter always exists; an empty layers string leaves it at its default
            // content instead of null.
            this.layers = new ExportFilterLayers();
            if (!string.IsNullOrEmpty(layers))
            {
                // The raw layers string is handed unchanged to the filter's Serialization setter.
                this.layers.Serialization = layers;
            }
            this.papersize = new Papersize(papersize);
            this.pageedge = new Pageedge(pageedge);
            this.pagescale = Double.Parse(paperscale);
            this.printSR = printSR;
            this.dpi = dpi;
            this.printtype = Int16.Parse(printtype);
            this.dScale = Double.Parse(dScale);
            this.isUnzip = isUnzip;
            this.format = format;
            this.tempvar = tempvar;
            this.frameVar = framevar;
            // Created before decoding so the list is never null, even when no tile server is
            // given.
            this.tileServerUrl = new List<string>();
            this.bRapidOut = brapidout;
            this.classificationField = classificationField;
            if (!string.IsNullOrEmpty(tileserverurl))
            {
                if (tileserverurl.Contains("||||"))
                {
                    tileserverurl = tileserverurl.Replace("||||", "/");
                    string[] tile = tileserverurl.Split('/');
                    foreach (var item in tile)
                    {
                        this.tileServerUrl.Add("http://" + item.Replace("|123|", "/"));
                    }
                }
                else
                {
                    this.tileServerUrl.Add("http://" + tileserverurl.Replace("|123|", "/"));
                }

                // Screen and image sizes are read from their strings only when tile servers are
                // given; otherwise both are built from empty strings.
                this.screenSize = new Screensize(screensize);
                this.imgSize = new Imgsize(imgsize);
            }
            else
            {
                this.screenSize = new Screensize("");
                this.imgSize = new Imgsize("");
            }

            // Stored as the enum value directly, whereas the copy constructor goes through the
            // Type name.
            this.fType = f;
        }

        /// <summary>
        /// Builds a variant of an existing request: paper size becomes "0,0", page edge "0,0,0,0"
        /// and print type 1, while the other settings are carried over. The tile URL list is the
        /// same list object as in con, so a change through either request shows in both.
        /// </summary>
        public DownloadInputCon(DownloadInputCon con)
        {
            // Throws a NullReferenceException when con has no map server name.
            this.mapServerName = con.mapServerName.Clone().ToString();
            this.geometry = con.geometry;
            this.direction = con.direction;
            this.layers = con.layers;
            this.papersize = new Papersize("0,0");
            this.pageedge = new Pageedge("0,0,0,0");
            this.pagescale = con.pagescale;
            this.printSR = con.printSR;
            this.dpi = con.dpi;
            this.printtype = (short)1;
            this.dScale = con.dScale;
            this.isUnzip = con.isUnzip;
            this.format = con.format;
            this.tempvar = con.tempvar;
            this.tileServerUrl = con.tileServerUrl;
            this.screenSize = con.screenSize;
            this.imgSize = con.imgSize;
            // Goes through the Type string, which turns the enum into its name and parses it back.
            this.Type = con.Type;
            this.frameVar = con.frameVar;
            this.bRapidOut = con.bRapidOut;
            this.classificationField = con.classificationField;
        }

        [DataMember]
        public string mapServerName { get; set; }

        [DataMember]
        public Filter_Con_Geom geometry { get; set; }

        [DataMember]
        public short direction { get; set; }

        [DataMember]
        public ExportFilterLayers layers { get; set; }

        [DataMember]
        public Papersize papersize { get; set; }

        [DataMember]
        public Pageedge pageedge { get; set; }

        [DataMember]
        public double pagescale { get; set; }

        [DataMember]
        public int printSR { get; set; }

        [DataMember]
        public int dpi { get; set; }

        [DataMember]
        public short printtype { get; set; }

        [DataMember]
        public double dScale { get; set; }

        [DataMember]
        public bool isUnzip { get; set; }

        [DataMember]
        public string format { get; set; }

        [DataMember]
        public string tempvar { get; set; }

        [DataMember]
        public List<string> tileServerUrl { get; set; }

        [DataMember]
        public Screensize screenSize { get; set; }

        /// <summary>
        /// imgSize, frameVar, bRapidOut and classificationField carry no DataMember, so the data
        /// contract serializer leaves them out.
        /// </summary>
        public Imgsize imgSize { get; set; }

        [DataMember]
        public string Type
        {
            get
            {
                return this.fType.ToString();
            }
            set
            {
                // Enum.Parse here is case-sensitive and throws ArgumentException for a name that
                // is not an ExportEnum member.
                this.fType = (Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum)Enum.Parse(typeof(Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum), value, false);
            }
        }
        public string frameVar { get; set; }
    }
}
