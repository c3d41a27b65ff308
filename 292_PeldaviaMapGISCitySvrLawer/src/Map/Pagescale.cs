/*
 * Parses a page-frame description into a frame type plus either a width and height or a scale, and
 * leaves the unused numbers at 0.
 */
using System;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Pagescale:IExtensibleDataObject
    {
        public Pagescale(string pagescale)
        {
            // Only the exact text "full" takes this branch, and every number is set to 0.
            if (pagescale == "full")
            {
                this.type = pagescale;
                this.height = 0;
                this.width = 0;
                this.scale = 0;
            }
            else
            {
                // The text before the first ':' is the type; a string with no ':' has no second
                // part and throws IndexOutOfRangeException.
                string[] str = pagescale.Split(':');
                if (str[0] == "userdefinedsize")
                {
                    this.type = str[0];
                    // "userdefinedsize:210,297" gives width 210 and height 297, with scale 0.
                    this.width = double.Parse(str[1].Split(',')[0]);
                    this.height = double.Parse(str[1].Split(',')[1]);
                    this.scale = 0;
                }
                else
                {
                    this.type = str[0];
                    // Any other type takes a single number: "fixed:5000" gives type fixed and
                    // scale 5000, with width and height 0.
                    this.scale = double.Parse(str[1]);
                    this.width = 0;
                    this.height = 0;
                }
            }
        }
        /// <summary>
        /// 图框类型，full为满图
        /// </summary>
        [DataMember]
        public string type
        {
            get;
            set;
        }
        /// <summary>
        /// 图框宽
        /// </summary>
        [DataMember]
        public double width
        {
            get;
            set;
        }
        /// <summary>
        /// 图框高
        /// </summary>
        [DataMember]
        public double height
        {
            get;
            set;
        }
        /// <summary>
        /// 比例尺
        /// </summary>
        [DataMember]
        public double scale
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
