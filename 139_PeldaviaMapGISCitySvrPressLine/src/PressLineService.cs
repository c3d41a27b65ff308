/*
 * Defines the serializable result of a stream query: a StreamResult holds a list of
 * StreamResultItem entries, each carrying one Geometry. The data contract serializer writes them
 * under the member names results and geometry.
 */
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.PressLine
{
    // The Lawer's Geometry, not the namespace Peldavia.MapGISCitySvr.Geometry (122) that the one assembly also holds.
    using Geometry = Peldavia.MapGISCitySvr.Lawer.Base.Geometry;
    [DataContract]
    public class StreamResult
    {
        private List<StreamResultItem> itemList = new List<StreamResultItem>();

        [DataMember(Order = 0, Name = "results")]
        public StreamResultItem[] results
        {
            get
            {
                // Returns a new array on each read, so changing that array does not change the
                // stored list.
                return itemList.ToArray();
            }
            set
            {
                // Copies the incoming array into a new list; a null array makes the List
                // constructor throw ArgumentNullException.
                itemList = new List<StreamResultItem>(value);
            }
        }

    }

    [DataContract]
    public class StreamResultItem
    {
        private Geometry geometry;

        /// <summary>
        /// 空间数据
        /// </summary>
        [DataMember(Order = 4, Name = "geometry")]
        public Geometry GeomTry
        {
            get { return geometry; }
            set { geometry = value; }
        }

        public StreamResultItem()
        { }

        public StreamResultItem(StreamResultItem obj)
        {
            ;
        }
    }
}
