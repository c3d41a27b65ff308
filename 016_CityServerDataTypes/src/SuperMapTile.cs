/*
 * Turns the rectangle in bounds into a tile scheme of 256-pixel PNG tiles at 96 dpi.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CityServer.DataTypes
{
    public class SuperMapTile
    {
        public Bounds bounds;

        /// <summary>
        /// Uses the top-left corner as the origin and sets the level 0 resolution so that one
        /// 256-pixel tile spans the larger side. Bounds 25600 wide and 12800 high give resolution
        /// 100 and scale 377952. bounds must be set before the call.
        /// </summary>
        public TileInfo ToTileInfo()
        {
            double xOrg = this.bounds.left;
            double yOrg = this.bounds.top;
            double width = Math.Abs(this.bounds.right - this.bounds.left);
            double height = Math.Abs(this.bounds.bottom - this.bounds.top);

            var maxZoom = Math.Max(width, height);
            var resolution0 = maxZoom / 256;
            var scaleDenominator = resolution0 * 96 / 0.0254000508001016;
            int level = 0;
            int maxLevel = 16;
            List<LOD> lods = new List<LOD>();
            // Produces sixteen levels, 0 through 15, each halving the previous resolution and
            // scale, so level 3 in that example has resolution 12.5.
            while (level < maxLevel)
            {
                if (level > 0)
                {
                    resolution0 /= 2;
                    scaleDenominator /= 2;
                }
                lods.Add(new LOD
                {
                    level = level,
                    resolution = resolution0,
                    scale = scaleDenominator
                });
                level++;
            }


            return new TileInfo
            {
                dpi = 96,
                format = "png",
                rows = 256,
                cols = 256,
                origin = new MapPoint
                {
                    x = xOrg,
                    y = yOrg
                },
                lods = lods,
                initLevel = maxLevel,
                spatialReference = new SpatialReference() { wkid=4526 }
            };


        }
    }

    public class Bounds {
        public double bottom;

        public double left;

        public double top;

        public double right;
    }
}
