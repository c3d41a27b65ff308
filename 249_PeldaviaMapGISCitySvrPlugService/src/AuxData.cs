/*
 * Serves aux-table and layer queries by filling a GIS-server operation object, sending it through
 * Send to the server behind a named map service, and turning the text reply into result objects.
 * Replies come in a few shapes: "count#payload" ID lists, XML record rows loaded into a DataSet,
 * and metadata XML deserialized with XmlSerializer. Composite operations first fetch record IDs,
 * then fetch attributes for those IDs. Export operations run such a query, write an .xls workbook
 * with NPOI into the download folder and return its relative URL. Most methods report server
 * refusals inside their result objects, but an unknown map service, and the few methods noted
 * below, throw. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using Peldavia.MapGISCitySvr.AuxData;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 辅助数据服务插件：301的AuxDataService按加载码AuxData（Assembly.xml）加载，经地图服务的GIS服务器
    /// 以本部件的操作参数（PwAuxTblInfo、PwQueryAuxAttOpr、PwDevQueryByAuxInfoOpr、PwAuxQueryByAuxConOpr、PwQueryOpr）完成。
    /// 尚未写出的成员返回501 Not Implemented。
    /// </summary>
    public class AuxData : IAuxDataFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// The class has no fields, so a new instance is a full copy.
        /// </summary>
        public object Clone()
        {
            return new AuxData();
        }

        /// <summary>
        /// A WebFaultException with status 501, so a REST caller of _UnnConAsk receives an HTTP 501
        /// answer.
        /// </summary>
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// 向地图服务的GIS服务器发送操作：返回结果串（头部之后的部分）；失败时返回null，message为错误码与说明
        /// </summary>
        private static string Send(string mapServerName, BaseSerialOper oper, out string message)
        {
            // An unknown map service throws here instead of returning null, so every public method
            // that sends a request can raise this FaultException.
            MapInfo map = SvrTool.GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            // The map's data source supplies the server settings. Aux1 is parsed as an int, so a
            // non-numeric Aux1 throws a FormatException. Aux2 becomes the operation's map name, so
            // callers never set mapName themselves.
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            oper.mapName = map.LayersInfo.MapDataSource.Aux2;
            BaseResultInfo result = client.SendRequest(oper);
            // Any ErrFlag other than 1 counts as failure. Null is the failure signal every caller
            // tests, so a success with no data returns "" rather than null.
            if (result.ErrFlag != 1)
            {
                message = result.RtnCode + ":" + result.ErrDisc;
                return null;
            }
            message = "";
            // The bytes are decoded with Encoding.Default, the system's ANSI code page, not UTF-8.
            return result.rtnData == null ? "" : Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
        }

        /// <summary>
        /// 服务器返回的记录行（元素名为字段名）转为要素集
        /// </summary>
        private static FindResult ToFindResult(string rows, long layerId)
        {
            FindResult find = new FindResult();
            find.layerId = (int)layerId;
            DataSet ds;
            // The rows are wrapped in a Records root so that several sibling record elements form
            // one document, and only the first table is read. When no table results, for example
            // from an empty reply, Features is empty and totalRcdNum is 0.
            Tools.GetDSFromXML("<Records>" + rows + "</Records>", out ds);
            List<Feature> features = new List<Feature>();
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    Feature feature = new Feature();
                    // Each column becomes a key holding the row's value as text, and a DBNull
                    // value becomes "".
                    feature.Attributes.Atts = ds.Tables[0].Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c].ToString());
                    features.Add(feature);
                }
            }
            find.Features = features.ToArray();
            find.totalRcdNum = features.Count;
            return find;
        }

        /// <summary>
        /// 由过滤条件组织查询参数：图层、属性条件与空间范围（矩形、多边形）
        /// </summary>
        private static void SetQuery(PwQueryOpr oper, FILTER_CON filterCon)
        {
            // Only the first layer of LayerLst and the first DataLst entry are used, so DataLst
            // must already hold an entry when the operation is created.
            oper.DataLst[0].layerid = filterCon.LayerCon.LayerLst[0];
            oper.DataLst[0].strCondition = filterCon.FieldCon.StandardFieldCon;
            var geom = filterCon.GeomCon.Geom;
            // A geometry that is neither Envelope nor Polygon, null included, leaves nGeomType and
            // the shape fields untouched.
            if (geom is Envelope)
            {
                Envelope rect = (Envelope)geom;
                oper.nGeomType = (short)QUERY_RTYPE.QUERY_RECT;
                oper.rect = new D_Rect { xmin = rect.XMin, ymin = rect.YMin, xmax = rect.XMax, ymax = rect.YMax };
            }
            else if (geom is Polygon)
            {
                // Only ring 0 of the polygon is sent, and nPolyLen is its point count.
                MapPoint[] pts = ((Polygon)geom).Pts(0);
                oper.nGeomType = (short)QUERY_RTYPE.QUERY_POLYGON;
                oper.pPolyXY = pts.Select(p => new D_Dot { x = p.X, y = p.Y }).ToArray();
                oper.nPolyLen = pts.Length;
            }
        }

        /// <summary>
        /// "数量#ID,ID"形式的查询结果
        /// </summary>
        private static GetAuxDataIDsResult ToIDs(string reply, string message, string tableName)
        {
            GetAuxDataIDsResult result = new GetAuxDataIDsResult();
            result.tableName = tableName;
            if (reply == null)
            {
                result.Msg = message;
                return result;
            }
            // Example: "12#3,5,9" gives OIDs 3, 5 and 9. A reply without '#' is read whole. "0#"
            // gives an empty array that still counts as success.
            int pos = reply.IndexOf('#');
            string ids = pos < 0 ? reply : reply.Substring(pos + 1);
            result.OIDs = ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            result.isSuccess = true;
            return result;
        }

        public AuxEditResult _AuxRecordEdit(string ServerName, auxTblRecordEdit auxTblReocrdEdit)
        {
            PwAuxTblInfo oper = new PwAuxTblInfo();
            oper.nLayerID = auxTblReocrdEdit.nLayerID;
            oper.nFeatureOID = auxTblReocrdEdit.nFeatureOID;
            oper.strAuxTblName = auxTblReocrdEdit.strAuxTblName;
            oper.strAuxRecordOIDs = auxTblReocrdEdit.strAuxRecordOIDs;
            oper.strAuxReocrd = auxTblReocrdEdit.strAuxReocrd;
            // Any operation other than DELETE_RECORD or UPDATE_RECORD, null included, adds a
            // record.
            switch (auxTblReocrdEdit.auxRecordOpr)
            {
                case "DELETE_RECORD":
                    oper.opName = "GVP_QueryOper.DelAuxRecord";
                    break;
                case "UPDATE_RECORD":
                    oper.opName = "GVP_QueryOper.UpdateAuxRecord";
                    break;
                default:
                    oper.opName = "GVP_QueryOper.AddAuxRecord";
                    break;
            }
            string message;
            string reply = Send(ServerName, oper, out message);
            AuxEditResult result = new AuxEditResult();
            // Success only means the server answered with ErrFlag 1.
            result.Success = reply != null;
            // 新增记录返回其OID，修改与删除返回所操作的记录
            result.OID = reply == null ? null : oper.opName == "GVP_QueryOper.AddAuxRecord" ? reply : auxTblReocrdEdit.strAuxRecordOIDs;
            return result;
        }

        public AuxDataResult _QueryAuxAttByIDs(string mapServerName, long layerId, string strAuxTableName, string strAuxIDs)
        {
            PwQueryAuxAttOpr oper = new PwQueryAuxAttOpr();
            oper.opName = "GVP_QueryOper.QueryAuxAttByIDs";
            oper.nLayerID = layerId;
            oper.strAuxTableName = strAuxTableName;
            oper.strAuxIDs = strAuxIDs;
            oper.strDisplayFld = "";
            string message;
            string reply = Send(mapServerName, oper, out message);
            AuxDataResult result = new AuxDataResult();
            if (reply == null)
            {
                // On failure the message travels as the single FindResult and Success stays false.
                // Either way result holds exactly one entry, which ExportAuxAtt and AuxAttOfIDs
                // rely on.
                result.result.Add(new FindResult(message));
                return result;
            }
            result.result.Add(ToFindResult(reply, layerId));
            result.Success = true;
            return result;
        }

        public FindResult _DevQueryByAuxInfo(string mapServerName, string layerId, string AuxTableName, string strOID, short bRecord)
        {
            PwDevQueryByAuxInfoOpr oper = new PwDevQueryByAuxInfoOpr();
            oper.opName = "GVP_QueryOper.DevQueryByAuxInfo";
            oper.nLayerID = layerId;
            oper.strAuxName = AuxTableName;
            oper.strArrOIDs = strOID;
            oper.bRecord = bRecord;
            string message;
            string reply = Send(mapServerName, oper, out message);
            if (reply == null)
            {
                return new FindResult(message);
            }
            // 每个要素的OID，bRecord为1时带其关联的附属记录OID（"要素OID:记录OID"）
            FindResult find = new FindResult();
            // The layer id is parsed only after the server has answered, so a non-numeric layerId
            // throws FormatException at this point.
            find.layerId = int.Parse(layerId);
            find.Features = reply.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(item =>
            {
                Feature feature = new Feature();
                // Example: the reply "7:101,8" gives two features, one holding OID 7 and Tbl.OID
                // 101 (with Tbl as AuxTableName), the other holding only OID 8.
                string[] parts = item.Split(':');
                feature.Attributes.Atts = new Dictionary<string, string> { { "OID", parts[0] } };
                if (parts.Length > 1)
                {
                    feature.Attributes.Atts.Add(AuxTableName + ".OID", parts[1]);
                }
                return feature;
            }).ToArray();
            find.totalRcdNum = find.Features.Length;
            return find;
        }

        public GetAuxDataIDsResult _GetAuxDataIDs(FILTER_CON filterCon, string strAuxTableName, string strCon)
        {
            PwAuxQueryByAuxConOpr oper = new PwAuxQueryByAuxConOpr();
            oper.opName = "GVP_QueryOper.QueryAuxDataIDs";
            // Layer, attribute condition and shape come from the filter. The server's "count#ids"
            // reply is parsed by ToIDs.
            SetQuery(oper, filterCon);
            oper.strAuxTableName = strAuxTableName;
            oper.strCon = strCon;
            string message;
            string reply = Send(filterCon.ServerName, oper, out message);
            return ToIDs(reply, message, strAuxTableName);
        }

        public GetAuxDataIDsResult _GetDataIDs(FILTER_CON filterCon)
        {
            PwQueryOpr oper = new PwQueryOpr();
            oper.opName = "GVP_QueryOper.QueryDataIDs";
            SetQuery(oper, filterCon);
            string message;
            string reply = Send(filterCon.ServerName, oper, out message);
            return ToIDs(reply, message, null);
        }

        /// <summary>
        /// 附属表中与图层要素（ReferenceIDs，空为全部要素）关联的记录OID
        /// </summary>
        public GetAuxDataIDsResult _QueryAuxDataIDs(string mapServerName, string LayerId, string TableName, string ReferenceIDs)
        {
            PwAuxQueryByAuxConOpr oper = new PwAuxQueryByAuxConOpr();
            oper.opName = "GVP_QueryOper.QueryAuxDataIDs";
            // This request carries no shape and no condition. Features are picked only by
            // ReferenceIDs, and a non-numeric LayerId throws before anything is sent.
            oper.DataLst[0].layerid = long.Parse(LayerId);
            oper.DataLst[0].strFeatureIDs = ReferenceIDs;
            oper.strAuxTableName = TableName;
            oper.strCon = "";
            string message;
            string reply = Send(mapServerName, oper, out message);
            return ToIDs(reply, message, TableName);
        }

        /// <summary>
        /// 附属表的记录（OIDs）：字段、各记录的字段值与记录数；失败时Msg为服务器的错误
        /// </summary>
        public GetAuxDataResult _QueryAuxTableData(string mapServerName, string LayerId, string TableName, string OIDs)
        {
            PwQueryAuxAttOpr oper = new PwQueryAuxAttOpr();
            oper.opName = "GVP_QueryOper.QueryAuxAttByIDs";
            oper.nLayerID = long.Parse(LayerId);
            oper.strAuxTableName = TableName;
            oper.strAuxIDs = OIDs;
            oper.strDisplayFld = "";
            string message;
            string reply = Send(mapServerName, oper, out message);
            GetAuxDataResult result = new GetAuxDataResult();
            result.tableName = TableName;
            if (reply == null)
            {
                result.Msg = message;
                return result;
            }
            DataSet ds;
            // This reply is record rows without the "count#" prefix, so it is wrapped under
            // Records directly.
            Tools.GetDSFromXML("<Records>" + reply + "</Records>", out ds);
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable table = ds.Tables[0];
                // displayFieldList keeps the table's column order, and attributes holds one
                // dictionary per row keyed by those same names.
                result.displayFieldList = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
                result.attributes = table.Rows.Cast<DataRow>().Select(row => table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c].ToString())).ToList();
            }
            result.totalRcdNum = result.attributes.Count;
            result.isSuccess = true;
            return result;
        }

        /// <summary>
        /// 附属表的记录（OIDs）写为工作簿（表头为字段名，每条记录一行），放在下载目录，exportUrl为其路径
        /// </summary>
        public GetAuxDataResult _ExportAuxTableDataNew(string mapServerName, string LayerId, string TableName, string OIDs)
        {
            GetAuxDataResult result = _QueryAuxTableData(mapServerName, LayerId, TableName, OIDs);
            if (!result.isSuccess)
            {
                return result;
            }
            NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            // HSSFWorkbook writes the binary .xls format. The sheet is named after the table, row
            // 0 is the header and record r goes to row r + 1.
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet(TableName);
            NPOI.SS.UserModel.IRow head = sheet.CreateRow(0);
            for (int i = 0; i < result.displayFieldList.Count; i++)
            {
                head.CreateCell(i).SetCellValue(result.displayFieldList[i]);
            }
            for (int r = 0; r < result.attributes.Count; r++)
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < result.displayFieldList.Count; i++)
                {
                    // Indexing by field name always finds a value because every dictionary was
                    // built from the same columns.
                    row.CreateCell(i).SetCellValue(result.attributes[r][result.displayFieldList[i]]);
                }
            }
            // A GUID name keeps concurrent exports from overwriting each other.
            string fileName = Guid.NewGuid().ToString() + ".xls";
            // The file name is appended directly to OutFilesDownloadPath.
            using (System.IO.FileStream file = new System.IO.FileStream(EnvironmentTool.OutFilesDownloadPath + fileName, System.IO.FileMode.Create))
            {
                book.Write(file);
            }
            // exportUrl is a site-relative URL, not the file system path written above.
            result.exportUrl = "BufFile/OutFiles/DownLoadFiles/" + fileName;
            return result;
        }

        /// <summary>
        /// 服务器的字段类型号（同041、048的读法：0-2文本，3短整型，4-5整型，6-8浮点，9-11日期）对应的字段类型
        /// </summary>
        private static string FieldType(string fldType)
        {
            // Example: "5" gives LONG_TYPE. Codes 0 to 2, and any code not listed here, give
            // STR_TYPE.
            switch (fldType)
            {
                case "3": return "SHORT_TYPE";
                case "4": case "5": return "LONG_TYPE";
                case "6": case "7": case "8": return "DOUBLE_TYPE";
                case "9": case "10": case "11": return "DATE_TYPE";
                default: return "STR_TYPE";
            }
        }

        /// <summary>
        /// 辅助属性文件（附属表，auxid为其名称）的表头字段：名称与类型
        /// </summary>
        public List<MapGISField> _GetAuxTableInfo(string ServerName, string auxid)
        {
            PwGetAuxTblStructOpr oper = new PwGetAuxTblStructOpr();
            oper.opName = "GVP_AuxDataOper.GetAuxTblStruct";
            oper.strAuxName = auxid;
            string message;
            string reply = Send(ServerName, oper, out message);
            if (reply == null)
            {
                // Unlike most methods here, a server refusal throws FaultException with the
                // server's text. _GetAuxTblAttStru and GetAuxDataAttStru catch it.
                throw new FaultException(message);
            }
            DataSet ds;
            // The structure reply is a complete document, so it is not wrapped under Records.
            Tools.GetDSFromXML(reply, out ds);
            List<MapGISField> fields = new List<MapGISField>();
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    MapGISField field = new MapGISField();
                    field.Name = row["fldName"].ToString();
                    // The structure rows give no alias, so the alias repeats the name.
                    field.Alias = field.Name;
                    field.Type = FieldType(row["fldType"].ToString());
                    fields.Add(field);
                }
            }
            return fields;
        }

        /// <summary>
        /// 图层中满足过滤条件（属性条件与空间范围）的要素及其属性
        /// </summary>
        public AuxDataResult _GetAuxDataByCon(FILTER_CON filterCon)
        {
            PwQueryOpr oper = new PwQueryOpr();
            oper.opName = "GVP_QueryOper.AttQuery";
            SetQuery(oper, filterCon);
            oper.DataLst[0].bRtnAll = 1;
            string message;
            string reply = Send(filterCon.ServerName, oper, out message);
            AuxDataResult result = new AuxDataResult();
            if (reply == null)
            {
                result.result.Add(new FindResult(message));
                return result;
            }
            // "数量#<AttQuery><Record>...</Record></AttQuery>"
            string rows = reply.Substring(reply.IndexOf('#') + 1).Trim();
            // Example: "2#<AttQuery><Record>…</Record><Record>…</Record></AttQuery>" is reduced to
            // the two Record elements as text, which ToFindResult wraps again under Records. A
            // reply that is empty after '#' gives no features. Without '#', IndexOf returns −1 and
            // the whole reply is used.
            rows = rows == "" ? "" : string.Concat(System.Xml.Linq.XElement.Parse(rows).Elements());
            result.result.Add(ToFindResult(rows, filterCon.LayerCon.LayerLst[0]));
            result.Success = true;
            return result;
        }

        /// <summary>
        /// 附属表记录（ids，由查询得出）的属性；查询失败时为其错误
        /// </summary>
        private AuxDataResult AuxAttOfIDs(string mapServerName, long layerId, string strAuxTableName, GetAuxDataIDsResult ids)
        {
            // A failed ID query is turned into the same one-entry shape that _QueryAuxAttByIDs
            // returns on failure.
            if (!ids.isSuccess)
            {
                AuxDataResult failed = new AuxDataResult();
                failed.result.Add(new FindResult(ids.Msg));
                return failed;
            }
            // The IDs are joined back with commas, so an empty ID list sends an empty ID string.
            return _QueryAuxAttByIDs(mapServerName, layerId, strAuxTableName, string.Join(",", ids.OIDs));
        }

        /// <summary>
        /// 与过滤条件所选要素关联、满足strCon的附属表记录的属性
        /// </summary>
        public AuxDataResult _AuxQueryByAuxCon(FILTER_CON filterCon, string strAuxTableName, string strCon)
        {
            return AuxAttOfIDs(filterCon.ServerName, filterCon.LayerCon.LayerLst[0], strAuxTableName, _GetAuxDataIDs(filterCon, strAuxTableName, strCon));
        }

        /// <summary>
        /// 与要素（strOIDs）关联的附属表记录的属性
        /// </summary>
        public AuxDataResult _QueryAuxAttByDevIDs(string mapServerName, long layerId, string strAuxTableName, string strOIDs)
        {
            return AuxAttOfIDs(mapServerName, layerId, strAuxTableName, _QueryAuxDataIDs(mapServerName, layerId.ToString(), strAuxTableName, strOIDs));
        }

        /// <summary>
        /// 查得的附属表记录写为工作簿（表头为字段名，每条记录一行），放在下载目录：Result为其路径；失败时为服务器的错误
        /// </summary>
        private static ExportDataResult ExportAuxAtt(AuxDataResult data, string strAuxTableName)
        {
            ExportDataResult result = new ExportDataResult();
            // result[0] is read before Success is checked. This works because every producer of
            // data adds exactly one entry.
            FindResult find = data.result[0];
            if (!data.Success)
            {
                result.Result = find.ErrorMsg;
                return result;
            }
            // The header is the union of all features' keys in first-seen order, because features
            // need not share the same keys.
            List<string> fields = find.Features.SelectMany(f => f.Attributes.Atts.Keys).Distinct().ToList();
            NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet(strAuxTableName);
            NPOI.SS.UserModel.IRow head = sheet.CreateRow(0);
            for (int i = 0; i < fields.Count; i++)
            {
                head.CreateCell(i).SetCellValue(fields[i]);
            }
            for (int r = 0; r < find.Features.Length; r++)
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < fields.Count; i++)
                {
                    string value;
                    // Where a feature lacks a field, value stays null for that cell.
                    find.Features[r].Attributes.Atts.TryGetValue(fields[i], out value);
                    row.CreateCell(i).SetCellValue(value);
                }
            }
            string fileName = Guid.NewGuid().ToString() + ".xls";
            using (System.IO.FileStream file = new System.IO.FileStream(EnvironmentTool.OutFilesDownloadPath + fileName, System.IO.FileMode.Create))
            {
                book.Write(file);
            }
            result.Result = "BufFile/OutFiles/DownLoadFiles/" + fileName;
            result.Success = true;
            return result;
        }

        public ExportDataResult _ExportAuxAttByIDs(string mapServerName, long layerId, string strAuxTableName, string strAuxIDs)
        {
            return ExportAuxAtt(_QueryAuxAttByIDs(mapServerName, layerId, strAuxTableName, strAuxIDs), strAuxTableName);
        }

        public ExportDataResult _ExportAuxAttByDevIDs(string mapServerName, long layerId, string strAuxTableName, string strOIDs)
        {
            return ExportAuxAtt(_QueryAuxAttByDevIDs(mapServerName, layerId, strAuxTableName, strOIDs), strAuxTableName);
        }

        /// <summary>
        /// 附属表记录（auxIDs）写为工作簿：其路径；失败时抛出服务器的错误
        /// </summary>
        public string _ExportAuxDataByAuxIDs(string mapSvrName, long nLayerID, string auxTblName, string auxIDs)
        {
            ExportDataResult result = _ExportAuxAttByIDs(mapSvrName, nLayerID, auxTblName, auxIDs);
            if (!result.Success)
            {
                // Turns the result-style failure into a FaultException that carries the server's
                // text.
                throw new FaultException(result.Result);
            }
            return result.Result;
        }

        /// <summary>
        /// GIS服务器的地图元数据（GVP_WebGisPlus.GetMetaDataInfo）或图层元数据（GetLayerMetaDataInfo，nLayerID），
        /// 读为062发布数据服务时所读的类型（地图服务信息、图层详情）；服务器拒绝时返回null，message为其错误
        /// </summary>
        private static T MetaData<T>(string mapServerName, string opName, long layerId, out string message) where T : class
        {
            // PwGetAuxTblStructOpr serves only to carry opName and nLayerID here. Map metadata is
            // requested with layer id 0.
            PwGetAuxTblStructOpr oper = new PwGetAuxTblStructOpr();
            oper.opName = opName;
            oper.nLayerID = layerId;
            string reply = Send(mapServerName, oper, out message);
            if (reply == null)
            {
                return null;
            }
            // The reply is read as an element fragment. With XmlResolver set to null no external
            // resources are fetched, and MoveToContent skips to the root element. Malformed XML or
            // a shape mismatch throws from Deserialize.
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(reply, System.Xml.XmlNodeType.Element, null);
            reader.XmlResolver = null;
            reader.MoveToContent();
            return (T)new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(reader);
        }

        /// <summary>
        /// 非空间图层：地图服务信息中的表（同003的GetAuxLayerList）；失败时Msg为其原因
        /// </summary>
        public GetAuxLayersResult _GetAuxLayerList(string mapServerName)
        {
            GetAuxLayersResult result = new GetAuxLayersResult();
            try
            {
                string message;
                global::CityServer.DataTypes.MapServiceInfo info = MetaData<global::CityServer.DataTypes.MapServiceInfo>(mapServerName, "GVP_WebGisPlus.GetMetaDataInfo", 0, out message);
                if (info == null)
                {
                    result.Msg = message;
                    return result;
                }
                if (info.tables != null)
                {
                    // Table ids become the layer ids as strings. When tables is null the list
                    // stays empty but the call still succeeds.
                    result.layerIds.AddRange(info.tables.Select(t => t.id.ToString()));
                }
                result.isSuccess = true;
            }
            catch (Exception e)
            {
                result.Msg = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 图层的附属数据列表：图层的关系（编号→名称），tag为名称中包含的文字（同003的GetAuxDataList）
        /// </summary>
        public AuxDataList _GetAuxDataList(AuxDataInfo info)
        {
            AuxDataList result = new AuxDataList();
            try
            {
                int layerId;
                // A non-numeric layerid returns an empty result with Success false and no message.
                if (!int.TryParse(info.layerid, out layerId))
                {
                    return result;
                }
                string message;
                global::CityServer.DataTypes.LayerDetails layer = MetaData<global::CityServer.DataTypes.LayerDetails>(info.ServerName, "GVP_WebGisPlus.GetLayerMetaDataInfo", layerId, out message);
                if (layer == null)
                {
                    return result;
                }
                foreach (global::CityServer.DataTypes.Relationship relationship in layer.relationships ?? new List<global::CityServer.DataTypes.Relationship>())
                {
                    // An empty tag accepts every relationship, and a null relationship name is
                    // treated as "".
                    if (string.IsNullOrEmpty(info.tag) || (relationship.name ?? "").Contains(info.tag))
                    {
                        // The indexer is used, so a repeated relationship id overwrites the
                        // earlier entry instead of throwing.
                        result.auxid_name[relationship.id.ToString()] = relationship.name;
                    }
                }
                result.Success = true;
            }
            catch
            {
                // Any exception, including a FaultException for an unknown service or a
                // deserialization error, ends in Success false with the reason dropped.
                result.Success = false;
            }
            return result;
        }

        /// <summary>
        /// 图层所有要素的附属数据：图层的每个关系（tag为名称中包含的文字；auxid为附属数据列表中的编号或附属表名，空为全部）一个结果，
        /// 其附属表中与图层要素关联的记录（同QueryAuxDataIDs、QueryAuxAttByIDs）；服务器拒绝时Result只有其错误
        /// </summary>
        public AuxDataResult _GetAuxData(AuxDataInfo info)
        {
            AuxDataResult result = new AuxDataResult();
            int layerId;
            // A non-numeric layerid returns an empty list with Success false.
            if (!int.TryParse(info.layerid, out layerId))
            {
                return result;
            }
            string message;
            global::CityServer.DataTypes.LayerDetails layer = MetaData<global::CityServer.DataTypes.LayerDetails>(info.ServerName, "GVP_WebGisPlus.GetLayerMetaDataInfo", layerId, out message);
            if (layer == null)
            {
                result.result.Add(new FindResult(message));
                return result;
            }
            foreach (global::CityServer.DataTypes.Relationship relationship in layer.relationships ?? new List<global::CityServer.DataTypes.Relationship>())
            {
                // A relationship is kept only if its name contains tag (when tag is given) and
                // auxid equals its id text or its table name (when auxid is given). For example,
                // auxid "3" selects the relationship with id 3.
                if ((!string.IsNullOrEmpty(info.tag) && !(relationship.name ?? "").Contains(info.tag))
                    || (!string.IsNullOrEmpty(info.auxid) && info.auxid != relationship.id.ToString() && info.auxid != relationship.relationshipTableName))
                {
                    continue;
                }
                // An empty reference list asks for records linked to all of the layer's features.
                GetAuxDataIDsResult ids = _QueryAuxDataIDs(info.ServerName, info.layerid, relationship.relationshipTableName, "");
                AuxDataResult records = ids.isSuccess ? _QueryAuxAttByIDs(info.ServerName, layerId, relationship.relationshipTableName, string.Join(",", ids.OIDs)) : null;
                if (records == null || !records.Success)
                {
                    // The first failing relationship replaces the whole list with its single error
                    // entry and stops, so results already gathered are dropped.
                    result.result = new List<FindResult> { records == null ? new FindResult(ids.Msg) : records.result[0] };
                    return result;
                }
                result.result.Add(records.result[0]);
            }
            result.Success = true;
            return result;
        }

        #region 尚未写出的成员
        public UnnFindResult _UnnConAsk(UNN_FILTER_CON filterCon) { throw Pending(); }
        /// <summary>
        /// 图层（layerId）的附属表的字段；表不存在时Success为false
        /// </summary>
        public AuxTblAttStru _GetAuxTblAttStru(string ServerName, string layerId, string auxTabName)
        {
            AuxTblAttStru result = new AuxTblAttStru();
            try
            {
                // Fields come from the table's structure alone, and the layer id plays no part in
                // the query.
                result.Fields = _GetAuxTableInfo(ServerName, auxTabName).ToArray();
                result.Success = true;
            }
            catch (FaultException)
            {
                // Only a FaultException is turned into Success false, so other exceptions reach
                // the caller.
                result.Success = false;
            }
            return result;
        }
        /// <summary>
        /// 附属表的属性结构：各字段的名称、序号与类型；失败时m_strMsgInfo为服务器的错误
        /// </summary>
        public AuxAttStru GetAuxDataAttStru(string mapServerName, string strLayerID, string strAuxTabName)
        {
            AuxAttStru result = new AuxAttStru();
            List<MapGISField> fields;
            try
            {
                fields = _GetAuxTableInfo(mapServerName, strAuxTabName);
            }
            catch (FaultException e)
            {
                result.m_strMsgInfo = e.Message;
                return result;
            }
            // Example: three fields get numbers "0", "1" and "2" from their positions.
            // m_strSuccess is the text "true", and on failure it keeps its default.
            result.m_lstFlds = fields.Select((f, i) => new AuxFldStru { m_strFldRealName = f.Name, m_strFldAliasName = f.Alias, m_strFldNO = i.ToString(), m_strFldType = f.Type }).ToList();
            result.m_strSuccess = "true";
            result.m_strMsgInfo = "";
            return result;
        }
        /// <summary>
        /// 图层的附属表（GVP_AuxDataOper.GetLayerAuxDataInfo，同048的QueryLayerAuxInfo）：表名与各表关联要素的字段
        /// </summary>
        public AuxTablesInfo _GetAuxDataTablesInfo(string mapServerName, string layerId)
        {
            PwGetAuxTblStructOpr oper = new PwGetAuxTblStructOpr();
            oper.opName = "GVP_AuxDataOper.GetLayerAuxDataInfo";
            oper.nLayerID = long.Parse(layerId);
            string message;
            string reply = Send(mapServerName, oper, out message);
            AuxTablesInfo result = new AuxTablesInfo();
            if (reply == null)
            {
                result.Msg = message;
                return result;
            }
            DataSet ds;
            Tools.GetDSFromXML(reply, out ds);
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Each row adds one table name and one link-field pair, so Names and
                    // ReferenceFields stay parallel.
                    result.Names.Add(row["AuxTblName"].ToString());
                    result.ReferenceFields.Add(new GisReferenceField(row["AuxTblName"].ToString(), row["AuxLinkFld"].ToString()));
                }
            }
            result.isSuccess = true;
            return result;
        }
        /// <summary>
        /// 附属表中与图层要素（OIDs，空为全部要素）关联的记录；paging不用
        /// </summary>
        public GetAuxDataResult _GetAuxTableData(string mapServerName, string LayerId, string OIDs, string tableName, string paging)
        {
            // This takes two server round trips: first the linked record IDs, then those records'
            // attributes.
            GetAuxDataIDsResult ids = _QueryAuxDataIDs(mapServerName, LayerId, tableName, OIDs);
            if (!ids.isSuccess)
            {
                GetAuxDataResult result = new GetAuxDataResult();
                result.tableName = tableName;
                result.Msg = ids.Msg;
                return result;
            }
            return _QueryAuxTableData(mapServerName, LayerId, tableName, string.Join(",", ids.OIDs));
        }
        /// <summary>
        /// 附属表中与图层要素（OIDs，空为全部要素）关联的记录导出为工作簿：fileName为其路径
        /// </summary>
        public ExportResult _ExportTableData(string mapServerName, string LayerId, string OIDs, string tableName)
        {
            GetAuxDataIDsResult ids = _QueryAuxDataIDs(mapServerName, LayerId, tableName, OIDs);
            GetAuxDataResult data = ids.isSuccess ? _ExportAuxTableDataNew(mapServerName, LayerId, tableName, string.Join(",", ids.OIDs)) : null;
            if (data == null || !data.isSuccess)
            {
                // The message comes from whichever step failed: the ID query, or the export's own
                // query.
                return new ExportResult(data == null ? ids.Msg : data.Msg);
            }
            ExportResult result = new ExportResult();
            result.fileName = data.exportUrl;
            return result;
        }
        /// <summary>
        /// 图层要素（strOIDs）的属性查询：bSpaceFlg为1时每行带坐标串xyPoints（"x,y,x,y"，各段以|分隔）；失败时返回null，message为服务器的错误
        /// </summary>
        private static DataTable QueryDataRows(string mapServerName, long layerId, string strOIDs, bool space, out string message)
        {
            PwQueryOpr oper = new PwQueryOpr();
            oper.opName = "GVP_QueryOper.AttQuery";
            oper.DataLst[0].layerid = layerId;
            oper.DataLst[0].strCondition = "";
            // Features are chosen by ID with an empty condition.
            oper.DataLst[0].strFeatureIDs = strOIDs;
            oper.bSpaceFlg = (short)(space ? 1 : 0);
            string reply = Send(mapServerName, oper, out message);
            if (reply == null)
            {
                return null;
            }
            // "数量#记录集"
            DataSet ds;
            // Example: "2#<…>" is parsed from after the '#'. Without '#', IndexOf returns −1, so
            // the whole reply is parsed.
            Tools.GetDSFromXML(reply.Substring(reply.IndexOf('#') + 1), out ds);
            // An empty table is returned rather than null when nothing parses, so null remains the
            // failure signal only.
            return ds != null && ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 要素（strDataIDs）的坐标点：每个要素一项
        /// </summary>
        private static SpaceInfoResult QuerySpaceInfo(string mapServerName, long layerId, string strDataIDs)
        {
            string message;
            DataTable rows = QueryDataRows(mapServerName, layerId, strDataIDs, true, out message);
            SpaceInfoResult result = new SpaceInfoResult();
            if (rows == null)
            {
                result.Msg = message;
                return result;
            }
            foreach (DataRow row in rows.Rows)
            {
                SpaceInfo info = new SpaceInfo();
                // Every row must carry an OID column holding an integer. Otherwise the lookup or
                // the parse throws.
                info.Oid = long.Parse(row["OID"].ToString());
                string xy = rows.Columns.Contains("xyPoints") ? row["xyPoints"].ToString() : "";
                // Example: "1.5,2,3,4|5,6" gives values 1.5, 2, 3, 4, 5 and 6 and so three points.
                // Segment boundaries are lost, and a trailing odd value is dropped by the loop
                // bound. Invariant culture makes '.' the decimal separator whatever the server's
                // locale.
                double[] values = xy.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                for (int i = 0; i + 1 < values.Length; i += 2)
                {
                    info.points.Add(new MapPoint(values[i], values[i + 1]));
                }
                result.listInfo.Add(info);
            }
            result.isSuccess = true;
            return result;
        }

        public SpaceInfoResult _QueryPntSpaceInfo(string mapServerName, long layerId, string strDataIDs)
        {
            // Point and line layers share one implementation, so a line's vertices arrive as one
            // flat point list.
            return QuerySpaceInfo(mapServerName, layerId, strDataIDs);
        }

        public SpaceInfoResult _QueryLinSpaceInfo(string mapServerName, long layerId, string strDataIDs)
        {
            return QuerySpaceInfo(mapServerName, layerId, strDataIDs);
        }

        /// <summary>
        /// 图层要素（strOIDs）的属性：每个要素的字段值
        /// </summary>
        public AuxDataResult _QueryDataAttByIDs(string mapServerName, long layerId, string strOIDs)
        {
            string message;
            DataTable rows = QueryDataRows(mapServerName, layerId, strOIDs, false, out message);
            AuxDataResult result = new AuxDataResult();
            if (rows == null)
            {
                result.result.Add(new FindResult(message));
                return result;
            }
            FindResult find = new FindResult();
            find.layerId = (int)layerId;
            find.Features = rows.Rows.Cast<DataRow>().Select(row =>
            {
                Feature feature = new Feature();
                // One dictionary per feature, keyed by column name, with DBNull read as "".
                feature.Attributes.Atts = rows.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c].ToString());
                return feature;
            }).ToArray();
            find.totalRcdNum = find.Features.Length;
            result.result.Add(find);
            result.Success = true;
            return result;
        }

        /// <summary>
        /// 图层要素（strOIDs）的属性写为工作簿（表头为字段名，每个要素一行），放在下载目录，Result为其路径；失败时Result为服务器的错误
        /// </summary>
        public ExportDataResult _ExportDataAttByIDs(string mapServerName, long layerId, string strOIDs)
        {
            string message;
            DataTable rows = QueryDataRows(mapServerName, layerId, strOIDs, false, out message);
            ExportDataResult result = new ExportDataResult();
            if (rows == null)
            {
                result.Result = message;
                return result;
            }
            NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            // The sheet takes the layer id as its name. Columns follow the table's order and cells
            // hold each value's text.
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet(layerId.ToString());
            NPOI.SS.UserModel.IRow head = sheet.CreateRow(0);
            for (int i = 0; i < rows.Columns.Count; i++)
            {
                head.CreateCell(i).SetCellValue(rows.Columns[i].ColumnName);
            }
            for (int r = 0; r < rows.Rows.Count; r++)
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < rows.Columns.Count; i++)
                {
                    row.CreateCell(i).SetCellValue(rows.Rows[r][i].ToString());
                }
            }
            string fileName = Guid.NewGuid().ToString() + ".xls";
            using (System.IO.FileStream file = new System.IO.FileStream(EnvironmentTool.OutFilesDownloadPath + fileName, System.IO.FileMode.Create))
            {
                book.Write(file);
            }
            result.Result = "BufFile/OutFiles/DownLoadFiles/" + fileName;
            result.Success = true;
            return result;
        }

        /// <summary>
        /// "值|值"形式的字段取值
        /// </summary>
        private static FldValuesResult ToFldValues(IEnumerable<string> values, string message)
        {
            FldValuesResult result = new FldValuesResult();
            // Null marks failure. An empty sequence is a success with no values.
            if (values == null)
            {
                result.Msg = message;
                return result;
            }
            result.rtnlist = values.ToArray();
            result.isSuccess = true;
            return result;
        }

        /// <summary>
        /// 过滤条件所选要素的字段fldName的取值（不重复）
        /// </summary>
        public FldValuesResult _GetDataFldValues(FILTER_CON filterCon, string fldName)
        {
            PwQueryOpr oper = new PwQueryOpr();
            oper.opName = "GVP_QueryOper.GetDataFldValues";
            SetQuery(oper, filterCon);
            oper.strExtPara = fldName;
            string message;
            string reply = Send(filterCon.ServerName, oper, out message);
            // Example: "A|B|C" gives three values. An empty reply gives none and still succeeds.
            return ToFldValues(reply == null ? null : reply.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), message);
        }

        /// <summary>
        /// 附属表中与过滤条件所选要素关联、满足auxCon的记录，其字段fldName的取值（不重复）
        /// </summary>
        public FldValuesResult _GetAuxDataFldValues(FILTER_CON filterCon, string fldName, string auxTblName, string auxCon)
        {
            GetAuxDataIDsResult ids = _GetAuxDataIDs(filterCon, auxTblName, auxCon);
            if (!ids.isSuccess)
            {
                return ToFldValues(null, ids.Msg);
            }
            PwQueryAuxAttOpr oper = new PwQueryAuxAttOpr();
            oper.opName = "GVP_QueryOper.QueryAuxAttByIDs";
            oper.nLayerID = filterCon.LayerCon.LayerLst[0];
            oper.strAuxTableName = auxTblName;
            oper.strAuxIDs = string.Join(",", ids.OIDs);
            // Only fldName is requested as the display field.
            oper.strDisplayFld = fldName;
            string message;
            string reply = Send(filterCon.ServerName, oper, out message);
            if (reply == null)
            {
                return ToFldValues(null, message);
            }
            DataSet ds;
            Tools.GetDSFromXML("<Records>" + reply + "</Records>", out ds);
            List<string> values = new List<string>();
            // If the reply lacks a fldName column, the answer is an empty, successful list.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Columns.Contains(fldName))
            {
                // Duplicates are removed here, after the rows arrive.
                values = ds.Tables[0].Rows.Cast<DataRow>().Select(row => row[fldName].ToString()).Distinct().ToList();
            }
            return ToFldValues(values, "");
        }

        /// <summary>
        /// 过滤条件所选要素中有附属表auxTblName记录关联的要素OID
        /// </summary>
        public GetAuxDataIDsResult _GetDevIDsLinkedAuxData(FILTER_CON filterCon, string auxTblName)
        {
            PwAuxQueryByAuxConOpr oper = new PwAuxQueryByAuxConOpr();
            oper.opName = "GVP_QueryOper.QueryDataIDsHasAux";
            SetQuery(oper, filterCon);
            oper.strAuxTableName = auxTblName;
            oper.strCon = "";
            string message;
            string reply = Send(filterCon.ServerName, oper, out message);
            // The reply has the same "count#ids" form and is parsed by ToIDs.
            return ToIDs(reply, message, auxTblName);
        }
        #endregion
    }
}
