/*
 * Holds an image width and height parsed from text such as "800,600", exposed as two serialized
 * doubles.
 */
using System;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Imgsize:IExtensibleDataObject
    {
        public Imgsize(string imgsize)
        {
            // Null or empty input, or input without a comma, sets both sides to 0; otherwise only
            // the first two parts are read, and "800," throws in double.Parse.
            if (!string.IsNullOrEmpty(imgsize) && imgsize.Contains(","))
            {
                string[] str = imgsize.Split(',');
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
        /// 图片高
        /// </summary>
        [DataMember]
        public double Height
        {
            get;
            set;
        }
        /// <summary>
        /// 图片宽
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
