/*
 * Runs two area water analyses by sending requests to a GIS server and reshaping what it returns,
 * and schedules the removal of the temporary result files this creates. Both operations look up
 * map info by service name and set up a GisSeverClient from the map data source. They fill in an
 * operation object, send it, and parse the reply only when ErrFlag is 1. The sublist path writes
 * its features as JSON to a GUID-named file and schedules FileDelete to remove it five minutes
 * later. The calculation path returns attribute dictionaries and column sums directly. Both share
 * systemFields when turning table rows into dictionaries.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.AreaWaterAnalysis;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapGISCitySvr.Lawer.Base.Client;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 水事务类
    /// </summary>
    public class AreaWaterAnalysis : IAreaWaterAnalysisFactory, IServiceFactory, System.ICloneable
    {
        #region 接口方法

        #region GetSubList

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same systemFields array
        /// instead of getting its own.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// 获取区域中不符合连通性要素子集方法
        /// </summary>
        /// <param name="Sublist_In">入参信息<see cref="Peldavia.MapGISCitySvr.AreaWaterAnalysis.AWAnalysisSublist_In"/></param>
        /// <returns><see cref="Peldavia.MapGISCitySvr.AreaWaterAnalysis.AWAnalysisSublist_Out"/></returns>
        public AWAnalysisSublist_Out _Getsublist(AWAnalysisSublist_In Sublist_In)
        {
            // An unknown service name reaches the caller as a FaultException, not as a null
            // result.
            MapInfo mapInf = SvrTool.GetMapInfo(Sublist_In.mapServerName);
            if (mapInf == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient client = new GisSeverClient();
            // Aux1 must hold integer text, or int.Parse throws FormatException; Aux2 supplies the
            // map name just below.
            client.InitWebSvr(mapInf.LayersInfo.MapDataSource.DSN, int.Parse(mapInf.LayersInfo.MapDataSource.Aux1), "", false);
            PwNetTraceOpr oper = new PwNetTraceOpr();
            oper.mapName = mapInf.LayersInfo.MapDataSource.Aux2;
            oper.opName = "GVP_AreaAnly.SearchSubLst";
            oper.nStaLayerID = Sublist_In.StaLayerIDs;
            oper.strOIDs = Sublist_In.OIDs;
            oper.nEndLayerID = Sublist_In.EndLayerIDs;
            oper.nDirect = Sublist_In.nFlowDir;
            // nSIndex starts at 1 and nRcdNum is 200, but bRtnAll is 1, so the loop below takes
            // its row count from the server's total instead of from nRcdNum.
            oper.nSIndex = 1L;
            oper.nRcdNum = 200;
            oper.bRtnAll = 1;

            string Totalstring = "";
            DataSet refer = new DataSet();
            BaseResultInfo response;

            #region 连通性分析
            // Any exception from the client is swallowed and null is returned, the same result as
            // a reply whose ErrFlag is not 1.
            try
            {
                response = client.SendRequest(oper);
            }
            catch
            {
                return null;
            }
            if (response.ErrFlag == 1)
            {
                // The bytes are decoded with the system default code page, and the text is
                // expected in the form total#xml. For example, "3#<xml>" gives Totalstring "3",
                // and the part after '#' gets every '&' turned into ',' before it is loaded.
                response.ResultStr = System.Text.Encoding.Default.GetString(response.rtnData, 0, response.rtnData.Length);
                int index = response.ResultStr.IndexOf("#");
                // A '#' that is missing or sits at position 0 leaves Totalstring empty, and
                // Int64.Parse below then throws FormatException.
                if (index > 0)
                {
                    Totalstring = response.ResultStr.Substring(0, index);
                    response.ResultStr = response.ResultStr.Substring(index + 1);
                    response.ResultStr = response.ResultStr.Replace("&", ",");
                    Tools.GetDSFromXML(response.ResultStr, out refer);
                }

                #region 数据结构

                FindResult findResult = new FindResult();
                findResult.totalRcdNum = System.Int64.Parse(Totalstring);
                // EndLayerIDs must convert to an int, because the display field, geometry type and
                // spatial reference all come from the end layer.
                findResult.displayFieldName = mapInf.GetFeatureLayerByID(System.Convert.ToInt32(Sublist_In.EndLayerIDs)).DisplayField;
                findResult.geometryType = mapInf.GetFeatureLayerByID(System.Convert.ToInt32(Sublist_In.EndLayerIDs)).GeometryType;
                findResult.spatialRef = mapInf.GetFeatureLayerByID(System.Convert.ToInt32(Sublist_In.EndLayerIDs)).Spatialreference;
                int rowcount = 0;
                // With bRtnAll 1 the row count is the server's total. Otherwise it is the smaller
                // of nRcdNum and the total, so a total of 350 gives 200.
                if (oper.bRtnAll == 1)
                {
                    rowcount = System.Int32.Parse(Totalstring);
                }
                else
                {
                    rowcount = (int)System.Math.Min(oper.nRcdNum, findResult.totalRcdNum);
                }
                List<Feature> Listf = new List<Feature>();
                #endregion

                #region 将返回要素转化为Featrue
                for (int i = 0; i < rowcount; i++)
                {
                    // Each row is copied into a one-row clone of the table so that
                    // DataTable2Dictionary converts only that row, with systemFields passed along.
                    DataTable dtAtt = refer.Tables[0].Clone();
                    Feature feature = new Feature();
                    dtAtt.ImportRow(refer.Tables[0].Rows[i]);
                    feature.Attributes.Atts = Tools.DataTable2Dictionary(dtAtt.Copy(), new List<MapGISField>(), systemFields);
                    // Each row's GeomType overwrites findResult.geometryType, so the last row
                    // decides the type of the whole result. The current value also picks the
                    // parser for this row's coordinates. Values other than the three listed leave
                    // it unchanged.
                    if (dtAtt.Columns.Contains("GeomType"))
                    {
                        switch (refer.Tables[0].Rows[i]["GeomType"].ToString())
                        {
                            case "点":
                                findResult.geometryType = GeometryTypeEnum.Point.ToString();
                                break;
                            case "线":
                                findResult.geometryType = GeometryTypeEnum.Polyline.ToString();
                                break;
                            case "面":
                                findResult.geometryType = GeometryTypeEnum.Polygon.ToString();
                                break;
                        }
                    }
                    if (dtAtt.Columns.Contains("xyPoints"))
                    {
                        string strGeom = refer.Tables[0].Rows[i]["xyPoints"].ToString();
                        // Semicolons become commas before StringToGeom; an empty string leaves
                        // GeomTry unset.
                        strGeom = strGeom.Replace(";", ",");
                        if (!string.IsNullOrEmpty(strGeom))
                        {
                            feature.GeomTry = Filter_Con_Geom.StringToGeom(findResult.geometryType, strGeom, 1);
                        }
                    }
                    else
                    {
                        feature.GeomTry = null;
                    }
                    Listf.Add(feature);
                }
                #endregion

                findResult.Features = Listf.ToArray();
                AWAnalysisSublist_Out output = new AWAnalysisSublist_Out();
                output.Success = true;
                

                // Success stays true only when at least one feature was built; an empty result
                // still returns an output object, but without a FilePath.
                if (Listf.ToList().Count > 0)
                {
                    output.Success = true;
                    //输出result查询结果集（转化为FEATURE）
                    string path1 = System.Guid.NewGuid().ToString(); ;
                    if (File.Exists(EnvironmentTool.OutFilesDownloadPath + path1 + ".txt"))
                    {
                        File.Delete(EnvironmentTool.OutFilesDownloadPath + path1 + ".txt");
                    }
                    StreamWriter sw1 = File.CreateText(EnvironmentTool.OutFilesDownloadPath + path1 + ".txt");

                    sw1.Write(Peldavia.MapGISCitySvr.Lawer.Base.Tools.ToJsJson(findResult));
                    sw1.Close();

                    // The returned path is relative to the download folder, while the file itself
                    // is written under OutFilesDownloadPath.
                    output.FilePath = @"DownLoadFiles\" + path1 + ".txt";
                    //任务计划（5分钟后自动删除文件）
                    System.DateTime scheduleDateTime = System.DateTime.Now.AddMinutes(5);
                    TaskCenter taskCenter = new TaskCenter();
                    FileDelete taskDelete = new FileDelete(new ScheduleExecutionOnce(scheduleDateTime));
                    taskDelete.JobParam = EnvironmentTool.OutFilesDownloadPath + path1 + ".txt";
                    taskCenter.AddTask(taskDelete);
                    taskCenter.StartTask(taskDelete);
                }
                else
                {
                    output.Success = false;
                }
                return output;
            }
            #endregion

            // A reply whose ErrFlag is not 1 ends here with null.
            return null;
        }
        #endregion


        #region 求和-空间分析
        /// <summary>
        /// 求和-空间分析
        /// </summary>
        /// <param name="Calc_In">求和-空间分析输入<see cref="Peldavia.MapGISCitySvr.AreaWaterAnalysis.AWAnalysisCalc_In"/></param>
        /// <returns><see cref="Peldavia.MapGISCitySvr.AreaWaterAnalysis.AWAnalysisCalc_Out"/></returns>
        public AWAnalysisCalc_Out _AWACalculate(AWAnalysisCalc_In Calc_In)
        {
            MapInfo mapInf = SvrTool.GetMapInfo(Calc_In.ServerName);
            if (mapInf == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(mapInf.LayersInfo.MapDataSource.DSN, int.Parse(mapInf.LayersInfo.MapDataSource.Aux1), "", false);
            PwAreaCalcOpr oper = new PwAreaCalcOpr();
            oper.mapName = mapInf.LayersInfo.MapDataSource.Aux2;
            // The sum and sub layer, OID and field triples are passed as given; strCalcType is
            // left unset.
            oper.opName = "GVP_AreaAnly.AreaCalc";
            oper.sumLayerIDs = Calc_In.sumLayerIDs;
            oper.sumOIDs = Calc_In.sumOIDs;
            oper.sumFlds = Calc_In.sumFlds;
            oper.subLayerIDs = Calc_In.subLayerIDs;
            oper.subOIDs = Calc_In.subOIDs;
            oper.subFlds = Calc_In.subFlds;

            BaseResultInfo response;

            try
            {
                response = client.SendRequest(oper);
            }
            catch
            {
                return null;
            }
            if (response.ErrFlag == 1)
            {
                response.ResultStr = System.Text.Encoding.Default.GetString(response.rtnData, 0, response.rtnData.Length);

                // The reply is split on '#'. Part 0 is the XML for the summary side and part 1 for
                // the sub side, and fewer than two parts throws IndexOutOfRangeException.
                string[] Totalstring = response.ResultStr.Split('#');
                #region  计算总和-提取属性
                DataSet refer = new DataSet();
                Tools.GetDSFromXML(Totalstring[0], out refer);
                DataTable dtAtt = refer.Tables[0].Clone();
                // Only the first returned row is used on each side.
                dtAtt.ImportRow(refer.Tables[0].Rows[0]);
                Attributes sumAtt = new Attributes();
                sumAtt.Atts = Tools.DataTable2Dictionary(dtAtt.Copy(), new List<MapGISField>(), systemFields);

                double sumTotal = 0.0;
                for (int i = 0; i < dtAtt.Columns.Count; i++)
                {
                    double Numtotal = 0.0;
                    Numtotal = System.Convert.ToDouble(dtAtt.Rows[0][i].ToString());
                    sumTotal += Numtotal;
                }
                #endregion

                #region 计算面积-汇聚面积
                // The set and the table are cleared before being reused for part 1; dtAtt is then
                // replaced by a clone of the new table.
                refer.Clear();
                dtAtt.Clear();
                Tools.GetDSFromXML(Totalstring[1], out refer);
                dtAtt = refer.Tables[0].Clone();

                dtAtt.ImportRow(refer.Tables[0].Rows[0]);
                Attributes subAtt = new Attributes();
                subAtt.Atts = Tools.DataTable2Dictionary(dtAtt.Copy(), new List<MapGISField>(), systemFields);

                double subTotal = 0.0;
                for (int i = 0; i < dtAtt.Columns.Count; i++)
                {
                    double Numtotal = 0.0;
                    Numtotal = System.Convert.ToDouble(dtAtt.Rows[0][i].ToString());
                    subTotal += Numtotal;
                }
                #endregion

                return new AWAnalysisCalc_Out()
                {
                    SumAtt = sumAtt,
                    SubAtt = subAtt,
                    SumTotal = sumTotal,
                    SubTotal = subTotal
                };
            }
            else
            {
                return null;
            }

            #endregion

        }
        #endregion

        /// <summary>
        /// These field names are passed to DataTable2Dictionary in every row conversion in both
        /// analyses.
        /// </summary>
        private string[] systemFields = new string[] { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag" };

    }

    #region 临时文档保存时间
    /// <summary>
    /// A scheduled task that deletes the file whose path is passed as its job parameter.
    /// </summary>
    public class FileDelete : Peldavia.MapGISCitySvr.Lawer.Base.Task
    {
        public FileDelete(ISchedule schedule)
            : base(schedule)
        { }
        /// <summary>
        /// 定时删除临时文件
        /// </summary>
        /// <param name="param"></param>
        public override void Execute(object param)
        {
            // The base class runs first. A null or non-string param becomes null, and File.Exists
            // then returns false. Every exception is swallowed, so a locked file simply stays.
            base.Execute(param);
            
            try
            {
                if (File.Exists(param as string))
                {
                    File.Delete(param as string);
                }
            }
            catch
            {
            }
        }
    }
    #endregion


}
