/*
 * Tests the tile plug-in's coordinate transforms through their classes: web-Mercator tile pixels
 * resampled onto a Gauss grid, a Mercator-to-Gauss converter limited to 3° from its meridian, and
 * a MapLocation converter fitted from longitude/latitude to local control-point pairs. Expected
 * values come from the spherical Mercator helpers and the meridian arc to 30°N, with each test
 * building its own inputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NUnit.Framework;
using Plug.Tile.GoogleLocalProject.CoordTrans;

namespace CityInterface.Tests
{
    /// <summary>239/240 (the tile plug's coordinate transforms) and 209 (MapLocation) through their classes: no part in the build calls them yet.</summary>
    [TestFixture]
    public class TileCoordTransTests
    {
        /// <summary>
        /// The WGS84 equatorial radius, used as the sphere of web Mercator.
        /// </summary>
        private const double R = 6378137;
        // The WGS84 meridian arc from the equator to 30°N, the Gauss northing of any point at 30°N on the central meridian.
        private const double Arc30 = 3320113.4;

        private static double MercX(double lon) { return R * lon * Math.PI / 180; }
        /// <summary>
        /// Spherical Mercator northing, ln(tan(45° + lat/2)) times R.
        /// </summary>
        private static double MercY(double lat) { return R * Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360)); }

        [Test]
        public void MercatorTileIsResampledOntoTheGaussGrid()
        {
            // A 4 km web-Mercator square at 114°E 30°N: left half red, right half blue.
            var src = new Bitmap(64, 64);
            for (int x = 0; x < 64; x++)
                for (int y = 0; y < 64; y++)
                    src.SetPixel(x, y, x < 32 ? Color.Red : Color.Blue);
            // A 4000 m Mercator square of 64 pixels is 62.5 m a pixel, centred on the meridian
            // 114° that the projector below is given.
            var tile = new GoogleTileInfo { Tile = src, wxMin = MercX(114) - 2000, wxMax = MercX(114) + 2000, wyMin = MercY(30) - 2000, wyMax = MercY(30) + 2000 };

            Assert.That(new GoogleTileGaussProject(114, 0, 0).ExcuteTileGaussProject(ref tile), Is.True);

            var dst = (Bitmap)tile.TileProject;
            // The 64 source pixels plus 4 margin pixels on each side give 72.
            Assert.That(dst.Width, Is.EqualTo(72));
            // 4 km of Mercator is 4000·cos 30° on the ground, plus the 4-pixel margins.
            Assert.That(tile.XMax - tile.XMin, Is.EqualTo(4000 * Math.Cos(Math.PI / 6) * 72 / 64).Within(0.5).Percent);
            // The centre lies on the 114° meridian, so it maps to the grid's 500000 easting.
            Assert.That((tile.XMin + tile.XMax) / 2, Is.EqualTo(500000).Within(2));
            Assert.That((tile.YMin + tile.YMax) / 2, Is.EqualTo(Arc30).Within(30));
            // Column 20 is left of the centre column 36 and column 52 is right of it, so they land
            // in the red and blue halves.
            Assert.That(dst.GetPixel(20, dst.Height / 2).ToArgb(), Is.EqualTo(Color.Red.ToArgb()));
            Assert.That(dst.GetPixel(52, dst.Height / 2).ToArgb(), Is.EqualTo(Color.Blue.ToArgb()));
            Assert.That(dst.GetPixel(0, 0).A, Is.EqualTo(0), "outside the tile stays transparent");
        }

        [Test]
        public void PointsMoreThanThreeDegreesOffTheMeridianAreRefused()
        {
            var convert = new WebMercatorToGaussCoordConvert(114, 0, 0);
            // 117.5° is 3.5° from the 114° meridian, so it is refused and gx is left at 0.
            Assert.That(convert.WebMercatorToGauss(MercX(117.5), MercY(30), out double gx, out double gy), Is.False);
            Assert.That(gx, Is.EqualTo(0));
            // 116.5° is 2.5° off and is accepted; the round trip must return it within 1e-7°.
            Assert.That(convert.GeoToGauss(116.5, 30, out gx, out gy), Is.True);
            Assert.That(convert.GaussToGeo(gx, gy, out double lon, out double lat), Is.True);
            Assert.That(lon, Is.EqualTo(116.5).Within(1e-7));
            Assert.That(lat, Is.EqualTo(30).Within(1e-7));
        }

        [Test]
        public void MapLocationFitsControlPointsAndConvertsMercatorToLocalAndBack()
        {
            // Local grid = Gauss (WGS84, meridian 114°) shifted by (+1000, -2000).
            var gauss = new Project(114, EllipseType.WGS84);
            var pairs = new List<MapLocation.PointPair>();
            foreach (var p in new[] { new[] { 113.9, 29.9 }, new[] { 114.1, 29.9 }, new[] { 114.0, 30.1 }, new[] { 114.08, 30.06 } })
            {
                // Latitude goes in first, and northing comes out before easting.
                gauss.GaussProjectDegree(p[1], p[0], out double north, out double east);
                pairs.Add(new MapLocation.PointPair(new MapLocation.PointD(p[0], p[1]), new MapLocation.PointD(east + 1000, north - 2000)));
            }
            // Four pairs with zero offsets on meridian 114°, so the fit should recover the pure
            // (+1000, -2000) shift.
            var convert = new MapLocation.WebMercatorToLocalCoordConvert(pairs, EllipseType.WGS84, 0, 0, 114);

            convert.WebMercatorToLocal(MercX(114), MercY(30), out double lx, out double ly);
            // 500000 on the meridian plus the 1000 shift gives 501000.
            Assert.That(lx, Is.EqualTo(501000).Within(0.01));
            Assert.That(ly, Is.EqualTo(Arc30 - 2000).Within(0.5));

            convert.LocalToWebMercator(lx, ly, out double wx, out double wy);
            Assert.That(wx, Is.EqualTo(MercX(114)).Within(0.01));
            Assert.That(wy, Is.EqualTo(MercY(30)).Within(0.01));
        }

        [Test]
        public void MapLocationWithOffsetsConvertsOntoTheControlPoints()
        {
            var gauss = new Project(114, EllipseType.WGS84);
            var pairs = new List<MapLocation.PointPair>();
            // Only three pairs here, the least that fix a plane shift.
            foreach (var p in new[] { new[] { 113.9, 29.9 }, new[] { 114.1, 29.9 }, new[] { 114.0, 30.1 } })
            {
                gauss.GaussProjectDegree(p[1], p[0], out double north, out double east);
                pairs.Add(new MapLocation.PointPair(new MapLocation.PointD(p[0], p[1]), new MapLocation.PointD(east + 1000, north - 2000)));
            }
            // The test expects the same local point as with zero offsets, so these offsets must
            // not move GeoCoordToLocal's result.
            var convert = new MapLocation.WebMercatorToLocalCoordConvert(pairs, EllipseType.WGS84, 500000, 3000000, 114);

            convert.GeoCoordToLocal(114, 30, out double lx, out double ly);
            Assert.That(lx, Is.EqualTo(501000).Within(0.01));
            Assert.That(ly, Is.EqualTo(Arc30 - 2000).Within(0.5));
        }
    }
}
