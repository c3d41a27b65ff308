/*
 * Holds a paper width and height parsed from a "width,height" string and exposed as serialized
 * doubles.
 */
using System;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Papersize:IExtensibleDataObject
    {
        public Papersize(string papersize)
        {
            // "297,210" gives Width 297 and Height 210; unlike Imgsize there is no fallback, so
            // missing or non-numeric parts throw.
            string[] str = papersize.Split(',');
            this.Width = double.Parse(str[0]);
            this.Height = double.Parse(str[1]);
        }
        /// <summary>
        /// 图纸高
        /// </summary>
        [DataMember]
        public double Height
        {
            get;
            set;
        }
        /// <summary>
        /// 图纸宽
        /// </summary>
        [DataMember]
        public double Width
        {
            get;
            set;
        }
    #region  IExtensibleDataObject 成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

    #endregion
}
}
