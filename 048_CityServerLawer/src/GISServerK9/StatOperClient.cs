/*
 * Computes grouped statistics on a map layer and returns them as FeatureSet results whose values
 * are all strings. The JSON-based TotalStat turns statistic specs, group fields, optional range
 * sections and a region into a PwTotStatOpr request. The DataSet-returning TotalStat serializes
 * that request to XML, sends it over a socket and splits the '#'-delimited reply into a status
 * header and dataset XML, which GetDSFromXML parses. With no region and a gdb connection string
 * configured, TotalStat skips the socket server and Statistics runs grouped SQL directly.
 * MuiltTotalStat reuses one request object for many line and point layers in turn.
 * GetStatFieldInfo and GetFieldLimit send PwQueryOpr requests and read the XML reply into features
 * or min/max/avg/sum/value lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.StatOper;
using CityServer.DataTypes;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Json;
using CityServer.MapServer.supportClasses;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 统计客户端操作类
    /// </summary>
    public class StatOperClient : BaseClient
    {
        #region 构造函数
        /// <summary>
        /// Passes the server address and port straight to BaseClient; every request sent by this
        /// class goes to that address and port.
        /// </summary>
        public StatOperClient(string serverIP, int port)
            : base(serverIP, port)
        {
        }
        /// <summary>
        /// Same as the two-argument form, but also hands clientIP on to BaseClient.
        /// </summary>
        public StatOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {
        }
        #endregion
        public void GetStatFieldInfo()
        {

        }

        //统计
        //outStatistics: [{"statisticType":"count","onStatisticField":"FID","outStatisticFieldName":"Join_Count"}]
        //groupByFieldsForStatistics: 根据哪个字段进行统计
        //subsectionFieldsForStatistics: 分段统计，嵌套分类条件
        /// <param name="groupByFieldsForStatistics">需要统计</param>
        /// <param name="geometry">包围盒</param>
        /// <param name="where">图层条件</param>
        /// <param name="subsectionFieldsForStatistics">分类字段条件</param>
        /// <returns></returns>
        public FeatureSet TotalStat(string serverName, int layerId, Geometry geometry, string geometryType, string where,
            string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics)
        {
            // One request object collects everything the socket server needs; its map name is
            // derived from serverName by GetMapNameFromServer rather than used as given.
            PwTotStatOpr pwTotStatOpr = new PwTotStatOpr();
            pwTotStatOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwTotStatOpr.layerid = layerId;

            List<OutStatistic> outStatisticList;
            // outStatistics must be a JSON array of OutStatistic objects, as in the example above;
            // malformed JSON makes the serializer throw, and nothing here catches it.
            using (MemoryStream jsonstream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outStatistics)))
            {
                DataContractJsonSerializer serializer2 = new DataContractJsonSerializer(typeof(List<OutStatistic>));
                outStatisticList = (List<OutStatistic>)serializer2.ReadObject(jsonstream);
            }

            // Group fields arrive as a comma list, e.g. "材质,管径" gives two entries, and each entry
            // becomes one classification field below, in the same order.
            List<string> groupFields = new List<string>(groupByFieldsForStatistics.Split(','));

            if (groupFields.Count < 1)
                return null;

            //geometryType为空，表示无包围盒提取也无分层，即统计
            if (string.IsNullOrEmpty(geometryType) && !string.IsNullOrEmpty(ConnectionStringManager.GetConnString("gdb")))
            {
                // With no region type and a gdb connection configured, the socket server is
                // bypassed: layer metadata supplies the layer name and Field objects for the group
                // columns, and Statistics runs grouped SQL directly.
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
                LayerDetails layerInfo = mapServiceInfo.GetLayerDetails(layerId);

                // GetFieldsByFilter picks the layer fields named in the group list; they become
                // the leading columns of the SQL result.
                List<Field> fields = GISServerK9ClientUtils.GetFieldsByFilter(groupByFieldsForStatistics, layerInfo.fields);
                return Statistics(groupFields, outStatisticList, layerInfo.name, fields, where);
            }

            // Subsection specs are optional; when they are absent, every group field is sent as a
            // plain classification field.
            List<SubsectionField> subsectionFields = null;
            if (!string.IsNullOrEmpty(subsectionFieldsForStatistics))
            {
                using (MemoryStream jsonstream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(subsectionFieldsForStatistics)))
                {
                    DataContractJsonSerializer serializer2 = new DataContractJsonSerializer(typeof(List<SubsectionField>));
                    subsectionFields = (List<SubsectionField>)serializer2.ReadObject(jsonstream);
                }
            }


            pwTotStatOpr.pClsFlds=new List<PwStatClsFldPara>();
            //添加分类条件，可能多个
            for(int i=0;i<groupFields.Count;i++)
            {
                // A group field counts as a subsection field only when its name exactly matches
                // (case-sensitive Equals) a subsectionField entry; the first match wins.
                bool isFound = false;
                int foundPosition = -1;

                if(subsectionFields!=null)
                {
                    for(int j=0;j<subsectionFields.Count;j++)
                    {
                        if(groupFields[i].Equals(subsectionFields[j].subsectionField))
                        {
                            foundPosition = j;
                            isFound = true;
                            break;
                        }
                    }
                }

                // Each classification field carries its own map name, operation name and client
                // IP, in addition to the values set on the request itself.
                PwStatClsFldPara para = new PwStatClsFldPara();
                para.mapName = GISServerK9ClientUtils.GetMapNameFromServer(serverName);
                para.opName = "GVP_StatOper.GetStatFieldInfo";
                para.IP = m_clientIP;
                para.fldID = groupFields[i];
                if (isFound)
                {
                    para.clsStyle = 2;  //分段统计条件
                    para.fldType = 2;
                    // Sections are written as start,includeStart,end,includeEnd with '|' after
                    // each one; e.g. [0 inclusive, 100 exclusive] and [100 inclusive, 200
                    // inclusive] give "0,1,100,0|100,1,200,1|", and the next assignment cuts the
                    // final '|'.
                    string sectionStr = "";
                    SubsectionField subsection = subsectionFields[foundPosition];
                    foreach (Section section in subsection.sections)
                    {
                        sectionStr += section.start.ToString() + (section.includeStart == 1 ? ",1," : ",0,") + section.end.ToString() + (section.includeEnd==1 ? ",1|" : ",0|");
                    }
                    para.sectData = sectionStr.Substring(0, sectionStr.Length - 1);
                }
                else
                {
                    para.clsStyle = 1;    //分层条件
                    para.fldType = 1;
                    para.sectData = "";
                }
                pwTotStatOpr.pClsFlds.Add(para);
            }
            // clsFldNum is set from the list just built, so it always equals the number of
            // classification fields sent.
            pwTotStatOpr.clsFldNum = pwTotStatOpr.pClsFlds.Count;

            string statFields = "";
            string statStyles = "";

            // Each statistic adds a field name and a numeric style code; the two comma lists stay
            // aligned by position, so the nth field pairs with the nth style.
            for (int i = 0; i < outStatisticList.Count; i++)
            {
                string styleNum = "1";
                // Enum.Parse is case-sensitive and throws on a name that is not a StatisticType
                // member. Codes used: count 1, sum 3, max 5, min 6, avg 7, stddev 9.
                switch ((StatisticType)Enum.Parse(typeof(StatisticType), outStatisticList[i].statisticType))
                {
                    case StatisticType.count:
                        styleNum = "1";
                        break;
                    case StatisticType.sum:
                        styleNum = "3";
                        break;
                    case StatisticType.avg:
                        styleNum = "7";
                        break;
                    case StatisticType.max:
                        styleNum = "5";
                        break;
                    case StatisticType.min:
                        styleNum = "6";
                        break;
                    case StatisticType.stddev:
                        styleNum = "9";
                        break;
                    case StatisticType.var:
                        // A var statistic is skipped: continue moves on to the next statistic, so
                        // var adds neither a field nor a style.
                        continue;
                }
                statFields += outStatisticList[i].onStatisticField + ","; //统计_面积_面积|，支持多个字段
                statStyles += styleNum + ","; //统计_面积_面积|，支持多个字段
            }
            // Trailing commas are removed, e.g. a count on FID and a sum on 管长 give stFlds
            // "FID,管长" and stStyle "1,3". If nothing was added, for instance when every statistic
            // was var, the method returns null.
            if (!string.IsNullOrEmpty(statFields) && !string.IsNullOrEmpty(statStyles))
            {
                statFields = statFields.Substring(0, statFields.Length - 1);
                statStyles = statStyles.Substring(0, statStyles.Length - 1);
            }
            else
            {
                return null;
            }

            pwTotStatOpr.stFldNum = outStatisticList.Count;
            pwTotStatOpr.stFlds = statFields;
            pwTotStatOpr.stStyle = statStyles;
            // The same dataType and subLayer values are set for each layer request in
            // MuiltTotalStat.
            pwTotStatOpr.dataType = 3;
            pwTotStatOpr.subLayer = -1;

            // The where text goes to the server unchanged as the query condition.
            pwTotStatOpr.qCon = where;

            // Region type names map to codes: polygon 4, envelope 1, anything else 0 with no
            // geometry attached. geometry must be of the matching class, because the as-cast
            // otherwise yields null and the member access that follows throws.
            switch (geometryType)
            {
                case "civGeometryPolygon":
                    pwTotStatOpr.rType = Convert.ToInt16(4);
                    //多边形
                    Polygon polygon = geometry as Polygon;
                    pwTotStatOpr.pPolyXy = new List<D_Dot>();
                    // Only the first ring is sent; each point is a two-element [x, y] list, and
                    // lenPoly records how many points were copied.
                    foreach (List<double> dot in polygon.rings[0])
                    {
                        pwTotStatOpr.pPolyXy.Add(new D_Dot { x = dot[0], y = dot[1] });
                    }
                    pwTotStatOpr.lenPoly = pwTotStatOpr.pPolyXy.Count;
                    break;
                case "civGeometryEnvelope":
                    Extent extent = geometry as Extent;
                    pwTotStatOpr.rType = Convert.ToInt16(1);
                    pwTotStatOpr.rect = new D_Rect
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                default:
                    pwTotStatOpr.rType = Convert.ToInt16(0);
                    break;
            }

            // Sends the request and parses the reply; a null DataSet (no reply, empty payload or
            // unreadable XML) makes the helper below return null.
            DataSet ds = TotalStat(pwTotStatOpr);

            //将统计结果及分类条件放到结果里
            return TotalStat(ds, groupFields, outStatisticList);
        }
        /// <summary>
        /// 将对应的结果返回成featureset
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="groupFields"></param>
        /// <param name="outStatisticList"></param>
        /// <returns></returns>
        private FeatureSet TotalStat(DataSet dataSet, List<string> groupFields, List<OutStatistic> outStatisticList)
        {
            // Returns null when the server gave no table; otherwise only the first table is read.
            if (dataSet == null || dataSet.Tables.Count < 1)
                return null;
            FeatureSet resultSet = new FeatureSet();

            resultSet.fields = new List<Field>();
            resultSet.displayFieldName = "";
            resultSet.fieldAliases = new Dictionary<string, string>();
            foreach (DataColumn column in dataSet.Tables[0].Columns)
            {
                // Every column becomes a visible, string-typed field whose alias is its own column
                // name.
                Field field = new Field
                {
                    name = column.ColumnName,
                    alias = column.ColumnName,
                    type = "civFieldTypeString",
                    visible = true
                };
                resultSet.fields.Add(field);
            }
            // Column names are unique within a DataTable, so adding them as dictionary keys cannot
            // collide.
            foreach (Field field in resultSet.fields)
            {
                resultSet.fieldAliases.Add(field.name, field.alias);
            }
            resultSet.features = new List<Feature>();

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                // Setting found to false drops the whole row from the result.
                bool found = true;
                Feature tmpFeature = new Feature
                {
                    attributes = new Dictionary<string, object>()
                };
                for (int j = 0; j < dataSet.Tables[0].Columns.Count; j++)
                {
                    // Values that contain a dot lose their trailing zeros and then a bare dot:
                    // "12.500" becomes "12.5", "3.000" becomes "3", and "0.000" becomes "0", so it
                    // matches the check below; "100" has no dot and is kept as is.
                    string str = dataSet.Tables[0].Rows[i][j].ToString().Contains(".") ? dataSet.Tables[0].Rows[i][j].ToString().TrimEnd('0').TrimEnd('.'): dataSet.Tables[0].Rows[i][j].ToString();
                    // DBNull converts to an empty string, so a row with any null or empty cell,
                    // group value or statistic, is left out entirely.
                    if (string.IsNullOrEmpty(str))
                    {
                        found = false;
                        break;
                    }
                    
                    //星际在检查线的管长统计时返回的值为0，此处手动屏蔽此结果，前端不显示此行
                    if (dataSet.Tables[0].Columns[j].ColumnName == "管长_求和" && str == "0")
                    {
                        found = false;
                        break;
                    }

                    tmpFeature.attributes.Add(dataSet.Tables[0].Columns[j].ColumnName,
                        str);
                }

                if (found)
                {
                    resultSet.features.Add(tmpFeature);
                }
            }
            return resultSet;
        }

        /// <summary>
        /// Passes an empty mapServerName, so calls through this overload always go to the socket
        /// server and never reach the database branch of the ten-argument overload.
        /// </summary>
        public FeatureSet TotalStat(string mapName, int layerId, Geometry geometry, string geometryType, string where,
            string statisticsField, string statisticsType, string groupField, string layerGeometryType)
        {
            return TotalStat(mapName, layerId, geometry, geometryType, where, statisticsField, statisticsType,
                groupField, layerGeometryType, "");
        }
        /// <summary>
        /// 统计方法TotalStat
        /// </summary>
        /// <param name="mapName">地图名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="geometry">空间范围</param>
        /// <param name="geometryType">空间范围类型</param>
        /// <param name="where">条件语句</param>
        /// <param name="statisticsField">参与统计的字段</param>
        /// <param name="statisticsType">统计类型（sum、average、count）</param>
        /// <param name="groupField">分组统计</param>
        /// <param name="layerGeometryType">图层类型（点、线、面、3D、标注）</param>
        /// <returns></returns>
        public FeatureSet TotalStat(string mapName, int layerId, Geometry geometry, string geometryType, string where,
            string statisticsField, string statisticsType, string groupField, string layerGeometryType,
            string mapServerName)
        {
            // When the server returns no table, this empty FeatureSet is returned with fields and
            // features unset rather than null.
            FeatureSet resultSet = new FeatureSet();
            List<Feature> features = new List<Feature>();

            #region 设置PwStatClsFldPara属性
            // A single classification field on groupField; no section data is set, so it is sent
            // as a plain group.
            PwStatClsFldPara paraField = new PwStatClsFldPara();
            paraField.opName = "GVP_StatOper.GetStatFieldInfo";
            paraField.IP = m_clientIP;
            paraField.mapName = mapName;
            paraField.fldID = groupField;
            paraField.clsStyle = 1;    //分层统计
            paraField.fldType = 1;
            #endregion  

            #region 设置PwTotStatOpr对象的属性
            PwTotStatOpr pwTotStatOpr = new PwTotStatOpr();
            pwTotStatOpr.mapName = mapName;
            pwTotStatOpr.layerid = layerId;
            pwTotStatOpr.clsFldNum = 1;
            pwTotStatOpr.pClsFlds = new List<PwStatClsFldPara>();
            pwTotStatOpr.pClsFlds.Add(paraField);
            pwTotStatOpr.stFldNum = 1;
            // Unlike the JSON-based overload, statisticsField and statisticsType are sent
            // unchanged as stFlds and stStyle, with no mapping from statistic names to style
            // codes.
            pwTotStatOpr.stFlds = statisticsField;
            pwTotStatOpr.stStyle = statisticsType;
            pwTotStatOpr.qCon = where;
            // GeometryType2QueryType turns the region type name into the numeric code handled by
            // the switch below.
            pwTotStatOpr.rType = GISServerK9ClientUtils.GeometryType2QueryType(geometryType);
            #endregion

            //分层统计不使用空间居于提取的条件       
            if (string.IsNullOrEmpty(geometryType) && !string.IsNullOrWhiteSpace(mapServerName))
            {
                // With no region and a map service name, the arguments are rewrapped as one JSON
                // statistic, e.g. type "sum" on "管长" gives
                // [{"statisticType":"sum","outStatisticFieldName":"管长","onStatisticField":"管长"}];
                // statisticsType must then be a StatisticType name such as sum or count, or
                // Enum.Parse throws later.
                string statFields =
                    "[{\"statisticType\":\"" + statisticsType + "\",\"outStatisticFieldName\":\"" + statisticsField +
                    "\",\"onStatisticField\":\"" + statisticsField + "\"}]";
                return TotalStatistics(mapServerName, layerId, geometry, geometryType, where, statFields, groupField, "");
            }

            //处理包围盒
            if (pwTotStatOpr.rType == 0)
            {
                // A code of 0 (no region) is sent as 16 instead, so the switch below only ever
                // sees 16 for that case.
                pwTotStatOpr.rType = 16;
            }

            switch (pwTotStatOpr.rType)
            {
                case 0:
                case 16:
                    break;
                case 1://extent
                    Extent extent = geometry as Extent;
                    pwTotStatOpr.rect = new D_Rect
                                        {
                                            xmin = extent.xmin,
                                            ymin = extent.ymin,
                                            xmax = extent.xmax,
                                            ymax = extent.ymax
                                        };
                    break;
                case 4://多边形类型
                    pwTotStatOpr.pPolyXy = new List<D_Dot>();
                    Polygon polygon = geometry as Polygon;
                    //遍历区域坐标，转化为D_Dot类型
                    foreach (List<double> dot in polygon.rings[0])
                    {
                        pwTotStatOpr.pPolyXy.Add(new D_Dot { x = dot[0], y = dot[1] });
                    }
                    pwTotStatOpr.lenPoly = pwTotStatOpr.pPolyXy.Count;
                    break;
                case 8: //点类型不支持
                    return null;
                case 2: //圆类型
                    // Circle geometry supplies the centre point and radius, which are copied into
                    // center and rad without conversion.
                    Circle circle = geometry as Circle;
                    pwTotStatOpr.center = new D_Dot { x = circle.x, y = circle.y };
                    pwTotStatOpr.rad = circle.radius;

                    break;
                // Any code not listed above is treated as unsupported, and the method returns null
                // without contacting the server.
                default:
                    return null;
            }
            //调用TotalStat方法是对应的统计结果
            DataSet a = TotalStat(pwTotStatOpr);

            // Only the first returned table is converted; rows go through DataRow2Dictionary, and
            // this path filters no rows out.
            if (a != null && a.Tables.Count > 0)
            {
                DataTable dataTable = a.Tables[0];
               
                #region 将Dataset解析成FeatureSet
                List<Field> fields = new List<Field>();
                resultSet.fields = fields;
                resultSet.fieldAliases = new Dictionary<string,string>();
                foreach (DataColumn column in dataTable.Columns)
                {
                    Field field = new Field();
                    field.name = field.alias = column.ColumnName;
                    field.type = "civFieldTypeString";
                    field.visible = true;
                    fields.Add(field);
                }
                foreach (Field field in fields)
                {
                    resultSet.fieldAliases.Add(field.name, field.alias);
                }
                foreach (DataRow row in dataTable.Rows)
                {
                    Feature feature = new Feature();
                    feature.attributes = GISServerK9ClientUtils.DataRow2Dictionary(row, fields);
                    features.Add(feature);
                }
                resultSet.features = features;
                #endregion
            }
            return resultSet;
        }

        /// <summary>
        /// 统计，参数与分类统计方法TotalStat相同
        /// </summary>
        /// <param name="serverName">服务名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="geometry">包围盒</param>
        /// <param name="geometryType">包围盒类型</param>
        /// <param name="where">图层条件</param>
        /// <param name="outStatistics">统计条件</param>
        /// <param name="groupByFieldsForStatistics">分组字段</param>
        /// <param name="subsectionFieldsForStatistics">分类字段条件</param>
        /// <returns></returns>
        public FeatureSet TotalStatistics(string serverName, int layerId, Geometry geometry, string geometryType, string where,
            string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics)
        {
            // Forwards every argument unchanged to the JSON-based TotalStat overload.
            return TotalStat(serverName, layerId, geometry, geometryType, where, outStatistics,
                groupByFieldsForStatistics, subsectionFieldsForStatistics);
        }

        /// <summary>
        /// 多图层遍历统计
        /// </summary>
        /// <returns></returns>
        public List<FeatureSet> MuiltTotalStat(string mapName, string linLayerIds, string linStatFlds, string pntLayerIds, string pntStatFlds, Geometry geometry, string geometryType,
            string where, string outStatistics)
        {
            // Holds one FeatureSet per layer that produced a table, line layers first and then
            // point layers, each tagged with its layerId.
            List<FeatureSet> results = new List<FeatureSet>();

            // Layer ids are comma lists. linStatFlds and pntStatFlds hold one group list per
            // layer, '|' between layers and ',' inside each list: linLayerIds "3,5" with
            // linStatFlds "材质|管径,材质" groups layer 3 by 材质 and layer 5 by 管径 and 材质. There must be
            // at least as many '|' parts as ids, or indexing throws.
            List<string> lins = new List<string>(linLayerIds.Split(','));
            List<string> pnts = new List<string>(pntLayerIds.Split(','));

            // One request object is reused for every layer; the region is set once, and each loop
            // pass overwrites the layer, classification and statistic members before sending.
            PwTotStatOpr pwTotStatOpr = new PwTotStatOpr();
            pwTotStatOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapName);

            //解析统计条件
            List<OutStatistic> outStatisticList;
            using (MemoryStream jsonstream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outStatistics)))
            {
                DataContractJsonSerializer serializer2 = new DataContractJsonSerializer(typeof(List<OutStatistic>));
                outStatisticList = (List<OutStatistic>)serializer2.ReadObject(jsonstream);
            }

            //分别是线统计条件和面统计条件
            if (outStatisticList.Count != 2)
            {
                return null;
            }

            // The first statistic applies to every line layer and the second to every point layer.
            OutStatistic linstatistic = outStatisticList[0];
            OutStatistic pntstatistic = outStatisticList[1];

            //设置公共参数

            switch (geometryType)
            {
                case "civGeometryPolygon":
                    pwTotStatOpr.rType = Convert.ToInt16(4);
                    //多边形
                    Polygon polygon = geometry as Polygon;
                    pwTotStatOpr.pPolyXy = new List<D_Dot>();
                    foreach (List<double> dot in polygon.rings[0])
                    {
                        pwTotStatOpr.pPolyXy.Add(new D_Dot { x = dot[0], y = dot[1] });
                    }
                    pwTotStatOpr.lenPoly = pwTotStatOpr.pPolyXy.Count;
                    break;
                case "civGeometryEnvelope":
                    Extent extent = geometry as Extent;
                    pwTotStatOpr.rType = Convert.ToInt16(1);
                    pwTotStatOpr.rect = new D_Rect
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                default:
                    pwTotStatOpr.rType = Convert.ToInt16(0);
                    break;
            }

            //线统计
            for (int i = 0; i < lins.Count; i++)
            {
                // Int32.Parse throws on a non-numeric id, which aborts the whole call, including
                // layers that were already processed.
                pwTotStatOpr.layerid = Int32.Parse(lins[i]);
                //统计分组
                List<string> groupFields = new List<string>(linStatFlds.Split('|')[i].Split(','));
                if (groupFields.Count < 1)
                    continue;

                pwTotStatOpr.pClsFlds = new List<PwStatClsFldPara>();
                //添加分类条件，可能多个
                for (int j = 0; j < groupFields.Count; j++)
                {
                    PwStatClsFldPara para = new PwStatClsFldPara();
                    para.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapName);
                    para.opName = "GVP_StatOper.GetStatFieldInfo";
                    para.IP = m_clientIP;
                    para.fldID = groupFields[j];

                    para.clsStyle = 1;    //分层条件
                    para.fldType = 1;
                    para.sectData = "";
                    pwTotStatOpr.pClsFlds.Add(para);
                }

                pwTotStatOpr.clsFldNum = pwTotStatOpr.pClsFlds.Count;

                string statFields = "";
                string statStyles = "";

                string styleNum = "1";
                // Same name-to-code mapping as in TotalStat. Here a var statistic skips the
                // current layer entirely, because this continue belongs to the layer loop.
                switch ((StatisticType)Enum.Parse(typeof(StatisticType), linstatistic.statisticType))
                {
                    case StatisticType.count:
                        styleNum = "1";
                        break;
                    case StatisticType.sum:
                        styleNum = "3";
                        break;
                    case StatisticType.avg:
                        styleNum = "7";
                        break;
                    case StatisticType.max:
                        styleNum = "5";
                        break;
                    case StatisticType.min:
                        styleNum = "6";
                        break;
                    case StatisticType.stddev:
                        styleNum = "9";
                        break;
                    case StatisticType.var:
                        continue;
                }
                statFields += linstatistic.onStatisticField + ","; //统计_面积_面积|，支持多个字段
                statStyles += styleNum + ","; //统计_面积_面积|，支持多个字段

                // With the single statistic, the trim removes the one trailing comma, e.g. "管长,"
                // becomes "管长" and "3," becomes "3".
                if (!string.IsNullOrEmpty(statFields) && !string.IsNullOrEmpty(statStyles))
                {
                    statFields = statFields.Substring(0, statFields.Length - 1);
                    statStyles = statStyles.Substring(0, statStyles.Length - 1);
                }
                else
                {
                    return null;
                }

                pwTotStatOpr.stFldNum = 1;
                pwTotStatOpr.stFlds = statFields;
                pwTotStatOpr.stStyle = statStyles;
                pwTotStatOpr.dataType = 3;
                pwTotStatOpr.subLayer = -1;

                pwTotStatOpr.qCon = where;

                // Each layer makes its own round trip to the server through the DataSet-returning
                // TotalStat.
                DataSet ds = TotalStat(pwTotStatOpr);

                //将统计结果及分类条件放到结果里
                List<OutStatistic> tmpOut = new List<OutStatistic>();
                tmpOut.Add(linstatistic);
                // The helper returns null for a layer without a table, and that layer is then left
                // out of results.
                FeatureSet resultSet = TotalStat(ds, groupFields, tmpOut);

                if(resultSet!=null)
                {
                    resultSet.layerId = Int32.Parse(lins[i]);
                    results.Add(resultSet);
                }
            }

            //点统计
            for (int i = 0; i < pnts.Count; i++)
            {
                // Mirrors the line loop, but uses pntStatFlds and the second statistic.
                pwTotStatOpr.layerid = Int32.Parse(pnts[i]);
                //统计分组
                List<string> groupFields = new List<string>(pntStatFlds.Split('|')[i].Split(','));
                if (groupFields.Count < 1)
                    continue;

                pwTotStatOpr.pClsFlds = new List<PwStatClsFldPara>();
                //添加分类条件，可能多个
                for (int j = 0; j < groupFields.Count; j++)
                {
                    PwStatClsFldPara para = new PwStatClsFldPara();
                    para.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapName);
                    para.opName = "GVP_StatOper.GetStatFieldInfo";
                    para.IP = m_clientIP;
                    para.fldID = groupFields[j];

                    para.clsStyle = 1;    //分层条件
                    para.fldType = 1;
                    para.sectData = "";
                    pwTotStatOpr.pClsFlds.Add(para);
                }

                pwTotStatOpr.clsFldNum = pwTotStatOpr.pClsFlds.Count;

                string statFields = "";
                string statStyles = "";

                string styleNum = "1";
                switch ((StatisticType)Enum.Parse(typeof(StatisticType), pntstatistic.statisticType))
                {
                    case StatisticType.count:
                        styleNum = "1";
                        break;
                    case StatisticType.sum:
                        styleNum = "3";
                        break;
                    case StatisticType.avg:
                        styleNum = "7";
                        break;
                    case StatisticType.max:
                        styleNum = "5";
                        break;
                    case StatisticType.min:
                        styleNum = "6";
                        break;
                    case StatisticType.stddev:
                        styleNum = "9";
                        break;
                    case StatisticType.var:
                        continue;
                }
                statFields += pntstatistic.onStatisticField + ",";
                statStyles += styleNum + ",";

                if (!string.IsNullOrEmpty(statFields) && !string.IsNullOrEmpty(statStyles))
                {
                    statFields = statFields.Substring(0, statFields.Length - 1);
                    statStyles = statStyles.Substring(0, statStyles.Length - 1);
                }
                else
                {
                    return null;
                }

                pwTotStatOpr.stFldNum = 1;
                pwTotStatOpr.stFlds = statFields;
                pwTotStatOpr.stStyle = statStyles;
                pwTotStatOpr.dataType = 3;
                pwTotStatOpr.subLayer = -1;

                pwTotStatOpr.qCon = where;

                DataSet ds = TotalStat(pwTotStatOpr);

                //将统计结果及分类条件放到结果里
                List<OutStatistic> tmpOut = new List<OutStatistic>();
                tmpOut.Add(pntstatistic);
                FeatureSet resultSet = TotalStat(ds, groupFields, tmpOut);

                if (resultSet != null)
                {
                    resultSet.layerId = Int32.Parse(pnts[i]);
                    results.Add(resultSet);
                }
            }

            // An empty list is reported as null, so callers get either null or at least one
            // FeatureSet.
            if (results.Count < 1)
                return null;

            return results;
        }

        /// <summary>
        /// 统计查询。self.GVP_StatOper.TotalStat
        /// </summary>
        /// <param name="pwTotStatOpr"></param>
        /// <returns></returns>
        public DataSet TotalStat(PwTotStatOpr pwTotStatOpr)
        {
            // Only a null request is rejected up front; the server's own failures surface below as
            // a null result or a GISServerException.
            if (pwTotStatOpr == null)
            {
                throw new Exception("统计参数为空");
            }
            // opName and IP are overwritten here, so any values a caller set on them are replaced.
            pwTotStatOpr.opName = "GVP_StatOper.TotalStat"; //self.GVP_StatOper.TotalStat
            pwTotStatOpr.IP = m_clientIP;    //客户端的IP
            int n1;
            int n2;
            DataSet ds = new DataSet();
            SocketOper soso = new SocketOper();
            // The request is serialized to XML and sent to the configured server address and port.
            byte[] rBuf = soso.Send(XmlSerialization.SerializerXml(pwTotStatOpr), m_ip, m_port,
                1800000, 1800000);
            // A missing reply, or one shorter than 10 bytes, is treated as no result.
            if (rBuf == null || rBuf.Length < 10)
            {
                return null;
            }
            string code = "";
            int i = 0;
            int count = rBuf.Length;
            // A single trailing zero byte, if present, is excluded from all parsing below.
            if (rBuf[count - 1] == 0)
                count--;

            // Scans for the first '#'; the bytes before it are the PwReturn status XML. If no '#'
            // exists, i stops at count and all the bytes are read as status XML.
            while (i < count)
            {
                if (rBuf[i] == '#')
                    break;
                i++;
            }
            byte[] xmlBytes = new byte[i];
            Array.Copy(rBuf, 0, xmlBytes, 0, i);
            object obj = XmlSerialization.DeserializerXml(xmlBytes, typeof(PwReturn));

            if (obj == null)
                throw new GISServerException("结果为空");
            // A flag other than 1 means the server reported a failure, which is raised as a
            // GISServerException carrying its code and message.
            if ((obj as PwReturn).flag != 1)
            {
                throw new GISServerException((obj as PwReturn).code, (obj as PwReturn).errmsg);
            }
            else
            {
                //解析PW_RETURN，“#1#XmlSchema”
                PwReturn returnpara = (PwReturn)obj;
                code = returnpara.code;
                // i now points just past the '#', and count becomes the number of bytes after it;
                // if none remain, the method returns null.
                i++; //跳过#
                count -= i;

                if (count < 1)
                    return null;
                //返回数据xml的包长度（只包括：具体数据和返回图元的xml长度）
                byte[] dataQuery = new byte[count];
                Array.Copy(rBuf, i, dataQuery, 0, count);
                // The remaining bytes are decoded with the system default code page. The text has
                // the shape "n1#n2#xml": two integer header values followed by the dataset XML,
                // e.g. "120#80#<NewDataSet>..." gives n1 120 and n2 80.
                string datasStr = Encoding.Default.GetString(dataQuery, 0, dataQuery.Length);
                int n = datasStr.IndexOf("#");
                // No '#' (n = -1), or an empty first value (n = 0), ends with null; a non-numeric
                // header value makes Convert.ToInt32 throw.
                if (n <= 0)
                {
                    return null;
                }
                n1 = Convert.ToInt32(datasStr.Substring(0, n));
                int m = datasStr.IndexOf("#", n + 1);
                if (m <= n)
                {
                    return null;
                }
                n2 = Convert.ToInt32(datasStr.Substring(n + 1, m - n - 1));
                datasStr = datasStr.Substring(m + 1);
                //图元的xml
                GetDSFromXML(datasStr, out ds);
                return ds;
            }
        }
        public void AuxDataStat()
        {
        }
        public void GetNodsLengthInfo()
        {
        }

        /// <summary>
        /// Prepares the server's XML text for DataSet.ReadXml; any exception during cleanup or
        /// parsing is caught and leaves ds null instead of propagating.
        /// </summary>
        private void GetDSFromXML(string xmlstr, out DataSet ds)//一个行列的转换
        {
            ////因为xml格式里面不能出现“$”
            try
            {
                // $, & and ! are replaced with fixed placeholder words before parsing; a bare & in
                // particular is not allowed in XML text and would stop the reader.
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");
                // Any existing standalone declaration is removed and one is prepended afterwards,
                // so the text starts with exactly one declaration.
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");//替换<?xml version=\"1.0\" standalone=\"yes\"?>

                // Double quotes become single quotes, which XML also accepts around attribute
                // values.
                xmlstr = xmlstr.Replace("\"", "'");//替换"

                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;//加上"<?xml version=\"1.0\" standalone=\"yes\"?>" 是为了解析的格式
                // The string is read as an element fragment; XmlResolver is null, so external
                // references in the text are not resolved.
                XmlTextReader i = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                i.XmlResolver = null;
                ds = new DataSet("xmlString");
                //InferSchema，推测schema，有可能得到一个列名是F1的列表（本质也是一个字符串）
                ds.ReadXml(i, XmlReadMode.InferSchema);
                i.Close();
            }
            catch 
            {
                ds = null;
            }
        }

        /// <summary>
        /// Asks the server for statistical field information on one layer, optionally limited to a
        /// polygon given as a JSON string, and returns the first result table as string features.
        /// layerId must parse as an integer.
        /// </summary>
        public FeatureSet GetStatFieldInfo(string mapName,string layerId,string geometry,string fieldname)
        {
            #region 拼接xml字符串

            // The layer request asks for up to 10000 records starting at index 1, with the same
            // dataType and subLayer values used by the statistics requests.
            PwQueryLayer pwquerylayer = new PwQueryLayer();
            pwquerylayer.layerid = int.Parse(layerId);
            pwquerylayer.dataType = 3;
            pwquerylayer.subLayer = -1;
            pwquerylayer.bRtnAll = 1;
            pwquerylayer.nRcdNum = 10000;
            pwquerylayer.nSIndex = 1;

            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapName;
            pwQueryOpr.DataLst = new List<PwQueryLayer>();
            pwQueryOpr.DataLst.Add(pwquerylayer);
            pwQueryOpr.nCount = 1;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            // GetFieldLimit builds the same layer and query settings, differing only in how the
            // region is supplied.
            pwQueryOpr.nExtPara = 3;

            if (geometry != null)
            {
                // geometry is a JSON string here; only the first ring of the parsed polygon is
                // sent, and nPolyLen is set to its point count.
                Polygon polygon = CityServer.DataTypes.Polygon.fromJSON(geometry);
                pwQueryOpr.nGeomType = 4;
                pwQueryOpr.pPolyXY = new List<D_Dot>();
                foreach (List<double> dot in polygon.rings[0])
                {
                    pwQueryOpr.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                }
                pwQueryOpr.nPolyLen = pwQueryOpr.pPolyXY.Count;
            }

            //Query By Geometry
            pwQueryOpr.nQueryType = 0;//PW_Q_ALL = 0;
            pwQueryOpr.bSpaceFlg = 0;//不启用空间居于查询。0为不启用，1为启用。
            #endregion
            // The field name travels to the server in strExtPara.
            pwQueryOpr.strExtPara = fieldname;
            byte[] bytesRet = GetStatFieldInfo(pwQueryOpr);

            #region(2) 对返回的XML字符串处理
            // The raw reply is decoded with the default code page and read as an XML fragment into
            // a DataSet with an inferred schema; malformed XML throws, because nothing here
            // catches it.
            string s = Encoding.Default.GetString(bytesRet);
            s.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
            DataSet dataset = new DataSet();
            XmlTextReader i = new XmlTextReader(s, XmlNodeType.Element, null);
            i.XmlResolver = null;
            dataset.ReadXml(i, XmlReadMode.InferSchema);
            #endregion
            // Without a table the method returns null; otherwise every column becomes a string
            // field and every row a feature, and no rows are dropped.
            if (dataset.Tables.Count > 0)
            {
                FeatureSet resultSet = new FeatureSet();
                resultSet.features = new List<Feature>();

                DataTable dataTable = dataset.Tables[0];

                List<Field> resultFields = new List<Field>();
                resultSet.fields = resultFields;
                resultSet.fieldAliases = new Dictionary<string,string>();
                foreach (DataColumn column in dataTable.Columns)
                {
                    Field field = new Field();
                    field.name = field.alias = column.ColumnName;
                    field.type = "civFieldTypeString";
                    field.visible = true;
                    resultFields.Add(field);
                }
                
                foreach (Field field in resultFields)
                {
                    resultSet.fieldAliases.Add(field.name, field.alias);
                }

                foreach (DataRow row in dataTable.Rows)
                {
                    Feature feature = new Feature();
                    feature.attributes = GISServerK9ClientUtils.DataRow2Dictionary(row, resultFields);
                    resultSet.features.Add(feature); 
                }
                return resultSet;
            }
            return null;
        }

        /// <summary>
        /// Returns the MAX, MIN, AVG, SUM and SINGLE values for the requested fields; Success is
        /// the string "true" or "false", with Message explaining a failure.
        /// </summary>
        public FieldLimitResult GetFieldLimit(string mapName, string layerId,Geometry geometry,string geometryType ,string fieldnames)
        {
            FieldLimitResult results = new FieldLimitResult();

            #region 拼接xml字符串
            PwQueryLayer pwquerylayer = new PwQueryLayer();
            pwquerylayer.layerid = int.Parse(layerId);
            pwquerylayer.dataType = 3;
            pwquerylayer.subLayer = -1;
            pwquerylayer.bRtnAll = 1;
            pwquerylayer.nRcdNum = 10000;
            pwquerylayer.nSIndex = 1;

            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapName;
            pwQueryOpr.DataLst = new List<PwQueryLayer>();
            pwQueryOpr.DataLst.Add(pwquerylayer);
            pwQueryOpr.nCount = 1;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            pwQueryOpr.nExtPara = 3;

            // If either argument is null, no region is applied (nGeomType 0).
            if (geometryType == null || geometry == null)
            {
                pwQueryOpr.nGeomType = 0;
            }
            else
            {
                // Region codes: 1 (extent), 4 (polygon) and 2 (circle) are converted; 0 and 16
                // pass through; 8 (point) and 5 (line) return a failure result without contacting
                // the server; any other code falls back to 0.
                pwQueryOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(geometryType);
                switch (pwQueryOpr.nGeomType)
                {
                    case 1://extent
                        Extent extent = geometry as Extent;
                        pwQueryOpr.rect = new D_Rect
                        {
                            xmin = extent.xmin,
                            ymin = extent.ymin,
                            xmax = extent.xmax,
                            ymax = extent.ymax
                        };
                        break;
                    case 4://多边形类型
                        pwQueryOpr.pPolyXY = new List<D_Dot>();
                        Polygon polygon = geometry as Polygon;
                        //遍历区域坐标，转化为D_Dot类型
                        foreach (List<double> dot in polygon.rings[0])
                        {
                            pwQueryOpr.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                        }
                        pwQueryOpr.nPolyLen = pwQueryOpr.pPolyXY.Count;
                        break;
                    case 0:
                        pwQueryOpr.nGeomType = 0;
                        break;
                    case 16:
                        pwQueryOpr.nGeomType = 16;
                        break;
                    case 8: //点类型不支持
                        results.Success = "false";
                        results.Message = "不支持点类型查询";
                        return results;
                    case 2: //圆类型
                        Circle circle = geometry as Circle;
                        pwQueryOpr.center = new D_Dot { x = circle.x, y = circle.y };
                        pwQueryOpr.dRad = circle.radius;
                        break;
                    case 5: //线类型不支持
                        results.Success = "false";
                        results.Message = "不支持定位线查询";
                        return results;
                    default:
                        pwQueryOpr.nGeomType = 0;
                        break;
                }
            }

            //Query By Geometry
            pwQueryOpr.nQueryType = 0;//PW_Q_ALL = 0;
            pwQueryOpr.bSpaceFlg = 0;//不启用空间居于查询。0为不启用，1为启用。
            #endregion
            // fieldnames travels to the server in strExtPara, as the single field name does in
            // GetStatFieldInfo.
            pwQueryOpr.strExtPara = fieldnames;
            byte[] bytesRet = GetStatFieldInfo(pwQueryOpr);

            #region(2) 对返回的XML字符串处理
            string s = Encoding.Default.GetString(bytesRet);
            s.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
            FieldLimit[] fieldLimit = new FieldLimit[1];
            DataSet dataset = new DataSet();
            XmlTextReader i = new XmlTextReader(s, XmlNodeType.Element, null);
            i.XmlResolver = null;
            dataset.ReadXml(i, XmlReadMode.InferSchema);
            #endregion
            if (dataset.Tables.Count > 0)
            {
                // One FieldLimit is built per returned row; each row must have MAX, MIN, AVG, SUM
                // and SINGLE columns, or the column indexer throws.
                fieldLimit = new FieldLimit[dataset.Tables[0].Rows.Count];
                for (int j = 0; j < dataset.Tables[0].Rows.Count; j++)
                {
                    fieldLimit[j]=new FieldLimit();
                    fieldLimit[j].MaxValule = CutZero(dataset.Tables[0].Rows[j]["MAX"].ToString());
                    fieldLimit[j].MinValue = CutZero(dataset.Tables[0].Rows[j]["MIN"].ToString());
                    fieldLimit[j].AverageValue = CutZero(dataset.Tables[0].Rows[j]["AVG"].ToString());
                    fieldLimit[j].SumValue = CutZero(dataset.Tables[0].Rows[j]["SUM"].ToString());
                    string singleString = "";
                    // SINGLE holds values separated by '|'; each part is trimmed of trailing
                    // zeros, e.g. "1.50|2.00|3" gives 1.5, 2 and 3.
                    singleString = CutZero(dataset.Tables[0].Rows[j]["SINGLE"].ToString());
                    string[] sstr = singleString.Split('|');
                    for (int k = 0; k < sstr.Length;k++ )
                    {
                        fieldLimit[j].ExistingValues.Add(CutZero(sstr[k]));
                    }
                }
            }
            else
            {
                results.Success = "false";
                results.Message = "查询结果为空";
                return results;
            }
            // data receives the limits in table row order.
            results.Success = "true";
            for (int j = 0; j < fieldLimit.Length; j++) results.data.Add(fieldLimit[j]);
            return results;
        }

        /// <summary>
        /// Stamps the operation name and client IP, sends through SocketOper2 and returns the raw
        /// reply bytes without checking any status; callers parse them as XML.
        /// </summary>
        public byte[] GetStatFieldInfo(PwQueryOpr pwQueryOpr)
        {
            pwQueryOpr.opName = "GVP_StatOper.GetStatFieldInfo"; //self.GVP_StatOper.GetStatFieldInfo
            pwQueryOpr.IP = m_clientIP;    //客户端的IP
            return SocketOper2.Send(pwQueryOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Trims trailing zeros only when a dot is present: "12.50" becomes "12.5", "4.000" becomes
        /// "4", and "100" is left unchanged.
        /// </summary>
        private string CutZero(string str)
        {
            if (str.Contains('.')) return str.TrimEnd('0').TrimEnd('.');
            else return str;
        }

        /// <param name="fields">类似SELECT * group by</param>
        public FeatureSet Statistics(List<string> gfld, List<OutStatistic> outStatistics, string layerName, List<Field> fields,string where)
        {
            // The result's field list is the same List passed in as fields, and statistic columns
            // are appended to it below, so the caller's list grows as well.
            FeatureSet returnFeatureSet = new FeatureSet();
            returnFeatureSet.fields = fields;
            returnFeatureSet.fieldAliases = new Dictionary<string, string>();
            returnFeatureSet.features = new List<Feature>();

            List<string> list = new List<string>();
            string err = "";
            //查询gdb中专题图的ID(lx)
            string sqlcmd = "";
            // First finds the schema that owns MPDB_FCLS, then the layer's FCLSID by name, then
            // the schema of the table named MA plus that id; a database error at any step returns
            // null.
            sqlcmd = "select schema_name(schema_id) from sys.tables where name = 'MPDB_FCLS'";
            String str = DataBaseHelper.ExecuteScalar(sqlcmd, ConnectionStringManager.GDBConnectionString, out err).ToString();
            if (!String.IsNullOrEmpty(err))
            {
                return null;
            }
            // Single quotes in the layer name are doubled so that the name stays one SQL string
            // literal.
            sqlcmd = "select FCLSID from [" + str + "].[MPDB_FCLS] where Name = '" + (layerName == null ? null : layerName.Replace("'", "''")) + "'";
            object oFTID = DataBaseHelper.ExecuteScalar(sqlcmd, ConnectionStringManager.GDBConnectionString, out err);

            if (!String.IsNullOrEmpty(err))
            {
                return null;
            }
            sqlcmd = string.Format(" select schema_name(schema_id) from sys.tables where name = 'MA{0}'", oFTID);
            object schemaname = DataBaseHelper.ExecuteScalar(sqlcmd, ConnectionStringManager.GDBConnectionString, out err);

            if (!String.IsNullOrEmpty(err))
            {
                return null;
            }
            string statisticsstr = "", fieldswhere = "";

            foreach (Field t in fields)
            {
                returnFeatureSet.fieldAliases.Add(t.name, t.name);

                // Each group column is cast to varchar(100), with empty strings and NULL both
                // shown as '_', and keeps its own name as the column alias.
                fieldswhere = fieldswhere + " isnull(case when Convert(varchar(100)," + t.name + ") = '' then NULL else Convert(varchar(100)," + t.name + ") end,'_') "+t.name + ",";
                
            }
            foreach (OutStatistic os in outStatistics)
            {
                string outstatisticsType = "";
                // Statistic columns are named after the field plus a suffix for each type, e.g. a
                // sum on 管长 gives 管长_求和; var is skipped. The names go into list, which marks the
                // values to round later.
                switch ((StatisticType)Enum.Parse(typeof(StatisticType), os.statisticType))
                {
                    case StatisticType.count:
                        outstatisticsType = os.onStatisticField + "_计数";
                        break;
                    case StatisticType.sum:
                        outstatisticsType = os.onStatisticField + "_求和";
                        break;
                    case StatisticType.avg:
                        outstatisticsType = os.onStatisticField + "_平均值";
                        break;
                    case StatisticType.max:
                        outstatisticsType = os.onStatisticField + "_最大值";
                        break;
                    case StatisticType.min:
                        outstatisticsType = os.onStatisticField + "_最小值";
                        break;
                    case StatisticType.stddev:
                        outstatisticsType = os.onStatisticField + "_标准差";
                        break;
                    case StatisticType.var:
                        continue;
                }

                returnFeatureSet.fields.Add(new Field { name = outstatisticsType, type = "civFieldTypeString", alias = outstatisticsType, visible = true });
                returnFeatureSet.fieldAliases.Add(outstatisticsType, outstatisticsType);

                list.Add(outstatisticsType);

                // The SQL aggregate is the statistic name itself except stddev, which becomes
                // stdev; isnull(...,0) turns NULL into 0 before aggregating, so avg, for instance,
                // counts such rows as zeros.
                statisticsstr = statisticsstr + (os.statisticType == "stddev" ? "stdev" : os.statisticType) +
                               "(isnull(" + GISServer10.CivTableDataLayerOper.QuoteIdentifier(os.onStatisticField ?? "") + ",0)) " + GISServer10.CivTableDataLayerOper.QuoteIdentifier(outstatisticsType) + ",";
            }

            // Selects the aggregates and then the group columns from schema.MA{id}, adds the
            // caller's where text when it is present, and groups and orders by the quoted gfld
            // names, e.g. select sum(...) 管长_求和, ... 材质 from s.MA12 group by 材质 order by 材质.
            sqlcmd = string.Format("select {0} {1} from {2}.MA{3} {4} group by {5} order by {6}",
                        statisticsstr, fieldswhere.TrimEnd(','), schemaname, oFTID, string.IsNullOrEmpty(where) ? "" : " where " + where, string.Join(",", gfld.Select(GISServer10.CivTableDataLayerOper.QuoteIdentifier)), string.Join(",", gfld.Select(GISServer10.CivTableDataLayerOper.QuoteIdentifier)));

            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sqlcmd, ConnectionStringManager.GDBConnectionString, out err);
            if (!String.IsNullOrEmpty(err))
            {
                return null;
            }

            foreach (DataRow dr in dataTable.Rows)
            {
                Feature feature = new Feature();
                feature.attributes = new Dictionary<string,object>();

                foreach (Field field1 in returnFeatureSet.fields)
                {
                    // Statistic values are parsed as double and rounded to three decimals away
                    // from zero (2.34567 becomes 2.346, and an empty value becomes 0); group
                    // values are copied as text.
                    string str1 = dr[field1.name].ToString();
                    feature.attributes.Add(field1.name, list.Contains(field1.name) ? Math.Round(Convert.ToDouble(string.IsNullOrEmpty(str1) ? "0" : str1), 3, MidpointRounding.AwayFromZero).ToString() : str1);
                }

                returnFeatureSet.features.Add(feature);
            }
            return returnFeatureSet;
        }
    }
}
