/*
 * Holds a screen width and height parsed from a "width,height" string, exposed as serialized
 * doubles.
 */
using System;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// 默认值：(0,0)
    /// </summary>
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Screensize:IExtensibleDataObject
    {
        public Screensize(string screensize)
        {
            // Null, empty or comma-free input gives the documented (0,0); "1920,1080" gives Width
            // 1920 and Height 1080, and only the first two parts are read.
            if (!string.IsNullOrEmpty(screensize) && screensize.Contains(","))
            {
                string[] str = screensize.Split(',');
                this.Width = double.Parse(str[0]);
                this.Height = double.Parse(str[1]);
            }
            else
            {
                this.Width = 0;
                this.Height = 0;
            }
        }
        /// <summary>
        /// 屏幕高
        /// </summary>
        [DataMember]
        public double Height
        {
            get;
            set;
        }
        /// <summary>
        /// 屏幕宽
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
