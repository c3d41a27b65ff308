/*
 * Holds one level of detail for tiled maps: a level number, its resolution, its scale and a second
 * level number called slevel. The DataMember attributes fix the wire names and the order level,
 * resolution, scale, slevel. ExtensionData keeps members this contract does not define, so they
 * survive a read and write round trip.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.Lawer.Tile
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class LodInfo : IExtensibleDataObject
    {
        private int levelno;
        private double Resolution;
        private double Scale;
        private int slevelno;
        public ExtensionDataObject ExtensionData { get; set; }
        public LodInfo()
        {
        }
        /// <summary>
        /// Sent as "level", not "Level", through the Name setting.
        /// </summary>
        [DataMember(Order = 0, Name = "level")]
        public int Level
        {
            get
            {
                return levelno;
            }
            set
            {
                levelno = value;
            }
        }
        [DataMember(Order = 1)]
        public double resolution
        {
            get
            {
                return Resolution;
            }
            set
            {
                Resolution = value;
            }
        }
        [DataMember(Order = 2)]
        public double scale
        {
            get
            {
                return Scale;
            }
            set
            {
                Scale = value;
            }
        }
        //层级显示
        [DataMember(Order = 3, Name = "slevel")]
        public int SLevel
        {
            get
            {
                return slevelno;
            }
            set
            {
                slevelno = value;
            }
        }
    }
}
