using System.Collections.Generic;
using Plug.Tile.GoogleLocalProject.CoordTrans;  // 239's PointD, PointPair and RectangleD, the same as this part's Geometry/PointD.cs

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    public class TianDiTuGeoToLocalCoordConvert
    {
        List<PointPair> listPtPair;
        FourParamCoordTrans fourParamCoordTrans;
        Project tianDiTuGaussProject;
        Project localGaussProject;
        double gaussMiddleLine;
        double xoffset;
        double yoffset;

        /// <summary>
        /// 坐标转换构造器
        /// </summary>
        /// <param name="_listPtPair"></param>
        /// <param name="_ellipseType"></param>
        /// <param name="_xoffset"></param>
        /// <param name="_yoffset"></param>
        /// <param name="_gaussMiddleLine"></param>
        public TianDiTuGeoToLocalCoordConvert(List<PointPair> _listPtPair, EllipseType _ellipseType, double _xoffset, double _yoffset,
            double _gaussMiddleLine)
        {
            listPtPair = _listPtPair;

            int iPtNums = _listPtPair.Count;

            double[] srcX = new double [iPtNums];
            double[] srcY = new double[iPtNums];
            double[] desX = new double[iPtNums];
            double[] desY = new double[iPtNums];


            // This projection is created but the conversions below only ever use
            // localGaussProject.
            tianDiTuGaussProject = new Project(_gaussMiddleLine, EllipseType.CGCS2000);
            localGaussProject = new Project(_gaussMiddleLine, _ellipseType);

            xoffset = _xoffset;
            yoffset = _yoffset;
            gaussMiddleLine = _gaussMiddleLine;

            for (int i = 0; i < iPtNums; i++)
            {
                PointD srcPt = listPtPair[i].Pt1;
                PointD desPt = listPtPair[i].Pt2;

                double srcpx;
                double srcpy;
                // Projection takes latitude first and returns y before x, so the arguments and
                // outputs are swapped relative to PointD.
                localGaussProject.GaussProjectDegree(srcPt.Y, srcPt.X, out srcpy, out srcpx);

                srcX[i] = srcpx - xoffset;
                srcY[i] = srcpy - yoffset;
                desX[i] = desPt.X;
                desY[i] = desPt.Y;
            }

            // Control points are fitted from projected source plane coordinates with the
            // offsets removed, matching GeoCoordToLocal, which subtracts them before transforming.
            fourParamCoordTrans = new FourParamCoordTrans(srcX, srcY, desX, desY);
        }

        /// <summary>
        /// 将天地图地理坐标转换为本地坐标
        /// </summary>
        /// <param name="lon"></param>
        /// <param name="lat"></param>
        /// <param name="lx"></param>
        /// <param name="ly"></param>
        public void GeoCoordToLocal(double lon, double lat,out double lx,out double ly)
        {
            lx = 0;
            ly = 0;
            double glx = 0, gly=0;
            localGaussProject.GaussProjectDegree(lat, lon, out gly, out glx);
            // Offsets are removed before the four-parameter transform and added back in
            // LocalToGeoCoord, keeping the two directions symmetric.
            glx -= xoffset;
            gly -= yoffset;
            fourParamCoordTrans.TransCoord(glx, gly, out lx, out ly);
        }

        /// <summary>
        /// 将本地坐标转换为天地图地理坐标
        /// </summary>
        /// <param name="lx"></param>
        /// <param name="ly"></param>
        /// <param name="lon"></param>
        /// <param name="lat"></param>
        public void LocalToGeoCoord(double lx, double ly, out double lon, out double lat)
        {
            lon = 0;
            lat = 0;
            double x=0,y=0;
            fourParamCoordTrans.TransCoordReverse(lx, ly, out x, out y);
            // Reverse of GeoCoordToLocal: undo the transform, restore the offsets, then
            // inverse-project.
            x += xoffset;
            y += yoffset;
            localGaussProject.GaussProjectDegreeReverse(y, x, out lat, out lon);
        }
    }
}
