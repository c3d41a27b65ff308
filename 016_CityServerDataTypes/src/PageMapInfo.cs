/*
 * Holds the page layout for printing a map: paper size in pixels, the map frame's position and
 * size, the extent shown, the dpi and a virtual paper size. The members have no Order, so
 * DataContractSerializer writes them alphabetically.
 */
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class PageMapInfo
    {
        [DataMember]
        public int paperPixWidth { get; set; }
        [DataMember]
        public int paperPixHeight { get; set; }
        [DataMember]
        public int top { get; set; }
        [DataMember]
        public int left { get; set; }
        [DataMember]
        public int width { get; set; }
        [DataMember]
        public int height { get; set; }
        [DataMember]
        public Extent extent { get; set; }
        [DataMember]
        public double dpi { get; set; }

        [DataMember]
        public int virtualPaperPixWidth { get; set; }
        [DataMember]
        public int virtualPaperPixHeight { get; set; }
    }
}
