/*
 * Deletes patrol key points that lie outside their patrol area. UpdateAreaKeyPoints reads one
 * named area's ID and polygon text, loads the key points linked to that ID, and deletes each one
 * that IsPolygonContainPoint places outside the polygon. The containment test parses the polygon's
 * first ring and counts ray crossings. Exceptions are caught and returned as a message string
 * instead of being thrown.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace CityServer.MELREDEX.DAL
{
    /// <summary>
    /// 关键点操作类
    /// </summary>
    public class KeyPointOper
    {
        /// <summary>
        /// 后台更新所有台区及关键点信息
        /// </summary>
        /// <returns></returns>
        public String UpdateAreaKeyPoints()
        {
            try
            {
                int areaid= DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from CIV_PATROL_AREA where Name = '城东区域低压日常巡检'"));

                string strBoundary = DBTool.ToString(DataBaseHelper.ExecuteScalar("select AreaPolygon from CIV_PATROL_AREA where Name = '城东区域低压日常巡检'"));

                DataTable motorrooms = DataBaseHelper.ExecuteDataTable(String.Format("select * from CIV_PATROL_KEYPOINT where AreaID = '{0}'", areaid),new DbPara[]{});
                foreach (DataRow row in motorrooms.Rows)
                {
                    string strMotorRoomPoint = DBTool.ToString(row["Geometry"]);
                    bool isInner = IsPolygonContainPoint(strMotorRoomPoint, strBoundary);
                    if(!isInner)
                    {
                        // Doubling single quotes keeps an ID that contains an apostrophe inside
                        // the quoted literal.
                        DataBaseHelper.ExecuteNonQuery("delete from CIV_PATROL_KEYPOINT where ID = '" + DBTool.ToString(row["ID"]).Replace("'", "''") + "'",new DbPara[]{});
                    }
                }
                // An empty string means success, and a failure returns the prefixed message from
                // the catch block.
                return "";
            }
            catch(Exception exc)
            {
                return "程序异常：" + exc.Message;
            }
        }

        /// <summary>
        /// 点是否在多边形内
        /// </summary>
        /// <param name="xy">点坐标 如：30089.305555556,43967.185185185</param>
        /// <param name="area">面对象 如:{ "rings" :[[[30041.982038809,43931.266428575],[30064.0744374,43927.115233898],[30063.829910786,43937.748091506],[30040.724282244,43938.83297846],[30041.982038809,43931.266428575]]],"spatialReference" :{ "wkid" :32650}}</param>
        /// <returns></returns>
        public static bool IsPolygonContainPoint(string xy, string area)
        {
            //解析点坐标
            Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model.Point p = new Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model.Point(Convert.ToDouble(xy.Split(',')[0]), Convert.ToDouble(xy.Split(',')[1]));
            //解析多边形坐标文本为坐标集
            string strPoints = area.Split(':')[1].Split('}')[0];
            // The text after the first colon, up to the first closing brace, starts with the rings
            // array in the documented format, and the serializer reads it as rings of [x, y]
            // pairs.
            System.IO.MemoryStream stream1 = new System.IO.MemoryStream(UTF8Encoding.UTF8.GetBytes(strPoints));
            List<List<List<double>>> points = (List<List<List<double>>>)new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<List<List<double>>>)).ReadObject(stream1);
            // Only the first (outer) ring is tested, and any further rings are ignored.
            List<List<double>> boundary = points[0];
            List<Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model.Point> polygonPoints = new List<Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model.Point>();
            for (int i = 0; i < boundary.Count; i++)
            {
                Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model.Point point = new Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model.Point(boundary[i][0], boundary[i][1]);
                polygonPoints.Add(point);
            }
            //是否在多边形内
            int nCross = 0;
            // Ray casting counts edges crossed by a horizontal ray running right from the point,
            // and an odd count means inside. For the square (0,0),(10,0),(10,10),(0,10) and the
            // point (5,5), only the edges at x=10 and x=0 span y=5. Only x=10 is greater than 5,
            // so nCross=1 and the point is inside.
            for (int i = 0; i < polygonPoints.Count; i++)
            {
                Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model.Point p1 = polygonPoints[i];
                // The modulo wraps the last vertex to the first. When the ring already repeats its
                // start, this closing edge has equal Y values and is skipped.
                Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model.Point p2 = polygonPoints[(i + 1) % polygonPoints.Count];
                if (p1.Y == p2.Y) continue;
                if (p.Y < Math.Min(p1.Y, p2.Y)) continue;
                // The range includes the lower Y and excludes the upper Y, so a vertex shared by
                // two edges is counted only once.
                if (p.Y >= Math.Max(p1.Y, p2.Y)) continue;
                // This is the X where the edge meets the horizontal line through p. The division
                // cannot be by zero because horizontal edges were already skipped.
                double x = (double)(p.Y - p1.Y) * (double)(p2.X - p1.X)
                    / (double)(p2.Y - p1.Y) + p1.X;
                if (x > p.X){ nCross++;}
            }
            return (nCross % 2 == 1) ;
        }

    }
}
