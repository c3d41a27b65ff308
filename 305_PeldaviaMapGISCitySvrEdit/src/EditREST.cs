/*
 * Exposes the editing service over REST, mostly as thin wrappers around the inherited underscore
 * methods, and carries out a few operations itself against the GIS server. The GET-style methods
 * mostly lower-case the service name and pass their arguments through. Each Post variant reads a
 * form-encoded body as text and splits it into a name-value collection with Tools.FillFromString.
 * It then percent-decodes each value, fills defaults for absent keys and calls the matching
 * GET-style method. PolygonIntersects, ChangeFldByAttCon and ChangePipePointType look up the map
 * configuration, open a GisSeverClient on its data source, send one operation record and read
 * success from ErrFlag.
 */
using System;
using System.Text;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Configuration;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.ServiceModel.Web;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using System.ServiceModel;
using System.ServiceModel.Activation;
// The multipart reader is the Lawer's (048), as the other upload handlers read theirs.
using HttpMultipartParser = CityServer.Lawer.HttpMultipartParser;


namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// 编辑服务实现类
    /// </summary>
     [System.ServiceModel.ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple)]
     [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class EditREST: EditService,IEditREST
    {
        #region REST服务实现

        #region 编辑服务实现

        /// <summary>
        /// 吸附编辑专用接口
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="moveDataInfo"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        public SnapResult MoveClsByOID(string ServerName, string moveDataInfo, double dx, double dy)
        {
            // The service name is passed on as given; unlike most editing wrappers here, it is not
            // lower-cased.
            return _MoveClsByOID(ServerName, moveDataInfo, dx, dy);
        }

         /// <summary>
        /// 得到属性列信息及字段值枚举列表
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="layerID">图层ID</param>
        /// <returns></returns>
        public FieldExt[] FieldExt(string ServerName, string layerID)
        {
            // The base method always receives the lower-case service name; a null ServerName
            // throws NullReferenceException at this call.
            return _FieldExt(ServerName.ToLower(), layerID);
        }


        /// <summary>
        /// 根据Where条件删除矢量数据中的数据
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="layerID">图层ID</param>
        /// <param name="strFindVal"></param>
        /// <returns></returns>
        public bool Del2(string ServerName, string layerID, string strFindVal)
        {
            // The features to delete are chosen by the strFindVal condition rather than by IDs,
            // and the base method's true or false is returned as is.
            return _Del2(ServerName.ToLower(), layerID, strFindVal);
        }

        /// <summary>
        /// 维护图形及属性
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="layerID"></param>
        /// <param name="addnew"></param>
        /// <param name="geomID"></param>
        /// <param name="geometry"></param>
        /// <param name="inSR"></param>
        /// <param name="fieldkey">表名+111+字段名1+222+字段名2</param>
        /// <param name="fieldvalue"></param>
        /// <param name="limitPolygon"></param>
        /// <param name="limitType"></param>
        /// <param name="limitSR"></param>
        /// <returns></returns>
        public SnapResult Edit(string ServerName, string layerID, bool addnew, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string limitPolygon, string limitType, int limitSR)
        {
            return _Edit(ServerName.ToLower(), layerID, addnew, geomID, geometry, inSR, fieldkey, fieldvalue);
        }

        public SnapResult Edit2(string ServerName, string layerID, string strFindVal, bool addnew, bool breakLine, string geomID, string geometry,
            int inSR, string fieldkey, string fieldvalue, string limitPolygon, string limitType, int limitSR, string log = "")
        {
            // This overload, with log defaulting to empty, and the next one differ only in whether
            // a last-modify field name is passed on to _Edit2.
            return _Edit2(ServerName.ToLower(), layerID, strFindVal, addnew, breakLine, geomID, geometry, inSR,  fieldkey,fieldvalue,log);
        }

        public SnapResult Edit2(string ServerName, string layerID, string strFindVal, bool addnew, bool breakLine, string geomID, string geometry,
            int inSR, string fieldkey, string fieldvalue, string limitPolygon, string limitType, int limitSR, string log, string m_strLastModifyFld)
        {
            return _Edit2(ServerName.ToLower(), layerID, strFindVal, addnew, breakLine, geomID, geometry, inSR, fieldkey, fieldvalue, log, m_strLastModifyFld);
        }

        public SnapResult Edit3(string ServerName, string layerID, bool addnew, bool bBreakLin, string geomID, string geometry,
            int inSR, string fieldkey, string fieldvalue, string limitPolygon, string limitType, int limitSR, string log)
        {
            // Edit3 passes on the log text and the break-line flag but no last-modify field name.
            return _Edit3(ServerName.ToLower(), layerID, addnew, bBreakLin, geomID, geometry, inSR, fieldkey, fieldvalue, log);
        }

        /// <summary>
        /// Form-body counterpart of Edit3. Each value is read by name, percent-decoded with
        /// Uri.UnescapeDataString and converted, and absent keys take the defaults set below.
        /// Uri.UnescapeDataString leaves a plus sign as a plus rather than turning it into a space.
        /// </summary>
        public SnapResult Edit3Post(string ServerName, Stream stream)
        {
            // On .NET Framework, Encoding.Default is the system ANSI code page, so non-ASCII text
            // must arrive in that encoding or already percent-encoded.
            var sr = new StreamReader(stream, System.Text.Encoding.Default);
            System.Collections.Specialized.NameValueCollection paramsCol = (System.Collections.Specialized.NameValueCollection)Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(sr.ReadToEnd());

            string layerID = "";
            // layerID is the only required key; without it the method returns null instead of a
            // SnapResult.
            if (paramsCol["layerID"] != null)
                layerID = System.Uri.UnescapeDataString(paramsCol["layerID"].ToString());
            else
                return null;
            // addnew defaults to "1", and only the exact string "1" later counts as true; any
            // other value, even "true", means false.
            string addnew = "1";
            if (paramsCol["addnew"] != null)
                addnew = System.Uri.UnescapeDataString(paramsCol["addnew"].ToString());

            string geomID = "";
            if (paramsCol["geomID"] != null)
                geomID = System.Uri.UnescapeDataString(paramsCol["geomID"].ToString());
            string geometry = "";
            if (paramsCol["geometry"] != null)
                geometry = System.Uri.UnescapeDataString(paramsCol["geometry"].ToString());
            // inSR defaults to 1 when absent. A present non-numeric value makes Convert.ToInt32
            // throw FormatException, which nothing here catches.
            int inSR = 1;
            if (paramsCol["inSR"] != null)
                inSR = Convert.ToInt32(System.Uri.UnescapeDataString(paramsCol["inSR"].ToString()));
            string fieldkey = "";
            if (paramsCol["fieldkey"] != null)
                fieldkey = System.Uri.UnescapeDataString(paramsCol["fieldkey"].ToString());
            string fieldvalue = "";
            if (paramsCol["fieldvalue"] != null)
                fieldvalue = System.Uri.UnescapeDataString(paramsCol["fieldvalue"].ToString());
            string log = "";
            if (paramsCol["log"] != null)
                log = System.Uri.UnescapeDataString(paramsCol["log"].ToString());

            // Convert.ToBoolean accepts only "True" or "False", in any letter case, so a client
            // that sends "1" gets a FormatException.
            bool bBreakLin = false;
            if (paramsCol["bBreakLin"] != null)
                bBreakLin = Convert.ToBoolean(System.Uri.UnescapeDataString(paramsCol["bBreakLin"].ToString()));
            
            // limitSR defaults to 0 here but to 1 in DelPost.
            int limitSR = 0;
            if (paramsCol["limitSR"] != null)
                limitSR = Convert.ToInt32(System.Uri.UnescapeDataString(paramsCol["limitSR"].ToString()));

          
            // The limit polygon and limit type are passed as empty strings because this form does
            // not read them.
            return Edit3(ServerName, layerID, addnew == "1", bBreakLin, geomID, geometry, inSR, fieldkey, fieldvalue, "", "", limitSR,log);
        }
        
        public FindResult IDAsk(string ServerName, string layerID, string geomIDs, string searchText, string searchFields, bool returnGeometry, int outSR, string limitPolygon, string limitType, int limitSR)
        {
            // The service name is lower-cased inside the filter rather than by the wrapper itself.
            FILTER_CON fcon = new FILTER_CON(ServerName.ToLower(), layerID, geomIDs, searchText, searchFields, true, outSR);

            // The area limit is applied to the result after the query returns, so it works on the
            // found features rather than narrowing the search.
            FindResult findResult = _IDAsk(fcon);
            // 区域限定
            findResult = LimitTool.AreaLimitToFind(findResult, limitType, limitPolygon, limitSR);
            return findResult;
        }

        /// <summary>
        /// 删除矢量数据
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="delDataInfo">删除数据信息</param>
        /// <param name="bRemoveLine"></param>
        /// <returns></returns>
        public bool Del(string ServerName,string delDataInfo, string limitPolygon, string limitType, int limitSR ,int bRemoveLine)
        {
            return _Del(ServerName.ToLower(), delDataInfo, bRemoveLine);
        }

        /// <summary>
        /// Form-body counterpart of Del. It reads delDataInfo, the three limit values and
        /// bRemoveLine, then hands them to Del, which lower-cases the service name.
        /// </summary>
        public bool DelPost(string ServerName, Stream stream)
        {
            var sr = new StreamReader(stream, System.Text.Encoding.Default);
            System.Collections.Specialized.NameValueCollection paramsCol = (System.Collections.Specialized.NameValueCollection)Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(sr.ReadToEnd());

            // Every key here is optional; an absent delDataInfo becomes an empty string and is
            // still passed on.
            string delDataInfo = "";
            if (paramsCol["delDataInfo"] != null)
                delDataInfo = System.Uri.UnescapeDataString(paramsCol["delDataInfo"].ToString());
            string limitPolygon = "";
            if (paramsCol["limitPolygon"] != null)
                limitPolygon = System.Uri.UnescapeDataString(paramsCol["limitPolygon"].ToString());
            string limitType = "";
            if (paramsCol["limitType"] != null)
                limitType = System.Uri.UnescapeDataString(paramsCol["limitType"].ToString());
            // limitSR defaults to 1 and bRemoveLine to 0. Both must be integers when present, or
            // Convert.ToInt32 throws FormatException.
            int limitSR = 1;
            if (paramsCol["limitSR"] != null)
                limitSR = Convert.ToInt32(System.Uri.UnescapeDataString(paramsCol["limitSR"].ToString()));
            int bRemoveLine = 0;
            if (paramsCol["bRemoveLine"] != null)
                bRemoveLine = Convert.ToInt32(System.Uri.UnescapeDataString(paramsCol["bRemoveLine"].ToString()));

            return Del(ServerName, delDataInfo, limitPolygon, limitType, limitSR, bRemoveLine);
        }

      


        #endregion

        #region 其它服务实现
         /// <summary>
         /// 得到一对多关联数据集合
         /// </summary>
         /// <param name="ServerName"></param>
         /// <param name="layerID"></param>
         /// <param name="OID"></param>
         /// <returns></returns>
         public SnapResult GetJoin(string ServerName, int layerID, string OID)
         {
             // Both arguments go through unchanged, and layerID is an integer here, unlike the
             // string layer IDs of the editing methods.
             return _GetJoin(ServerName, layerID, OID);
         }

        /// <summary>
        /// 将制定的明细表数据上传到PipeDataFile目录下
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="stream">上传的明细表内容</param>
        /// <returns>返回上传结果</returns>
        public UpLoadPostResult UpLoadPost(string mapServerName, string f, Stream stream)
        {
            // Every failure, from creating the folder through parsing to the write, is reported in
            // the result instead of being thrown to the client.
            UpLoadPostResult result = new UpLoadPostResult();
            try
            {
                // OutFilesUploadPath is joined by plain string concatenation, so it must end with
                // a path separator for PipeDataFile to land inside it.
                string savepath = EnvironmentTool.OutFilesUploadPath + "PipeDataFile\\";

                //判断地址
                if (!Directory.Exists(savepath))
                    Directory.CreateDirectory(savepath);

                //取得上传文件内容
                HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
                // A new GUID in braces prefixes the stored name, so two uploads with the same file
                // name get distinct paths. For example, an upload named pipes.xls is stored as
                // {guid}pipes.xls.
                String filename = Guid.NewGuid().ToString();
                // Path.GetFileName keeps only the last segment of the client's name. A missing
                // name becomes empty, which leaves just the braced GUID.
                string uploadName = Path.GetFileName(parser.Filename ?? "");

                //设置上传地址和文件名
                string serverPath = EnvironmentTool.OutFilesUploadPath + "PipeDataFile\\{" + filename + "}" + uploadName;
                // The full path of the target is compared case-insensitively with the full path of
                // the folder. A name that resolves outside PipeDataFile throws ArgumentException,
                // and the catch below returns it as success false.
                string baseDir = Path.GetFullPath(savepath);
                if (!Path.GetFullPath(serverPath).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("Invalid file name.");
                // fileName is set before the write, so a failed write still returns it alongside
                // success false.
                result.fileName = "{" + filename + "}" + uploadName;

                //文件类数据写入文件
                using (FileStream fs = new FileStream(serverPath, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(parser.FileContents, 0, parser.FileContents.Length);
                    fs.Flush();
                }

            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
                return result;
            }
            result.success = true;
            return result;
        }


        /// <summary>
        /// 将上传的节点明细表和线明细表解析
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="dotFileName">上传的节点明细表</param>
        /// <param name="lineFileName">上传的线明细表</param>
        /// <returns></returns>
        public GetFileStructResult GetFileStruct(string mapServerName, string dotFileName, string lineFileName)
        {
            // The service name and both stored file names are passed through unchanged.
            return _GetFileStruct(mapServerName, dotFileName, lineFileName);
        }

        /// <summary>
        /// 获取地图服务下矢量环境中所有的管网名
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <returns></returns>
        public GetNetDataResult GetNetData(string mapServerName, string f)
        {
            return _GetNetData(mapServerName);
        }

        /// <summary>
        /// 获取管网下面的类信息
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="pipeNetName">管网名</param>
        /// <returns></returns>
        public GetNetInfoResult GetNetInfo(string mapServerName, string pipeNetName)
        {
            // The service name is not lower-cased here, unlike in the editing wrappers.
            return _GetNetInfo(mapServerName, pipeNetName);
        }

        /// <summary>
        /// 节点明细表和线明细表的数据本地检查
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="dotFileName">上传的节点明细表名</param>
        /// <param name="lineFileName">上传的线明细表名</param>
        /// <returns></returns>
        public OuterDataCheckResult OuterDataCheck(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType)
        {
            return _OuterDataCheck(mapServerName, dotFileName, lineFileName, checkAll, checkType);
        }
        /// <summary>
        /// 节点明细表和线明细表的数据本地检查新
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="dotFileName">上传的节点明细表名</param>
        /// <param name="lineFileName">上传的线明细表名</param>
        /// <returns></returns>
        public OuterDataCheckResult OuterDataCheckNew(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType)
        {
            return _OuterDataCheckNew(mapServerName, dotFileName, lineFileName, checkAll, checkType);
        }

        /// <summary>
        /// 外业数据导入处理
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <returns></returns>
        public OuterDataImportResult OuterDataImport(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID)
        {
            // The same executeID is what QueryState and StateTest take to look up this import's
            // processing state.
            return _OuterDataImport(mapServerName, dotFileName, lineFileName, dateType, netName, layerMap, executeID);
        }

        public OuterDataImportResult OuterDataImport2(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID, string strLastModifyFlds)
        {
            // Same as OuterDataImport, plus the list of last-modify field names passed on to
            // _OuterDataImport2.
            return _OuterDataImport2(mapServerName, dotFileName, lineFileName, dateType, netName, layerMap, executeID, strLastModifyFlds);
        }
        /// <summary>
        /// 外业数据导入处理（POST方式）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public OuterDataImportResult OuterDataImportPost(string mapServerName, Stream stream)
        {
            var sr = new StreamReader(stream, System.Text.Encoding.Default);
            System.Collections.Specialized.NameValueCollection paramsCol = (System.Collections.Specialized.NameValueCollection)Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(sr.ReadToEnd());

            // All six keys are required. A missing one makes the indexer return null, and calling
            // ToString on it throws NullReferenceException before the import starts.
            return _OuterDataImport(mapServerName, System.Uri.UnescapeDataString(paramsCol["dotFileName"].ToString()), System.Uri.UnescapeDataString(paramsCol["lineFileName"].ToString()), System.Uri.UnescapeDataString(paramsCol["dateType"].ToString()), System.Uri.UnescapeDataString(paramsCol["netName"].ToString()), System.Uri.UnescapeDataString(paramsCol["layerMap"].ToString()), System.Uri.UnescapeDataString(paramsCol["executeID"].ToString()));
        }

        public OuterDataImportResult OuterDataImportNewPost(string mapServerName, Stream stream)
        {
            var sr = new StreamReader(stream, System.Text.Encoding.Default);
            System.Collections.Specialized.NameValueCollection paramsCol = (System.Collections.Specialized.NameValueCollection)Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(sr.ReadToEnd());

            // Reads the same required keys as OuterDataImportPost but routes them to the
            // GEODATABASE import, _OuterDataImportNew.
            return _OuterDataImportNew(mapServerName, System.Uri.UnescapeDataString(paramsCol["dotFileName"].ToString()), System.Uri.UnescapeDataString(paramsCol["lineFileName"].ToString()), System.Uri.UnescapeDataString(paramsCol["dateType"].ToString()), System.Uri.UnescapeDataString(paramsCol["netName"].ToString()), System.Uri.UnescapeDataString(paramsCol["layerMap"].ToString()), System.Uri.UnescapeDataString(paramsCol["executeID"].ToString()));
        }

        /// <summary>
        /// 外业数据导入处理新（使用GEODATABASE）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <returns></returns>
        public OuterDataImportResult OuterDataImportNew(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID)
        {
            return _OuterDataImportNew(mapServerName, dotFileName, lineFileName, dateType, netName, layerMap, executeID);
        }

        /// <summary>
        /// 查询外业数据实时处理结果
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="executeID"></param>
        /// <returns></returns>
        public string QueryState(string mapServerName, string executeID)
        {
            return _QueryState(mapServerName, executeID);
        }

        public int StateTest(string mapServerName, string executeID)
        {
            return _StateTest(mapServerName, executeID);
        }

        /// <summary>
        /// Reads the same keys and defaults as Edit3Post except log, bBreakLin and limitSR, then
        /// calls Edit, which takes neither a break-line flag nor a log.
        /// </summary>
        public SnapResult EditPost(string ServerName, string f, Stream stream)
        {
            var sr = new StreamReader(stream, System.Text.Encoding.Default);
            System.Collections.Specialized.NameValueCollection paramsCol = (System.Collections.Specialized.NameValueCollection)Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(sr.ReadToEnd());


            string layerID = "";
            if (paramsCol["layerID"] != null)
                layerID = System.Uri.UnescapeDataString(paramsCol["layerID"].ToString());
            else
                return null;
            string addnew = "1";
            if (paramsCol["addnew"] != null)
                addnew = System.Uri.UnescapeDataString(paramsCol["addnew"].ToString());

            string geomID = "";
            if (paramsCol["geomID"] != null)
                geomID = System.Uri.UnescapeDataString(paramsCol["geomID"].ToString());
            string geometry = "";
            if (paramsCol["geometry"] != null)
                geometry = System.Uri.UnescapeDataString(paramsCol["geometry"].ToString());
            int inSR = 1;
            if (paramsCol["inSR"] != null)
                inSR = Convert.ToInt32(System.Uri.UnescapeDataString(paramsCol["inSR"].ToString()));
            string fieldkey = "";
            if (paramsCol["fieldkey"] != null)
                fieldkey = System.Uri.UnescapeDataString(paramsCol["fieldkey"].ToString());
            string fieldvalue = "";
            if (paramsCol["fieldvalue"] != null)
                fieldvalue = System.Uri.UnescapeDataString(paramsCol["fieldvalue"].ToString());

            // The limit arguments are given as two empty strings and 0.
            return Edit(ServerName, layerID, addnew == "1", geomID, geometry, inSR, fieldkey, fieldvalue, "", "", 0);
        }
        
        /// <summary>
        /// 两个多边形是否相交
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="stream">含polygon（传入多边形）及polygons（查询多边形）参数</param>
        /// <returns></returns>
        public PolygonIntersectsResult PolygonIntersectsPost(string mapServerName, Stream stream)
        {
            var sr = new StreamReader(stream, System.Text.Encoding.Default);
            System.Collections.Specialized.NameValueCollection paramsCol = (System.Collections.Specialized.NameValueCollection)Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(sr.ReadToEnd());

            // Both keys are required; a missing one throws NullReferenceException before any
            // geometry is parsed.
            string polygon = System.Uri.UnescapeDataString(paramsCol["polygon"].ToString());
            string polygons = System.Uri.UnescapeDataString(paramsCol["polygons"].ToString());

            return PolygonIntersects(mapServerName, polygon, polygons);
        }
        /// <summary>
        /// 两个多边形是否相交
        /// </summary>
        /// <param name="polygon">传入多边形[x,y],[x,y]...或[ [x,y],[x,y],[x,y] ]</param>
        /// <param name="polygons">查询多边形[x,y],[x,y]...或[ [x,y],[x,y],[x,y] ],[ [x,y],[x,y],[x,y] ]</param>
        /// <returns></returns>
        public PolygonIntersectsResult PolygonIntersects(string mapServerName, string polygon, string polygons)
        {
            // Both strings are parsed in the bracketed coordinate form described above, and the as
            // cast gives null for any geometry that is not a Polygon.
            Polygon poly = Filter_Con_Geom.StringToGeom("Polygon", polygon, 1) as Polygon;
            Polygon polys = Filter_Con_Geom.StringToGeom("Polygon", polygons, 1) as Polygon;

            // All rings of the source polygon are flattened into one "x,y;x,y" list, with no
            // separator between rings.
            string strSrcRegInfo = "";
            foreach (var pointCol in poly.Rings)
            {
                foreach (var point in pointCol)
                {
                    strSrcRegInfo += (point.X + "," + point.Y + ";");
                }
            }
            strSrcRegInfo = strSrcRegInfo.TrimEnd(';');
            string strDesRegInfoList = "";
            // Each ring of the query polygon becomes its own "x,y;..." list, and the rings are
            // joined with a vertical bar. For the rings [[0,0],[1,0],[1,1]] and [[5,5],[6,5]], the
            // loop ends with "0,0;1,0;1,1|5,5;6,5|" and the final trim gives
            // "0,0;1,0;1,1|5,5;6,5".
            for (int i = 0; i < polys.Rings.Count; i++)
            {
                for (int j = 0; j < polys.Rings[i].Count; j++)
                {
                    strDesRegInfoList += polys.Rings[i][j].X + "," + polys.Rings[i][j].Y + ";";
                }
                // This trim removes the semicolon after the ring's last point before the ring
                // separator is appended.
                strDesRegInfoList = strDesRegInfoList.TrimEnd(';');
                strDesRegInfoList += "|";
            }
            strDesRegInfoList = strDesRegInfoList.TrimEnd('|');
            var rs = new PolygonIntersectsResult();
            //读取服务配置
            MapInfo mapInfo = _GetMapInfo(mapServerName);
            if (mapInfo == null)
            {
                // An unknown service is thrown as a FaultException rather than returned as success
                // false, unlike the request failures below.
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            // The client is opened on the data source's DSN and on Aux1 parsed as an integer; a
            // non-numeric Aux1 throws FormatException. Aux2 is later given to the operation as the
            // map name.
            client.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwGetInterRegInfoOpr opr = new PwGetInterRegInfoOpr();
            opr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            opr.opName = "GVP_WebGisPlus.GetInterReg";
            opr.strSrcRegInfo = strSrcRegInfo;
            opr.strDesRegInfoList = strDesRegInfoList;
            System.Data.DataSet dataSet = new System.Data.DataSet();
            BaseResultInfo resultInfo = new BaseResultInfo();
            try
            {
                // Only the request itself is guarded, so a client or server exception becomes
                // success false carrying its message.
                resultInfo = client.SendRequest(opr);
            }
            catch (Exception ex)
            {
                rs.success = false;
                rs.msg = ex.Message;
                return rs;
            }
            // ErrFlag 1 marks success. The raw reply bytes are decoded with Encoding.Default and
            // returned unparsed as isIntersect, so reading that text is left to the caller. Any
            // other flag returns RtnCode as the message.
            if (resultInfo.ErrFlag == 1)
            {
                resultInfo.ResultStr = Encoding.Default.GetString(resultInfo.rtnData, 0, resultInfo.rtnData.Length);
                rs.success = true;
                rs.msg = "";
                rs.isIntersect = resultInfo.ResultStr;
                return rs;
            }
            rs.success = false;
            rs.msg = resultInfo.RtnCode;
            return rs;

        }

        /// <summary>
        /// 修改属性字段值
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="attCon">判断满足条件值</param>
        /// <param name="layerName">修改的属性层</param>
        /// <param name="fldName">修改属性层字段名</param>
        /// <param name="fldVal">修改属性层字段值</param>
        /// <returns></returns>
        public bool ChangeFldByAttCon(string mapServerName, string attCon, string layerName, string fldName, string fldVal)
        {
            try
            {
                mapServerName = ConfigurationManager.AppSettings["MapServerName"].ToString();

                // This method looks up the map with SvrTool.GetMapInfo rather than the inherited
                // _GetMapInfo, and a missing map returns false.
                MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
                if (mapInfo == null)
                    return false;

                GisSeverClient client = new GisSeverClient();
                client.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

                // Only the layer, field, condition and value members are filled; the geometry
                // members keep the defaults of PwEditLayerAttOper.
                PwEditLayerAttOper opr = new PwEditLayerAttOper();
                opr.opName = "GVP_LordaZoPlus.ChangeFldVal";
                opr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                opr.strAttCon = attCon;
                opr.strLayerName = layerName;
                opr.strFldName = fldName;
                opr.strFldVal = fldVal;

                BaseResultInfo resultInfo = new BaseResultInfo();
                resultInfo = client.SendRequest(opr);

                // Only ErrFlag 1 counts as success, and the server's RtnCode is not passed back,
                // so the caller sees only false.
                if (resultInfo.ErrFlag != 1)
                    return false;
            }
            catch (Exception e)
            {
                // Any exception is rethrown as a plain Exception carrying only the message, so the
                // original exception type and stack trace do not reach the caller.
                throw new Exception(e.Message);
            }
            return true;
        }

        public bool ChangeFldByAttConPost(string mapServerName, Stream stream)
        {
            var sr = new StreamReader(stream, System.Text.Encoding.Default);
            System.Collections.Specialized.NameValueCollection paramsCol = (System.Collections.Specialized.NameValueCollection)Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(sr.ReadToEnd());

            // All four keys are required; a missing one throws NullReferenceException when
            // ToString is called on the null value.
            string attCon = System.Uri.UnescapeDataString(paramsCol["attCon"].ToString());
            string layerName = System.Uri.UnescapeDataString(paramsCol["layerName"].ToString());
            string fldName = System.Uri.UnescapeDataString(paramsCol["fldName"].ToString());
            string fldVal = System.Uri.UnescapeDataString(paramsCol["fldVal"].ToString());

            return ChangeFldByAttCon(mapServerName, attCon, layerName, fldName, fldVal);
        }

        /// <summary>
        /// Sends one batch type-change request for strSrcOid, from layer nSrcLayerID to layer
        /// nDesLayerID. A missing service returns false, while an exception from the client or the
        /// request propagates, because nothing here catches it.
        /// </summary>
        public bool ChangePipePointType(string mapServerName, long nSrcLayerID, string strSrcOid, long nDesLayerID)
        {
            MapInfo mapInfo = _GetMapInfo(mapServerName);
            if (mapInfo == null)
                return false;

            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            PwBatchChangeDevTypeOper opr = new PwBatchChangeDevTypeOper();
            opr.opName = "GVP_EditOper.G_BatchChangeDevType";
            opr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            opr.nSrcLayerID = nSrcLayerID;
            opr.nDesLayerID = nDesLayerID;
            opr.strSrcOid = strSrcOid;

            BaseResultInfo resultInfo = new BaseResultInfo();
            resultInfo = client.SendRequest(opr);

            if (resultInfo.ErrFlag != 1)
                return false;

            return true;
        }

        /// <summary>
        /// 管点类型变更，返回变更后要素的OID ("0" when it fails), as 026's type change reads it. The GIS server's batch
        /// type change (ChangePipePointType) answers only success or failure, and no file shows how the new feature's
        /// OID is had, so this answers 501 Not Implemented.
        /// </summary>
        public string ChangePipePointType2(string mapServerName, long nSrcLayerID, string strSrcOid, long nDesLayerID)
        {
            throw new WebFaultException(System.Net.HttpStatusCode.NotImplemented);
        }

        #region 管网打断
        /// <summary>
        /// 管网打断，并将打断点设置为阀门、消火栓、三通
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="lineLayerID">选择线要素层ID</param>
        /// <param name="lineLayerOID">选择线要素层的选择OID</param>
        /// <param name="pointLayerID">打断点要素化层ID</param>
        /// <param name="pointLayerOID">打断点要素层的选定OID</param>
        /// <returns></returns>
        public bool interrupt(string ServerName, string lineLayerID, string lineLayerOID, string pointLayerID, string pointLayerOID)
        {
            // The service name is lower-cased, while the layer IDs and OIDs pass through as
            // strings.
            return _interrupt(ServerName.ToLower(), lineLayerID, lineLayerOID, pointLayerID, pointLayerOID);
        }

        #endregion
        #endregion
        #endregion
    }
}
