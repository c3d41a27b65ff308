/*
 * Converts single coordinates between a configured source system and a configured target system,
 * and every method reads the static Config. The string returned by Config.transParam.GetParamType
 * picks the pipeline. The seven-parameter path lifts points to 3D space-rectangular XYZ on each
 * ellipsoid, and the four-parameter path works on 2D Gauss plane coordinates. Convert handles
 * every CoordType on both ends. The BL/XY methods always go from source degrees or plane values to
 * target ones, and each R variant runs the inverse parameters from target back to source. Config
 * must be assigned before any call.
 */
using System;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using System.Json;
using TransParamFour = CityServer.Lawer.CivCoorTrans.supportClasses.FourParam;
using TransParamSeven = CityServer.Lawer.CivCoorTrans.supportClasses.SevenParam;
using Newtonsoft.Json;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Conventions;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System.ServiceModel;
using System.Security.Cryptography;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// Holds only static helpers, so each result depends only on the arguments, the current Config
    /// and the CoorTransUtils and BaiduConvert routines it calls.
    /// </summary>
    public class CoordTrans
    {
        /// <summary>
        /// Shared settings read on every call: source and target project info (ellipsoid type,
        /// central meridian L0 in degrees, DX/DY offsets and optional expressions), source and
        /// target CoordType, the transformation parameters and an optional four-parameter inverse.
        /// It starts null, so a conversion before it is set throws NullReferenceException.
        /// Reassigning it changes the result of every later call from any caller.
        /// </summary>
        public static CoordTransConfig Config = null;

        /// <summary>
        /// Two-dimensional shortcut that passes a height of 0 to the full Convert and discards the
        /// height it returns.
        /// </summary>
        public static void Convert(double LX0, double BY0, out double LX1, out double BY1)
        {
            double HZ1;
            Convert(LX0, BY0, 0, out LX1, out BY1, out HZ1);
        }

        /// <summary>
        /// LX is longitude or X, BY is latitude or Y and HZ is height or Z, and geodetic values are
        /// in degrees on both ends. The seven-parameter branch lifts the source point to XYZ,
        /// applies the 3D transform, then expresses it in the target type. The four-parameter
        /// branch projects the source to Gauss X, Y, carries the height along, applies the 2D
        /// transform and then converts to the target type.
        /// </summary>
        public static void Convert(double LX0, double BY0, double HZ0, out double LX1, out double BY1, out double HZ1)
        {
            //定义椭球类
            Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
            // Most Google and Baidu branches use Ellipsoid.WGS84 rather than these two; the
            // four-parameter target branches for those types still unproject with ellip1.
            Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);

            //定义中间变量
            double B0;
            double L0;
            double h0;

            double B1;
            double L1;
            double h1;

            double X0;
            double Y0;
            double Z0;

            double X1;
            double Y1;
            double Z1;

            double X2;
            double Y2;
            double Z2;

            double B3;
            double L3;

            // Central meridians are stored in degrees and converted once here, e.g. an L0 of 114
            // gives 114 × π / 180 ≈ 1.9897 rad. L01 serves source-side projections and L11
            // target-side ones.
            double L01 = CoorTransUtils.degree2rad(Config.sourceProjectInfo.L0);
            double L11 = CoorTransUtils.degree2rad(Config.targetProjectInfo.L0);
            // Any parameter-type string other than the two handled ones throws. Config.transParam
            // is later cast with as, so its runtime type must match the string, or null is passed
            // into the transform call.
            switch (Config.transParam.GetParamType())
            {
                case "civTypeSevenParam":
                    // Stage 1: every source case must leave X0, Y0 and Z0 assigned in
                    // space-rectangular form before the seven-parameter call, and the compiler
                    // enforces this because the default case throws.
                    switch (Config.sourceCoordType)
                    {
                        case CoordType.Geodetic: 
                            //1.0 大地坐标转空间直角坐标
                            {
                                // Degree2Rad takes latitude first, so BY0 and LX0 are passed in
                                // the reverse of the method's own argument order.
                                CoorTransUtils.Degree2Rad(BY0, LX0, HZ0, out B0, out L0, out h0);
                                CoorTransUtils.BLH2XYZ(ellip0, B0, L0, h0, out X0, out Y0, out Z0);
                                break;
                            }
                        case CoordType.Rectangular:
                            //2.0 平面直角坐标转空间直角坐标
                            {
                                double X1p;
                                double Y1p;
                                // Projected input first goes through DeltaReverse with the source
                                // project info to give the Gauss values X1p, Y1p and the height.
                                // It is then unprojected on the source ellipsoid about the source
                                // central meridian L01.
                                CoorTransUtils.DeltaReverse(Config.sourceProjectInfo, BY0, LX0, HZ0, out X1p, out Y1p, out h0);

                                CoorTransUtils.GaussProjectBackward(ellip0, X1p, Y1p, L01, out B0, out L0);
                                CoorTransUtils.BLH2XYZ(ellip0, B0, L0, h0, out X0, out Y0, out Z0);
                                break;
                            }
                        case CoordType.GoogleGeodetic:
                            //google地理坐标
                            City.CaseManager.BaiduConvert.FromGCJ02(LX0, BY0, out L0, out B0);
                            // BaiduConvert has already turned the web-map input into degrees, so
                            // from here it is handled like a geodetic point on WGS84. B0 and L0
                            // are both read and overwritten by this call.
                            CoorTransUtils.Degree2Rad(B0, L0, HZ0, out B0, out L0, out h0);
                            CoorTransUtils.BLH2XYZ(Ellipsoid.WGS84, B0, L0, h0, out X0, out Y0, out Z0);
                            break;
                        case CoordType.GoogleMercator:
                            // FromMercator's degree output feeds FromGCJ02, the same form the
                            // GoogleGeodetic case passes in directly, so the order of these two
                            // calls matters.
                            City.CaseManager.BaiduConvert.FromMercator(LX0, BY0, out L0, out B0);
                            City.CaseManager.BaiduConvert.FromGCJ02(L0, B0, out L0, out B0);
                            CoorTransUtils.Degree2Rad(B0, L0, HZ0, out B0, out L0, out h0);
                            CoorTransUtils.BLH2XYZ(Ellipsoid.WGS84, B0, L0, h0, out X0, out Y0, out Z0);
                            break;
                        case CoordType.BaiduGeodetic:
                            City.CaseManager.BaiduConvert.FromBaidu09(LX0, BY0, out L0, out B0);
                            CoorTransUtils.Degree2Rad(B0, L0, HZ0, out B0, out L0, out h0);
                            CoorTransUtils.BLH2XYZ(Ellipsoid.WGS84, B0, L0, h0, out X0, out Y0, out Z0);
                            break;
                        case CoordType.BaiduMercator:
                            City.CaseManager.BaiduConvert.FromMercator(LX0, BY0, out L0, out B0);
                            City.CaseManager.BaiduConvert.FromBaidu09(L0, B0, out L0, out B0);
                            CoorTransUtils.Degree2Rad(B0, L0, HZ0, out B0, out L0, out h0);
                            CoorTransUtils.BLH2XYZ(Ellipsoid.WGS84, B0, L0, h0, out X0, out Y0, out Z0);
                            break;
                        case CoordType.SpaceRectangular:
                            // Space-rectangular input is already XYZ, so no ellipsoid is involved
                            // before the transform.
                            X0 = LX0;
                            Y0 = BY0;
                            Z0 = HZ0;
                            break;
                        default:throw new System.Exception("未知的原始坐标系");
                    }
                    //2.0 七参数转换
                    CoorTransUtils.SevenParamTrans(Config.transParam as TransParamSeven, X0, Y0, Z0, out X1, out Y1, out Z1);

                    //3.0 空间直角坐标转大地坐标
                    switch (Config.targetCoordType)
                    {
                        // Stage 3: the transformed XYZ is expressed in the target type, and each
                        // case must assign LX1, BY1 and HZ1.
                        case CoordType.Geodetic:
                            //3.1 与参考椭球匹配?
                            {
                                CoorTransUtils.XYZ2BLH(ellip1, X1, Y1, Z1, out B1, out L1, out h1);
                                // Rad2Degree returns latitude first, so BY1 receives latitude and
                                // LX1 longitude.
                                CoorTransUtils.Rad2Degree(B1, L1, h1, out BY1, out LX1, out HZ1);
                                break;
                            }

                        case CoordType.Rectangular:
                            //3.2 高斯平面直角坐标系
                            {
                                double X1p;
                                double Y1p;
                                CoorTransUtils.XYZ2BLH(ellip1, X1, Y1, Z1, out B1, out L1, out h1);
                                // Projected output converts to geodetic on the target ellipsoid
                                // and projects forward about the target central meridian L11.
                                // DeltaApply with the target project info then produces the final
                                // values.
                                CoorTransUtils.GaussProjectForward(ellip1, B1, L1, L11, out X1p, out Y1p);
                                CoorTransUtils.DeltaApply(Config.targetProjectInfo, X1p, Y1p, h1, out BY1, out LX1, out HZ1);
                                break;
                            }

                        case CoordType.GoogleGeodetic:
                            //google地理坐标
                            CoorTransUtils.XYZ2BLH(Ellipsoid.WGS84, X1, Y1, Z1, out B1, out L1, out h1);
                            CoorTransUtils.Rad2Degree(B1, L1, h1, out BY1, out LX1, out HZ1);
                            // Web-map outputs start from WGS84 latitude/longitude in degrees
                            // before BaiduConvert applies the map conversion. The Mercator cases
                            // convert first and project afterwards, the reverse of the source-side
                            // order.
                            City.CaseManager.BaiduConvert.ToGCJ02(LX1, BY1, out LX1, out BY1);
                            break;

                        case CoordType.GoogleMercator:
                            CoorTransUtils.XYZ2BLH(Ellipsoid.WGS84, X1, Y1, Z1, out B1, out L1, out h1);
                            CoorTransUtils.Rad2Degree(B1, L1, h1, out BY1, out LX1, out HZ1);
                            City.CaseManager.BaiduConvert.ToGCJ02(LX1, BY1, out LX1, out BY1);
                            City.CaseManager.BaiduConvert.ToMercator(LX1, BY1, out LX1, out BY1);
                            break;

                        case CoordType.BaiduGeodetic:
                            CoorTransUtils.XYZ2BLH(Ellipsoid.WGS84, X1, Y1, Z1, out B1, out L1, out h1);
                            CoorTransUtils.Rad2Degree(B1, L1, h1, out BY1, out LX1, out HZ1);
                            City.CaseManager.BaiduConvert.ToBaidu09(LX1, BY1, out LX1, out BY1);
                            break;

                        case CoordType.BaiduMercator:
                            CoorTransUtils.XYZ2BLH(Ellipsoid.WGS84, X1, Y1, Z1, out B1, out L1, out h1);
                            CoorTransUtils.Rad2Degree(B1, L1, h1, out BY1, out LX1, out HZ1);
                            City.CaseManager.BaiduConvert.ToBaidu09(LX1, BY1, out LX1, out BY1);
                            City.CaseManager.BaiduConvert.ToMercator(LX1, BY1, out LX1, out BY1);
                            break;

                        case CoordType.SpaceRectangular:
                            // Space-rectangular output returns the transformed XYZ as is, with Z
                            // standing in for height.
                            LX1 = X1;
                            BY1 = Y1;
                            HZ1 = Z1;
                            break;

                        default:throw new System.Exception("未知的原始坐标系");
                    }

                    break;
                // The four-parameter transform is planar, so the source height is carried
                // unchanged as h1 and later Z2.
                case "civTypeFourParam":
                    //将源始坐标转化为高斯平面直角坐标
                    switch (Config.sourceCoordType)
                    {
                        case CoordType.Geodetic: 
                            //1.1 大地坐标转高斯坐标
                            CoorTransUtils.Degree2Rad(BY0, LX0, HZ0, out B0, out L0, out h0);
                            // Geodetic degrees become radians and are projected forward on the
                            // source ellipsoid about the source central meridian.
                            CoorTransUtils.GaussProjectForward(ellip0, B0, L0, L01, out X1, out Y1);
                            h1 = h0;
                            break; 
                        // Rectangular source: DeltaReverse alone yields Gauss X1, Y1 and height
                        // h1, with no reprojection.
                        case CoordType.Rectangular: 
                            //1.2
                            CoorTransUtils.DeltaReverse(Config.sourceProjectInfo, BY0, LX0, HZ0, out X1, out Y1, out h1);
                            break;
                        case CoordType.GoogleGeodetic:
                            //google地理坐标
                            City.CaseManager.BaiduConvert.FromGCJ02(LX0, BY0, out L0, out B0);
                            CoorTransUtils.Degree2Rad(B0, L0, HZ0, out B0, out L0, out h0);
                            // Web-map sources are projected on WGS84, but still about the source
                            // central meridian L01.
                            CoorTransUtils.GaussProjectForward(Ellipsoid.WGS84, B0, L0, L01, out X1, out Y1);
                            h1 = h0;
                            break;
                        case CoordType.GoogleMercator:
                            City.CaseManager.BaiduConvert.FromMercator(LX0, BY0, out L0, out B0);
                            City.CaseManager.BaiduConvert.FromGCJ02(L0, B0, out L0, out B0);
                            CoorTransUtils.Degree2Rad(B0, L0, HZ0, out B0, out L0, out h0);
                            CoorTransUtils.GaussProjectForward(Ellipsoid.WGS84, B0, L0, L01, out X1, out Y1);
                            h1 = h0;
                            break;
                        case CoordType.BaiduGeodetic:
                            City.CaseManager.BaiduConvert.FromBaidu09(LX0, BY0, out L0, out B0);
                            CoorTransUtils.Degree2Rad(B0, L0, HZ0, out B0, out L0, out h0);
                            CoorTransUtils.GaussProjectForward(Ellipsoid.WGS84, B0, L0, L01, out X1, out Y1);
                            h1 = h0;
                            break;
                        case CoordType.BaiduMercator:
                            City.CaseManager.BaiduConvert.FromMercator(LX0, BY0, out L0, out B0);
                            City.CaseManager.BaiduConvert.FromBaidu09(L0, B0, out L0, out B0);
                            CoorTransUtils.Degree2Rad(B0, L0, HZ0, out B0, out L0, out h0);
                            CoorTransUtils.GaussProjectForward(Ellipsoid.WGS84, B0, L0, L01, out X1, out Y1);
                            h1 = h0;
                            break;
                        case CoordType.SpaceRectangular:
                            //1.0 空间直角坐标转大地坐标
                            CoorTransUtils.XYZ2BLH(ellip0, LX0, BY0, HZ0, out B0, out L0, out h0);
                            //1.1 大地坐标转高斯坐标
                            CoorTransUtils.GaussProjectForward(ellip0, B0, L0, L01, out X1, out Y1);
                            // The height that XYZ2BLH derives from the XYZ input is the one
                            // carried forward.
                            h1=h0;

                            break;
                        default: throw new System.Exception("未知的原始坐标系");
                    }

                    //2.0 四参数转换
                    CoorTransUtils.FourParamTrans(Config.transParam as TransParamFour, X1, Y1, out X2, out Y2);
                    // Z2 is only the carried height, because the four-parameter step changes X and
                    // Y alone.
                    Z2 = h1;

                    // Stage 3 takes the transformed plane X2, Y2 to the target. Geodetic and
                    // web-map targets unproject on ellip1 about the target central meridian L11.
                    switch (Config.targetCoordType)
                    {
                        case CoordType.Geodetic:
                            //3.0 高斯坐标转大地坐标
                            CoorTransUtils.GaussProjectBackward(ellip1, X2, Y2, L11, out B3, out L3);
                            CoorTransUtils.Rad2Degree(B3, L3, Z2, out BY1, out LX1, out HZ1);
                            break;
                        case CoordType.Rectangular:
                            //3.1
                            CoorTransUtils.DeltaApply(Config.targetProjectInfo, X2, Y2, Z2, out BY1, out LX1, out HZ1);
                            break;
                        case CoordType.GoogleGeodetic:
                            //google地理坐标
                            CoorTransUtils.GaussProjectBackward(ellip1, X2, Y2, L11, out B3, out L3);
                            CoorTransUtils.Rad2Degree(B3, L3, Z2, out BY1, out LX1, out HZ1);
                            City.CaseManager.BaiduConvert.ToGCJ02(LX1, BY1, out LX1, out BY1);
                            break;
                        case CoordType.GoogleMercator:
                            CoorTransUtils.GaussProjectBackward(ellip1, X2, Y2, L11, out B3, out L3);
                            CoorTransUtils.Rad2Degree(B3, L3, Z2, out BY1, out LX1, out HZ1);
                            City.CaseManager.BaiduConvert.ToGCJ02(LX1, BY1, out LX1, out BY1);
                            City.CaseManager.BaiduConvert.ToMercator(LX1, BY1, out LX1, out BY1);
                            break;
                        case CoordType.BaiduGeodetic:
                            CoorTransUtils.GaussProjectBackward(ellip1, X2, Y2, L11, out B3, out L3);
                            CoorTransUtils.Rad2Degree(B3, L3, Z2, out BY1, out LX1, out HZ1);
                            City.CaseManager.BaiduConvert.ToBaidu09(LX1, BY1, out LX1, out BY1);
                            break;
                        case CoordType.BaiduMercator:
                            CoorTransUtils.GaussProjectBackward(ellip1, X2, Y2, L11, out B3, out L3);
                            CoorTransUtils.Rad2Degree(B3, L3, Z2, out BY1, out LX1, out HZ1);
                            City.CaseManager.BaiduConvert.ToBaidu09(LX1, BY1, out LX1, out BY1);
                            City.CaseManager.BaiduConvert.ToMercator(LX1, BY1, out LX1, out BY1);
                            break;
                        case CoordType.SpaceRectangular:
                            //3.0 高斯坐标转大地坐标，再转空间直角坐标
                            CoorTransUtils.GaussProjectBackward(ellip1, X2, Y2, L11, out B3, out L3);
                            // Space-rectangular target goes from plane to geodetic to XYZ on the
                            // target ellipsoid, using Z2 as the height.
                            CoorTransUtils.BLH2XYZ(ellip1, B3, L3, Z2, out LX1, out BY1, out HZ1);
                            break;
                        default: throw new System.Exception("未知的原始坐标系");
                    }
                    break;
                default:
                    // Any other type string throws before any output is written.
                    throw new System.Exception("未知的转换类型");
            }
        }

        /// <summary>
        /// 根据当前的坐标配置，将度为单位的坐标转换为度为单位
        /// </summary>
        public static void BLBL(double B0, double L0, out double B1, out double L1)
        {
            //度转换为弧度
            B0 = B0 * Math.PI / 180;
            // Works in radians internally and converts back to degrees at the end, e.g. B0 = 30°
            // becomes 30 × π / 180 ≈ 0.5236 rad. Unlike Convert, it ignores the configured source
            // and target coord types and treats both ends as geodetic latitude/longitude.
            L0 = L0 * Math.PI / 180;
            switch (Config.transParam.GetParamType())
            {
                case "civTypeSevenParam":
                    {
                        //1.0
                        double x0;
                        double y0;
                        double z0;
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                        // No height is taken as input: the point is placed on the source ellipsoid
                        // surface at height 0, and the height found at stage 3 is discarded.
                        CoorTransUtils.BLH2XYZ(ellip0, B0, L0, 0, out x0, out y0, out z0);
                        //2.0
                        double x1;
                        double y1;
                        double z1;
                        CoorTransUtils.SevenParamTrans(Config.transParam as TransParamSeven, x0, y0, z0, out x1, out y1, out z1);
                        //3.0
                        double h;
                        Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);
                        CoorTransUtils.XYZ2BLH(ellip1, x1, y1, z1, out B1, out L1, out h);
                        break;
                    }
                case "civTypeFourParam":
                    {
                        //1.0 先转换为x,y
                        double ga_L0 = Config.sourceProjectInfo.L0 * Math.PI / 180;
                        // The four-parameter path projects on the source ellipsoid about the
                        // source meridian and transforms in the plane. It then unprojects on the
                        // target ellipsoid about the target meridian.
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);

                        double ga_x0;
                        double ga_y0;
                        CoorTransUtils.GaussProjectForward(ellip0, B0, L0, ga_L0, out ga_x0, out ga_y0);
                        //2.0
                        double x1;
                        double y1;
                        CoorTransUtils.FourParamTrans(Config.transParam as TransParamFour, ga_x0, ga_y0, out x1, out y1);
                        //3.0
                        ga_L0 = Config.targetProjectInfo.L0 * Math.PI / 180;
                        Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);
                        CoorTransUtils.GaussProjectBackward(ellip1, x1, y1, ga_L0, out B1, out L1);
                        break;
                    }
                default:
                    throw new System.Exception("未知的坐标转换类型");
            }
            //弧度转换成度
            B1 = B1 / Math.PI * 180;
            // Both cases leave B1 and L1 in radians, so this scaling applies to either, e.g.
            // 0.5236 rad gives back about 30°.
            L1 = L1 / Math.PI * 180;
        }

        /// <summary>
        /// 根据当前的坐标配置，将度为单位的坐标转换为度为单位
        /// </summary>
        public static void BLBLR(double B1, double L1, out double B0, out double L0)
        {
            //度转换为弧度
            B1 = B1 * Math.PI / 180;
            // Inverse of BLBL: takes target latitude/longitude in degrees and returns source
            // degrees, visiting the ellipsoids in the opposite order.
            L1 = L1 * Math.PI / 180;
            switch (Config.transParam.GetParamType())
            {
                case "civTypeSevenParam":
                    {
                        //1.0
                        double x0;
                        double y0;
                        double z0;
                        // The local names are swapped here: ellip0 holds the target ellipsoid and
                        // ellip1, below, the source one.
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);
                        CoorTransUtils.BLH2XYZ(ellip0, B1, L1, 0, out x0, out y0, out z0);
                        //2.0
                        double x1;
                        double y1;
                        double z1;
                        var transParam = Config.transParam as TransParamSeven;

                        // The seven-parameter inverse is built by GetInverse on every call; only
                        // the four-parameter path checks for a stored inverse.
                        CoorTransUtils.SevenParamTrans(transParam.GetInverse(), x0, y0, z0, out x1, out y1, out z1);
                        //3.0
                        double h;
                        Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                        CoorTransUtils.XYZ2BLH(ellip1, x1, y1, z1, out B0, out L0, out h);
                        break;
                    }
                case "civTypeFourParam":
                    {
                        //1.0 先转换为x,y
                        double ga_L0 = Config.targetProjectInfo.L0 * Math.PI / 180;
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);

                        double ga_x0;
                        double ga_y0;
                        CoorTransUtils.GaussProjectForward(ellip0, B1, L1, ga_L0, out ga_x0, out ga_y0);
                        //2.0
                        double x1=0;
                        double y1=0;
                        // A configured transParamInverse is used as given whenever present, even
                        // if it differs from GetInverse of transParam. The zero start values of x1
                        // and y1 are overwritten by either branch.
                        if (Config.transParamInverse != null)
                        {
                            var transParamInverse = Config.transParamInverse as TransParamFour;
                            CoorTransUtils.FourParamTrans(transParamInverse, ga_x0, ga_y0, out x1, out y1);
                        }
                        else
                        {
                            var transParam = Config.transParam as TransParamFour;
                            CoorTransUtils.FourParamTrans(transParam.GetInverse(), ga_x0, ga_y0, out x1, out y1);
                        }
                        //3.0
                        ga_L0 = Config.sourceProjectInfo.L0 * Math.PI / 180;
                        Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                        CoorTransUtils.GaussProjectBackward(ellip1, x1, y1, ga_L0, out B0, out L0);
                        break;
                    }
                default:
                    throw new System.Exception("未知的坐标转换类型");
            }
            //弧度转换成度
            B0 = B0 / Math.PI * 180;
            L0 = L0 / Math.PI * 180;
        }

        /// <summary>
        /// 根据当前的坐标配置，将度为单位的坐标转换为平面直角坐标
        /// </summary>
        public static void BLXY(double B0, double L0, out double X1, out double Y1)
        {
            //度转换为弧度
            B0 = B0 * Math.PI / 180;
            // Returns target plane coordinates from source degrees: both pipelines end on target
            // Gauss X, Y, and then the target project's adjustments are applied. Like BLBL, it
            // uses height 0 and ignores the configured coord types.
            L0 = L0 * Math.PI / 180;

            switch (Config.transParam.GetParamType())
            {
                case "civTypeSevenParam":
                    {
                        //1.0
                        double x0;
                        double y0;
                        double z0;
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                        CoorTransUtils.BLH2XYZ(ellip0, B0, L0, 0, out x0, out y0, out z0);
                        //2.0
                        double x1;
                        double y1;
                        double z1;
                        CoorTransUtils.SevenParamTrans(Config.transParam as TransParamSeven, x0, y0, z0, out x1, out y1, out z1);
                        //3.0
                        double B1;
                        double L1;
                        double h;
                        Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);
                        CoorTransUtils.XYZ2BLH(ellip1, x1, y1, z1, out B1, out L1, out h);
                        //4.0
                        double ga_L0 = Config.targetProjectInfo.L0 * Math.PI / 180;
                        // Target plane values come from projecting on the target ellipsoid about
                        // the target central meridian.
                        CoorTransUtils.GaussProjectForward(ellip1, B1, L1, ga_L0, out X1, out Y1);
                        break;
                    }
                case "civTypeFourParam":
                    {
                        //1.0
                        double ga_L0 = Config.sourceProjectInfo.L0 * Math.PI / 180;
                        // No unprojection follows in this case, because the four-parameter output
                        // is already the target plane X1, Y1.
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);

                        double ga_x0;
                        double ga_y0;
                        CoorTransUtils.GaussProjectForward(ellip0, B0, L0, ga_L0, out ga_x0, out ga_y0);
                        //2.0
                        CoorTransUtils.FourParamTrans(Config.transParam as TransParamFour, ga_x0, ga_y0, out X1, out Y1);
                        break;
                    }
                default:
                    throw new System.Exception("未知的坐标转换类型");
            }

            // Temporaries hold the adjusted values, so both expressions are evaluated on the same
            // original X1, Y1. The DY expression therefore never sees the DX result.
            double X11;
            double Y11;
            X11 = X1;
            Y11 = Y1;
            // A null or empty expression leaves that coordinate unchanged.
            if (!String.IsNullOrEmpty(Config.targetProjectInfo.DXExpression))
                X11 = CoorTransUtils.EvalExpression(X1, Y1, Config.targetProjectInfo.DXExpression);

            if (!String.IsNullOrEmpty(Config.targetProjectInfo.DYExpression))
                Y11 = CoorTransUtils.EvalExpression(X1, Y1, Config.targetProjectInfo.DYExpression);

            X1 = X11;
            Y1 = Y11;
            // The constant offsets are added after any expression. Example: with X1 = 3000, Y1 =
            // 500, no expressions, DX = 100 and DY = -20, the result is X1 = 3100, Y1 = 480.
            X1 += Config.targetProjectInfo.DX;
            Y1 += Config.targetProjectInfo.DY;
        }

        /// <summary>
        /// 根据当前的坐标配置，将平面直角坐标转换为度为单位的坐标
        /// </summary>
        public static void BLXYR(double X1, double Y1, out double B0, out double L0)
        {
            // Undoes BLXY in reverse order: target offsets are subtracted first, reverse
            // expressions are applied next, and the inverse transform leads back to source
            // degrees. With X1 = 3100 and DX = 100, 3000 enters the expression step.
            X1 -= Config.targetProjectInfo.DX;
            Y1 -= Config.targetProjectInfo.DY;

            double X11;
            double Y11;
            X11 = X1;
            Y11 = Y1;
            // Reverse expressions see the de-offset pair, and, as in BLXY, each uses the original
            // X1, Y1 rather than the other's result.
            if (!String.IsNullOrEmpty(Config.targetProjectInfo.DXReverseExpression))
                X11 = CoorTransUtils.EvalExpression(X1, Y1, Config.targetProjectInfo.DXReverseExpression);

            if (!String.IsNullOrEmpty(Config.targetProjectInfo.DYReverseExpression))
                Y11 = CoorTransUtils.EvalExpression(X1, Y1, Config.targetProjectInfo.DYReverseExpression);

            X1 = X11;
            Y1 = Y11;

            switch (Config.transParam.GetParamType())
            {
                case "civTypeSevenParam":
                    {
                        //1.0
                        double ga_L0 = Config.targetProjectInfo.L0 * Math.PI / 180;
                        double B1;
                        double L1;
                        double x1;
                        double y1;
                        double z1;
                        Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);
                        // The plane point is unprojected on the target ellipsoid about the target
                        // meridian and lifted to XYZ at height 0. The inverted seven parameters
                        // are applied, and the result is read as source latitude/longitude.
                        CoorTransUtils.GaussProjectBackward(ellip1, X1, Y1, ga_L0, out B1, out L1);
                        CoorTransUtils.BLH2XYZ(ellip1, B1, L1, 0, out x1, out y1, out z1);
                        //2.0
                        double x0;
                        double y0;
                        double z0;
                        var transParam = Config.transParam as TransParamSeven;

                        CoorTransUtils.SevenParamTrans(transParam.GetInverse(), x1, y1, z1, out x0, out y0, out z0);
                        //3.0
                        double h;
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                        CoorTransUtils.XYZ2BLH(ellip0, x0, y0, z0, out B0, out L0, out h);
                        break;
                    }
                case "civTypeFourParam":
                    {
                        double x2;
                        double y2;
                        // As in BLBLR, a stored inverse is preferred; otherwise one is derived
                        // from the forward four parameters.
                        if (Config.transParamInverse != null)
                        {
                            var transParamInverse = Config.transParamInverse as TransParamFour;
                            CoorTransUtils.FourParamTrans(transParamInverse, X1, Y1, out x2, out y2);
                        }
                        else
                        {
                            var transParam = Config.transParam as TransParamFour;
                            CoorTransUtils.FourParamTrans(transParam.GetInverse(), X1, Y1, out x2, out y2);
                        }

                        double ga_L0 = Config.sourceProjectInfo.L0 * Math.PI / 180;
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                        // The four-parameter inverse lands on source Gauss coordinates, so only a
                        // backward projection on the source side is needed.
                        CoorTransUtils.GaussProjectBackward(ellip0, x2, y2, ga_L0, out B0, out L0);
                        break;
                    }
                default:
                    throw new System.Exception("未知的坐标转换类型");
            }
            //弧度转换成度
            B0 = B0 / Math.PI * 180;
            // Both branches leave B0 and L0 in radians before this conversion to degrees.
            L0 = L0 / Math.PI * 180;
        }

        /// <summary>
        /// 投影坐标转换
        /// </summary>
        /// <param name="X0"></param>
        /// <param name="Y0"></param>
        /// <param name="X1"></param>
        /// <param name="Y1"></param>
        public static void XYXY(double X0, double Y0, out double X1, out double Y1)
        {
            // Plane-to-plane conversion: the source project's offsets and reverse expressions are
            // removed first, then the point is transformed. The target project's expressions and
            // offsets are applied last, as in BLXY.
            X0 -= Config.sourceProjectInfo.DX;
            Y0 -= Config.sourceProjectInfo.DY;

            double X00;
            double Y00;
            X00 = X0;
            Y00 = Y0;
            if (!String.IsNullOrEmpty(Config.sourceProjectInfo.DXReverseExpression))
                X00 = CoorTransUtils.EvalExpression(X0, Y0, Config.sourceProjectInfo.DXReverseExpression);

            if (!String.IsNullOrEmpty(Config.sourceProjectInfo.DYReverseExpression))
                Y00 = CoorTransUtils.EvalExpression(X0, Y0, Config.sourceProjectInfo.DYReverseExpression);

            X0 = X00;
            Y0 = Y00;

            switch (Config.transParam.GetParamType())
            {
                case "civTypeSevenParam":
                    //1.0
                    double ga_L0 = Config.sourceProjectInfo.L0 * Math.PI / 180;
                    // Seven-parameter case: source plane to source geodetic at height 0, then XYZ
                    // and the seven-parameter transform, then target geodetic and target plane.
                    // The height from XYZ2BLH is not used.
                    double B0;
                    double L0;
                    double x0;
                    double y0;
                    double z0;
                    Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                    CoorTransUtils.GaussProjectBackward(ellip0, X0, Y0, ga_L0, out B0, out L0);
                    CoorTransUtils.BLH2XYZ(ellip0, B0, L0, 0, out x0, out y0, out z0);
                    //2.0
                    double x1;
                    double y1;
                    double z1;
                    CoorTransUtils.SevenParamTrans(Config.transParam as TransParamSeven, x0, y0, z0, out x1, out y1, out z1);
                    //3.0
                    double B1;
                    double L1;
                    double h1;
                    Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);
                    CoorTransUtils.XYZ2BLH(ellip1, x1, y1, z1, out B1, out L1, out h1);
                    //4.0
                    double ga_L1 = Config.targetProjectInfo.L0 * Math.PI / 180;
                    CoorTransUtils.GaussProjectForward(ellip1, B1, L1, ga_L1, out X1, out Y1);
                    break;
                case "civTypeFourParam":
                    // The four-parameter case maps the source plane straight to the target plane
                    // without any projection.
                    CoorTransUtils.FourParamTrans(Config.transParam as TransParamFour, X0, Y0, out X1, out Y1);
                    break;
                default:
                    throw new System.Exception("未知的坐标转换类型");
            }

            double X11;
            double Y11;
            X11 = X1;
            Y11 = Y1;
            // From here the steps match the end of BLXY: expressions on the pre-adjustment pair,
            // then the fixed offsets.
            if (!String.IsNullOrEmpty(Config.targetProjectInfo.DXExpression))
                X11 = CoorTransUtils.EvalExpression(X1, Y1, Config.targetProjectInfo.DXExpression);

            if (!String.IsNullOrEmpty(Config.targetProjectInfo.DYExpression))
                Y11 = CoorTransUtils.EvalExpression(X1, Y1, Config.targetProjectInfo.DYExpression);

            X1 = X11;
            Y1 = Y11;
            X1 += Config.targetProjectInfo.DX;
            Y1 += Config.targetProjectInfo.DY;
        }

        /// <summary>
        /// 投影坐标转换
        /// </summary>
        /// <param name="X1"></param>
        /// <param name="Y1"></param>
        /// <param name="B0"></param>
        /// <param name="L0"></param>
        public static void XYXYR(double X1, double Y1, out double B0, out double L0)
        {
            // Its steps match BLXYR step for step, so it returns source latitude and longitude in
            // degrees rather than source plane coordinates.
            X1 -= Config.targetProjectInfo.DX;
            Y1 -= Config.targetProjectInfo.DY;

            double X11;
            double Y11;
            X11 = X1;
            Y11 = Y1;
            if (!String.IsNullOrEmpty(Config.targetProjectInfo.DXReverseExpression))
                X11 = CoorTransUtils.EvalExpression(X1, Y1, Config.targetProjectInfo.DXReverseExpression);

            if (!String.IsNullOrEmpty(Config.targetProjectInfo.DYReverseExpression))
                Y11 = CoorTransUtils.EvalExpression(X1, Y1, Config.targetProjectInfo.DYReverseExpression);

            X1 = X11;
            Y1 = Y11;

            switch (Config.transParam.GetParamType())
            {
                case "civTypeSevenParam":
                    {
                        //1.0
                        double ga_L0 = Config.targetProjectInfo.L0 * Math.PI / 180;
                        double B1;
                        double L1;
                        double x1;
                        double y1;
                        double z1;
                        Ellipsoid ellip1 = Ellipsoid.GetEllipsoid(Config.targetProjectInfo.EllipsoidType);
                        // The seven-parameter inverse uses the target ellipsoid and central
                        // meridian first, and the source ellipsoid only for the final XYZ2BLH.
                        CoorTransUtils.GaussProjectBackward(ellip1, X1, Y1, ga_L0, out B1, out L1);
                        CoorTransUtils.BLH2XYZ(ellip1, B1, L1, 0, out x1, out y1, out z1);
                        //2.0
                        double x0;
                        double y0;
                        double z0;
                        var transParam = Config.transParam as TransParamSeven;

                        CoorTransUtils.SevenParamTrans(transParam.GetInverse(), x1, y1, z1, out x0, out y0, out z0);
                        //3.0
                        double h;
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                        CoorTransUtils.XYZ2BLH(ellip0, x0, y0, z0, out B0, out L0, out h);
                        break;
                    }
                case "civTypeFourParam":
                    {
                        double x2;
                        double y2;
                        // A stored transParamInverse takes priority over GetInverse on the forward
                        // parameters.
                        if (Config.transParamInverse != null)
                        {
                            var transParamInverse = Config.transParamInverse as TransParamFour;
                            CoorTransUtils.FourParamTrans(transParamInverse, X1, Y1, out x2, out y2);
                        }
                        else
                        {
                            var transParam = Config.transParam as TransParamFour;
                            CoorTransUtils.FourParamTrans(transParam.GetInverse(), X1, Y1, out x2, out y2);
                        }

                        double ga_L0 = Config.sourceProjectInfo.L0 * Math.PI / 180;
                        Ellipsoid ellip0 = Ellipsoid.GetEllipsoid(Config.sourceProjectInfo.EllipsoidType);
                        // Unprojecting on the source ellipsoid about the source central meridian
                        // gives the radians converted below.
                        CoorTransUtils.GaussProjectBackward(ellip0, x2, y2, ga_L0, out B0, out L0);
                        break;
                    }
                default:
                    throw new System.Exception("未知的坐标转换类型");
            }
            //弧度转换成度
            B0 = B0 / Math.PI * 180;
            // Final radians-to-degrees step, e.g. 1.9897 rad becomes about 114°.
            L0 = L0 / Math.PI * 180;
        }
    }
}
