/*
 * A named pixel size with a box string, whose ToString gives the rounded size as "width,height".
 */
using System;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class pxSize
    {
        [DataMember] public Double width { get; set; }
        [DataMember] public Double height { get; set; }
        [DataMember] public string box { get; set; }
        [DataMember] public string name { get; set; }

        public override string ToString()
        {
            // Convert.ToInt32 rounds half to even, so width 1024.6 and height 768.5 give
            // "1025,768"; values beyond int range throw OverflowException.
            int w = Convert.ToInt32(width);
            int h = Convert.ToInt32(height);
            return w.ToString() + "," + h.ToString();
        }
    }
}
