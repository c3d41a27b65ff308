/*
 * Finds places where modelled underground pipes run into each other, and pipes crossed by a query
 * line, using tables cached in the static SHDataCatch dictionaries. InitData loads the network,
 * feature-class, edge, node, attribute and shape tables from SQL Server. InitType then builds the
 * config list by matching an embedded text table against those loaded names, so InitData (or an
 * earlier load) must come first; CatchSHData runs the two in that order. Both query methods walk
 * config, read each line feature's first and last vertex from its shape bytes, add elevations and
 * sizes from its attribute row, and model it as one straight 3D segment. The self-intersection
 * check compares every pair of segments, using the edge/node tables to exclude pairs joined at a
 * node; the query check keeps only segments whose plan line crosses the given line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Data;

using System.Data.SqlClient;//使用SQL Server数据库

using System.Drawing;
using System.Drawing.Imaging;



namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 项目相关业务类
    /// </summary>
    public class BridaTecIntersectionOpr
    {
       
        /// <summary>
        /// Networks and their layers in embedded-table order, filled by InitType and read by both
        /// query methods; it stays empty until CatchSHData or InitType has run, and then both
        /// queries return null.
        /// </summary>
        List<NetClass> config = new List<NetClass>();

        /// <summary>
        /// Type codes written to QueryIntersectionPipeResultClass.nType: 0 for the rectangular
        /// sections built from width*height sizes and 1 for the round sections built from a
        /// diameter.
        /// </summary>
        int nSquareTube= 0;
        int nRoundTube = 1;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BridaTecIntersectionOpr()
        {
            
        }

        /// <summary>
        /// 项目数据缓存
        /// </summary>
        /// <param name="bCatch"></param>
        /// <returns></returns>
        public bool CatchSHData(bool bCatch)
        {         
            // Passing false reloads every table from the database. true keeps the cached
            // SHDataCatch tables. config is cleared before InitType runs, so repeated calls
            // rebuild the same network entries.
            if (!bCatch)
            {
                InitData();
            }
            config.Clear();
            // InitType looks names up in SHDataCatch.NCLS and SHDataCatch.FCLS, so calling with
            // bCatch true needs those tables from an earlier InitData.
            InitType();

            // Returns true on every path that completes; database or parsing failures surface as
            // exceptions instead.
            return true;
        }

        /// <summary>
        /// 获取管线自相交结果
        /// </summary>
        /// <returns></returns>
        public List<SelfIntersectionPipeResultClass> GetPiplineSelfIntersection()
        {
            List<string> ibl = new List<string>();
            // intersectionList collects the reported clashes; listAfterWork is filled in the first
            // pass with one straight segment per usable line feature and compared pairwise in the
            // second pass.
            List<SelfIntersectionPipeResultClass> intersectionList = new List<SelfIntersectionPipeResultClass>();
            List<IntersectionPipeClass> listAfterWork = new List<IntersectionPipeClass>();
            for (int i = 0; i < config.Count; i++)
            {
                int NCLSID = config[i].NCLSID;
                string NCLSName = config[i].NCLSName;
                for (int j = 0; j < config[i].layerList.Count; j++)
                {
                    int FCLSID = config[i].layerList[j].FCLSID;
                    string FCLSName = config[i].layerList[j].FCLSName;
                    string modelType = config[i].layerList[j].modelType;
                    int layerID = config[i].layerList[j].layerID;
                    // These lookups throw KeyNotFoundException when the id was not cached;
                    // InitType takes FCLSID from FCLS, but MADic and MFDic are only filled for ids
                    // listed in NETFCLS, so every configured layer must also appear there.
                    DataTable dtMA = SHDataCatch.MADic[FCLSID];
                    DataTable dtMF = SHDataCatch.MFDic[FCLSID];
                    DataTable dtMNE = SHDataCatch.MNEDic[NCLSID];
                    DataTable dtMNN = SHDataCatch.MNNDic[NCLSID];
                    // Only layers whose model type is 方管圆管 or 管块 produce segments; wells,
                    // fittings, grates and the other types in the configuration add nothing here.
                    if (modelType == ModelType.方管圆管)
                    {
                        for (int m = 0; m < dtMF.Rows.Count; m++)
                        {
                            //线FID
                            int iFID = Convert.ToInt32(dtMF.Rows[m]["FID"]);
                            // The shape blob is read as an Int16 point count at byte 2, followed
                            // from byte 6 by x,y double pairs of 16 bytes per vertex.
                            byte[] arrShape = (byte[])dtMF.Rows[m]["data"];
                            // Only the first and last vertices are used below, so a bent line is
                            // modelled as the straight chord between its ends.
                            int pointsCount = BitConverter.ToInt16(arrShape, 2);
                            if (pointsCount > 2)
                            {
                                List<double> xBaseTmp = new List<double>();
                                List<double> yBaseTmp = new List<double>();
                                int iTmp = 0;
                                for (int p = 0; p < pointsCount; p++)
                                {
                                    xBaseTmp.Add(BitConverter.ToDouble(arrShape, 6 + iTmp));
                                    iTmp += 8;
                                    yBaseTmp.Add(BitConverter.ToDouble(arrShape, 6 + iTmp));
                                    iTmp += 8;
                                }
                            }
                            //起点经度
                            double x1 = BitConverter.ToDouble(arrShape, 6);
                            //起点纬度
                            double y1 = BitConverter.ToDouble(arrShape, 14);
                            //终点经度
                            double x2 = BitConverter.ToDouble(arrShape, 6 + (pointsCount - 2) * 16 + 16);
                            //终点纬度
                            double y2 = BitConverter.ToDouble(arrShape, 6 + (pointsCount - 2) * 16 + 16 + 8);
                            // MA rows are keyed by OID and found by the shape row's FID; if no
                            // attribute row matches, rf is null and the first column read below
                            // throws.
                            DataRow rf = dtMA.Rows.Find(iFID);

                            // Trench layers: sizes are width*height strings and the segment runs
                            // through the section centre, the bottom elevation plus half the
                            // height.
                            if (FCLSName == "管线_暖通管沟" || FCLSName == "管线_电气管沟" || FCLSName == "管线_次氯酸钠加药管沟" || FCLSName == "管线_循环水排水沟")
                            {
                                //起点管底高程
                                double start_pipeBaseLevel = Convert.ToDouble(rf["起点管底高程"]);
                                //终点管底高程
                                double end_pipeBaseLevel = Convert.ToDouble(rf["终点管底高程"]);
                                // SymbolX turns X, x and × into *, so "1200x800" becomes
                                // "1200*800" before the split below.
                                string start_pipeSize = SymbolX(rf["起点断面尺寸"].ToString());
                                string end_pipeSize = SymbolX(rf["终点断面尺寸"].ToString());
                                double dbdh = Convert.ToDouble(rf["壁厚"] == DBNull.Value ? 200 : rf["壁厚"]) / 1000;
                                // The normalized size must contain a '*', or index [1] throws;
                                // "1200*800" gives a width of 1.2 and a height of 0.8 after
                                // dividing by 1000.
                                double start_pipeW = Convert.ToDouble(start_pipeSize.Split('*')[0]) / 1000;
                                double start_pipeH = Convert.ToDouble(start_pipeSize.Split('*')[1]) / 1000;
                                double end_pipeW = Convert.ToDouble(end_pipeSize.Split('*')[0]) / 1000;
                                double end_pipeH = Convert.ToDouble(end_pipeSize.Split('*')[1]) / 1000;
                                // Example: a bottom elevation of 3.0 with a height of 0.8 gives a
                                // centre elevation d1 of 3.4.
                                double d1 = start_pipeBaseLevel + start_pipeH / 2;
                                double d2 = end_pipeBaseLevel + end_pipeH / 2;
                                // Segments whose two 3D ends are closer than 1e-6 are dropped,
                                // since they have no direction for the capsule and box tests;
                                // continue moves to the next shape row.
                                if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, d1), PipeModel.Vec3(x2, y2, d2))) < 1e-6) continue;
                                // r takes the largest of the start and end widths and heights, and
                                // w and h take the larger width and the larger height, so a
                                // section that changes size along the run is modelled with its
                                // largest size over the whole length.
                                double r = Math.Max(Math.Max(Math.Max(start_pipeW, start_pipeH), end_pipeW), end_pipeH);
                                double w = Math.Max(start_pipeW, end_pipeW);
                                double h = Math.Max(start_pipeH, end_pipeH);
                                // "square" makes the pair test below split this segment into four
                                // wall slabs through SquareToBox.
                                listAfterWork.Add(new IntersectionPipeClass(NCLSID, NCLSName, FCLSID, FCLSName, iFID,
                                    "square", x1, y1, d1, x2, y2, d2, r, w, h));
                            }
                            else
                            {
                                // Pressure pipe layers: the attribute row gives centre elevations
                                // directly, so no radius offset is added to z.
                                if (FCLSName == "管线_生产给水管线" || FCLSName == "管线_生活给水管线" || FCLSName == "管线_消防给水管线" || FCLSName == "管线_暖通管线" || FCLSName == "管线_常规岛生产给水管" || FCLSName == "管线_除盐水管" || FCLSName == "管线_低压氢气管" || FCLSName == "管线_非放射性含油废水管" || FCLSName == "管线_非放射性生产废水管" || FCLSName == "管线_海水淡化原水管" || FCLSName == "管线_浓水管" || FCLSName == "管线_循环水加药系统供水管" || FCLSName == "管线_循环水加药系统排水管" || FCLSName == "管线_循环水压力供水管" || FCLSName == "管线_循环水压力排水管" || FCLSName == "管线_压缩空气管")
                                {
                                    double start_h = Convert.ToDouble(rf["起点管中心高程"]);
                                    double end_h = Convert.ToDouble(rf["终点管中心高程"]);
                                    if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, start_h), PipeModel.Vec3(x2, y2, end_h))) < 1e-6) continue;
                                    // 管径 is divided by 1000 and halved; a value of 300 gives r =
                                    // 0.15, and w and h are both set to 2r.
                                    double r = Convert.ToDouble(rf["管径"]) / 1000 / 2;
                                    // A missing size read as zero gives r = 0, and such pipes are
                                    // skipped rather than tested with no thickness.
                                    if (r < 1e-6) continue;
                                    listAfterWork.Add(new IntersectionPipeClass(NCLSID, NCLSName, FCLSID, FCLSName, iFID,
                                        "cylinder", x1, y1, start_h, x2, y2, end_h, r, 2 * r, 2 * r));
                                }
                                else
                                {
                                    // Gravity pipe layers store bottom elevations, so r is added
                                    // to reach the centre line: 管径 400 gives r = 0.2, and a bottom
                                    // of 2.0 gives z = 2.2.
                                    if (FCLSName == "管线_污水管线" || FCLSName == "管线_雨水管线")
                                    {
                                        double r = Convert.ToDouble(rf["管径"]) / 1000 / 2;
                                        double start_h = Convert.ToDouble(rf["起点管底高程"]) + r;
                                        double end_h = Convert.ToDouble(rf["终点管底高程"]) + r;
                                        if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, start_h), PipeModel.Vec3(x2, y2, end_h))) < 1e-6) continue;
                                        if (r < 1e-6) continue;
                                        listAfterWork.Add(new IntersectionPipeClass(NCLSID, NCLSName, FCLSID, FCLSName, iFID,
                                            "cylinder", x1, y1, start_h, x2, y2, end_h, r, 2 * r, 2 * r));
                                    }
                                    else
                                    {
                                        // Culvert layers can be rectangular or round; a 方管圆管 layer
                                        // whose name matches none of these lists adds no segment
                                        // at all.
                                        if (FCLSName == "管线_雨水暗涵")
                                        {
                                            //起点管底高程
                                            double start_pipeBaseLevel = Convert.ToDouble(rf["起点管底高程"]);
                                            //终点管底高程
                                            double end_pipeBaseLevel = Convert.ToDouble(rf["终点管底高程"]);
                                            string start_pipeSize = SymbolX(rf["起点断面尺寸"].ToString());
                                            string end_pipeSize = SymbolX(rf["终点断面尺寸"].ToString());
                                            double dbdh = Convert.ToDouble(rf["壁厚"] == DBNull.Value ? 200 : rf["壁厚"]) / 1000;
                                            // The shape is chosen from the start size only; the
                                            // end size is split the same way in the rectangular
                                            // branch, so it must also contain a '*' there.
                                            if (start_pipeSize.Contains("*"))
                                            {
                                                double start_pipeW = Convert.ToDouble(start_pipeSize.Split('*')[0]) / 1000;
                                                double start_pipeH = Convert.ToDouble(start_pipeSize.Split('*')[1]) / 1000;
                                                double end_pipeW = Convert.ToDouble(end_pipeSize.Split('*')[0]) / 1000;
                                                double end_pipeH = Convert.ToDouble(end_pipeSize.Split('*')[1]) / 1000;
                                                double d1 = start_pipeBaseLevel + start_pipeH / 2;
                                                double d2 = end_pipeBaseLevel + end_pipeH / 2;
                                                if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, d1), PipeModel.Vec3(x2, y2, d2))) < 1e-6) continue;
                                                // Unlike the trench branch, this radius is half the
                                                // largest dimension: sizes 2000*1500 and 1800*1500
                                                // give r = 1.0, w = 2.0 and h = 1.5.
                                                double r = Math.Max(Math.Max(Math.Max(start_pipeW, start_pipeH), end_pipeW), end_pipeH) / 2;
                                                double w = Math.Max(start_pipeW, end_pipeW);
                                                double h = Math.Max(start_pipeH, end_pipeH);
                                                listAfterWork.Add(new IntersectionPipeClass(NCLSID, NCLSName, FCLSID, FCLSName, iFID,
                                                    "square", x1, y1, d1, x2, y2, d2, r, w, h));
                                            }
                                            else
                                            {
                                                // The round form reads the raw start size as a
                                                // diameter without SymbolX, so it must parse as a
                                                // number; 1000 gives r = 0.5.
                                                double r = Convert.ToDouble(rf["起点断面尺寸"]) / 1000 / 2;
                                                double start_h = Convert.ToDouble(rf["起点管底高程"]) + r;
                                                double end_h = Convert.ToDouble(rf["终点管底高程"]) + r;
                                                if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, start_h), PipeModel.Vec3(x2, y2, end_h))) < 1e-6) continue;
                                                if (r < 1e-6) continue;
                                                listAfterWork.Add(new IntersectionPipeClass(NCLSID, NCLSName, FCLSID, FCLSName, iFID,
                                                    "cylinder", x1, y1, start_h, x2, y2, end_h, r, 2 * r, 2 * r));
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Duct-bank layers use a ground elevation minus a depth and a single
                        // width*height size for the whole run.
                        if (modelType == ModelType.管块)
                        {
                            for (int m = 0; m < dtMF.Rows.Count; m++)
                            {
                                //线FID
                                int iFID = Convert.ToInt32(dtMF.Rows[m]["FID"]);
                                byte[] arrShape = (byte[])dtMF.Rows[m]["data"];
                                int pointsCount = BitConverter.ToInt16(arrShape, 2);
                                if (pointsCount > 2)
                                {
                                    List<double> xBaseTmp = new List<double>();
                                    List<double> yBaseTmp = new List<double>();
                                    int iTmp = 0;
                                    for (int p = 0; p < pointsCount; p++)
                                    {
                                        xBaseTmp.Add(BitConverter.ToDouble(arrShape, 6 + iTmp));
                                        iTmp += 8;
                                        yBaseTmp.Add(BitConverter.ToDouble(arrShape, 6 + iTmp));
                                        iTmp += 8;
                                    }
                                }
                                //起点经度
                                double x1 = BitConverter.ToDouble(arrShape, 6);
                                //起点纬度
                                double y1 = BitConverter.ToDouble(arrShape, 14);
                                //终点经度
                                double x2 = BitConverter.ToDouble(arrShape, 6 + (pointsCount - 2) * 16 + 16);
                                //终点纬度
                                double y2 = BitConverter.ToDouble(arrShape, 6 + (pointsCount - 2) * 16 + 16 + 8);
                                // As above, a missing attribute row leaves rf null and the next
                                // column read throws.
                                DataRow rf = dtMA.Rows.Find(iFID);
                                //起点度高程
                                double start_groundElevation = Convert.ToDouble(rf["起点地面高程"]);
                                //终点度高程
                                double end_groundElevation = Convert.ToDouble(rf["终点地面高程"]);
                                //起点埋深
                                double start_depth = Convert.ToDouble(rf["起点埋深"]);
                                //终点埋深
                                double end_depth = Convert.ToDouble(rf["终点埋深"]);
                                //管块尺寸
                                string pipeSize = SymbolX(rf["断面尺寸"].ToString());
                                // Example: "600X400" becomes "600*400", giving pipeW 0.6 and pipeH
                                // 0.4.
                                double pipeW = Convert.ToDouble(pipeSize.Split('*')[0]) / 1000;
                                double pipeH = Convert.ToDouble(pipeSize.Split('*')[1]) / 1000;
                                //起点管块顶高程
                                double start_pipeTopLevel = start_groundElevation - start_depth - pipeH / 2;
                                //终点管块顶高程
                                double end_pipeTopLevel = end_groundElevation - end_depth - pipeH / 2;
                                string pieBlockInfo = rf["排管信息"].ToString();
                                List<List<double>> hangTable = PipeBlockInfoL4(pieBlockInfo);
                                // With ground 5.0, depth 1.2 and pipeH 0.4, the z value becomes
                                // 5.0 - 1.2 - 0.2 = 3.6.
                                double[] p1 = { x1, y1, start_pipeTopLevel };
                                double[] p2 = { x2, y2, end_pipeTopLevel };
                                if (PipeModel.Length(PipeModel.Substract(p1, p2)) < 1e-6) continue;
                                // r is half the larger side (0.3 for 600*400), and the box keeps
                                // its own width and height for the slab test.
                                double r = Math.Max(pipeW, pipeH) / 2;
                                // "box" is not "square", so the pair test builds one solid box of
                                // pipeW by pipeH for this segment.
                                listAfterWork.Add(new IntersectionPipeClass(NCLSID, NCLSName, FCLSID, FCLSName, iFID,
                                    "box", x1, y1, start_pipeTopLevel, x2, y2, end_pipeTopLevel, r, pipeW, pipeH));
                            }
                        }
                    }
                }
            }

            // Every unordered pair is compared once, since n starts after i; the work grows with
            // the square of the segment count.
            for (int i = 0; i < listAfterWork.Count; i++)
            {
                List<string> ibl3 = new List<string>();
                // FindJointLine returns the feature behind the start node and then the end node of
                // this line; it throws if the line has no enabled edge row, so every tested pipe
                // must be in the network tables.
                List<FeatureClass> fcl = FindJointLine(listAfterWork[i].FCLSID, listAfterWork[i].FID);
                // Lines touching either end node are gathered into ibl3 as "FCLSID,FID" keys, with
                // duplicates dropped; pipe i itself is among them.
                List<FeatureClass> fcl1 = FindJointPoint(fcl[0].FCLSID, fcl[0].FID);
                List<FeatureClass> fcl2 = FindJointPoint(fcl[1].FCLSID, fcl[1].FID);
                for (int j = 0; j < fcl1.Count; j++)
                {
                    string strFL1 = fcl1[j].FCLSID + "," + fcl1[j].FID;
                    if (!ibl3.Contains(strFL1)) ibl3.Add(strFL1);
                }
                for (int j = 0; j < fcl2.Count; j++)
                {
                    string strFL1 = fcl2[j].FCLSID + "," + fcl2[j].FID;
                    if (!ibl3.Contains(strFL1)) ibl3.Add(strFL1);
                }
                // Pipes listed in ibl3 share a node with pipe i, so meeting at that node is not
                // reported as a clash.
                for (int n = i + 1; n < listAfterWork.Count; n++)
                {
                    int i1 = listAfterWork[i].FCLSID;
                    string n1 = listAfterWork[i].FCLSName;
                    int iFID1 = listAfterWork[i].FID;
                    //线FID
                    int i2 = listAfterWork[n].FCLSID;
                    string n2 = listAfterWork[n].FCLSName;
                    int iFID2 = listAfterWork[n].FID;
                    //判断半径
                    bool bihjjjj = PipeModel.TestCapsuleIntersection(listAfterWork[i].x1, listAfterWork[i].y1, listAfterWork[i].z1,
                                listAfterWork[i].x2, listAfterWork[i].y2, listAfterWork[i].z2, listAfterWork[i].r,
                                listAfterWork[n].x1, listAfterWork[n].y1, listAfterWork[n].z1,
                                listAfterWork[n].x2, listAfterWork[n].y2, listAfterWork[n].z2, listAfterWork[n].r);
                    //排除节点碰撞
                    bool bihjjlsjt = HasSamePoint(listAfterWork[i].x1, listAfterWork[i].y1, listAfterWork[i].x2, listAfterWork[i].y2,
                        listAfterWork[n].x1, listAfterWork[n].y1, listAfterWork[n].x2, listAfterWork[n].y2);
                    // A pair is tested in detail only when the capsule test with both r values
                    // reports contact, no plan endpoints lie within 0.1 of each other
                    // (HasSamePoint), and pipe n is not joined to pipe i by a node.
                    if (!bihjjlsjt && bihjjjj && !ibl3.Contains(listAfterWork[n].FCLSID + "," + listAfterWork[n].FID))
                    {
                        bool biojhj = true;
                        double[] p1 = PipeModel.Vec3(listAfterWork[i].x1, listAfterWork[i].y1, listAfterWork[i].z1);
                        double[] p2 = PipeModel.Vec3(listAfterWork[i].x2, listAfterWork[i].y2, listAfterWork[i].z2);
                        double[] p3 = PipeModel.Vec3(listAfterWork[n].x1, listAfterWork[n].y1, listAfterWork[n].z1);
                        double[] p4 = PipeModel.Vec3(listAfterWork[n].x2, listAfterWork[n].y2, listAfterWork[n].z2);
                        double width1 = listAfterWork[i].w;
                        double height1 = listAfterWork[i].h;
                        double width2 = listAfterWork[n].w;
                        double height2 = listAfterWork[n].h;
                        double r1 = listAfterWork[i].r;
                        double r2 = listAfterWork[n].r;
                        List<IntersectionBoxClass> iblA = new List<IntersectionBoxClass>();
                        List<IntersectionBoxClass> iblB = new List<IntersectionBoxClass>();
                        // Square sections become four thin slabs along their walls, so a pipe
                        // running inside the hollow of a trench or culvert touches no slab and is
                        // not reported.
                        if (listAfterWork[i].modleType == "square")
                        {
                            iblA = SquareToBox(p1, p2, width1, height1);
                        }
                        else
                        {
                            // Cylinders and duct banks are tested as one solid box of width w and
                            // height h along the segment.
                            iblA.Add(new IntersectionBoxClass(p1, p2, width1, height1));
                        }

                        if (listAfterWork[n].modleType == "square")
                        {
                            iblB = SquareToBox(p3, p4, width2, height2);
                        }
                        else
                        {
                            iblB.Add(new IntersectionBoxClass(p3, p4, width2, height2));
                        }

                        // The pair clashes when any box of one list intersects any box of the
                        // other.
                        biojhj = TestIntersection(iblA, iblB);

                        if (biojhj)
                        {
                            // This text goes only into the local ibl list; the returned result
                            // carries the same data as separate fields.
                            string shuchujieguo = string.Format("FCLSID:{0} FCLSName:{1} FID:{2} 与 FCLSID:{3} FCLSName:{4} FID:{5} 相交",
                                listAfterWork[i].FCLSID, listAfterWork[i].FCLSName, listAfterWork[i].FID,
                                listAfterWork[n].FCLSID, listAfterWork[n].FCLSName, listAfterWork[n].FID);

                            SelfIntersectionPipeResultClass rst = new SelfIntersectionPipeResultClass();
                            // Numbering counts only results kept so far, so serialNumber runs 1,
                            // 2, 3 with no gaps even when exempt pairs are skipped.
                            rst.serialNumber = intersectionList.Count + 1;
                            rst.FCLSName1 = listAfterWork[i].FCLSName;
                            rst.OID1 = listAfterWork[i].FID;
                            rst.FCLSName2 = listAfterWork[n].FCLSName;
                            rst.OID2 = listAfterWork[n].FID;
                            rst.message = "相交";
                            // Pairs of these class names are never reported: 暖通管沟 with 暖通管线 in
                            // either order, 暖通管沟 with another 暖通管沟, and 电气管沟 with 电气管线 in either
                            // order.
                            if (
                                (rst.FCLSName1 == "管线_暖通管沟" && rst.FCLSName2 == "管线_暖通管线") ||
                                (rst.FCLSName1 == "管线_暖通管线" && rst.FCLSName2 == "管线_暖通管沟") ||
                                (rst.FCLSName1 == "管线_暖通管沟" && rst.FCLSName2 == "管线_暖通管沟") ||
                                (rst.FCLSName1 == "管线_电气管沟" && rst.FCLSName2 == "管线_电气管线") ||
                                (rst.FCLSName1 == "管线_电气管线" && rst.FCLSName2 == "管线_电气管沟")
                                ) { }
                            else
                            {
                                intersectionList.Add(rst);
                                ibl.Add(shuchujieguo);
                            }
                        }

                    }
                }
            }


            // Callers receive null rather than an empty list when no clash is found.
            if (intersectionList.Count < 1 ) return null ;
            else return intersectionList;
        }

        /// <summary>
        /// 获取查询引擎相交管线结果
        /// </summary>
        /// <param name="X0"></param>
        /// <param name="Y0"></param>
        /// <param name="X1"></param>
        /// <param name="Y1"></param>
        /// <returns></returns>
        public List<QueryIntersectionPipeResultClass> GetQueryIntersectionPipe
            (double X0, double Y0, double X1, double Y1)
        {           
            List<string> ibl = new List<string>();     
            // Builds the same segment models as GetPiplineSelfIntersection, but returns them
            // directly as results instead of testing them against each other.
            List<QueryIntersectionPipeResultClass> qipList = new List<QueryIntersectionPipeResultClass>();
            for (int i = 0; i < config.Count; i++)
            {
                int NCLSID = config[i].NCLSID;
                string NCLSName = config[i].NCLSName;
                for (int j = 0; j < config[i].layerList.Count; j++)
                {
                    int FCLSID = config[i].layerList[j].FCLSID;
                    string FCLSName = config[i].layerList[j].FCLSName;
                    string modelType = config[i].layerList[j].modelType;
                    int layerID = config[i].layerList[j].layerID;
                    DataTable dtMA = SHDataCatch.MADic[FCLSID];
                    DataTable dtMF = SHDataCatch.MFDic[FCLSID];
                    DataTable dtMNE = SHDataCatch.MNEDic[NCLSID];
                    DataTable dtMNN = SHDataCatch.MNNDic[NCLSID];
                    // Layers other than 方管圆管 and 管块 are skipped, and so are 方管圆管 layers whose name
                    // is in none of the lists below.
                    if (modelType == ModelType.方管圆管)
                    {
                        for (int m = 0; m < dtMF.Rows.Count; m++)
                        {
                            //线FID
                            int iFID = Convert.ToInt32(dtMF.Rows[m]["FID"]);
                            byte[] arrShape = (byte[])dtMF.Rows[m]["data"];
                            int pointsCount = BitConverter.ToInt16(arrShape, 2);
                            if (pointsCount > 2)
                            {
                                List<double> xBaseTmp = new List<double>();
                                List<double> yBaseTmp = new List<double>();
                                int iTmp = 0;
                                for (int p = 0; p < pointsCount; p++)
                                {
                                    xBaseTmp.Add(BitConverter.ToDouble(arrShape, 6 + iTmp));
                                    iTmp += 8;
                                    yBaseTmp.Add(BitConverter.ToDouble(arrShape, 6 + iTmp));
                                    iTmp += 8;
                                }
                            }
                            //起点经度
                            double x1 = BitConverter.ToDouble(arrShape, 6);
                            //起点纬度
                            double y1 = BitConverter.ToDouble(arrShape, 14);
                            //终点经度
                            double x2 = BitConverter.ToDouble(arrShape, 6 + (pointsCount - 2) * 16 + 16);
                            //终点纬度
                            double y2 = BitConverter.ToDouble(arrShape, 6 + (pointsCount - 2) * 16 + 16 + 8);
                            // The plan test against the query line runs before the attribute row
                            // is read, so rows whose segment misses the line never need an MA row.
                            if (!CalculateLineIntersection(X0, Y0, X1, Y1, x1, y1, x2, y2)) continue;

                            DataRow rf = dtMA.Rows.Find(iFID);

                            // Trench sizes and elevations are derived as in the self-intersection
                            // method and reported with the nSquareTube code.
                            if (FCLSName == "管线_暖通管沟" || FCLSName == "管线_电气管沟" || FCLSName == "管线_次氯酸钠加药管沟" || FCLSName == "管线_循环水排水沟")
                            {
                                //起点管底高程
                                double start_pipeBaseLevel = Convert.ToDouble(rf["起点管底高程"]);
                                //终点管底高程
                                double end_pipeBaseLevel = Convert.ToDouble(rf["终点管底高程"]);
                                string start_pipeSize = SymbolX(rf["起点断面尺寸"].ToString());
                                string end_pipeSize = SymbolX(rf["终点断面尺寸"].ToString());
                                double dbdh = Convert.ToDouble(rf["壁厚"] == DBNull.Value ? 200 : rf["壁厚"]) / 1000;
                                double start_pipeW = Convert.ToDouble(start_pipeSize.Split('*')[0]) / 1000;
                                double start_pipeH = Convert.ToDouble(start_pipeSize.Split('*')[1]) / 1000;
                                double end_pipeW = Convert.ToDouble(end_pipeSize.Split('*')[0]) / 1000;
                                double end_pipeH = Convert.ToDouble(end_pipeSize.Split('*')[1]) / 1000;
                                double d1 = start_pipeBaseLevel + start_pipeH / 2;
                                double d2 = end_pipeBaseLevel + end_pipeH / 2;
                                if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, d1), PipeModel.Vec3(x2, y2, d2))) < 1e-6) continue;
                                double r = Math.Max(Math.Max(Math.Max(start_pipeW, start_pipeH), end_pipeW), end_pipeH);
                                double w = Math.Max(start_pipeW, end_pipeW);
                                double h = Math.Max(start_pipeH, end_pipeH);
                                // r, w and h are stored as dRad, dPipeW and dPipeH of the result.
                                qipList.Add(new QueryIntersectionPipeResultClass(iFID,NCLSName,nSquareTube, x1, y1, d1, x2, y2, d2, r, w, h));
                            }
                            else
                            {
                                if (FCLSName == "管线_生产给水管线" || FCLSName == "管线_生活给水管线" || FCLSName == "管线_消防给水管线" || FCLSName == "管线_暖通管线" || FCLSName == "管线_常规岛生产给水管" || FCLSName == "管线_除盐水管" || FCLSName == "管线_低压氢气管" || FCLSName == "管线_非放射性含油废水管" || FCLSName == "管线_非放射性生产废水管" || FCLSName == "管线_海水淡化原水管" || FCLSName == "管线_浓水管" || FCLSName == "管线_循环水加药系统供水管" || FCLSName == "管线_循环水加药系统排水管" || FCLSName == "管线_循环水压力供水管" || FCLSName == "管线_循环水压力排水管" || FCLSName == "管线_压缩空气管")
                                {
                                    double start_h = Convert.ToDouble(rf["起点管中心高程"]);
                                    double end_h = Convert.ToDouble(rf["终点管中心高程"]);
                                    if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, start_h), PipeModel.Vec3(x2, y2, end_h))) < 1e-6) continue;
                                    double r = Convert.ToDouble(rf["管径"]) / 1000 / 2;
                                    if (r < 1e-6) continue;
                                    // Round pressure pipes report nRoundTube with a width and
                                    // height of 2r.
                                    qipList.Add(new QueryIntersectionPipeResultClass(iFID, NCLSName, nRoundTube, x1, y1, start_h, x2, y2, end_h, r, 2 * r, 2 * r));
                                }
                                else
                                {
                                    if (FCLSName == "管线_污水管线" || FCLSName == "管线_雨水管线")
                                    {
                                        double r = Convert.ToDouble(rf["管径"]) / 1000 / 2;
                                        double start_h = Convert.ToDouble(rf["起点管底高程"]) + r;
                                        double end_h = Convert.ToDouble(rf["终点管底高程"]) + r;
                                        if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, start_h), PipeModel.Vec3(x2, y2, end_h))) < 1e-6) continue;
                                        if (r < 1e-6) continue;
                                        // Gravity pipes report the centre elevation, bottom plus
                                        // r, as z1 and z2.
                                        qipList.Add(new QueryIntersectionPipeResultClass(iFID, NCLSName, nRoundTube, x1, y1, start_h, x2, y2, end_h, r, 2 * r, 2 * r));
                                    }
                                    else
                                    {
                                        if (FCLSName == "管线_雨水暗涵")
                                        {
                                            //起点管底高程
                                            double start_pipeBaseLevel = Convert.ToDouble(rf["起点管底高程"]);
                                            //终点管底高程
                                            double end_pipeBaseLevel = Convert.ToDouble(rf["终点管底高程"]);
                                            string start_pipeSize = SymbolX(rf["起点断面尺寸"].ToString());
                                            string end_pipeSize = SymbolX(rf["终点断面尺寸"].ToString());
                                            double dbdh = Convert.ToDouble(rf["壁厚"] == DBNull.Value ? 200 : rf["壁厚"]) / 1000;
                                            if (start_pipeSize.Contains("*"))
                                            {
                                                double start_pipeW = Convert.ToDouble(start_pipeSize.Split('*')[0]) / 1000;
                                                double start_pipeH = Convert.ToDouble(start_pipeSize.Split('*')[1]) / 1000;
                                                double end_pipeW = Convert.ToDouble(end_pipeSize.Split('*')[0]) / 1000;
                                                double end_pipeH = Convert.ToDouble(end_pipeSize.Split('*')[1]) / 1000;
                                                double d1 = start_pipeBaseLevel + start_pipeH / 2;
                                                double d2 = end_pipeBaseLevel + end_pipeH / 2;
                                                if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, d1), PipeModel.Vec3(x2, y2, d2))) < 1e-6) continue;
                                                double r = Math.Max(Math.Max(Math.Max(start_pipeW, start_pipeH), end_pipeW), end_pipeH) / 2;
                                                double w = Math.Max(start_pipeW, end_pipeW);
                                                double h = Math.Max(start_pipeH, end_pipeH);
                                                // A rectangular culvert is reported as square, with
                                                // its width and height, like the trench
                                                // branch, which keeps w and h.
                                                qipList.Add(new QueryIntersectionPipeResultClass(iFID, NCLSName, nSquareTube, x1, y1, d1, x2, y2, d2, r, w, h));
                                            }
                                            else
                                            {
                                                // The round culvert form reads the raw start size as
                                                // a diameter, so it must parse as a number.
                                                double r = Convert.ToDouble(rf["起点断面尺寸"]) / 1000 / 2;
                                                double start_h = Convert.ToDouble(rf["起点管底高程"]) + r;
                                                double end_h = Convert.ToDouble(rf["终点管底高程"]) + r;
                                                if (PipeModel.Length(PipeModel.Substract(PipeModel.Vec3(x1, y1, start_h), PipeModel.Vec3(x2, y2, end_h))) < 1e-6) continue;
                                                if (r < 1e-6) continue;
                                                qipList.Add(new QueryIntersectionPipeResultClass(iFID, NCLSName,
                                                    nRoundTube, x1, y1, start_h, x2, y2, end_h, r, 2 * r, 2 * r));
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (modelType == ModelType.管块)
                        {
                            for (int m = 0; m < dtMF.Rows.Count; m++)
                            {
                                //线FID
                                int iFID = Convert.ToInt32(dtMF.Rows[m]["FID"]);
                                byte[] arrShape = (byte[])dtMF.Rows[m]["data"];
                                int pointsCount = BitConverter.ToInt16(arrShape, 2);
                                if (pointsCount > 2)
                                {
                                    List<double> xBaseTmp = new List<double>();
                                    List<double> yBaseTmp = new List<double>();
                                    int iTmp = 0;
                                    for (int p = 0; p < pointsCount; p++)
                                    {
                                        xBaseTmp.Add(BitConverter.ToDouble(arrShape, 6 + iTmp));
                                        iTmp += 8;
                                        yBaseTmp.Add(BitConverter.ToDouble(arrShape, 6 + iTmp));
                                        iTmp += 8;
                                    }
                                }
                                //起点经度
                                double x1 = BitConverter.ToDouble(arrShape, 6);
                                //起点纬度
                                double y1 = BitConverter.ToDouble(arrShape, 14);
                                //终点经度
                                double x2 = BitConverter.ToDouble(arrShape, 6 + (pointsCount - 2) * 16 + 16);
                                //终点纬度
                                double y2 = BitConverter.ToDouble(arrShape, 6 + (pointsCount - 2) * 16 + 16 + 8);
                                //判断线段相交
                                if (!CalculateLineIntersection(X0, Y0, X1, Y1, x1, y1, x2, y2)) continue;
                                // For duct banks the width and height come from the single 断面尺寸
                                // value, and z comes from the ground elevation minus the depth
                                // minus half the height.
                                DataRow rf = dtMA.Rows.Find(iFID);
                                //起点度高程
                                double start_groundElevation = Convert.ToDouble(rf["起点地面高程"]);
                                //终点度高程
                                double end_groundElevation = Convert.ToDouble(rf["终点地面高程"]);
                                //起点埋深
                                double start_depth = Convert.ToDouble(rf["起点埋深"]);
                                //终点埋深
                                double end_depth = Convert.ToDouble(rf["终点埋深"]);
                                //管块尺寸
                                string pipeSize = SymbolX(rf["断面尺寸"].ToString());
                                double pipeW = Convert.ToDouble(pipeSize.Split('*')[0]) / 1000;
                                double pipeH = Convert.ToDouble(pipeSize.Split('*')[1]) / 1000;
                                //起点管块顶高程
                                double start_pipeTopLevel = start_groundElevation - start_depth - pipeH / 2;
                                //终点管块顶高程
                                double end_pipeTopLevel = end_groundElevation - end_depth - pipeH / 2;
                                string pieBlockInfo = rf["排管信息"].ToString();
                                List<List<double>> hangTable = PipeBlockInfoL4(pieBlockInfo);
                                double[] p1 = { x1, y1, start_pipeTopLevel };
                                double[] p2 = { x2, y2, end_pipeTopLevel };
                                if (PipeModel.Length(PipeModel.Substract(p1, p2)) < 1e-6) continue;
                                double r = Math.Max(pipeW, pipeH) / 2;
                                // Duct banks carry the nRoundTube code but keep their own pipeW
                                // and pipeH as dPipeW and dPipeH.
                                qipList.Add(new QueryIntersectionPipeResultClass(iFID, NCLSName, nRoundTube, x1, y1, start_pipeTopLevel, x2, y2, end_pipeTopLevel, r, pipeW, pipeH));
                            }
                        }
                    }
                }
            }
           
            // As in the self-intersection method, an empty result is returned as null.
            if (qipList.Count <1) return null ;
            else return qipList;
        }        

        /// <summary>
        /// 初始化数据目录
        /// </summary>
        public void InitData()
        {
            // Every cache is replaced before the connection opens, so a failure partway through
            // leaves empty or partly filled tables and dictionaries in SHDataCatch.
            SHDataCatch.NCLS = new DataTable();
            SHDataCatch.FCLS = new DataTable();
            SHDataCatch.NETFCLS = new DataTable();
            SHDataCatch.MADic = new Dictionary<int, DataTable>();
            SHDataCatch.MFDic = new Dictionary<int, DataTable>();
            SHDataCatch.MNEDic = new Dictionary<int, DataTable>();
            SHDataCatch.MNNDic = new Dictionary<int, DataTable>();

            // One connection serves every query and is closed when the using block ends, including
            // when a query throws.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GDBConnectionString))
            {
                conn.Open();
                // Database-qualified names are built from conn.Database; NCLS and FCLS are read in
                // id order and keyed so that Rows.Find can look them up by id.
                SHDataCatch.NCLS = ExecuteDataTable("SELECT * FROM " + conn.Database + ".[MPDB_NCLS] order by NClsID", conn);
                SHDataCatch.NCLS.PrimaryKey = new DataColumn[] { SHDataCatch.NCLS.Columns["NCLSID"] };
                SHDataCatch.FCLS = ExecuteDataTable("SELECT * FROM " + conn.Database + ".[MPDB_FCLS] order by FCLSID", conn);
                SHDataCatch.FCLS.PrimaryKey = new DataColumn[] { SHDataCatch.FCLS.Columns["FCLSID"] };
                // NETFCLS has no primary key; FindJointPoint and FindJointLine look up its NCLSID
                // column with Select instead.
                SHDataCatch.NETFCLS = ExecuteDataTable("SELECT * FROM " + conn.Database + ".[MPDB_NETFCLS]", conn);
                // Each network class gets an edge table MNE{id} and a node table MNN{id}, both
                // limited to rows with ENABLE = 0.
                for (int i = 0; i < SHDataCatch.NCLS.Rows.Count; i++)
                {
                    int nClsId = Convert.ToInt32(SHDataCatch.NCLS.Rows[i]["NClsID"]);
                    DataTable dtMNE = ExecuteDataTable(string.Format("SELECT * FROM [MNE{0}] WHERE ENABLE = 0", nClsId), conn);
                    // The edge table is keyed by (FCLSID, FID), one edge per line feature; the
                    // node table is keyed by ELEMID, which FindJointLine uses with Rows.Find.
                    dtMNE.PrimaryKey = new DataColumn[] { dtMNE.Columns["FCLSID"], dtMNE.Columns["FID"] };
                    DataTable dtMNN = ExecuteDataTable(string.Format("SELECT * FROM [MNN{0}] WHERE ENABLE = 0", nClsId), conn);
                    dtMNN.PrimaryKey = new DataColumn[] { dtMNN.Columns["ELEMID"] };
                    // Dictionary.Add throws on a repeated id, so NCLS must list each network class
                    // once.
                    SHDataCatch.MNEDic.Add(nClsId, dtMNE);
                    SHDataCatch.MNNDic.Add(nClsId, dtMNN);
                }
                // Attribute (MA{id}) and shape (MF{id}) tables are loaded only for feature classes
                // listed in NETFCLS; the query methods index these dictionaries by FCLSID.
                for (int i = 0; i < SHDataCatch.NETFCLS.Rows.Count; i++)
                {
                    int fClsId = Convert.ToInt32(SHDataCatch.NETFCLS.Rows[i]["FClsID"]);
                    DataTable dtMA = ExecuteDataTable(string.Format("SELECT * FROM [MA{0}]", fClsId), conn);
                    // MA is keyed by OID and MF by FID; the query methods match an MF row to its
                    // attribute row by looking up the FID value as an OID.
                    dtMA.PrimaryKey = new DataColumn[] { dtMA.Columns["OID"] };
                    DataTable dtMF = ExecuteDataTable(string.Format("SELECT * FROM [MF{0}]", fClsId), conn);
                    dtMF.PrimaryKey = new DataColumn[] { dtMF.Columns["FID"] };
                    SHDataCatch.MADic.Add(fClsId, dtMA);
                    SHDataCatch.MFDic.Add(fClsId, dtMF);
                }
            }           
           
        }
       

        /// <summary>
        /// 初始化层分类数据
        /// </summary>
        public void InitType()
        {
            // Each '|' separated row holds, by comma, the network name, layer name, model type,
            // red, green and blue values, and a folder code; the first row is the header.
            string strData = "NCLName,FCLSName,ModelType,R,G,B,Folder|雨水暗涵,管线_雨水暗涵,方管圆管,76,57,38,YSAH|雨水暗涵,雨水口_雨水暗涵,雨水篦子,255,255,255,YSAH|雨水暗涵,雨水井_雨水暗涵,方井圆井,255,255,255,YSAH|雨水管线,管线_雨水管线,方管圆管,70,50,30,YSGX|雨水管线,雨水口_雨水管线,雨水篦子,255,255,255,YSGX|雨水管线,雨水井_雨水管线,方井圆井,255,255,255,YSGX|污水管线,管线_污水管线,方管圆管,76,57,38,WSGX|污水管线,污水井_污水管线,方井圆井,255,255,255,WSGX|污水管线,隔油池_污水管线,方井圆井,255,255,255,WSGX|污水管线,跌水井_污水管线,方井圆井,255,255,255,WSGX|电气管沟,管线_电气管沟,方管圆管,255,0,0,DQGG|电气管沟,检查井_电气管沟,方井圆井,255,255,255,DQGG|电气管线,管线_电气管线,管块,255,0,0,DQGX|电气管线,手孔井_电气管线,人孔井,255,255,255,DQGX|电气管线,人孔井_电气管线,人孔井,255,255,255,DQGX|通信管线,管线_通信管线,管块,0,255,0,TXGX|通信管线,人孔井_通信管线,人孔井,255,255,255,TXGX|通信管线,手孔井_通信管线,人孔井,255,255,255,TXGX|暖通管沟,检查井_暖通管沟,方井圆井,255,255,255,NTGG|暖通管沟,管线_暖通管沟,方管圆管,255,128,0,NTGG|暖通管线,管线_暖通管线,方管圆管,255,128,0,NTGX|暖通管线,弯头_暖通管线,连通,255,128,0,NTGX|暖通管线,三通_暖通管线,连通,255,128,0,NTGX|暖通管线,阀门_暖通管线,方井圆井,255,255,255,NTGX|暖通管线,入户点_暖通管线,连通,255,128,0,NTGX|暖通管线,变径_暖通管线,圆管变径,255,128,0,NTGX|暖通管线,区域连接点_暖通管线,连通,255,128,0,NTGX|生产给水管线,管线_生产给水管线,方管圆管,0,255,255,SCJS|生产给水管线,立管组件一型_生产给水管线,立管组件,0,255,255,SCJS|生产给水管线,接口_生产给水管线,连通,0,255,255,SCJS|生产给水管线,弯头_生产给水管线,连通,0,255,255,SCJS|生产给水管线,阀门井_生产给水管线,方井圆井,255,255,255,SCJS|生产给水管线,立管组件二型_生产给水管线,立管组件,0,255,255,SCJS|生产给水管线,入户点_生产给水管线,连通,0,255,255,SCJS|生产给水管线,三通_生产给水管线,连通,0,255,255,SCJS|生产给水管线,水表井_生产给水管线,方井圆井,255,255,255,SCJS|生产给水管线,大小头_生产给水管线,圆管变径,0,255,255,SCJS|生产给水管线,区域连接点_生产给水管线,连通,0,255,255,SCJS|生活给水管线,管线_生活给水管线,方管圆管,0,235,235,SHJS|生活给水管线,水表井_生活给水管线,方井圆井,255,255,255,SHJS|生活给水管线,三通_生活给水管线,连通,0,235,235,SHJS|生活给水管线,接口_生活给水管线,连通,0,235,235,SHJS|生活给水管线,弯头_生活给水管线,连通,0,235,235,SHJS|生活给水管线,入户点_生活给水管线,连通,0,235,235,SHJS|生活给水管线,阀门井_生活给水管线,方井圆井,255,255,255,SHJS|生活给水管线,立管组件一型_生活给水管线,立管组件,0,235,235,SHJS|生活给水管线,立管组件二型_生活给水管线,立管组件,0,235,235,SHJS|生活给水管线,区域连接点_生活给水管线,连通,0,235,235,SHJS|生活给水管线,大小头_生活给水管线,圆管变径,0,235,235,SHJS|消防给水管线,管线_消防给水管线,方管圆管,0,245,245,XFJS|消防给水管线,阀门井_消防给水管线,方井圆井,255,255,255,XFJS|消防给水管线,消火栓_消防给水管线,消防栓,237,28,36,XFJS|消防给水管线,弯头_消防给水管线,连通,0,245,245,XFJS|消防给水管线,接口_消防给水管线,连通,0,245,245,XFJS|消防给水管线,三通_消防给水管线,连通,0,245,245,XFJS|消防给水管线,水泵接合器_消防给水管线,方井圆井,255,255,255,XFJS|消防给水管线,立管组件一型_消防给水管线,立管组件,0,245,245,XFJS|消防给水管线,立管组件二型_消防给水管线,立管组件,0,245,245,XFJS|消防给水管线,区域连接点_消防给水管线,连通,0,245,245,XFJS|常规岛生产给水管网,管线_常规岛生产给水管,方管圆管,63,72,204,GYSCJS|常规岛生产给水管网,大小头_常规岛生产给水管,圆管变径,63,72,204,GYSCJS|常规岛生产给水管网,阀门井_常规岛生产给水管,方井圆井,255,0,0,GYSCJS|常规岛生产给水管网,接口_常规岛生产给水管,连通,63,72,204,GYSCJS|常规岛生产给水管网,立管组件二型_常规岛生产给水管,立管组件,63,72,204,GYSCJS|常规岛生产给水管网,立管组件一型_常规岛生产给水管,立管组件,63,72,204,GYSCJS|常规岛生产给水管网,区域连接点_常规岛生产给水管,连通,63,72,204,GYSCJS|常规岛生产给水管网,入户点_常规岛生产给水管,连通,63,72,204,GYSCJS|常规岛生产给水管网,三通_常规岛生产给水管,连通,63,72,204,GYSCJS|常规岛生产给水管网,水表井_常规岛生产给水管,方井圆井,255,0,0,GYSCJS|常规岛生产给水管网,弯头_常规岛生产给水管,连通,63,72,204,GYSCJS|除盐水管网-DW,管线_除盐水管,方管圆管,255,242,0,GYCYS|除盐水管网-DW,大小头_除盐水管,圆管变径,255,242,0,GYCYS|除盐水管网-DW,接口_除盐水管,连通,255,242,0,GYCYS|除盐水管网-DW,立管组件二型_除盐水管,立管组件,255,242,0,GYCYS|除盐水管网-DW,立管组件一型_除盐水管,立管组件,255,242,0,GYCYS|除盐水管网-DW,区域连接点_除盐水管,连通,255,242,0,GYCYS|除盐水管网-DW,入户点_除盐水管,连通,255,242,0,GYCYS|除盐水管网-DW,三通_除盐水管,连通,255,242,0,GYCYS|除盐水管网-DW,弯头_除盐水管,连通,255,242,0,GYCYS|次氯酸钠加药管沟-SHG,管线_次氯酸钠加药管沟,方管圆管,185,122,87,GYCLNJ|低压氢气管网-LQ,管线_低压氢气管,方管圆管,34,177,76,GYDYQQ|低压氢气管网-LQ,大小头_低压氢气管,圆管变径,34,177,76,GYDYQQ|低压氢气管网-LQ,接口_低压氢气管,连通,34,177,76,GYDYQQ|低压氢气管网-LQ,立管组件二型_低压氢气管,立管组件,34,177,76,GYDYQQ|低压氢气管网-LQ,立管组件一型_低压氢气管,立管组件,34,177,76,GYDYQQ|低压氢气管网-LQ,区域连接点_低压氢气管,连通,34,177,76,GYDYQQ|低压氢气管网-LQ,入户点_低压氢气管,连通,34,177,76,GYDYQQ|低压氢气管网-LQ,三通_低压氢气管,连通,34,177,76,GYDYQQ|低压氢气管网-LQ,弯头_低压氢气管,连通,34,177,76,GYDYQQ|非放射性含油废水管网-OWS,管线_非放射性含油废水管,方管圆管,136,0,21,GYHYFS|非放射性含油废水管网-OWS,大小头_非放射性含油废水管,圆管变径,136,0,21,GYHYFS|非放射性含油废水管网-OWS,接口_非放射性含油废水管,连通,136,0,21,GYHYFS|非放射性含油废水管网-OWS,立管组件二型_非放射性含油废水管,立管组件,136,0,21,GYHYFS|非放射性含油废水管网-OWS,立管组件一型_非放射性含油废水管,立管组件,136,0,21,GYHYFS|非放射性含油废水管网-OWS,区域连接点_非放射性含油废水管,连通,136,0,21,GYHYFS|非放射性含油废水管网-OWS,入户点_非放射性含油废水管,连通,136,0,21,GYHYFS|非放射性含油废水管网-OWS,三通_非放射性含油废水管,连通,136,0,21,GYHYFS|非放射性含油废水管网-OWS,弯头_非放射性含油废水管,连通,136,0,21,GYHYFS|非放射性生产废水管网-WWS,管线_非放射性生产废水管,方管圆管,185,122,87,GYSCFS|非放射性生产废水管网-WWS,大小头_非放射性生产废水管,圆管变径,185,122,87,GYSCFS|非放射性生产废水管网-WWS,接口_非放射性生产废水管,连通,185,122,87,GYSCFS|非放射性生产废水管网-WWS,立管组件二型_非放射性生产废水管,立管组件,185,122,87,GYSCFS|非放射性生产废水管网-WWS,立管组件一型_非放射性生产废水管,立管组件,185,122,87,GYSCFS|非放射性生产废水管网-WWS,区域连接点_非放射性生产废水管,连通,185,122,87,GYSCFS|非放射性生产废水管网-WWS,入户点_非放射性生产废水管,连通,185,122,87,GYSCFS|非放射性生产废水管网-WWS,三通_非放射性生产废水管,连通,185,122,87,GYSCFS|非放射性生产废水管网-WWS,弯头_非放射性生产废水管,连通,185,122,87,GYSCFS|海水淡化原水管网-WDS,管线_海水淡化原水管,方管圆管,112,146,90,GYHSDH|海水淡化原水管网-WDS,大小头_海水淡化原水管,圆管变径,112,146,90,GYHSDH|海水淡化原水管网-WDS,接口_海水淡化原水管,连通,112,146,90,GYHSDH|海水淡化原水管网-WDS,立管组件二型_海水淡化原水管,立管组件,112,146,90,GYHSDH|海水淡化原水管网-WDS,立管组件一型_海水淡化原水管,立管组件,112,146,90,GYHSDH|海水淡化原水管网-WDS,区域连接点_海水淡化原水管,连通,112,146,90,GYHSDH|海水淡化原水管网-WDS,入户点_海水淡化原水管,连通,112,146,90,GYHSDH|海水淡化原水管网-WDS,三通_海水淡化原水管,连通,112,146,90,GYHSDH|海水淡化原水管网-WDS,弯头_海水淡化原水管,连通,112,146,90,GYHSDH|浓水管网-NS,管线_浓水管,方管圆管,200,191,231,GYNS|浓水管网-NS,大小头_浓水管,圆管变径,200,191,231,GYNS|浓水管网-NS,接口_浓水管,连通,200,191,231,GYNS|浓水管网-NS,立管组件二型_浓水管,立管组件,200,191,231,GYNS|浓水管网-NS,立管组件一型_浓水管,立管组件,200,191,231,GYNS|浓水管网-NS,区域连接点_浓水管,连通,200,191,231,GYNS|浓水管网-NS,入户点_浓水管,连通,200,191,231,GYNS|浓水管网-NS,三通_浓水管,连通,200,191,231,GYNS|浓水管网-NS,弯头_浓水管,连通,200,191,231,GYNS|循环水加药系统供水管网-SWY,管线_循环水加药系统供水管,方管圆管,255,127,39,GYXHSJYGS|循环水加药系统供水管网-SWY,大小头_循环水加药系统供水管,圆管变径,255,127,39,GYXHSJYGS|循环水加药系统供水管网-SWY,接口_循环水加药系统供水管,连通,255,127,39,GYXHSJYGS|循环水加药系统供水管网-SWY,立管组件二型_循环水加药系统供水管,立管组件,255,127,39,GYXHSJYGS|循环水加药系统供水管网-SWY,立管组件一型_循环水加药系统供水管,立管组件,255,127,39,GYXHSJYGS|循环水加药系统供水管网-SWY,区域连接点_循环水加药系统供水管,连通,255,127,39,GYXHSJYGS|循环水加药系统供水管网-SWY,入户点_循环水加药系统供水管,连通,255,127,39,GYXHSJYGS|循环水加药系统供水管网-SWY,三通_循环水加药系统供水管,连通,255,127,39,GYXHSJYGS|循环水加药系统供水管网-SWY,弯头_循环水加药系统供水管,连通,255,127,39,GYXHSJYGS|循环水加药系统排水管网-SDY,管线_循环水加药系统排水管,方管圆管,255,242,0,GYXHSJYPS|循环水加药系统排水管网-SDY,大小头_循环水加药系统排水管,圆管变径,255,242,0,GYXHSJYPS|循环水加药系统排水管网-SDY,接口_循环水加药系统排水管,连通,255,242,0,GYXHSJYPS|循环水加药系统排水管网-SDY,立管组件二型_循环水加药系统排水管,立管组件,255,242,0,GYXHSJYPS|循环水加药系统排水管网-SDY,立管组件一型_循环水加药系统排水管,立管组件,255,242,0,GYXHSJYPS|循环水加药系统排水管网-SDY,区域连接点_循环水加药系统排水管,连通,255,242,0,GYXHSJYPS|循环水加药系统排水管网-SDY,入户点_循环水加药系统排水管,连通,255,242,0,GYXHSJYPS|循环水加药系统排水管网-SDY,三通_循环水加药系统排水管,连通,255,242,0,GYXHSJYPS|循环水加药系统排水管网-SDY,弯头_循环水加药系统排水管,连通,255,242,0,GYXHSJYPS|循环水排水沟-CWT,管线_循环水排水沟,方管圆管,136,0,21,GYXHSPSG|循环水排水沟-CWT,检查井_循环水排水沟,方井圆井,136,0,21,GYXHSPSG|循环水压力供水管网-CWP,管线_循环水压力供水管,方管圆管,0,162,232,GYXHSYLGS|循环水压力供水管网-CWP,大小头_循环水压力供水管,圆管变径,0,162,232,GYXHSYLGS|循环水压力供水管网-CWP,接口_循环水压力供水管,连通,0,162,232,GYXHSYLGS|循环水压力供水管网-CWP,立管组件二型_循环水压力供水管,立管组件,0,162,232,GYXHSYLGS|循环水压力供水管网-CWP,立管组件一型_循环水压力供水管,立管组件,0,162,232,GYXHSYLGS|循环水压力供水管网-CWP,区域连接点_循环水压力供水管,连通,0,162,232,GYXHSYLGS|循环水压力供水管网-CWP,入户点_循环水压力供水管,连通,0,162,232,GYXHSYLGS|循环水压力供水管网-CWP,三通_循环水压力供水管,连通,0,162,232,GYXHSYLGS|循环水压力供水管网-CWP,弯头_循环水压力供水管,连通,0,162,232,GYXHSYLGS|循环水压力排水管网-CWD,管线_循环水压力排水管,方管圆管,63,72,204,GYXHSYLPS|循环水压力排水管网-CWD,大小头_循环水压力排水管,圆管变径,63,72,204,GYXHSYLPS|循环水压力排水管网-CWD,接口_循环水压力排水管,连通,63,72,204,GYXHSYLPS|循环水压力排水管网-CWD,立管组件二型_循环水压力排水管,立管组件,63,72,204,GYXHSYLPS|循环水压力排水管网-CWD,立管组件一型_循环水压力排水管,立管组件,63,72,204,GYXHSYLPS|循环水压力排水管网-CWD,区域连接点_循环水压力排水管,连通,63,72,204,GYXHSYLPS|循环水压力排水管网-CWD,入户点_循环水压力排水管,连通,63,72,204,GYXHSYLPS|循环水压力排水管网-CWD,三通_循环水压力排水管,连通,63,72,204,GYXHSYLPS|循环水压力排水管网-CWD,弯头_循环水压力排水管,连通,63,72,204,GYXHSYLPS|压缩空气管网-CA,管线_压缩空气管,方管圆管,34,177,76,GYYSKQ|压缩空气管网-CA,大小头_压缩空气管,圆管变径,34,177,76,GYYSKQ|压缩空气管网-CA,接口_压缩空气管,连通,34,177,76,GYYSKQ|压缩空气管网-CA,立管组件二型_压缩空气管,立管组件,34,177,76,GYYSKQ|压缩空气管网-CA,立管组件一型_压缩空气管,立管组件,34,177,76,GYYSKQ|压缩空气管网-CA,区域连接点_压缩空气管,连通,34,177,76,GYYSKQ|压缩空气管网-CA,入户点_压缩空气管,连通,34,177,76,GYYSKQ|压缩空气管网-CA,三通_压缩空气管,连通,34,177,76,GYYSKQ|压缩空气管网-CA,弯头_压缩空气管,连通,34,177,76,GYYSKQ";
            string[] p = strData.Split('|');
            // cach holds the NCLSID of the NetClass last added, so a new NetClass is created only
            // when the network changes from one row to the next.
            int cach = -1;
            int layerCount = 0;
            // Starting at 1 skips the header row.
            for (int i = 1; i < p.Length; i++)
            {
                string[] q = p[i].Split(',');
                string NCLSName = q[0].Trim(' ');
                string FCLSName = q[1].Trim(' ');
                string modelType = q[2].Trim(' ');
                int R = Convert.ToInt32(q[3].Trim(' '));
                int G = Convert.ToInt32(q[4].Trim(' '));
                int B = Convert.ToInt32(q[5].Trim(' '));

                // Names missing from the loaded NCLS or FCLS tables give -1, and those rows are
                // skipped without error.
                int NCLSID = GetNCLSIDByNCLSName(NCLSName);
                int FCLSID = GetFCLSIDByFCLSName(FCLSName);
                // The folder code is not trimmed, unlike the other fields.
                string FolderID = q[6];

                if (NCLSID != -1 && FCLSID != -1)
                {
                    // Rows of one network must be adjacent; a network whose rows are split apart
                    // would get two NetClass entries. Example: the three 雨水暗涵 rows make one
                    // NetClass with layers numbered 0, 1 and 2.
                    if (cach != NCLSID)
                    {
                        config.Add(new NetClass(NCLSID, NCLSName, FolderID));
                        layerCount = 0;
                        cach = NCLSID;
                    }
                    // layerID counts only rows kept for the current network, so skipped rows leave
                    // no gaps in it.
                    config.Last().layerList.Add(new LayerClass(layerCount, FCLSID, FCLSName, modelType, Color.FromArgb(R, G, B)));
                    layerCount++;
                }
            }
        }        

        /// <summary>
        /// 执行查询并返回数据表
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql, SqlConnection conn)
        {
            // Fills a new DataTable from the given SQL on an already open connection; the
            // connection is not opened or closed here.
            try
            {
                DataTable dt = new DataTable();
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the message, so
                // callers see Exception rather than SqlException.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// One network class from InitType, with its id, name, folder code and its layers in the
        /// order of the embedded table.
        /// </summary>
        public class NetClass
        {
            public int NCLSID;
            public string NCLSName;
            public string Folder;
            public List<LayerClass> layerList;
            public NetClass()
            {
                layerList = new List<LayerClass>();
            }
            public NetClass(int NCLSID, string NCLSName, string Folder)
            {
                this.NCLSID = NCLSID;
                this.NCLSName = NCLSName;
                this.Folder = Folder;
                layerList = new List<LayerClass>();
            }
        }

        /// <summary>
        /// One feature-class layer of a network; modelType holds the third column of the embedded
        /// table and decides how the query methods build its segment.
        /// </summary>
        public class LayerClass
        {
            public int layerID;
            public int FCLSID;
            public string FCLSName;
            public string modelType;
            public Color color;
            public LayerClass()
            {

            }
            public LayerClass(int layerID, int FCLSID, string FCLSName, string modelType, Color color)
            {
                this.layerID = layerID;
                this.FCLSID = FCLSID;
                this.FCLSName = FCLSName;
                this.modelType = modelType;
                this.color = color;
            }
        }

        /// <summary>
        /// Identifies one feature by class id and feature id; FindJointPoint and FindJointLine
        /// return lists of these.
        /// </summary>
        public class FeatureClass
        {
            public int FCLSID;
            public int FID;
            public FeatureClass()
            {

            }
            public FeatureClass(int FCLSID, int FID)
            {
                this.FCLSID = FCLSID;
                this.FID = FID;
            }
        }

        /// <summary>
        /// String values of the model-type column; the query methods act only on 方管圆管 and 管块.
        /// </summary>
        public class ModelType
        {
            public const string 方管圆管 = "方管圆管";
            public const string 连通 = "连通";
            public const string 圆管变径 = "圆管变径";
            public const string 方井圆井 = "方井圆井";
            public const string 消防栓 = "消防栓";
            public const string 管块 = "管块";
            public const string 雨水篦子 = "雨水篦子";
            public const string 人孔井 = "人孔井";

            public const string 立管组件 = "立管组件";
        }

        public class Point
        {
            public double x;
            public double y;
            public Point()
            {

            }
        }

        public class SquarePipe
        {
            public double x1;
            public double y1;
            public double z1;

            public double x2;
            public double y2;
            public double z2;

            public double width1;
            public double height1;

            public double width2;
            public double height2;
            public SquarePipe()
            {

            }
        }

        public class CylinderPipe
        {
            public double x1;
            public double y1;
            public double z1;
            public double x2;
            public double y2;
            public double z2;
            public double r;
            public CylinderPipe()
            {

            }
        }

        public class LayerConfigClass
        {
            public string id;
            public string title;
            public string layerType;
            public string icon = "";
            public string url;
            public List<LayerConfigClass> layers = new List<LayerConfigClass>();
            public double opacity = 1;
            public bool showLegend = true;
            public bool visible = true;
            public bool useProxy = false;

            public LayerConfigClass()
            {

            }
        }

        public class PointTableItem
        {
            public int OID;
            public string pointID;
            public double x;
            public double y;
            public double z;
            public string valveNumber;
            public string type;
            public double deep;
            public string net;

            public PointTableItem()
            {

            }
        }

        public class LineTableItem
        {
            public int OID;
            public string startID;
            public string endID;
            public double r;
            public string size;

            public LineTableItem()
            {

            }
        }

        /// <summary>
        /// One line feature reduced to a straight 3D segment from (x1,y1,z1) to (x2,y2,z2); r feeds
        /// the capsule test and w and h feed the box tests.
        /// </summary>
        public class IntersectionPipeClass
        {
            public int NCLSID;
            public string NCLSName;
            public int FCLSID;
            public string FCLSName;
            public int FID;
            /// <summary>
            /// One of "square", "cylinder" or "box"; only "square" changes how the pair test builds
            /// its boxes.
            /// </summary>
            public string modleType;
            public double x1;
            public double y1;
            public double z1;
            public double x2;
            public double y2;
            public double z2;
            public double r;
            public double w;
            public double h;

            public IntersectionPipeClass(int NCLSID,string NCLSName,int FCLSID,string FCLSName,int FID,string modleType,double x1,double y1, double z1, double x2, double y2,double z2,double r,double w,double h)
            {
                this.NCLSID = NCLSID;
                this.NCLSName = NCLSName;
                this.FCLSID = FCLSID;
                this.FCLSName = FCLSName;
                this.FID = FID;
                this.modleType = modleType;
                this.x1 = x1;
                this.y1 = y1;
                this.z1 = z1;
                this.x2 = x2;
                this.y2 = y2;
                this.z2 = z2;
                this.r = r;
                this.w = w;
                this.h = h;
            }
        }

        /// <summary>
        /// One reported clash between two line features; OID1 and OID2 hold their FIDs.
        /// </summary>
        public class SelfIntersectionPipeResultClass
        {
            public int serialNumber;
            public string FCLSName1;
            public int OID1;
            public string FCLSName2;
            public int OID2;
            public string message;
            public SelfIntersectionPipeResultClass()
            {

            }
        }

        /// <summary>
        /// A box along the segment p1 to p2 with cross-section w by h, as passed to
        /// PipeModel.IntersectionBox3Box3.
        /// </summary>
        public class IntersectionBoxClass
        {
            public double[] p1;
            public double[] p2;
            public double w;
            public double h;
            public IntersectionBoxClass()
            {

            }
            public IntersectionBoxClass(double[] p1, double[] p2, double w, double h)
            {
                this.p1 = PipeModel.Vec3(p1);
                this.p2 = PipeModel.Vec3(p2);
                this.w = w;
                this.h = h;
            }
        }

        /// <summary>
        /// A pipe crossed by the query line, with its segment, radius (dRad), width and height.
        /// </summary>
        public class QueryIntersectionPipeResultClass
        {
            public int OID;
            public string NCLSName;
            public double dGroundElevation;
            public double dPipeTopElevation;
            public double dTubeTopDepth;
            public double x1, y1, z1, x2, y2, z2;
            /// <summary>
            /// Holds nSquareTube (0) or nRoundTube (1) from the enclosing class.
            /// </summary>
            public int nType;
            public double dRad;
            public double dPipeH;
            public double dPipeW;
          
            public QueryIntersectionPipeResultClass(int OID, string NCLSName,int nType, double x1, double y1, double z1, double x2, double y2, double z2,
                double r, double w, double h)
            {
                this.OID = OID;
                this.NCLSName = NCLSName;
                this.nType = nType;
                this.x1 = x1;
                this.y1 = y1;
                this.z1 = z1;
                this.x2 = x2;
                this.y2 = y2;
                this.z2 = z2;
                this.dRad = r;
                this.dPipeW = w;
                this.dPipeH = h;
            }
        }

        #region 查询辅助方法
       
        /// <summary>
        /// Compares the four endpoint pairs of two segments in plan only, with z set to 0, so a
        /// pair meeting at a shared point is treated as touching whatever the elevations.
        /// </summary>
        private bool HasSamePoint(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            double[] p1 = { x1, y1, 0 };
            double[] p2 = { x2, y2, 0 };
            double[] p3 = { x3, y3, 0 };
            double[] p4 = { x4, y4, 0 };

            double l1 = PipeModel.Length(p1, p3);
            double l2 = PipeModel.Length(p1, p4);
            double l3 = PipeModel.Length(p2, p3);
            double l4 = PipeModel.Length(p2, p4);
            // Example: endpoints (10, 5) and (10.05, 5) are 0.05 apart, below 0.1, so the method
            // returns true and the pair is not tested for a clash.
            double eps = 0.1;
            if (l1 < eps || l2 < eps || l3 < eps || l4 < eps)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits a rectangular section from p1 to p2 into four thin boxes lying along its top,
        /// bottom and two sides.
        /// </summary>
        private List<IntersectionBoxClass> SquareToBox(double[] p1, double[] p2, double w1, double h1)
        {
            List<IntersectionBoxClass> iblRst = new List<IntersectionBoxClass>();
            // d is the unit direction of the segment, and s is built to lie across it
            // horizontally.
            double[] d = PipeModel.Normalize(PipeModel.Substract(p2, p1));
            double[] p0 = { 0, 0, 1 };
            double[] s = PipeModel.Cross(p0, d);
            // When the cross product of the up vector (0,0,1) with d is shorter than PipeModel.ep,
            // as for a vertical segment, the x axis is used as the side direction.
            if (PipeModel.Length(s) < PipeModel.ep) s = new double[] { 1, 0, 0 };
            else s = PipeModel.Normalize(s);
            // e is the cross product of d and s, the third axis of the section frame, along which
            // the top and bottom slabs are offset.
            double[] e = PipeModel.Normalize(PipeModel.Cross(d, s));
            // The top and bottom slab centres lie h1/2 + 0.1 from the axis on either side; with h1
            // = 0.8 they are 0.5 away.
            double[] p1a = PipeModel.PVL(p1, e, h1/2+0.1);
            double[] p2a = PipeModel.PVL(p2, e, h1 / 2+0.1);
            double[] p1b = PipeModel.PVL(p1, e, -(h1 / 2+0.1));
            double[] p2b = PipeModel.PVL(p2, e, -(h1 / 2+0.1));

            // The side slab centres lie w1/2 + 0.1 from the axis along s; with w1 = 1.2 they are
            // 0.7 away.
            double[] p1c = PipeModel.PVL(p1, s, -(w1 / 2+0.1));
            double[] p2c = PipeModel.PVL(p2, s, -(w1 / 2+0.1));
            double[] p1d = PipeModel.PVL(p1, s, w1 / 2+0.1);
            double[] p2d = PipeModel.PVL(p2, s, w1 / 2+0.1);
            // Top and bottom slabs are w1 wide and 0.2 thick; the side slabs below are 0.2 wide
            // and h1 high.
            iblRst.Add(new IntersectionBoxClass(p1a, p2a,w1,0.2));
            iblRst.Add(new IntersectionBoxClass(p1b, p2b, w1, 0.2));
            iblRst.Add(new IntersectionBoxClass(p1c, p2c, 0.2, h1));
            iblRst.Add(new IntersectionBoxClass(p1d, p2d, 0.2, h1));
            return iblRst;
        }

        /// <summary>
        /// Returns true on the first pair of boxes, one from each list, that
        /// PipeModel.IntersectionBox3Box3 reports as intersecting; two empty lists give false.
        /// </summary>
        private bool TestIntersection(List<IntersectionBoxClass> iblA, List<IntersectionBoxClass> iblB)
        {
            for (int i = 0; i < iblA.Count; i++)
            {
                for (int j = 0; j < iblB.Count; j++)
                {
                    if (PipeModel.IntersectionBox3Box3(iblA[i].p1, iblA[i].p2, iblA[i].w, iblA[i].h,
                        iblB[j].p1, iblB[j].p2, iblB[j].w, iblB[j].h))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 查找点的关联线
        /// </summary>
        /// <param name="FCLSID"></param>
        /// <param name="FID"></param>
        /// <returns></returns>
        public List<FeatureClass> FindJointPoint(int FCLSID, int FID)
        {
            // Given a node feature, returns every enabled edge (line feature) whose FROMNOD or
            // TONOD is that node.
            List<FeatureClass> rst = new List<FeatureClass>();
            // The network class comes from NETFCLS; if the feature class is not listed there, [0]
            // throws.
            int NCLSID = Convert.ToInt32(SHDataCatch.NETFCLS.Select(string.Format("FCLSID = '{0}'", FCLSID))[0]["NCLSID"]);
            // The node's ELEMID is found by its own FCLSID and FID in the node table, which holds
            // only ENABLE = 0 rows; a missing node throws here.
            int Node = Convert.ToInt32(SHDataCatch.MNNDic[NCLSID].Select(string.Format("FCLSID = '{0}' AND FID = '{1}'", FCLSID, FID))[0]["ELEMID"]);
            DataRow[] drr = SHDataCatch.MNEDic[NCLSID].Select(string.Format("FROMNOD = '{0}' OR TONOD = '{1}'", Node, Node));
            for (int i = 0; i < drr.Length; i++)
            {
                rst.Add(new FeatureClass(Convert.ToInt32(drr[i]["FCLSID"]), Convert.ToInt32(drr[i]["FID"])));
            }
            return rst;
        }

        /// <summary>
        /// 查找线的关联点
        /// </summary>
        /// <param name="FCLSID"></param>
        /// <param name="FID"></param>
        /// <returns></returns>
        public List<FeatureClass> FindJointLine(int FCLSID, int FID)
        {
            // Given a line feature, returns two FeatureClass items: the feature behind its FROMNOD
            // node first and the one behind its TONOD node second.
            List<FeatureClass> rst = new List<FeatureClass>();
            int NCLSID = Convert.ToInt32(SHDataCatch.NETFCLS.Select(string.Format("FCLSID = '{0}'", FCLSID))[0]["NCLSID"]);
            // The line must have an enabled edge row, or drr[0] throws.
            DataRow[] drr = SHDataCatch.MNEDic[NCLSID].Select(string.Format("FCLSID = '{0}' AND FID = '{1}'", FCLSID, FID));
            int node = Convert.ToInt32(drr[0]["FROMNOD"]);
            int node2 = Convert.ToInt32(drr[0]["TONOD"]);
            // Nodes are found by ELEMID through the MNN primary key set in InitData; a missing
            // node gives null and the column read throws.
            rst.Add(new FeatureClass(Convert.ToInt32(SHDataCatch.MNNDic[NCLSID].Rows.Find(node)["FCLSID"]), Convert.ToInt32(SHDataCatch.MNNDic[NCLSID].Rows.Find(node)["FID"])));
            rst.Add(new FeatureClass(Convert.ToInt32(SHDataCatch.MNNDic[NCLSID].Rows.Find(node2)["FCLSID"]), Convert.ToInt32(SHDataCatch.MNNDic[NCLSID].Rows.Find(node2)["FID"])));
            return rst;
        }

        /// <summary>
        /// Linear scan of the cached NCLS table by its Name column; the first match wins and -1
        /// means not found.
        /// </summary>
        public int GetNCLSIDByNCLSName(string NCLSName)
        {
            for (int i = 0; i < SHDataCatch.NCLS.Rows.Count; i++)
            {
                if (SHDataCatch.NCLS.Rows[i]["Name"].ToString() == NCLSName)
                {
                    return Convert.ToInt32(SHDataCatch.NCLS.Rows[i]["NCLSID"]);
                }
            }
            return -1;
        }

        /// <summary>
        /// Same scan over FCLS, returning the FCLSID of the first row with a matching Name, or -1.
        /// </summary>
        public int GetFCLSIDByFCLSName(string FCLSName)
        {
            for (int i = 0; i < SHDataCatch.FCLS.Rows.Count; i++)
            {
                if (SHDataCatch.FCLS.Rows[i]["Name"].ToString() == FCLSName)
                {
                    return Convert.ToInt32(SHDataCatch.FCLS.Rows[i]["FCLSID"]);
                }
            }
            return -1;
        }

        /// <summary>
        /// Parses one "count x size" term into count copies of the size divided by 1000.
        /// </summary>
        public List<double> PipeBlockInfoL1(string str)
        {
            str = str.Replace("X", "x");
            str = str.Replace("*", "x");
            str = str.Replace("×", "x");
            // X, * and × are first made 'x', so "2*##150", "2X##150" and "2x##150" all split into
            // "2" and "##150".
            string[] p = str.Split('x');
            int nCounts = Convert.ToInt32(p[0]);
            // The first two characters of the size part are dropped before parsing: "##150" gives
            // 150 / 1000 = 0.15, and "2x##150" returns [0.15, 0.15].
            double height = Convert.ToDouble(p[1].Substring(2)) / 1000;
            List<double> heights = new List<double>();
            for (int i = 0; i < nCounts; i++)
            {
                heights.Add(height);
            }
            return heights;
        }

        /// <summary>
        /// Joins the lists of '+' separated terms, skipping empty parts, so "2x##150+1x##100" gives
        /// [0.15, 0.15, 0.1].
        /// </summary>
        public List<double> PipeBlockInfoL2(string str)
        {
            if (str.Contains("+"))
            {
                string[] ks = str.Split('+');                
                List<double> heights = new List<double>();
                for (int j = 0; j < ks.Length; j++)
                {                    
                    if (ks[j].Length > 0)
                    {
                        heights.AddRange(PipeBlockInfoL1(ks[j]));
                    }
                }
                return heights;
            }
            else
            {
                return PipeBlockInfoL1(str);
            }
        }

        /// <summary>
        /// Splits on ';' into one list per non-empty part; text without ';' gives a single list.
        /// </summary>
        public List<List<double>> PipeBlockInfoL3(string str)
        {
            List<List<double>> hah = new List<List<double>>();
            if (str.Contains(";"))
            {
                string[] p = str.Split(';');


                for (int i = 0; i < p.Length; i++)
                {
                    if (p[i].Length > 0)
                    {
                        hah.Add(PipeBlockInfoL2(p[i]));
                    }
                }
                return hah;
            }
            else
            {
                hah.Add(PipeBlockInfoL2(str));
                return hah;
            }
        }

        /// <summary>
        /// Expects a leading token and a layout separated by one space; the leading token, minus
        /// its last character, is the count.
        /// </summary>
        public List<List<double>> PipeBlockInfoL4(string str)
        {
            List<List<double>> hah = new List<List<double>>();
            string[] zz = str.Split(' ');
            // For a leading token such as "2R", the last character is removed and 2 is parsed;
            // text without a space makes zz[1] throw.
            int nCounts = Convert.ToInt32(zz[0].Substring(0, zz[0].Length - 1));
            string ss = zz[1];
            // A count above 1 with a single-row layout repeats that row: "2R 4x##100" gives two
            // lists of four 0.1 values; otherwise the ';' separated rows are used as they are.
            if (nCounts > 1 && (!ss.Contains(";")))
            {
                for (int i = 0; i < nCounts; i++)
                {
                    hah.Add(PipeBlockInfoL2(ss));
                }                
            }
            else
            {
                hah = PipeBlockInfoL3(ss);
            }

            return hah;
        }

        /// <summary>
        /// Makes '*' the only width/height separator, so the query methods can split sizes on '*'.
        /// </summary>
        public string SymbolX(string str)
        {
            str = str.Replace("X", "*");
            str = str.Replace("x", "*");
            str = str.Replace("×", "*");
            return str;
        }

        /// <summary>
        /// Passes the query line (x0,y0)-(x1,y1) and the pipe's plan segment (x2,y2)-(x3,y3) to
        /// PipeModel.JudgeLineIntersection and returns its answer unchanged.
        /// </summary>
        public bool CalculateLineIntersection(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            if (!PipeModel.JudgeLineIntersection(x0, y0, x1, y1, x2, y2, x3, y3))
                return false;
            return true;
        }

        #endregion
    }
}
