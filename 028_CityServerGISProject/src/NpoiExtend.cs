/*
 * Extends NPOI sheets with a scan that collects the pictures anchored on a sheet, each with its
 * anchor rows and columns and raw image bytes, optionally limited to a cell range. The public
 * overload dispatches on the sheet's concrete type. For .xls sheets the shapes come from the
 * drawing patriarch. For .xlsx sheets the code walks the drawing parts related to the sheet. Both
 * paths filter each picture through IsInternalOrIntersect, which either requires the picture's
 * anchor box to lie inside the range or accepts any overlap or shared edge.
 */
using System;
using System.Collections.Generic;
using NPOI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace CityServer.GISProject
{
    public static class NpoiExtend
    {
        /// <summary>
        /// Every bound is null here, so each bound collapses to the picture's own box and every
        /// anchored picture passes the inside test.
        /// </summary>
        public static List<PicturesInfo> GetAllPictureInfos(this ISheet sheet)
        {
            return GetAllPictureInfos(sheet, null, null, null, null);
        }

        /// <summary>
        /// 获取指定范围内的所有图片信息（包含1个或2个单位格）
        /// 拿单元格左顶边线的位置作为参考！！！！如果单元格图片刚好放在两单元格中间，则此判断会出问题（会认为是包含在左方单元格）
        /// </summary>
        public static List<PicturesInfo> GetAllPictureInfos(this ISheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal = true)
        {
            if (sheet is HSSFSheet)//以“xls”作为后缀名的文件；即excel2007以前的版本创建的excel文件
            {
                return GetAllPictureInfos((HSSFSheet)sheet, minRow, maxRow, minCol, maxCol, onlyInternal);
            }

            if (sheet is XSSFSheet)//以“xlsx”作为后缀名的文件
            {
                return GetAllPictureInfos((XSSFSheet)sheet, minRow, maxRow, minCol, maxCol, onlyInternal);
            }

            // Reached for any other ISheet implementation; the caller gets an exception rather
            // than an empty list.
            throw new Exception("未处理类型，没有为该类型添加：GetAllPicturesInfos()扩展方法！");
        }

        private static List<PicturesInfo> GetAllPictureInfos(HSSFSheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal)
        {
            List<PicturesInfo> list = new List<PicturesInfo>();

            // If DrawingPatriarch is null or not an HSSFShapeContainer, the as-cast yields null
            // and an empty list is returned.
            HSSFShapeContainer shapeGroup = sheet.DrawingPatriarch as HSSFShapeContainer;
            if (shapeGroup != null)
            {
                var list1 = shapeGroup.Children;
                foreach (var shape in list1)//此 HSSFShape 是个类名，命名空间NPOI.HSSF.UserModel
                {
                    // Pictures with any other anchor type are skipped without error.
                    if (shape is HSSFPicture && shape.Anchor is HSSFClientAnchor)//HSSFClientAnchor相当于位置
                    {
                        var pic = (HSSFPicture)shape;
                        var anchor = (HSSFClientAnchor)shape.Anchor;//HSSFClientAnchor：是图片左上角方格的序号根据内部算法得到。
                        // Row1/Col1 and Row2/Col2 are the anchor's first and last cells, passed as
                        // the picture's box for the filter and stored in the result.
                        if (IsInternalOrIntersect(minRow, maxRow, minCol, maxCol, anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, onlyInternal))
                            list.Add(new PicturesInfo(anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, pic.PictureData.Data));
                    }
                }
            }
            return list;
        }

        private static List<PicturesInfo> GetAllPictureInfos(XSSFSheet sheet, int? minRow, int? maxRow, int? minCol, int? maxCol, bool onlyInternal)
        {
            List<PicturesInfo> list = new List<PicturesInfo>();

            // For .xlsx, pictures sit in drawing parts related to the sheet, so every relation is
            // scanned and only XSSFDrawing parts are used.
            List<POIXMLDocumentPart> dList = ((POIXMLDocumentPart)sheet).GetRelations();
            foreach (POIXMLDocumentPart part in dList)
            {
                if (part is XSSFDrawing)
                {
                    XSSFDrawing drawing = (XSSFDrawing)part;
                    List<XSSFShape> shapes = drawing.GetShapes();
                    foreach (XSSFShape shape in shapes)
                    {
                        if (shape is XSSFPicture)
                        {
                            XSSFPicture pic = (XSSFPicture)shape;
                            XSSFClientAnchor anchor = (XSSFClientAnchor)shape.GetAnchor();
                            if (IsInternalOrIntersect(minRow, maxRow, minCol, maxCol, anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, onlyInternal))
                                list.Add(new PicturesInfo(anchor.Row1, anchor.Row2, anchor.Col1, anchor.Col2, pic.PictureData.Data));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Decides whether a picture's cell box passes the range filter; rows and columns must both
        /// pass.
        /// </summary>
        private static bool IsInternalOrIntersect(int? rangeMinRow, int? rangeMaxRow, int? rangeMinCol, int? rangeMaxCol, int pictureMinRow, int pictureMaxRow, int pictureMinCol, int pictureMaxCol, bool onlyInternal)
        {
            // A null range bound is replaced by the picture's matching bound, so that side can
            // never reject it; with only minRow=2 and maxRow=5 given, only the row test can fail.
            int minrow = rangeMinRow ?? pictureMinRow;
            int maxrow = rangeMaxRow ?? pictureMaxRow;
            int mincol = rangeMinCol ?? pictureMinCol;
            int maxcol = rangeMaxCol ?? pictureMaxCol;

            // When true, the box must lie fully inside the range with edges included, so range
            // rows 2..5 accepts picture rows 3..5. Otherwise the sum of both lengths is compared
            // with twice the distance between centres. Range rows 2..5 against picture rows 5..8
            // gives 3+3 >= |7-13| = 6, so the shared edge passes; picture rows 6..9 gives 6 >= 8,
            // which fails.
            if (onlyInternal)//仅在区域内部
            {
                //行、列都在minrow、mincol、maxrow、maxcol 范围内
                return
                    minrow <= pictureMinRow &&  //根据区域，算出要显示的记录
                    maxrow >= pictureMaxRow &&   //根据区域，算出要显示的记录
                    mincol <= pictureMinCol &&
                    !(maxcol < pictureMaxCol);
            }
            else//包括相交
            {
                /**区域长度与图片长度之和不小于两者中心距离的两倍时，两者相交或相接。
                 * maxrow - minrow ：区域线的长度
                 * pictureMaxRow - pictureMinRow ：图片第一条线到第二条线的长度。
                 * 列也按照这个思路理解
                 */
                return
                    Math.Abs(maxrow - minrow) + Math.Abs(pictureMaxRow - pictureMinRow) >= Math.Abs(maxrow + minrow - pictureMaxRow - pictureMinRow)  //包括画线（区域线和行），在里面或刚好相接
                    &&
                (Math.Abs(maxcol - mincol) + Math.Abs(pictureMaxCol - pictureMinCol) >= Math.Abs(maxcol + mincol - pictureMaxCol - pictureMinCol)); //包括画线（区域线和列），在里面或刚好相接
            }
        }
    }
}
