/*
 * Defines TileProjectInfo, a plain value holder that ties one tile's identifier, row, column and
 * image to its longitude-latitude range, its reprojected image and that image's screen rectangle.
 */
using System;
using Peldavia.MapGISCitySvr.Plug.ServiceManage.Geometry;
using System.Drawing;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    public struct TileProjectInfo
    {
        //瓦片编号
        public string matrixIdentify; 
        //第几行
        public long row; 
        //第几列
        public long col;
        //瓦片数据
        public Image tile;
        //经纬度范围
        public double LMin, LMax, BMin, BMax;

        //重投影后的瓦片
        public Image TileProject;
        //矩形的屏幕坐标
        public double XMin, XMax, YMin, YMax;
    }
}
