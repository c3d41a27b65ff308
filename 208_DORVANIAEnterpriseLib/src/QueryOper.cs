/*
 * Sends map queries and geometry requests to a web service through m_http and turns the XML
 * replies into the library's OpC result objects. GetOnepageRecords turns one of several query
 * kinds (circle, point, line, polygon, rectangle, attribute condition, or geometry plus condition)
 * into a CWebSelectParam. It hands that to the paging Select, which stores its outcome in the
 * shared selectResult field instead of returning it; the other Select overload fills the same
 * field from a single-layer reply. Every request sends through CommonOper.SendObject, decodes with
 * DeserializeToObj into the expected reply type, and on failure passes the raw reply text to
 * ErrorDealClass.DealErrors. Geometry replies go through ConvertNewGeom, and server field type
 * names are mapped to FieldTypeEnum values by convertType or by an equivalent switch.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Mapgis7.WebService.BasLib;
using System.Collections;
using Common.Const;


namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// Each Select call replaces selectResult, so a caller must read the field before running the
    /// next query on the same instance.
    /// </summary>
    class QueryOper
    {
        public int m_recordCountOfPage = 20;

        /// <summary>
        /// 记录集属性数据
        /// </summary>
        public CMpAtt m_pAtt;

        /// <summary>
        /// 要查询的图层
        /// </summary>
        public Int64 m_GetPageLayer;

        /// <summary>
        /// The connection that every request in this class passes to CommonOper.SendObject.
        /// </summary>
        public WebServerHttp m_http;

        /// <summary>
        /// 选取结果
        /// </summary>
        public OpCSelectResult selectResult;



        /// <summary>
        ///  单图层选取
        /// </summary>
        /// <param name="num">查询的页号</param>
        public void Select(object selObj, int num, string funName, COpenMap mapObj, Int64 layerIndex)
        {

            // Sends one page of a selection, decodes the CMapSelectAndGetAtt reply and rebuilds
            // selectResult from it. A layerIndex of -1 collects every layer that has an attribute
            // table; any other value keeps only that one layer. num is forwarded unchanged as the
            // page index.
            CMapSelectParam mapSelParam = new CMapSelectParam();
            mapSelParam.PageCount = num;
            mapSelParam.MapName = mapObj;
            // selObj must be a CWebSelectParam; any other type throws InvalidCastException here,
            // before a request is sent.
            mapSelParam.SelectParam = (CWebSelectParam)selObj;
            CommonOper cs = new CommonOper();
            string result = string.Empty;
            CMapSelectAndGetAtt mapSelWithAtt = null;
            try
            {
                // If sending or decoding throws, DealErrors receives the raw reply text. That text
                // is still empty when SendObject itself threw.
                result = cs.SendObject(m_http, mapSelParam, funName);

                mapSelWithAtt = (CMapSelectAndGetAtt)DeserializeToObj(typeof(CMapSelectAndGetAtt), result);

            }
            catch (Exception)
            {
                ErrorDealClass.DealErrors(result, "查询出现异常");
            }
            // The field is replaced before it is filled, so an exception partway through leaves a
            // partly built result in selectResult.
            selectResult = new OpCSelectResult();
            int showCount = 0;
            int maxCount = 0;
            if (layerIndex == -1)//查所有图层
            {
                // Count[0] holds one hit count per layer. TotalCount takes the largest and
                // ShowCount the sum: counts [3, 0, 5] give TotalCount 5 and ShowCount 8.
                for (int j = 0; j < mapSelWithAtt.Count[0].Length; j++)
                {

                    maxCount = mapSelWithAtt.Count[0][j] > maxCount ? mapSelWithAtt.Count[0][j] : maxCount;
                    showCount += mapSelWithAtt.Count[0][j];
                 }

                selectResult.TotalCount = maxCount;
                selectResult.ShowCount = showCount;
                

                // Layers whose attribute table is null are dropped, so the result arrays are sized
                // by the number of non-null tables, not by Count[0].Length.
                int layerCount = 0;
                for (int i = 0; i < mapSelWithAtt.AttDS[0].attTables.Length; i++)
                {
                    if (mapSelWithAtt.AttDS[0].attTables[i] != null)
                    {
                        layerCount++;
                    }
                }
                selectResult.LayerCount = Convert.ToInt16(layerCount);

                selectResult.LayerSelectResults = new OpCLayerSelectResult[layerCount];
                selectResult.LayerRecordCount = new long[layerCount];//记录每一层查的个数

                // indexi is the compacted slot, while LayerIndex keeps the server position i. With
                // tables [A, null, B], B lands in slot 1 with LayerIndex 2. Count[0][i] is read
                // with the same i, so Count[0] and attTables must be in the same layer order.
                int indexi = 0;
                for (int i = 0; i < mapSelWithAtt.AttDS[0].attTables.Length;i++ )
                {
                    if (mapSelWithAtt.AttDS[0].attTables[i] != null)
                    {
                        selectResult.LayerSelectResults[indexi] = new OpCLayerSelectResult();//层的选取结果
                        selectResult.LayerSelectResults[indexi].LayerIndex = i;
                        selectResult.LayerRecordCount[indexi] = mapSelWithAtt.Count[0][i];

                        // Without column metadata, FieldNames, FieldNumber and FieldType stay
                        // unassigned for this layer.
                        if (mapSelWithAtt.AttDS[0].attTables[i].Columns != null)
                        {
                            selectResult.LayerSelectResults[indexi].FieldNames = mapSelWithAtt.AttDS[0].attTables[i].Columns.FldName;

                            // FldNumber, not FldType.Length, bounds the type loop, so FldType
                            // needs at least FldNumber entries.
                            int attStructCount = mapSelWithAtt.AttDS[0].attTables[i].Columns.FldNumber;
                            selectResult.LayerSelectResults[indexi].FieldNumber = attStructCount;
                            selectResult.LayerSelectResults[indexi].FieldType = new int[attStructCount];
                            for (int j = 0; j < attStructCount; j++)
                            {
                                selectResult.LayerSelectResults[indexi].FieldType[j] = convertType(mapSelWithAtt.AttDS[0].attTables[i].Columns.FldType[j]);
                            }
                        }

                        if (mapSelWithAtt.AttDS[0].attTables[i].Rows != null)
                        {
                            // Count is the number of rows returned on this page, while
                            // LayerRecordCount holds the layer's total hit count from Count[0].
                            selectResult.LayerSelectResults[indexi].Count = Convert.ToInt32(mapSelWithAtt.AttDS[0].attTables[i].Rows.Length);
                            int attNumber = mapSelWithAtt.AttDS[0].attTables[i].Rows.Length;
                            selectResult.LayerSelectResults[indexi].FeatureIDs = new long[attNumber];
                            selectResult.LayerSelectResults[indexi].PropertyValues = new ArrayList[attNumber];
                            for (int j = 0; j < attNumber; j++)
                            {
                                selectResult.LayerSelectResults[indexi].FeatureIDs[j] = mapSelWithAtt.AttDS[0].attTables[i].Rows[j].FID;

                                // Each row's Values are copied into a new ArrayList, and
                                // PropertyValues[j] and FeatureIDs[j] describe the same row.
                                selectResult.LayerSelectResults[indexi].PropertyValues[j] = new ArrayList();
                                selectResult.LayerSelectResults[indexi].PropertyValues[j].AddRange(mapSelWithAtt.AttDS[0].attTables[i].Rows[j].Values);

                            }
                        }
                        else
                        {
                            // A table with no rows still gets a result entry, with Count 0 and no
                            // FeatureIDs or PropertyValues.
                            selectResult.LayerSelectResults[indexi].Count = 0;
                        }
                        indexi++;
                    }
                }
            }
            else
            {
                // In the single-layer branch one slot is allocated up front, and LayerRecordCount
                // is not filled.
                selectResult.LayerCount = 1;

                selectResult.LayerSelectResults = new OpCLayerSelectResult[1];

                int indexj = 0;
                for (int i = 0; i < mapSelWithAtt.AttDS[0].attTables.Length; i++)
                {
                    // Only the table at position layerIndex is used. If that table is null or the
                    // index is past the end, the loop ends without a match, leaving slot 0 null
                    // and TotalCount and ShowCount unset.
                    if (mapSelWithAtt.AttDS[0].attTables[i] != null && i == layerIndex)
                    {
                        selectResult.LayerSelectResults[0] = new OpCLayerSelectResult();//层的选取结果
                        selectResult.LayerSelectResults[indexj].LayerIndex = i;
                        // Both counts take this layer's total from Count[0], whereas in the
                        // all-layers branch they are the maximum and the sum.
                        selectResult.TotalCount = mapSelWithAtt.Count[0][i];
                        selectResult.ShowCount = mapSelWithAtt.Count[0][i];
                        if (mapSelWithAtt.AttDS[0].attTables[i].Columns != null)
                        {
                            selectResult.LayerSelectResults[indexj].FieldNames = mapSelWithAtt.AttDS[0].attTables[i].Columns.FldName;

                            int attStructCount = mapSelWithAtt.AttDS[0].attTables[i].Columns.FldNumber;
                            selectResult.LayerSelectResults[indexj].FieldNumber = attStructCount;
                            selectResult.LayerSelectResults[indexj].FieldType = new int[attStructCount];
                            for (int j = 0; j < attStructCount; j++)
                            {
                                selectResult.LayerSelectResults[indexj].FieldType[j] = convertType(mapSelWithAtt.AttDS[0].attTables[i].Columns.FldType[j]);
                            }
                        }

                        if (mapSelWithAtt.AttDS[0].attTables[i].Rows != null)
                        {
                            selectResult.LayerSelectResults[indexj].Count = Convert.ToInt32(mapSelWithAtt.AttDS[0].attTables[i].Rows.Length);
                            int attNumber = mapSelWithAtt.AttDS[0].attTables[i].Rows.Length;
                            selectResult.LayerSelectResults[indexj].FeatureIDs = new long[attNumber];
                            selectResult.LayerSelectResults[indexj].PropertyValues = new ArrayList[attNumber];
                            for (int j = 0; j < attNumber; j++)
                            {
                                selectResult.LayerSelectResults[indexj].FeatureIDs[j] = mapSelWithAtt.AttDS[0].attTables[i].Rows[j].FID;

                                selectResult.LayerSelectResults[indexj].PropertyValues[j] = new ArrayList();
                                selectResult.LayerSelectResults[indexj].PropertyValues[j].AddRange(mapSelWithAtt.AttDS[0].attTables[i].Rows[j].Values);


                            }
                            
                        }
                        else
                        {
                            selectResult.LayerSelectResults[indexj].Count = 0;
                         }
                        // Stops at the requested layer, so at most one table is copied.
                        break;
                    }
                }

            }

            if (selectResult == null)
            {
                COperResult operResult = null;
                try
                {
                    operResult = (COperResult)DeserializeToObj(typeof(OpCSelectResult), result);
                }
                catch
                {
                    throw new Exception("查询出现异常");
                }
                if (operResult == null)//反序列化不成
                {
                    throw new Exception("查询出现异常");
                }
                else
                {
                    throw new Exception(operResult.ErrorInfo);
                }
            }
        
        }


        /// <summary>
        /// Maps a server field type name, compared case-insensitively, to a FieldTypeEnum value as
        /// an int. "integer" maps to Long and "long" to Int64, and any unlisted name returns -1. A
        /// null typeStr throws NullReferenceException at ToLower.
        /// </summary>
        private Int32 convertType(String typeStr)
        {
            switch (typeStr.ToLower())
            {
                case "string":
                    return (Int32)FieldTypeEnum.String;
                case "byte":
                    return (Int32)FieldTypeEnum.Byte;
                case "bool":
                    return (Int32)FieldTypeEnum.Bool;
                case "short":
                    return (Int32)FieldTypeEnum.Short;
                case "integer":
                    return (Int32)FieldTypeEnum.Long;
                case "long":
                    return (Int32)FieldTypeEnum.Int64;
                case "float":
                    return (Int32)FieldTypeEnum.Float;
                case "double":
                    return (Int32)FieldTypeEnum.Double;
                case "decimal":
                    return (Int32)FieldTypeEnum.Decimal;
                // Only the literal name "datatime" matches this case.
                case "datatime":
                    return (Int32)FieldTypeEnum.Date;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// 飞行过程中的选取操作
        /// </summary>
        public void Select(CSelectAndGetRlt selectObj, string funName)
        {
            // Single-layer variant: it sends selectObj as is and decodes a CGetAttRlt, whose AttDS
            // is one dataset rather than an array. It then rebuilds selectResult from table 0
            // only.
            CommonOper cs = new CommonOper();
            string result = string.Empty;
            CGetAttRlt fastAtt = null;

            try
            {
                result = cs.SendObject(m_http, selectObj, funName);
                fastAtt = (CGetAttRlt)DeserializeToObj(typeof(CGetAttRlt), result);
            }
            catch (Exception)
            {
                ErrorDealClass.DealErrors(result, "单图层查询失败");

            }
            selectResult = new OpCSelectResult();
            selectResult.LayerCount = 1;
            // Count[0] is the total hit count. It is also copied into the layer's Count below, so
            // Count here reflects all matches rather than the number of rows in this reply.
            selectResult.TotalCount = fastAtt.Count[0];//总条数

            selectResult.LayerSelectResults = new OpCLayerSelectResult[1];
            selectResult.LayerSelectResults[0] = new OpCLayerSelectResult();//层的选取结果
            selectResult.LayerSelectResults[0].Count = Convert.ToInt32(selectResult.TotalCount);//选取数
            // This check runs after selectResult has been replaced, so the exception leaves a
            // result whose single layer entry has no fields or rows.
            if (fastAtt.AttDS.attTables[0] == null)
            {
                throw new Exception("查询失败!");
            }
            if (fastAtt.AttDS.attTables[0].Columns != null)
            {
                selectResult.LayerSelectResults[0].FieldNames = fastAtt.AttDS.attTables[0].Columns.FldName;

                int attributeStructCount = fastAtt.AttDS.attTables[0].Columns.FldNumber;
                selectResult.LayerSelectResults[0].FieldNumber = attributeStructCount;
                selectResult.LayerSelectResults[0].FieldType = new int[attributeStructCount];
                for (int i = 0; i < attributeStructCount; i++)
                {
                    selectResult.LayerSelectResults[0].FieldType[i] = convertType(fastAtt.AttDS.attTables[0].Columns.FldType[i]);
                }
            }

            if (fastAtt.AttDS.attTables[0].Rows != null)
            {
                // The row count sizes both arrays, and index i in PropertyValues and FeatureIDs
                // refers to the same feature.
                int attNumber = fastAtt.AttDS.attTables[0].Rows.Length;
                selectResult.LayerSelectResults[0].PropertyValues = new ArrayList[attNumber];
                selectResult.LayerSelectResults[0].FeatureIDs = new long[attNumber];
                //与rows中与column对应的值是一样的
                for (int i = 0; i < attNumber; i++)
                {
                    selectResult.LayerSelectResults[0].PropertyValues[i] = new ArrayList();
                    selectResult.LayerSelectResults[0].PropertyValues[i].AddRange(fastAtt.AttDS.attTables[0].Rows[i].Values);
                    selectResult.LayerSelectResults[0].FeatureIDs[i] = fastAtt.AttDS.attTables[0].Rows[i].FID;//ID
                }
            }
        }


        /// <summary>
        /// 查询获取要素属性列表,如果翻页，设置pageNum的只
        /// </summary>
        /// <param name="pageNum">页数</param>
        /// <param name="page">每页的选取条件</param>
        /// <param name="mapID">地图编号和图层编号</param>
        /// <param name="mapObj">文档名</param>
        public void GetOnepageRecords(int pageNum, OpCGetOnePage page, Int64 mapID, COpenMap mapObj)
        {
            // Fills one CWebSelectParam from whichever sub-object page.SelectType selects. Each
            // branch throws if that sub-object is null.
            CWebSelectParam selParam = new CWebSelectParam();
            // Stays -1, which means all layers in Select, if page.SelectType matches none of the
            // branches below. In that case selParam is sent as constructed.
            long layerIndex = -1;
            if (page.SelectType == QueryTypeEnum.SelectByCircle)//圆查询
            {
                if (page.CircleSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                Circle circle = new Circle();
                circle.Center = new Dot_2D();
                circle.Center.x = page.CircleSelect.Center.X;
                circle.Center.y = page.CircleSelect.Center.Y;
                circle.Radius = page.CircleSelect.Radius;
                selParam.GeomType = WebGeomType.wegtCircle;
                // Pure geometry queries use sltGeomSel. The combined branches add a WhereClause
                // and use sltAttSel, and the attribute-only branch uses sltPureAttSel with no
                // geometry.
                selParam.SelectionType = SelectionType.sltGeomSel;
                selParam.Geometry = circle;
                // InterSectFlg is passed through unchanged as MustInside.
                selParam.MustInside = page.CircleSelect.InterSectFlg;
                layerIndex = page.CircleSelect.LayerIndex;

            }
            else if (page.SelectType == QueryTypeEnum.SelectByCircleCon)//圆属性混合查询
            {
                if (page.CircleWithAttSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                Circle circle3 = new Circle();
                circle3.Center = new Dot_2D();
                circle3.Center.x = page.CircleWithAttSelect.Center.X;
                circle3.Center.y = page.CircleWithAttSelect.Center.Y;
                circle3.Radius = page.CircleWithAttSelect.Radius;
                selParam.GeomType = WebGeomType.wegtCircle;
                selParam.SelectionType = SelectionType.sltAttSel;
                selParam.Geometry = circle3;
                selParam.WhereClause = page.CircleWithAttSelect.Question;
                selParam.MustInside = page.CircleWithAttSelect.InterSectFlg;
                layerIndex = page.CircleWithAttSelect.LayerIndex;
            }
            else if (page.SelectType == QueryTypeEnum.SelectByCon)//属性条件查询
            {
                if (page.AttSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                selParam.SelectionType = SelectionType.sltPureAttSel;
                selParam.WhereClause = page.AttSelect.AttributeCondition;
                layerIndex = page.AttSelect.LayerIndex;
            }
            else if (page.SelectType == QueryTypeEnum.SelectByHitting)//命中点查询
            {
                if (page.PntSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                selParam.GeomType = WebGeomType.wegtPnt;
                selParam.SelectionType = SelectionType.sltGeomSel;
                OpCPoint2D disby = page.PntSelect.Dot;
                Dot_2D dot = new Dot_2D(disby.X, page.PntSelect.Dot.Y);
                selParam.Geometry = dot;
                // Point queries carry a search tolerance in NearDistance instead of a MustInside
                // flag.
                selParam.NearDistance = page.PntSelect.Distance;
                layerIndex = page.PntSelect.LayerIndex;
            }
            else if (page.SelectType == QueryTypeEnum.SelectByLine)//线查询
            {
                if (page.LineSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                // PointNumber sizes the copy, so ThePoints must hold at least that many points.
                // The line is sent as a single Arc inside an AnyLine.
                Dot_2D[] fd = new Dot_2D[page.LineSelect.SelectLine.PointNumber];//存储坐标点的数组
                for (int i = 0; i < fd.Length; i++)
                {
                    fd[i] = new Dot_2D();
                    fd[i].x = page.LineSelect.SelectLine.ThePoints[i].X;
                    fd[i].y = page.LineSelect.SelectLine.ThePoints[i].Y;
                }
                selParam.GeomType = WebGeomType.wegtAnyLine;
                selParam.SelectionType = SelectionType.sltGeomSel;
                AnyLine anyline = new AnyLine();
                anyline.Arcs = new Arc[1];
                anyline.Arcs[0] = new Arc();
                anyline.Arcs[0].Dots = fd;
                selParam.Geometry = anyline;
                layerIndex = page.LineSelect.LayerIndex;


            }
            else if (page.SelectType == QueryTypeEnum.SelectByNone)//没有查询
            {
                throw new Exception("没有设置查询类型！");
            }
            else if (page.SelectType == QueryTypeEnum.SelectByPointCon)//选取点属性混合
            {
                if (page.PntWithAttSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                selParam.GeomType = WebGeomType.wegtPnt;
                selParam.SelectionType = SelectionType.sltAttSel;
                OpCPoint2D hitattpoint = page.PntWithAttSelect.Dot;
                Dot_2D dotatt = new Dot_2D(hitattpoint.X, page.PntWithAttSelect.Dot.Y);
                selParam.Geometry = dotatt;
                selParam.NearDistance = page.PntWithAttSelect.Distance;
                selParam.WhereClause = page.PntWithAttSelect.Question;
                layerIndex = page.PntWithAttSelect.LayerIndex;
            }
            else if (page.SelectType == QueryTypeEnum.SelectByPolygon)//多边形查询
            {
                if (page.PolygonSelcet == null)
                {
                    throw new Exception("查询对象为空");
                }
                Polygon polygon2 = new Polygon();
                // Only PointNum[0] is read, so just that many leading entries of Polygon form the
                // single ring that is sent.
                polygon2.Dots = new Dot_2D[page.PolygonSelcet.PointNum[0]];
                for (int i = 0; i < polygon2.Dots.Length; i++)
                {
                    polygon2.Dots[i] = new Dot_2D();
                    polygon2.Dots[i].x = page.PolygonSelcet.Polygon[i].X;
                    polygon2.Dots[i].y = page.PolygonSelcet.Polygon[i].Y;
                }
                selParam.GeomType = WebGeomType.wegtPolygon;
                selParam.SelectionType = SelectionType.sltGeomSel;
                selParam.Geometry = polygon2;
                selParam.MustInside = page.PolygonSelcet.InterSectFlg;
                layerIndex = page.PolygonSelcet.LayerIndex;
            }
            else if (page.SelectType == QueryTypeEnum.SelectByPolygonCon)//多边形属性混合查询
            {
                if (page.PolygonWithAttSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                Polygon polygon1 = new Polygon();
                // As in the plain polygon branch, PointNum[0] alone decides how many leading
                // points are copied into the one ring.
                Dot_2D[] allDotPolygon = new Dot_2D[page.PolygonWithAttSelect.PointNum[0]];
                //存储坐标点的数组
                for (int i = 0; i < allDotPolygon.Length; i++)
                {
                    allDotPolygon[i] = new Dot_2D();
                    allDotPolygon[i].x = page.PolygonWithAttSelect.Polygon[i].X;
                    allDotPolygon[i].y = page.PolygonWithAttSelect.Polygon[i].Y;
                }
                polygon1.Dots = allDotPolygon;
                //选取条件
                selParam.GeomType = WebGeomType.wegtPolygon;
                selParam.SelectionType = SelectionType.sltAttSel;
                selParam.Geometry = polygon1;
                selParam.WhereClause = page.PolygonWithAttSelect.Question;
                selParam.MustInside = page.PolygonWithAttSelect.InterSectFlg;
                layerIndex = page.PolygonWithAttSelect.LayerIndex;
            }
            else if (page.SelectType == QueryTypeEnum.SelectByRect)//矩形几何选取
            {
                if (page.RecSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                Rect rect = new Rect();
                // The four Rect bounds are copied one to one from RectangleArea.
                rect.xmin = page.RecSelect.RectangleArea.XMin;
                rect.xmax = page.RecSelect.RectangleArea.XMax;
                rect.ymin = page.RecSelect.RectangleArea.YMin;
                rect.ymax = page.RecSelect.RectangleArea.YMax;
                selParam.GeomType = WebGeomType.wegtRect;
                selParam.SelectionType = SelectionType.sltGeomSel;
                selParam.Geometry = rect;
                selParam.MustInside = page.RecSelect.InterSectFlg;
                layerIndex = page.RecSelect.LayerIndex;
            }
            else if (page.SelectType == QueryTypeEnum.SelectByRectCon)//矩形属性几何混合查询
            {
                if (page.RectWintAttSelect == null)
                {
                    throw new Exception("查询对象为空");
                }
                Rect rect1 = new Rect();
                rect1.xmin = page.RectWintAttSelect.RectangleArea.XMin;
                rect1.xmax = page.RectWintAttSelect.RectangleArea.XMax;
                rect1.ymin = page.RectWintAttSelect.RectangleArea.YMin;
                rect1.ymax = page.RectWintAttSelect.RectangleArea.YMax;
                selParam.GeomType = WebGeomType.wegtRect;
                selParam.SelectionType = SelectionType.sltAttSel;
                selParam.Geometry = rect1;
                selParam.WhereClause = page.RectWintAttSelect.Question;
                selParam.MustInside = page.RectWintAttSelect.InterSectFlg;
                layerIndex = page.RectWintAttSelect.LayerIndex;
            }

            // pageNum is one-based here: pageNum 1 is passed to Select as page 0. The server
            // function name is fixed to MapSelectAndGetAtt, and the result lands in selectResult.
            Select(selParam, pageNum - 1, "MapSelectAndGetAtt", mapObj, layerIndex);

        }

        /// <summary>
        /// 获取图层的信息
        /// </summary>
        /// <param name="layerIndex">图层序号</param>
        /// <returns>图层属性结构</returns>
        public CAttStruct getFeatureAttStruct(long layerIndex, Int64 MapID,COpenMap mapObj)
        {
            // Both indexes must be non-negative; each check throws before any request is built.
            if (layerIndex < 0)
            {
                throw (new Exception("layerIndex must >= 0."));
            }

            if (MapID < 0)
            {
                throw (new Exception("MapID must >= 0."));
            }

            OpCGetAttStructure getAttStruct = new OpCGetAttStructure();

            if (getAttStruct == null)
            {
                throw (new Exception("new OpCGetAttStructure failed."));
            }
            getAttStruct.LayerIndex = layerIndex;
            getAttStruct.MapID = MapID;

            CMapIndex mapIndex = new CMapIndex();
            // The request always targets document index 0 of mapObj. Convert.ToInt32 throws
            // OverflowException for a layerIndex above int.MaxValue.
            mapIndex.MapDocIndex = 0;
            mapIndex.MapName = mapObj;
            mapIndex.LayerIndex = Convert.ToInt32(layerIndex);
            CommonOper cs = new CommonOper();
            CAttStruct att = null;
            string result = string.Empty;
            try
            {
                // The reply must deserialize to CAttStruct; on failure the raw text is handed to
                // DealErrors.
                result = cs.SendObject(m_http, mapIndex, "GetMapLayerAttStruct");

                att = (CAttStruct)DeserializeToObj(typeof(CAttStruct), result);

            }
            catch
            {
                ErrorDealClass.DealErrors(result, "获取图层属性结构失败");

            }
            // A null decode result always ends here in ApplicationException, even if DealErrors
            // returned normally.
            if (att == null)
            {
                throw (new ApplicationException("取要素的属性结构失败"));
            }
            return att;
        }
        /// <summary>
        /// 获取属性结构
        /// </summary>
        public OpCLayerAttStructure GetFeaturelayerAttributeStructure(long layerIndex, Int64 MapID, COpenMap mapObj)
        {
            // Fetches the raw structure through getFeatureAttStruct, which throws on failure, then
            // translates it into an OpCLayerAttStructure carrying both int and enum type arrays.
            CAttStruct structData = getFeatureAttStruct(layerIndex, MapID,mapObj);
            OpCLayerAttStructure layer = new OpCLayerAttStructure();
            //  属性结构中的字段长度信息
            ////    属性表文件，则为空
            layer.FieldLength = null;
            layer.FieldNames = structData.FldName;//字段名称
            layer.FieldNumber = structData.FldNumber;//字段个数
            // Both type arrays are sized by FldNumber and filled by index, so FldType needs at
            // least FldNumber entries.
            layer.FieldTypes = new int[layer.FieldNumber];//字段类型
            layer.FieldTypeEnumArray = new FieldTypeEnum[layer.FieldNumber];//字段类型

            for (int i = 0; i < structData.FldNumber; i++)
            {
                // Uses the same name mapping as convertType, but an unlisted name hits continue.
                // That leaves both slots at their default value 0 instead of -1.
                switch (structData.FldType[i].ToLower())
                {
                    case "string":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.String;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.String;
                        break;
                    case "byte":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Byte;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Byte;
                        break;
                    case "bool":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Bool;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Bool;
                        break;
                    case "short":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Short;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Short;
                        break;
                    case "integer":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Long;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Long;
                        break;
                    case "long":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Int64;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Int64;
                        break;
                    case "float":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Float;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Float;
                        break;
                    case "double":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Double;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Double;
                        break;
                    case "decimal":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Decimal;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Decimal;
                        break;
                    case "datatime":
                        layer.FieldTypes[i] = (int)FieldTypeEnum.Date;
                        layer.FieldTypeEnumArray[i] = FieldTypeEnum.Date;
                        break;
                    default:
                        continue;
                }
            }
            return layer;
        }

        /// <summary>
        /// 获取要素空间信息
        /// </summary>
        /// <returns>返回的空间信息</returns>
        public OpCFeatureGeometry GetFeatureGeometry(object featureToGet, string funName)
        {
            // GetSfeaGeo does the request and throws if no geometry comes back; ConvertNewGeom
            // then maps the reply to the library shape.
            Mapgis7.WebService.BasLib.SFeatureGeometry data = GetSfeaGeo(featureToGet, funName);
            OpCFeatureGeometry feaGeom = ConvertNewGeom(data);

            if (feaGeom == null)
            {
                throw (new Exception("获取要素几何信息失败"));
            }

            return feaGeom;
        }

        /// <summary>
        /// 获取要素的几何信息
        /// </summary>
        /// <returns>要素的几何信息</returns>
        public SFeatureGeometry GetSfeaGeo(object featureToGet, string funName)
        {
            // featureToGet is sent unchanged under funName, and the reply must deserialize to
            // SFeatureGeometry.
            CommonOper cs = new CommonOper();
            SFeatureGeometry data = null;
            string result = string.Empty;
            try
            {
                result = cs.SendObject(m_http, featureToGet, funName);
                data = (SFeatureGeometry)DeserializeToObj(typeof(SFeatureGeometry), result);

            }
            catch
            {
                ErrorDealClass.DealErrors(result, "获取地图文档要素几何信息失败");

            }
            // A failed decode, or one that DealErrors let pass, ends here in an exception, so the
            // caller never receives null.
            if (data == null)
            {
                throw (new Exception("获取要素几何信息失败"));
            }
            return data;
        }
        /// <summary>
        /// 获取单图层的空间信息
        /// </summary>
        /// <param name="featureToGet">选取获取的对象</param>
        /// <param name="funName">方法名</param>
        /// <returns>空间信息（增加是否有效的标识）</returns>
        public OpCFeatureGeometries GetSingleFclsGeometry(object featureToGet, string funName)
        {
            // Decodes a CGetGeomArr and converts each SfGeometry entry in order. pInfo[i]
            // therefore matches the server's i-th feature, and iFeatureNum is the array length.
            CGetGeomArr fGeo = null;
            CommonOper cs = new CommonOper();
            string result = string.Empty;
            try
            {
                result = cs.SendObject(m_http, featureToGet, funName);
                fGeo = (CGetGeomArr)DeserializeToObj(typeof(CGetGeomArr), result);
            }
            catch
            {
                ErrorDealClass.DealErrors(result, "获取单图层空间信息失败!");
            }
            // A reply without a geometry array counts as a failure, while an empty array yields
            // iFeatureNum 0.
            if (fGeo == null || fGeo.SfGeometry == null)
            {
                throw new Exception("获取单图层空间信息失败!");
            }
            OpCFeatureGeometries geotries = new OpCFeatureGeometries();
            //解析，赋值
            geotries.iFeatureNum = fGeo.SfGeometry.Length; 
            geotries.pInfo = new OpCFeatureGeometry[geotries.iFeatureNum];
            for (int i = 0; i < fGeo.SfGeometry.Length; i++)
            {
                geotries.pInfo[i] = ConvertNewGeom(fGeo.SfGeometry[i]);
            }
            return geotries;
        }

        /// <summary>
        /// 获取图层几何信息
        /// </summary>
        public OpCFeatureGeometries GetGeomBySelect(CMapSelectParam selectParm)
        {
            // Collects every geometry of the first layer that has hits, requesting further pages
            // until that layer's total count is covered.
            CommonOper cs = new CommonOper();

            string result = string.Empty;
            // The first request sends this pre-serialized XML string; the later page requests
            // below pass selectParm itself to SendObject.
            String req = SerilizeClassToString(selectParm);

            CMapSelectAndGetGem geom = null;
            try
            {
                result = cs.SendObject(m_http, req, "MapSelectAndGetGem");
                geom = (CMapSelectAndGetGem)DeserializeToObj(typeof(CMapSelectAndGetGem), result);
            }
            catch
            {
                ErrorDealClass.DealErrors(result, "获取空间信息数组失败!");
            }

            OpCFeatureGeometries geotries = new OpCFeatureGeometries();
            if (geom == null)
            {
                throw new Exception();
            }
            int i = 0;

            // Finds the first layer with a nonzero count in Count[0]. If every count is zero, i
            // runs past the end and the read throws IndexOutOfRangeException.
            while (true)
            {

                if (geom.Count[0][i] != 0)
                {
                    break;
                }
                else
                {
                    i++;
                    continue;
                }

            }
            geotries.iFeatureNum = geom.Count[0][i];
            geotries.pInfo = new OpCFeatureGeometry[geotries.iFeatureNum];
            int allNum = geom.Count[0][i];
            // The size of the first returned page is taken as the page size for all later pages.
            int allNumInPage = geom.FGeomSet[0][i].SFGeometrySet.Length;
            Mapgis7.WebService.BasLib.SFeatureGeometry[] allTempgeom = geom.FGeomSet[0][i].SFGeometrySet;
            int pageRecord = 0;
            // Ceiling division for the number of pages. With 45 features and 20 per page, 45 % 20
            // = 5, so pageRecord = 2 + 1 = 3. An empty first page with a nonzero count divides by
            // zero here.
            if (allNum % allNumInPage == 0)
            {
                pageRecord = allNum / allNumInPage;
            }
            else
            {
                pageRecord = allNum / allNumInPage + 1;
            }


            // The first page fills pInfo from index 0, so selectParm must request page 0 for the
            // positions to line up.
            for (int i1 = 0; i1 < allTempgeom.Length; i1++)
            {
                geotries.pInfo[i1] = ConvertNewGeom(allTempgeom[i1]);
            }
            // Later pages reuse selectParm with PageCount set to 1, 2 and so on, leaving the
            // caller's object at the last page. These requests are outside the try, so their
            // errors propagate directly.
            for (int i2 = 1; i2 < pageRecord; i2++)
            {
                selectParm.PageCount = i2;
                result = cs.SendObject(m_http, selectParm, "MapSelectAndGetGem");

                geom = (CMapSelectAndGetGem)DeserializeToObj(typeof(CMapSelectAndGetGem), result);
                // Layer i, found in the first reply, is read from every later page.
                allTempgeom = geom.FGeomSet[0][i].SFGeometrySet;
                // Full pages fill from i2*allNumInPage up to the next page start; with 45 and 20,
                // page 1 fills 20..39. The last page stops at allNum, so page 2 fills 40..44 from
                // its first five entries.
                if (i2 != pageRecord - 1)
                {
                    for (int i3 = i2 * allNumInPage; i3 < (i2 + 1) * allNumInPage; i3++)
                    {

                        geotries.pInfo[i3] = ConvertNewGeom(allTempgeom[i3 - i2 * allNumInPage]);
                    }
                }
                else
                {

                    for (int i4 = i2 * allNumInPage; i4 < allNum; i4++)
                    {

                        geotries.pInfo[i4] = ConvertNewGeom(allTempgeom[i4 - i2 * allNumInPage]);
                    }
                }
            }

            return geotries;
        }
        /// <summary>
        /// 反序列化到类
        /// </summary>
        /// <param name="tt">类型</param>
        /// <param name="classStr">类型的字符串</param>
        public object DeserializeToObj(Type tt, String classStr)
        {
            // Reads classStr through an XmlReader that rejects DTDs and resolves no external
            // resources, so a reply containing a DOCTYPE fails rather than being processed.
            // Malformed XML, or XML that does not match tt, makes Deserialize throw. Callers catch
            // that and pass the raw text to DealErrors.
            object obj = null;
            XmlSerializer formatter = new XmlSerializer(tt);
            StringReader stream = new StringReader(classStr);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(stream, settings);
            obj = formatter.Deserialize(reader);
            return obj;
        }
        /// <summary>
        /// 将类对象序列化成字符串
        /// </summary>
        public string SerilizeClassToString(object obj)
        {
            // Serializes obj by its runtime type. StringWriter reports UTF-16 encoding, so the
            // returned XML declaration names utf-16. A null obj throws at GetType.
            XmlSerializer formatter = new XmlSerializer(obj.GetType());
            System.IO.StringWriter Stream = new System.IO.StringWriter();
            formatter.Serialize(Stream, obj);
            return Stream.ToString();
        }
        public OpCFeatureGeometry ConvertNewGeom(Mapgis7.WebService.BasLib.SFeatureGeometry sfGeo)
        {

            // Copies one server feature into OpCFeatureGeometry in three independent parts:
            // points, lines and regions. A part that is null or empty gets count 0 and its array
            // is left unassigned. A null sfGeo throws on the first access.
            OpCFeatureGeometry pInfo = new OpCFeatureGeometry();

            int NumPoints = 0;
            int i = 0;
            if (sfGeo.PntGeom != null && sfGeo.PntGeom.Length > 0)
            {
                // Each point entry becomes one OpCPoint2D taken from its Dot.
                NumPoints = sfGeo.PntGeom.Length;
                pInfo.PointNumber = NumPoints;
                pInfo.Points = new OpCPoint2D[NumPoints];

                for (; i < NumPoints; i++)
                {
                    //记录第几个点
                    pInfo.Points[i] = new OpCPoint2D(sfGeo.PntGeom[i].Dot.x, sfGeo.PntGeom[i].Dot.y);

                }
            }
            else
            {
                pInfo.PointNumber = 0;
            }
            if (sfGeo.LinGeom != null && sfGeo.LinGeom.Length > 0)
            {
                // All lines go into a single OpCMultiLine. ArcNumber and LineNumber both hold the
                // line count, the latter cast to ushort. Only Arcs[0] of each line is copied, so
                // any further arcs of a line are not carried over.
                NumPoints = sfGeo.LinGeom.Length;
                pInfo.ArcNumber = NumPoints;
                pInfo.ArcLines = new OpCMultiLine[1];
                pInfo.ArcLines[0] = new OpCMultiLine();
                pInfo.ArcLines[0].LineNumber = (ushort)NumPoints;
                pInfo.ArcLines[0].TheLines = new OpCLine[NumPoints];
                for (i = 0; i < NumPoints; i++)
                {
                    pInfo.ArcLines[0].TheLines[i] = new OpCLine();
                    int dotsNum = sfGeo.LinGeom[i].Line.Arcs[0].Dots.Length;
                    pInfo.ArcLines[0].TheLines[i].PointNumber = dotsNum;
                    pInfo.ArcLines[0].TheLines[i].ThePoints = new OpCPoint2D[dotsNum];
                    for (int j = 0; j < dotsNum; j++)
                    {
                        //记录每个点
                        pInfo.ArcLines[0].TheLines[i].ThePoints[j] = new OpCPoint2D(sfGeo.LinGeom[i].Line.Arcs[0].Dots[j].x, sfGeo.LinGeom[i].Line.Arcs[0].Dots[j].y);
                    }
                }
            }
            else
            {
                pInfo.ArcNumber = 0;
            }

            if (sfGeo.RegGeom != null && sfGeo.RegGeom.Length > 0)
            {
                // Each region becomes one OpCRegion whose TheLines are its rings, and each ring is
                // read from its Arcs[0] only.
                NumPoints = sfGeo.RegGeom.Length;
                pInfo.PolygonNumber = NumPoints;
                pInfo.Polygons = new OpCRegion[NumPoints];
                for (int j = 0; j < NumPoints; j++)
                {
                    pInfo.Polygons[j] = new OpCRegion();
                    // AnnulusNum gets the feature's region count NumPoints, while LineNumber below
                    // holds this region's ring count. With 2 regions of 3 rings each, both regions
                    // get AnnulusNum 2 and LineNumber 3.
                    pInfo.Polygons[j].AnnulusNum = NumPoints;//一层
                    int dotsNum = sfGeo.RegGeom[j].Rings.Length;
                    pInfo.Polygons[j].LineNumber = (ushort)dotsNum;
                    pInfo.Polygons[j].TheLines = new OpCLine[dotsNum];
                    for (i = 0; i < dotsNum; i++)
                    {
                        pInfo.Polygons[j].TheLines[i] = new OpCLine();
                        int dotNumInPolygon = sfGeo.RegGeom[j].Rings[i].Arcs[0].Dots.Length;
                        pInfo.Polygons[j].TheLines[i].PointNumber = dotNumInPolygon;
                        pInfo.Polygons[j].TheLines[i].ThePoints = new OpCPoint2D[dotNumInPolygon];
                        for (int k = 0; k < dotNumInPolygon; k++)
                        {
                            //记录每个线段第几个点
                            pInfo.Polygons[j].TheLines[i].ThePoints[k] = new OpCPoint2D(sfGeo.RegGeom[j].Rings[i].Arcs[0].Dots[k].x, sfGeo.RegGeom[j].Rings[i].Arcs[0].Dots[k].y);
                        }
                    }

                }
            }
            else
            {
                pInfo.PolygonNumber = 0;
            }
            return pInfo;

        }

    }



}
