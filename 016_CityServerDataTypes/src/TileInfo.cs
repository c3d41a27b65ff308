/*
 * Describes a tile scheme: dpi, image format, rows, cols, levels of detail, origin point and
 * spatial reference, plus initLevel and a hasMinus flag. Clone builds a deep copy by calling the
 * Clone methods of LOD, MapPoint and SpatialReference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization; 

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class TileInfo
    {
        [DataMember]
        public Int32 dpi { get; set; }
        [DataMember]
        public string format { get; set; }
        [DataMember]
        public Int32 rows { get; set; }
        [DataMember]
        public Int32 cols { get; set; }
        [DataMember]
        public List<LOD> lods { get; set; }
        [DataMember]
        public MapPoint origin { get; set; }
        [DataMember]
        public SpatialReference spatialReference { get; set; }
        [DataMember]
        public Int32 initLevel { get; set; }
        [DataMember]
        public Boolean hasMinus { get; set; }

        public TileInfo Clone()
        {
            TileInfo tileInfo = new TileInfo();
            tileInfo.dpi = this.dpi;
            tileInfo.format = this.format;
            tileInfo.rows = this.rows;
            tileInfo.cols = this.cols;
            // A null lods stays null and an empty list stays empty, so the copy keeps that
            // distinction.
            if (this.lods != null)
            {
                tileInfo.lods = new List<LOD>();
                for (int i = 0; i < this.lods.Count; i++)
                {
                    // Null entries are kept in place so positions stay aligned: lods [A, null, B]
                    // copy to [A', null, B'], and index 2 still holds the copy of B.
                    if (this.lods[i] != null)
                        tileInfo.lods.Add(this.lods[i].Clone());
                    else
                        tileInfo.lods.Add(null);
                }
            }
            // origin and spatialReference stay null when the source's are null, instead of
            // throwing.
            if (this.origin != null) tileInfo.origin = (MapPoint)this.origin.Clone();
            if (this.spatialReference != null) tileInfo.spatialReference = this.spatialReference.Clone();
            tileInfo.initLevel = this.initLevel;
            tileInfo.hasMinus = this.hasMinus;
            return tileInfo;
        }
    }
}
