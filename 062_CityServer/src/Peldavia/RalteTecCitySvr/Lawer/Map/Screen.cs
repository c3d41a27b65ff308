/*
 * Carries a screen's width, height and DPI as a serializable data contract, with plain fields
 * behind each property.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://contracts.example/civ")]
    public class Screen : IExtensibleDataObject
    {
        int width;
        int height;
        int dpi;

        /// <summary>
        /// Holds members the contract doesn't declare, so they survive a deserialize-then-serialize
        /// round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        /// <summary>
        /// Orders 0–2 fix element sequence: Width, Height, DPI.
        /// </summary>
        [DataMember(Order = 0)]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        [DataMember(Order = 1)]
        public int Height
        {
            get { return height; }
            set { height=value; }
        }

        [DataMember(Order = 2)]
        public int DPI
        {
            get { return dpi; }
            set { dpi = value; }
        }
    }
}
