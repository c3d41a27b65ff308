/*
 * Serves JSON web operations for auxiliary records linked to map layers, together with media
 * files, short message records, water use figures and the review of auxiliary edits. Operations
 * that take a map service name look up that service's MapServiceInfo, build a GISServerK9 client
 * for its GIS server IP and port plus the caller's IP, and forward the request. The layer and
 * relationship lists are read from the MapServiceInfo itself. The database parts build
 * parameterized SQL and check DataBaseHelper's out error string. Each "Post" variant reads a
 * URL-encoded body through ReadForm and hands its fields to the matching method. The class holds
 * no fields, so the concurrent calls that ConcurrencyMode.Multiple allows share no instance state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using CityServer.AuxDataServer.Model;
using CityServer.AuxDataServer.supportClasses;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using Newtonsoft.Json;

namespace CityServer.AuxDataServer
{
    /// <summary>
    /// The auxiliary-record service. Operations under a map service name hand the work on to the
    /// GIS server through the GISServerK9 clients (the map service's own file names the server);
    /// the layer lists come from the map service file itself; water use, short message records,
    /// media files and the review of auxiliary edits are kept in the database.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST : IREST
    {
        #region 公共方法

        /// <summary>
        /// Serializes any result with Json.NET and wraps it as a UTF-8 JSON text response. It
        /// relies on WebOperationContext.Current, so it can only run inside a service operation.
        /// </summary>
        private static Message Json(object result)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Gives the failure shape {success:false, message} that the catch blocks return. Its keys
        /// match the anonymous success objects, so a client can test success the same way on both
        /// paths.
        /// </summary>
        private static object Fail(string message)
        {
            return new { success = false, message = message };
        }

        //post 的数据 为url方式格式化的数据
        private static NameValueCollection ReadForm(Stream requestStream)
        {
            // Reads the whole body as UTF-8 and parses it as a query string, which URL-decodes the
            // values. The indexer joins repeated keys with commas, so a body
            // "auxObjectIds=1&auxObjectIds=2" reads back as "1,2". A missing key reads as null.
            // Disposing the reader also disposes the request stream, so the body can be read only
            // once.
            using (var sw = new StreamReader(requestStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(sw.ReadToEnd());
            }
        }

        /// <summary>
        /// Builds a fresh client for each call from the GIS server address in the map service's
        /// info. The caller's IP is passed along with that address.
        /// </summary>
        private static AuxDataOperClient AuxClient(string mapServerName)
        {
            MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            return new AuxDataOperClient(mapServiceInfo.GetGISServerIP(), mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
        }

        /// <summary>
        /// QueryOperClient calls need the service's mapName rather than the name in the URL, so the
        /// looked-up MapServiceInfo is handed back through the out parameter.
        /// </summary>
        private static QueryOperClient QueryClient(string mapServerName, out MapServiceInfo mapServiceInfo)
        {
            mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            return new QueryOperClient(mapServiceInfo.GetGISServerIP(), mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
        }

        /// <summary>
        /// encryption=1: the condition comes Base64 (UTF-8) of its URL-encoded text.
        /// </summary>
        private static string Decrypt(string encryption, string where)
        {
            // Decoding happens only when encryption is exactly "1" and there is a condition. Any
            // other flag, or a null or empty condition, returns the input unchanged. The steps run
            // Base64 to UTF-8 text, then URL-decode. For example, "YSUzRDE=" becomes "a%3D1" and
            // then "a=1". Text that is not valid Base64 makes Convert throw, and the calling
            // operation's catch turns that into a failure.
            if ("1" == encryption && !string.IsNullOrEmpty(where))
            {
                where = HttpUtility.UrlDecode(Encoding.UTF8.GetString(Convert.FromBase64String(where)));
                //java传过来的不是空格，替换为空格
                where = where.Replace(Encoding.UTF8.GetString(new byte[] { 194, 160 }), " ");
            }
            return where;
        }

        private static Geometry ToGeometry(string geometryType, string geometry)
        {
            // When either the type or the JSON text is missing, there is no shape to parse. The
            // query then goes on without a spatial filter, because null is passed on.
            if (string.IsNullOrEmpty(geometryType) || string.IsNullOrEmpty(geometry))
            {
                return null;
            }
            return GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
        }

        /// <summary>
        /// 字段和属性：表的列都作为字符串字段
        /// </summary>
        private static GetAuxAttByAuxIDsResult ToAttResult(DataTable dt)
        {
            // Each column of the table becomes a string-typed field, and its name is recorded in
            // auxDataFlds. Each row becomes a dictionary keyed by those fields.
            var result = new GetAuxAttByAuxIDsResult();
            foreach (DataColumn column in dt.Columns)
            {
                Field field = new Field();
                field.name = field.alias = column.ColumnName;
                field.type = "civFieldTypeString";
                // OID and LayerID are only marked invisible. Their values still appear in every
                // attribute dictionary.
                field.visible = !(field.name == "OID" || field.name == "LayerID");
                result.fields.Add(field);
                result.auxDataFlds.Add(field.name);
            }
            foreach (DataRow row in dt.Rows)
            {
                result.attributesList.Add(GISServerK9ClientUtils.DataRow2Dictionary(row, result.fields));
            }
            // Success is set only after the whole table has been converted. An exception part-way
            // through leaves it unset, and the caller's catch replaces the result.
            result.success = true;
            return result;
        }

        /// <summary>
        /// A table or column name taken from the request goes into the SQL text, so only plain
        /// names pass.
        /// </summary>
        private static bool IsName(string name)
        {
            // The first character must be an ASCII letter, an underscore or a CJK ideograph. The
            // rest may add digits. So "YS" and "用水" pass, while "1YS", "dbo.T", "a b" and "[T]"
            // fail, and null or empty also fail.
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[A-Za-z_\u4e00-\u9fa5][A-Za-z0-9_\u4e00-\u9fa5]*$");
        }

        /// <summary>
        /// 导出文件：CityTemp\方案名\AuxDataExport\输出名.csv
        /// </summary>
        private static ExportDataResult WriteExport(DataTable dt, string outName)
        {
            var result = new ExportDataResult();
            // A null table returns with only a message. Success is left unset and no file is
            // written.
            if (dt == null)
            {
                result.message = "没有可导出的数据";
                return result;
            }
            // Path.GetFileName drops any directory part of the requested name, so
            // "C:\\tmp\\report" is written as "report.csv". A blank name falls back to the default
            // name.
            string name = string.IsNullOrWhiteSpace(outName) ? "附属数据" : Path.GetFileName(outName);
            string folder = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\AuxDataExport\\";
            // CreateDirectory does nothing when the folder already exists, so repeated exports
            // reuse it. A file with the same name is overwritten.
            Directory.CreateDirectory(folder);
            var sb = new StringBuilder();
            // The header row lists the column names in table order. Each data row below keeps that
            // same order through ItemArray.
            sb.AppendLine(string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => Csv(c.ColumnName))));
            foreach (DataRow row in dt.Rows)
            {
                // Convert.ToString turns DBNull into "", so null database values become empty
                // cells.
                sb.AppendLine(string.Join(",", row.ItemArray.Select(v => Csv(Convert.ToString(v)))));
            }
            // UTF8Encoding(true) writes a byte-order mark, so programs that open the CSV can
            // detect UTF-8 for the Chinese text.
            File.WriteAllText(folder + name + ".csv", sb.ToString(), new UTF8Encoding(true));
            result.success = true;
            // The client gets back only a file name and a subfolder under the solution's temp
            // folder, not a full path.
            result.fileName = name + ".csv";
            result.subFolder = "AuxDataExport";
            return result;
        }

        private static string Csv(string value)
        {
            value = value ?? "";
            // A value is quoted only if it contains a comma, a quote or a line break, and inner
            // quotes are doubled. For example, a"b,c becomes "a""b,c". A null value becomes an
            // empty cell.
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        #endregion

        #region 附属数据(GIS服务器)

        public Message GetAuxLinkLayers(string mapServerName, string auxTableName)
        {
            try
            {
                // The service info is looked up here for the call's argument and again inside
                // AuxClient for the server address. Both lookups use the same name.
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                List<LayerInfo> layers = AuxClient(mapServerName).GetAuxLinkLayers(mapServiceInfo, auxTableName);
                return Json(new { success = true, message = "", layers = layers });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        /// <summary>
        /// Each Post variant only maps form fields onto the parameters of the matching method.
        /// Validation and error handling stay in the target method, and a missing field arrives
        /// there as null.
        /// </summary>
        public Message GetAuxLinkLayersPost(string mapServerName, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return GetAuxLinkLayers(mapServerName, form["auxTableName"]);
        }

        /// <summary>
        /// 图层及其附属数据关系（数据服务文件中的图层详情）
        /// </summary>
        public Message GetRelationshipList(string mapServerName)
        {
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                var list = new List<GetRelationshipListResult>();
                foreach (LayerDetails layer in mapServiceInfo.GetAllLayerDetails())
                {
                    // Null layers and layers with no relationships are left out, so the list holds
                    // only layers that have auxiliary tables attached.
                    if (layer != null && layer.relationships != null && layer.relationships.Count > 0)
                    {
                        list.Add(new GetRelationshipListResult { layerId = layer.id, layerName = layer.name, relationships = layer.relationships });
                    }
                }
                // On success the response is a bare JSON array. On failure it is the
                // {success,message} object, so clients must handle both shapes.
                return Json(list);
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message GetAuxAttByAuxIDs(string mapServerName, string layerId, string auxTblName, string auxObjectIds, string axtField)
        {
            try
            {
                DataSet ds = AuxClient(mapServerName).GetAuxAttByAuxIDs(mapServerName, layerId, auxTblName, auxObjectIds, axtField);
                // An empty reply counts as success with empty field and attribute lists, not as an
                // error.
                if (ds == null || ds.Tables.Count < 1)
                {
                    return Json(new GetAuxAttByAuxIDsResult { success = true });
                }
                return Json(ToAttResult(ds.Tables[0]));
            }
            catch (Exception e)
            {
                // Failure uses the same result type with only a message, so the response keeps the
                // shape that clients expect on success.
                return Json(new GetAuxAttByAuxIDsResult { message = e.Message });
            }
        }

        public Message GetAuxAttByAuxIDsPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return GetAuxAttByAuxIDs(mapServerName, layerId, form["auxTblName"], form["auxObjectIds"], form["axtField"]);
        }

        public Message AddAuxRecord(string mapServerName, string layerId, int objectId, string auxTblName, string civObject)
        {
            try
            {
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                // int.Parse throws on a non-numeric layerId, and the catch below reports that as a
                // failure.
                byte[] data = client.AddAuxRecord(mapServiceInfo.mapName, int.Parse(layerId), objectId, auxTblName, civObject);
                // Success means the GIS server sent back a non-empty reply. The reply bytes are
                // decoded with the system's default ANSI code page and returned as the message, on
                // success as well as on failure.
                return Json(new { success = data != null && data.Length > 0, message = data == null ? "" : Encoding.Default.GetString(data) });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message AddAuxRecordPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            int objectId;
            // The target method takes an int, so the form text is checked here. A missing or
            // non-numeric objectId fails before any GIS call is made.
            if (!int.TryParse(form["objectId"], out objectId))
            {
                return Json(Fail("objectId无效"));
            }
            return AddAuxRecord(mapServerName, layerId, objectId, form["auxTblName"], form["civObject"]);
        }

        public Message DelAuxRecord(string mapServerName, string layerId, string auxTblName, string auxObjectId)
        {
            try
            {
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                // This follows the same pattern as AddAuxRecord: the layer id is parsed and a
                // non-empty reply means success.
                byte[] data = client.DelAuxRecord(mapServiceInfo.mapName, int.Parse(layerId), auxTblName, auxObjectId);
                return Json(new { success = data != null && data.Length > 0, message = data == null ? "" : Encoding.Default.GetString(data) });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message DelAuxRecordPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return DelAuxRecord(mapServerName, layerId, form["auxTblName"], form["auxObjectId"]);
        }

        /// <summary>
        /// civObject：{"OID":记录编号, 其余为修改的字段值}
        /// </summary>
        public Message UpdateAuxRecord(string mapServerName, string layerId, string auxTblName, string civObject)
        {
            try
            {
                // The JSON text "null" deserializes to a null dictionary and so reports a missing
                // OID. The key lookup is case-sensitive, so "oid" is not accepted.
                var record = JsonConvert.DeserializeObject<Dictionary<string, object>>(civObject);
                if (record == null || !record.ContainsKey("OID"))
                {
                    return Json(Fail("civObject中缺少OID"));
                }
                // The OID is pulled out and removed before re-serializing. So {"OID":5,"NAME":"x"}
                // sends oid "5" and the field JSON {"NAME":"x"}.
                string oid = Convert.ToString(record["OID"]);
                record.Remove("OID");
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                byte[] data = client.UpdateAuxRecord(mapServiceInfo.mapName, int.Parse(layerId), auxTblName, oid, JsonConvert.SerializeObject(record));
                return Json(new { success = data != null && data.Length > 0, message = data == null ? "" : Encoding.Default.GetString(data) });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message UpdateAuxRecordPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return UpdateAuxRecord(mapServerName, layerId, form["auxTblName"], form["civObject"]);
        }

        /// <summary>
        /// sortType：desc 降序，其余升序
        /// </summary>
        public List<long> GetNotLinkAuxDataOID(string mapServerName, string layerId, string auxTblName, string whereStr, string sortFieldName, string sortType, string encryption)
        {
            try
            {
                // A null sort field is sent as "". Sort order is encoded as 2 for "desc" in any
                // letter case and 1 for anything else, including null.
                return AuxClient(mapServerName).GetNotLinkAuxDataOID(mapServerName, layerId, auxTblName, Decrypt(encryption, whereStr),
                    sortFieldName ?? "", string.Equals(sortType, "desc", StringComparison.OrdinalIgnoreCase) ? 2 : 1);
            }
            catch
            {
                // Every failure, including an invalid encrypted condition, returns an empty list.
                // Clients cannot tell a failure from "no unlinked records".
                return new List<long>();
            }
        }

        public List<long> GetNotLinkAuxDataOIDPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return GetNotLinkAuxDataOID(mapServerName, layerId, form["auxTblName"], form["whereStr"], form["sortFieldName"], form["sortType"], form["encryption"]);
        }

        public Message GetBindAuxDataByObject(string mapServerName, string layerId, string objectId, string auxTblName, string auxDataFlds)
        {
            try
            {
                // The DataSet is handled like GetAuxAttByAuxIDs. The same empty-reply and failure
                // shapes apply.
                DataSet ds = AuxClient(mapServerName).GetOneDevAuxInfo(mapServerName, layerId, objectId, auxTblName, auxDataFlds);
                if (ds == null || ds.Tables.Count < 1)
                {
                    return Json(new GetAuxAttByAuxIDsResult { success = true });
                }
                return Json(ToAttResult(ds.Tables[0]));
            }
            catch (Exception e)
            {
                return Json(new GetAuxAttByAuxIDsResult { message = e.Message });
            }
        }

        public Message GetBindAuxDataByObjectPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return GetBindAuxDataByObject(mapServerName, layerId, form["objectId"], form["auxTblName"], form["auxDataFlds"]);
        }

        public Message GetAuxDataTblStruct(string mapServerName, string layerId, string auxTblName)
        {
            var result = new AuxTblAttStru();
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                DataSet ds = AuxClient(mapServerName).GetAuxTblStructOpr(mapServerName, layerId, auxTblName);
                // This client is used only to translate the GIS server's field type strings into
                // the field type names returned to clients.
                var types = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(), mapServiceInfo.GetGISServerPort());
                var fields = new List<Field>();
                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        Field field = new Field();
                        // Each row of the structure table describes one column through its fldName
                        // and fldType cells. Every field is reported as visible.
                        field.name = field.alias = row["fldName"].ToString();
                        field.type = types.returnFieldType(row["fldType"].ToString());
                        field.visible = true;
                        fields.Add(field);
                    }
                }
                result.Fields = fields;
                result.Success = true;
            }
            catch
            {
                // Only Success is set to false here. The fields already gathered are not assigned,
                // and no error text is returned.
                result.Success = false;
            }
            return Json(result);
        }

        public Message GetAuxDataTblStructPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return GetAuxDataTblStruct(mapServerName, layerId, form["auxTblName"]);
        }

        public string[] GetAuxDataFldValues(string mapServerName, string layerId, string auxTblName, string fldName, string strCon)
        {
            try
            {
                // A null reply and any exception both give an empty array, so an empty result does
                // not show whether the call failed.
                return AuxClient(mapServerName).GetAuxDataFldValues(mapServerName, layerId, auxTblName, fldName, strCon) ?? new string[0];
            }
            catch
            {
                return new string[0];
            }
        }

        public string[] GetAuxDataFldValuesPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return GetAuxDataFldValues(mapServerName, layerId, form["auxTblName"], form["fldName"], form["strCon"]);
        }

        /// <summary>
        /// oper：操作人，记入GIS服务器的操作日志
        /// </summary>
        public Message AddAuxLinkInfo(string mapServerName, string layerId, string objectId, string auxTblName, string auxOID, string oper)
        {
            try
            {
                AuxDataOperClient client = AuxClient(mapServerName);
                // The login name is set on this client before AddAuxLinkInfo, so the operation
                // that follows runs under that user. The order of these two calls matters.
                client.SetUserLoginName(oper);
                // Convert.ToInt64 turns a null objectId into 0 and throws on non-numeric text.
                // Only a return value of exactly 1 counts as success.
                int result = client.AddAuxLinkInfo(mapServerName, layerId, Convert.ToInt64(objectId), auxTblName, auxOID);
                return Json(new { success = result == 1, message = "" });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message AddAuxLinkInfoPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return AddAuxLinkInfo(mapServerName, layerId, form["objectId"], form["auxTblName"], form["auxOID"], form["oper"]);
        }

        public Message DelAuxLinkInfo(string mapServerName, string layerId, string objectId, string auxTblName, string aux0ID)
        {
            try
            {
                // This works like AddAuxLinkInfo but without setting an operator. The record id
                // parameter keeps its aux0ID name, which is also the form key used by the Post
                // variant.
                int result = AuxClient(mapServerName).DelAuxLinkInfo(mapServerName, layerId, Convert.ToInt64(objectId), auxTblName, aux0ID);
                return Json(new { success = result == 1, message = "" });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message DelAuxLinkInfoPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return DelAuxLinkInfo(mapServerName, layerId, form["objectId"], form["auxTblName"], form["aux0ID"]);
        }

        public Message DevQueryByAuxInfo(string mapServerName, string layerId, string auxTableName, string auxObjectIds, short record)
        {
            try
            {
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                byte[] data = client.DevQueryByAuxInfo(mapServiceInfo.mapName, layerId, auxTableName, auxObjectIds, record);
                // Success is reported whenever the call returns without an exception. A null reply
                // gives an empty result string, and other replies are decoded with the default
                // ANSI code page.
                return Json(new { success = true, message = "", result = data == null ? "" : Encoding.Default.GetString(data) });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public ExportDataResult ExportAuxAttByIDs(string mapServerName, string layerId, string auxTableName, string auxObjectIds, string outFields, string outName)
        {
            try
            {
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                // This overload returns a DataTable of the requested fields. WriteExport turns it
                // into the CSV file.
                DataTable dt = client.QueryAuxAttByIDs(mapServiceInfo.mapName, auxTableName, int.Parse(layerId), auxObjectIds, outFields);
                return WriteExport(dt, outName);
            }
            catch (Exception e)
            {
                return new ExportDataResult { success = false, message = e.Message };
            }
        }

        public ExportDataResult ExportAuxAttByIDsPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return ExportAuxAttByIDs(mapServerName, layerId, form["auxTableName"], form["auxObjectIds"], form["outFields"], form["outName"]);
        }

        #endregion

        #region 从数据库导出附属数据

        /// <summary>
        /// 直接从数据库导出附属表记录：isGisDb 为 true 时读GIS库（gdb连接），否则读业务库。
        /// auxObjectIds 为逗号分隔的OID，outFields 为逗号分隔的字段（空为全部字段）。
        /// </summary>
        public ExportDataResult ExportAuxAttByIDsFromGdb(string auxTableName, string auxObjectIds, string outFields, string outName, bool isGisDb = false)
        {
            // The table name is placed in the SQL text inside brackets, so it has to pass IsName
            // first.
            if (!IsName(auxTableName))
            {
                return new ExportDataResult { success = false, message = "附属表名无效" };
            }
            string fields = "*";
            if (!string.IsNullOrWhiteSpace(outFields))
            {
                // Entries are split on commas, empties are dropped and the rest trimmed. "NAME,
                // ADDR" gives [NAME, ADDR]. Input made only of commas gives no names. " , " gives
                // blank names that fail IsName.
                string[] names = outFields.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray();
                if (names.Length == 0 || !names.All(IsName))
                {
                    return new ExportDataResult { success = false, message = "输出字段无效" };
                }
                // Each field is bracketed, so "NAME, ADDR" selects "[NAME],[ADDR]". With no
                // outFields the query selects *.
                fields = string.Join(",", names.Select(f => "[" + f + "]"));
            }
            var paras = new List<SqlParameter>();
            foreach (string id in (auxObjectIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long oid;
                // One id that is not a whole number stops the whole export, and the reply names
                // that id.
                if (!long.TryParse(id.Trim(), out oid))
                {
                    return new ExportDataResult { success = false, message = "OID无效：" + id };
                }
                // Parameters are numbered by the current count, so "3, 7" gives @oid0=3 and
                // @oid1=7.
                paras.Add(new SqlParameter("@oid" + paras.Count, oid));
            }
            // An empty id list is refused before any query runs.
            if (paras.Count == 0)
            {
                return new ExportDataResult { success = false, message = "没有要导出的记录" };
            }
            // For example, outFields "NAME" with ids "3,7" gives: select [NAME] from [T] where OID
            // in (@oid0,@oid1) order by OID.
            string sql = "select " + fields + " from [" + auxTableName + "] where OID in (" + string.Join(",", paras.Select(p => p.ParameterName)) + ") order by OID";
            string conn = isGisDb ? ConnectionStringManager.GDBConnectionString : ConnectionStringManager.WorkflowConnectionString;
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, conn, paras.ToArray(), out err);
            if (!string.IsNullOrEmpty(err))
            {
                return new ExportDataResult { success = false, message = err };
            }
            return WriteExport(dt, outName);
        }

        public ExportDataResult ExportAuxAttByIDsFromGdbPost(Stream requestStream)
        {
            var form = ReadForm(requestStream);
            bool isGisDb;
            // bool.TryParse accepts "true" or "false" in any letter case. "1", an empty value and
            // a missing field all leave isGisDb false, so the business database is read.
            bool.TryParse(form["isGisDb"], out isGisDb);
            return ExportAuxAttByIDsFromGdb(form["auxTableName"], form["auxObjectIds"], form["outFields"], form["outName"], isGisDb);
        }

        #endregion

        #region 非空间图层

        /// <summary>
        /// 获取所有非空间图层（数据服务的表）
        /// </summary>
        public GetAuxLayersResult GetAuxLayerList(string ServerName)
        {
            var result = new GetAuxLayersResult();
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(ServerName);
                if (mapServiceInfo.tables != null)
                {
                    // Only the numeric ids of the service's tables are returned, as strings. When
                    // the service has no tables the list is empty and isSuccess is still true.
                    result.layerIds.AddRange(mapServiceInfo.tables.Select(t => t.id.ToString()));
                }
                result.isSuccess = true;
            }
            catch (Exception e)
            {
                // Only the message is set, so isSuccess stays unset on failure.
                result.Msg = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 图层的附属数据列表（附属数据编号→名称），tag 为名称中包含的文字；f 为返回形式，只有json。
        /// </summary>
        public AuxDataList GetAuxDataList(string ServerName, string layerid, string tag, string f)
        {
            var result = new AuxDataList();
            try
            {
                int layerId;
                if (!int.TryParse(layerid, out layerId))
                {
                    // A non-numeric layer id, or a layer missing from the service file, returns
                    // the empty list without setting Success.
                    return result;
                }
                LayerDetails layer = GISServerK9ClientUtils.GetMapServiceInfoByName(ServerName).GetLayerDetails(layerId);
                if (layer == null)
                {
                    return result;
                }
                foreach (Relationship relationship in layer.relationships ?? new List<Relationship>())
                {
                    // The tag is matched as a case-sensitive substring of the relationship name.
                    // An empty or null tag keeps every relationship.
                    if (string.IsNullOrEmpty(tag) || (relationship.name ?? "").Contains(tag))
                    {
                        // The map is written through the indexer, so when two relationships share
                        // an id, the one listed later replaces the earlier one.
                        result.auxid_name[relationship.id.ToString()] = relationship.name;
                    }
                }
                result.Success = true;
            }
            catch
            {
                result.Success = false;
            }
            return result;
        }

        #endregion

        #region 多媒体数据

        private static string MediaFolder
        {
            // Stored media files sit under this folder in a STORENAME\STOREFILENAME layout, which
            // DownloadMediaFile rebuilds from the database row.
            get { return AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\"; }
        }

        private static MediaFile ToMediaFile(DataRow row)
        {
            // Geometry text is parsed only when both GEOMETRYTYPE and GEOMETRY are non-empty;
            // otherwise the file has a null geometry.
            return new MediaFile
            {
                fileName = row["FILENAME"].ToString(),
                uploadUserName = row["UPLOADUSERNAME"].ToString(),
                descript = row["DESCRIPT"].ToString(),
                fileSize = row["FILESIZE"].ToString(),
                devOid = row["DEVOID"].ToString(),
                geometryType = row["GEOMETRYTYPE"].ToString(),
                geometry = ToGeometry(row["GEOMETRYTYPE"].ToString(), row["GEOMETRY"].ToString()),
                storeName = row["STORENAME"].ToString(),
                storeFileName = row["STOREFILENAME"].ToString(),
                uploadDate = DBTool.ToDateString(row["UPLOADDATE"], "yyyy-MM-dd HH:mm:ss")
            };
        }

        /// <summary>
        /// 多媒体文件记录（CIV_MEDIAFILE），按分类名分组
        /// </summary>
        private static GetMediaFileListResult MediaFiles(string mapServerName, string layerID, List<long> oids, string mediaKeyWord)
        {
            var result = new GetMediaFileListResult();
            // Null service or layer values are sent as "" so the parameters are never null. Those
            // rows then match only records stored with empty values.
            var paras = new List<SqlParameter> { new SqlParameter("@mapServerName", mapServerName ?? ""), new SqlParameter("@layerId", layerID ?? "") };
            string sql = "select * from CIV_MEDIAFILE where MAPSERVERNAME=@mapServerName and LAYERID=@layerId";
            // An empty oid list adds no device filter and returns every file of the layer. Ids
            // [12,15] add "DEVOID in (@oid0,@oid1)", with the ids sent as text.
            if (oids.Count > 0)
            {
                sql += " and DEVOID in (" + string.Join(",", oids.Select((oid, i) => "@oid" + i)) + ")";
                paras.AddRange(oids.Select((oid, i) => new SqlParameter("@oid" + i, oid.ToString())));
            }
            if (!string.IsNullOrEmpty(mediaKeyWord))
            {
                sql += " and (FILENAME like @keyWord or DESCRIPT like @keyWord)";
                // The keyword is wrapped in % for a contains match on the file name or the
                // description. Any % or _ inside it act as LIKE wildcards.
                paras.Add(new SqlParameter("@keyWord", "%" + mediaKeyWord + "%"));
            }
            string err;
            // Results come sorted by class name and then ID. Because of this, the groups built
            // below appear in class-name order.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by CLASSNAME, ID", paras.ToArray(), out err);
            if (!string.IsNullOrEmpty(err))
            {
                result.message = err;
                return result;
            }
            // Each file is added once to the flat list and once to its class group. A group is
            // created the first time its class name is seen, so a class with no files never
            // appears.
            foreach (DataRow row in dt.Rows)
            {
                MediaFile file = ToMediaFile(row);
                result.mediaFileList.Add(file);
                string className = row["CLASSNAME"].ToString();
                GetMediaFileListResultItem item = result.items.Find(i => i.className == className);
                if (item == null)
                {
                    item = new GetMediaFileListResultItem { className = className };
                    result.items.Add(item);
                }
                item.mediaFileList.Add(file);
            }
            result.success = true;
            return result;
        }

        public GetMediaFileListResult GetMediaFileList(string mapServerName, string layerID, int OID)
        {
            // Zero and negative ids are refused before any database call.
            if (OID < 1)
            {
                return new GetMediaFileListResult { message = "OID无效" };
            }
            return MediaFiles(mapServerName, layerID, new List<long> { OID }, null);
        }

        public GetMediaFileListResult GetMediaFileListPost(string mapServerName, string LayerID, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            int oid;
            // When OID is missing or non-numeric, TryParse leaves 0, and GetMediaFileList then
            // rejects it as invalid.
            int.TryParse(form["OID"], out oid);
            return GetMediaFileList(mapServerName, LayerID, oid);
        }

        /// <summary>
        /// 文件在 CityTemp\方案名\存储名\存储文件名
        /// </summary>
        public Message DownloadMediaFile(string mapServerName, string layerID, string OID, string fileName)
        {
            string err;
            // The record is found by service, layer, device OID and the file name the client sees.
            // If several rows match, the first one is used.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_MEDIAFILE where MAPSERVERNAME=@mapServerName and LAYERID=@layerId and DEVOID=@oid and FILENAME=@fileName",
                new[] { new SqlParameter("@mapServerName", mapServerName), new SqlParameter("@layerId", layerID), new SqlParameter("@oid", OID), new SqlParameter("@fileName", fileName) }, out err);
            string path = null;
            if (string.IsNullOrEmpty(err) && dt.Rows.Count > 0)
            {
                // The path on disk comes from the stored name columns, not from the requested file
                // name.
                path = MediaFolder + dt.Rows[0]["STORENAME"] + "\\" + dt.Rows[0]["STOREFILENAME"];
            }
            // A database error, a missing record and a missing file all answer 404 with a JSON
            // body. The database error text is used when there is one.
            if (path == null || !File.Exists(path))
            {
                WebOperationContext.Current.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.NotFound;
                return Json(Fail(string.IsNullOrEmpty(err) ? "文件不存在：" + fileName : err));
            }
            // The file name is URL-encoded so that non-ASCII names fit in the header.
            WebOperationContext.Current.OutgoingResponse.Headers["Content-Disposition"] = "attachment; filename=" + HttpUtility.UrlEncode(fileName);
            // The whole file is read into memory before streaming. The MIME type is chosen from
            // the file name's extension.
            return WebOperationContext.Current.CreateStreamResponse(new MemoryStream(File.ReadAllBytes(path)), MimeMapping.GetMimeMapping(fileName));
        }

        #endregion

        #region 查询

        /// <summary>
        /// 按设备条件、附表条件和范围查询附表记录编号
        /// </summary>
        public List<long> GetObjectIdByStr(string mapServerName, string layerId, string relationshipTableName, string objectIds, string geometryType, string geometry, string where, string whereAuxData)
        {
            MapServiceInfo mapServiceInfo;
            QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
            // There is no try block here, so parse or client errors reach the caller. The
            // conditions are sent as given. QueryObjectIds decrypts them first. A null reply
            // becomes an empty list.
            return client.QueryAuxDataIDs(mapServiceInfo.mapName, int.Parse(layerId), relationshipTableName, objectIds, geometryType, ToGeometry(geometryType, geometry), where, whereAuxData) ?? new List<long>();
        }

        public Message QueryObjectIds(string mapServerName, string layerId, string relationshipTableName, string objectIds, string geometryType, string geometry, string where, string whereAuxData, string encryption)
        {
            try
            {
                // The same encryption flag applies to both the feature condition and the
                // auxiliary-table condition.
                List<long> ids = GetObjectIdByStr(mapServerName, layerId, relationshipTableName, objectIds, geometryType, geometry, Decrypt(encryption, where), Decrypt(encryption, whereAuxData));
                return Json(new { success = true, message = "", objectIds = ids });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message QueryObjectIdsPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return QueryObjectIds(mapServerName, layerId, form["relationshipTableName"], form["objectIds"], form["geometryType"], form["geometry"], form["where"], form["whereAuxData"], form["encryption"]);
        }

        public Message QueryByObjectIds(string mapServerName, string layerId, string relationshipTableName, string objectIds)
        {
            try
            {
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                int id = int.Parse(layerId);
                // When the layer is not in the service file, an empty name and null relationships
                // are passed and the query still goes ahead.
                LayerDetails layer = mapServiceInfo.GetLayerDetails(id);
                FeatureSet fs = client.QueryAuxAttByIDs(mapServiceInfo.mapName, id, layer == null ? "" : layer.name, layer == null ? null : layer.relationships, relationshipTableName, objectIds);
                // The FeatureSet's own JSON is returned without the success/message wrapper. Only
                // failures use Fail.
                return WebOperationContext.Current.CreateTextResponse(fs.ToJSON(), "application/json; charset=utf-8");
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message QueryByObjectIdsPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return QueryByObjectIds(mapServerName, layerId, form["relationshipTableName"], form["objectIds"]);
        }

        /// <summary>
        /// 范围内的多媒体设备（strDevCon 为设备条件）上的多媒体文件
        /// </summary>
        public Message GetMediaFileListByGeom(string mapServerName, string layerID, string geometryType, string geometry, string mediaKeyWord, string strDevCon)
        {
            try
            {
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                int id = int.Parse(layerID);
                Geometry queryGeometry = ToGeometry(geometryType, geometry);
                // First the media devices inside the shape are found. A null reply counts as none.
                List<long> oids = client.QueryMediaEqMentIDs(mapServiceInfo.mapName, id, geometryType, queryGeometry) ?? new List<long>();
                if (!string.IsNullOrEmpty(strDevCon))
                {
                    List<long> devIds = client.QueryDataIDs(mapServiceInfo.mapName, id, strDevCon, geometryType, queryGeometry) ?? new List<long>();
                    // The optional device condition narrows the list. Intersect keeps only ids in
                    // both lists and drops duplicates, so [1,2,3] and [2,3,9] give [2,3].
                    oids = oids.Intersect(devIds).ToList();
                }
                // With no devices left, the reply is an empty success and the media table is not
                // queried.
                if (oids.Count == 0)
                {
                    return Json(new GetMediaFileListResult { success = true });
                }
                return Json(MediaFiles(mapServerName, layerID, oids, mediaKeyWord));
            }
            catch (Exception e)
            {
                return Json(new GetMediaFileListResult { message = e.Message });
            }
        }

        public Message GetMediaFileListByGeomPost(string mapServerName, string layerID, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            // The keyword is read from the form key "MediaKeyWord", which is spelled differently
            // from the method's parameter.
            return GetMediaFileListByGeom(mapServerName, layerID, form["geometryType"], form["geometry"], form["MediaKeyWord"], form["strDevCon"]);
        }

        #endregion

        #region 短信

        /// <summary>
        /// 按附属数据中的电话号码发短信：每条记入短信记录（CIV_SHORTMESSAGE_RECORD），
        /// exportSMSTxt 为 true 时另导出短信文本（CityTemp\方案名\SMSExport）。
        /// </summary>
        public Message SendMessageByAuxData(string mapServerName, string layerId, string phoneNumberField, string objectIds, string relationshipTableName, string systemName, string sender, string content, string exportSMSTxt)
        {
            try
            {
                // The content and the phone column name are checked before any GIS call is made.
                if (string.IsNullOrWhiteSpace(content) || string.IsNullOrWhiteSpace(phoneNumberField))
                {
                    return Json(Fail("短信内容和电话字段不能为空"));
                }
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                // An empty field list asks for every field of the given records, so the optional
                // OID and UserName columns can be read below.
                DataTable dt = client.QueryAuxAttByIDs(mapServiceInfo.mapName, relationshipTableName, int.Parse(layerId), objectIds, "");
                var phones = new List<string>();
                // One send time is taken for the whole batch, so every record written by this call
                // shares the same SENDTIME.
                string sendTime = DBTool.GetNowTime();
                // If the phone column is missing or no table comes back, nothing is recorded. The
                // reply is still a success with count 0.
                if (dt != null && dt.Columns.Contains(phoneNumberField))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        string phone = row[phoneNumberField].ToString().Trim();
                        // Rows with a blank phone number are skipped and do not count.
                        if (phone == "")
                        {
                            continue;
                        }
                        string err;
                        // DataColumnCollection.Contains ignores letter case. When the OID or
                        // UserName column is missing, the user code or name is stored as "".
                        DataBaseHelper.ExecuteNonQuery("insert into CIV_SHORTMESSAGE_RECORD(USERCODE,USERNAME,USERPHONE,CONTENT,SENDTIME,SYSTEMNAME,SENDER) values(@userCode,@userName,@userPhone,@content,@sendTime,@systemName,@sender)",
                            new[] { new SqlParameter("@userCode", dt.Columns.Contains("OID") ? row["OID"].ToString() : ""), new SqlParameter("@userName", dt.Columns.Contains("UserName") ? row["UserName"].ToString() : ""),
                                new SqlParameter("@userPhone", phone), new SqlParameter("@content", content), new SqlParameter("@sendTime", sendTime),
                                new SqlParameter("@systemName", systemName ?? ""), new SqlParameter("@sender", sender ?? "") }, out err);
                        if (!string.IsNullOrEmpty(err))
                        {
                            // The first failed insert ends the call with its error, and no text
                            // file is written.
                            return Json(Fail(err));
                        }
                        phones.Add(phone);
                    }
                }
                string fileName = "";
                // Export happens only for "true" in any letter case or for "1".
                if ("true".Equals(exportSMSTxt, StringComparison.OrdinalIgnoreCase) || "1" == exportSMSTxt)
                {
                    string folder = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\SMSExport\\";
                    Directory.CreateDirectory(folder);
                    // The file name carries the current time down to milliseconds, so batches from
                    // separate calls get distinct names.
                    fileName = "SMS" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".txt";
                    // Each recorded phone becomes one line, "phone,content". The count returned
                    // matches the number of lines.
                    File.WriteAllLines(folder + fileName, phones.Select(p => p + "," + content), Encoding.UTF8);
                }
                return Json(new { success = true, message = "", count = phones.Count, fileName = fileName, subFolder = fileName == "" ? "" : "SMSExport" });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message SendMessageByAuxDataPost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return SendMessageByAuxData(mapServerName, layerId, form["phoneNumberField"], form["objectIds"], form["relationshipTableName"], form["systemName"], form["sender"], form["content"], form["exportSMSTxt"]);
        }

        /// <summary>
        /// 短信记录，按发送时间倒序分页；userInfo 匹配用户编号、姓名或电话
        /// </summary>
        public Results<MessageData> GetShortMessageRecord(string pageSize, string pageIndex, string userInfo, string dateFrom, string dateTo)
        {
            var results = new Results<MessageData>();
            int size, index;
            // Both page values must be whole numbers of at least 1. Otherwise the call returns
            // status "-1" with no query.
            if (!int.TryParse(pageSize, out size) || !int.TryParse(pageIndex, out index) || size < 1 || index < 1)
            {
                results.say = new Status("-1", "分页参数无效");
                return results;
            }
            var paras = new List<SqlParameter>();
            // "1=1" lets each optional filter be appended with " and" without tracking whether it
            // is the first.
            string where = " where 1=1";
            if (!string.IsNullOrWhiteSpace(userInfo))
            {
                where += " and (USERCODE like @userInfo or USERNAME like @userInfo or USERPHONE like @userInfo)";
                // One parameter serves all three LIKE tests. Its value is trimmed and wrapped in %
                // for a contains match.
                paras.Add(new SqlParameter("@userInfo", "%" + userInfo.Trim() + "%"));
            }
            DateTime date;
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // Each bound is optional, but a bound that is given and does not parse stops the
                // call with "-1". The dates are passed as DateTime parameters.
                if (!DateTime.TryParse(dateFrom, out date))
                {
                    results.say = new Status("-1", "开始时间无效");
                    return results;
                }
                where += " and SENDTIME >= @dateFrom";
                paras.Add(new SqlParameter("@dateFrom", date));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                if (!DateTime.TryParse(dateTo, out date))
                {
                    results.say = new Status("-1", "结束时间无效");
                    return results;
                }
                where += " and SENDTIME <= @dateTo";
                paras.Add(new SqlParameter("@dateTo", date));
            }
            string err;
            // A SqlParameter can belong to only one command's collection, so the count query gets
            // copies. The originals are kept for the page query.
            object total = DataBaseHelper.ExecuteScalar("select count(*) from CIV_SHORTMESSAGE_RECORD" + where, paras.Select(p => new SqlParameter(p.ParameterName, p.Value)).ToArray(), out err);
            if (string.IsNullOrEmpty(err))
            {
                // Rows are numbered newest first, with ID breaking ties. The page is picked by
                // number range, so pageSize 20 and pageIndex 3 select RN 41 to 60. Only integers
                // are put into the text.
                string sql = "select * from (select ROW_NUMBER() over (order by SENDTIME desc, ID desc) RN, * from CIV_SHORTMESSAGE_RECORD" + where + ") t where RN between " + ((index - 1) * size + 1) + " and " + (index * size) + " order by RN";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, paras.ToArray(), out err);
                if (string.IsNullOrEmpty(err))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        results.getMe.Add(new MessageData
                        {
                            userCode = row["USERCODE"].ToString(),
                            userName = row["USERNAME"].ToString(),
                            userPhone = row["USERPHONE"].ToString(),
                            content = row["CONTENT"].ToString(),
                            sendTime = DBTool.ToDateString(row["SENDTIME"], "yyyy-MM-dd HH:mm:ss")
                        });
                    }
                    // The total is the filtered count, not the number of rows on this page.
                    results.totalRcdNum = Convert.ToInt32(total);
                    results.currentPageIndex = index;
                    return results;
                }
            }
            // This point is reached only when the count or the page query set err, and that text
            // is returned with "-2".
            results.say = new Status("-2", err);
            return results;
        }

        #endregion

        #region 水表定制

        /// <summary>
        /// 用水数据表：表前缀+年份（如 YS2024），字段 USERID,USERNAME,READDATE,WATERVOLUME,READER,STARTMARK,ENDMARK；
        /// dbName 为连接配置中的数据库连接名，空为业务库。
        /// </summary>
        private static string WaterConn(string dbName)
        {
            // A null or empty name selects the business database. Otherwise the connection is
            // looked up by name, and WaterRange treats an empty result as a missing configuration.
            return string.IsNullOrEmpty(dbName) ? ConnectionStringManager.WorkflowConnectionString : ConnectionStringManager.GetConnString(dbName);
        }

        private static List<WaterUseData> ReadWaterUse(string conn, string tableName, string where, SqlParameter[] paras, out string err)
        {
            var list = new List<WaterUseData>();
            // The table name is bracketed and the condition comes from the caller. Rows are
            // ordered by read date within this one table.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from [" + tableName + "] where " + where + " order by READDATE", conn, paras, out err);
            if (!string.IsNullOrEmpty(err))
            {
                // On an error the empty list comes back and the error goes out through err, so
                // callers must check err and not the list.
                return list;
            }
            foreach (DataRow row in dt.Rows)
            {
                list.Add(new WaterUseData
                {
                    userID = row["USERID"].ToString(),
                    userName = row["USERNAME"].ToString(),
                    readDate = DBTool.ToDateString(row["READDATE"], "yyyy-MM-dd"),
                    waterVolume = DBTool.ToDouble(row["WATERVOLUME"]),
                    reader = row["READER"].ToString(),
                    startMark = DBTool.ToDouble(row["STARTMARK"]),
                    endMark = DBTool.ToDouble(row["ENDMARK"])
                });
            }
            return list;
        }

        /// <summary>
        /// 开始、结束时间之间各年的用水数据表（不存在的年表跳过）
        /// </summary>
        private static Status WaterRange(string startTime, string endTime, string tablePrefix, string dbName, out DateTime start, out DateTime end, out string conn, out List<string> tables)
        {
            tables = new List<string>();
            // end is set first because the TryParse on endTime is skipped when startTime fails,
            // and every return must assign the out values.
            end = DateTime.MinValue;
            conn = WaterConn(dbName);
            // A bound that does not parse, or a start after the end, fails with "-1" before any
            // table lookup.
            if (!DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || start > end)
            {
                return new Status("-1", "时间范围无效");
            }
            if (!IsName(tablePrefix))
            {
                return new Status("-1", "表前缀无效");
            }
            if (string.IsNullOrEmpty(conn))
            {
                return new Status("-1", "没有找到数据库连接配置项：" + dbName);
            }
            // Each calendar year in the range maps to one table. For example, 2023-11-01 to
            // 2024-02-28 with prefix YS checks YS2023 and YS2024.
            for (int year = start.Year; year <= end.Year; year++)
            {
                string err;
                // Errors from ExistTable are ignored, so a year whose check fails is skipped just
                // like a missing table.
                if (DataBaseHelper.ExistTable(tablePrefix + year, conn, out err))
                {
                    tables.Add(tablePrefix + year);
                }
            }
            // The parameterless Status is what callers test with IsSuccess. An empty table list
            // still counts as success and yields no data.
            return new Status();
        }

        public Message GetWaterUseInfo(string userId, string year, string tablePrefix)
        {
            var results = new Results<WaterUseData>();
            int y;
            // The year must be four characters that parse as an integer, and the prefix must pass
            // IsName before a table name is built from them.
            if (string.IsNullOrWhiteSpace(userId) || year == null || year.Length != 4 || !int.TryParse(year, out y) || !IsName(tablePrefix))
            {
                results.say = new Status("-1", "参数无效");
                return Json(results);
            }
            string err;
            // Only the business database is used here, and only one year's table is read for one
            // user.
            results.getMe = ReadWaterUse(WaterConn(null), tablePrefix + year, "USERID=@userId", new[] { new SqlParameter("@userId", userId) }, out err);
            if (!string.IsNullOrEmpty(err))
            {
                results.say = new Status("-2", err);
            }
            // The total is set even after an error, and then it is 0.
            results.totalRcdNum = results.getMe.Count;
            return Json(results);
        }

        public Message GetWaterUseInfoPost(Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return GetWaterUseInfo(form["userId"], form["year"], form["tablePrefix"]);
        }

        public Message GetWaterUseData(string userId, string startTime, string endTime, string tablePrefix, string dbName)
        {
            var results = new Results<WaterUseData>();
            DateTime start, end;
            string conn;
            List<string> tables;
            results.say = WaterRange(startTime, endTime, tablePrefix, dbName, out start, out end, out conn, out tables);
            if (string.IsNullOrWhiteSpace(userId))
            {
                // The user check runs after WaterRange, so a missing user id replaces any range
                // error in the reply.
                results.say = new Status("-1", "用户编号不能为空");
            }
            if (!results.say.IsSuccess())
            {
                return Json(results);
            }
            foreach (string table in tables)
            {
                string err;
                // Each year table is read with the same user and date bounds, and the rows are
                // appended table by table in year order.
                results.getMe.AddRange(ReadWaterUse(conn, table, "USERID=@userId and READDATE>=@start and READDATE<=@end",
                    new[] { new SqlParameter("@userId", userId), new SqlParameter("@start", start), new SqlParameter("@end", end) }, out err));
                if (!string.IsNullOrEmpty(err))
                {
                    // A read error on any table ends the call. Rows gathered from earlier tables
                    // stay in getMe.
                    results.say = new Status("-2", err);
                    return Json(results);
                }
            }
            results.totalRcdNum = results.getMe.Count;
            return Json(results);
        }

        /// <summary>
        /// 各月用水量合计；auxObjectIds 为逗号分隔的用户编号（空为全部用户），userWhere 为附加的用户条件
        /// </summary>
        public Message StatisticWaterUseMonthData(string auxObjectIds, string startTime, string endTime, string tablePrefix, string dbName, string userWhere)
        {
            var results = new Results<object>();
            DateTime start, end;
            string conn;
            List<string> tables;
            results.say = WaterRange(startTime, endTime, tablePrefix, dbName, out start, out end, out conn, out tables);
            if (!results.say.IsSuccess())
            {
                return Json(results);
            }
            // The sorted dictionary is keyed by "yyyy-MM", so months come out in ascending order.
            // Each value holds the summed volume at [0] and the reading count at [1].
            var months = new SortedDictionary<string, double[]>();
            foreach (string table in tables)
            {
                var paras = new List<SqlParameter> { new SqlParameter("@start", start), new SqlParameter("@end", end) };
                string where = "READDATE>=@start and READDATE<=@end";
                // Empty entries are dropped and each id is trimmed and bound as @user0, @user1 and
                // so on. With no ids, every user in the table is counted.
                string[] users = (auxObjectIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (users.Length > 0)
                {
                    where += " and USERID in (" + string.Join(",", users.Select((u, i) => "@user" + i)) + ")";
                    paras.AddRange(users.Select((u, i) => new SqlParameter("@user" + i, u.Trim())));
                }
                if (!string.IsNullOrWhiteSpace(userWhere))
                {
                    where += " and (" + userWhere + ")";
                }
                string err;
                foreach (WaterUseData data in ReadWaterUse(conn, table, where, paras.ToArray(), out err))
                {
                    // readDate is formatted as yyyy-MM-dd, so its first seven characters give the
                    // month key, for example "2024-03".
                    string month = data.readDate.Substring(0, 7);
                    if (!months.ContainsKey(month))
                    {
                        months[month] = new double[2];
                    }
                    // Readings of 12.5 and 7.5 in the same month give waterVolume 20 and count 2.
                    months[month][0] += data.waterVolume;
                    months[month][1]++;
                }
                // The error is checked after the loop because ReadWaterUse returns an empty list
                // when it fails.
                if (!string.IsNullOrEmpty(err))
                {
                    results.say = new Status("-2", err);
                    return Json(results);
                }
            }
            foreach (var month in months)
            {
                results.getMe.Add(new { month = month.Key, waterVolume = month.Value[0], count = (int)month.Value[1] });
            }
            results.totalRcdNum = results.getMe.Count;
            return Json(results);
        }

        public Message StatisticWaterUseMonthDataPost(Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return StatisticWaterUseMonthData(form["auxObjectIds"], form["startTime"], form["endTime"], form["tablePrefix"], form["dbName"], form["userWhere"]);
        }

        /// <summary>
        /// 范围内用户（附表 keyField 为用户编号）在起止年月间的各月用水量，用水数据表前缀取 WaterUseTablePrefix 设置
        /// </summary>
        public Message GetWaterByRange(string mapServerName, string layerId, string relationshipTableName, string geometry, string startYear, string startMonth, string endYear, string endMonth, string keyField)
        {
            try
            {
                // The range covers whole months, from the first day of the start month to the last
                // second of the end month. For example, endYear 2024 and endMonth 2 gives
                // 2024-02-29 23:59:59.
                DateTime start = new DateTime(int.Parse(startYear), int.Parse(startMonth), 1);
                DateTime end = new DateTime(int.Parse(endYear), int.Parse(endMonth), 1).AddMonths(1).AddSeconds(-1);
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                // The shape is always read as a polygon, and no feature or auxiliary condition is
                // applied.
                List<long> auxIds = client.QueryAuxDataIDs(mapServiceInfo.mapName, int.Parse(layerId), relationshipTableName, "", "civGeometryPolygon", ToGeometry("civGeometryPolygon", geometry), "", "") ?? new List<long>();
                if (auxIds.Count == 0)
                {
                    return Json(new Results<object>());
                }
                // Only the key field is fetched for the matched auxiliary records.
                DataTable dt = client.QueryAuxAttByIDs(mapServiceInfo.mapName, relationshipTableName, int.Parse(layerId), string.Join(",", auxIds), keyField);
                // Empty values are dropped and duplicates removed, so each user is counted once in
                // the id list.
                var users = dt == null ? new List<string>() : dt.Rows.Cast<DataRow>().Select(r => r[keyField].ToString()).Where(u => u != "").Distinct().ToList();
                if (users.Count == 0)
                {
                    return Json(new Results<object>());
                }
                // The monthly totals are reused with the business database and no extra condition.
                // The table prefix comes from the WaterUseTablePrefix app setting, and a missing
                // setting fails IsName there.
                return StatisticWaterUseMonthData(string.Join(",", users), start.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"),
                    System.Configuration.ConfigurationManager.AppSettings["WaterUseTablePrefix"], null, null);
            }
            catch (Exception e)
            {
                var results = new Results<object>();
                results.say = new Status("-2", e.Message);
                return Json(results);
            }
        }

        public Message GetWaterByRangePost(string mapServerName, string layerId, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return GetWaterByRange(mapServerName, layerId, form["relationshipTableName"], form["geometry"], form["startYear"], form["startMonth"], form["endYear"], form["endMonth"], form["keyField"]);
        }

        #endregion

        #region 附属数据查询

        public Message AuxDataQuery(string mapServerName, string geometryType, string geometry, string auxTblName, string devName, string devAttCon, string auxAttCon)
        {
            try
            {
                // The GIS server's text result is passed through as-is inside the success object.
                string result = AuxClient(mapServerName).AuxDataQuery(mapServerName, geometryType, ToGeometry(geometryType, geometry), auxTblName, devName, devAttCon, auxAttCon);
                return Json(new { success = true, message = "", result = result });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message AuxDataQueryPost(string mapServerName, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return AuxDataQuery(mapServerName, form["geometryType"], form["geometry"], form["auxTblName"], form["devName"], form["devAttCon"], form["auxAttCon"]);
        }

        /// <summary>
        /// 范围内各附属表（逗号分隔）在各关联图层上的记录数，content 为记录编号
        /// </summary>
        public Message QueryCount(string mapServerName, string geometryType, string geometry, string auxTblNames)
        {
            try
            {
                MapServiceInfo mapServiceInfo;
                QueryOperClient client = QueryClient(mapServerName, out mapServiceInfo);
                Geometry queryGeometry = ToGeometry(geometryType, geometry);
                var list = new List<AuxDataQueryResult>();
                // Each table name is paired with every layer that has a relationship to it.
                // "T1,T2", with T1 linked on two layers, gives two entries for T1.
                foreach (string auxTblName in (auxTblNames ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    foreach (LayerDetails layer in mapServiceInfo.GetAllLayerDetails())
                    {
                        if (layer == null || layer.relationships == null || !layer.relationships.Any(r => r.relationshipTableName == auxTblName))
                        {
                            continue;
                        }
                        // The auxiliary records inside the shape are found through each layer's
                        // relationship, with no attribute conditions.
                        List<long> ids = client.QueryAuxDataIDs(mapServiceInfo.mapName, layer.id, auxTblName, "", geometryType, queryGeometry, "", "") ?? new List<long>();
                        // The count is sent as text and the ids as one comma-separated string. A
                        // layer with no matches still gets an entry with "0".
                        list.Add(new AuxDataQueryResult { layerName = layer.name, count = ids.Count.ToString(), content = string.Join(",", ids) });
                    }
                }
                return Json(new { success = true, message = "", result = list });
            }
            catch (Exception e)
            {
                return Json(Fail(e.Message));
            }
        }

        public Message QueryCountPost(string mapServerName, Stream requestStream)
        {
            var form = ReadForm(requestStream);
            return QueryCount(mapServerName, form["geometryType"], form["geometry"], form["auxTblNames"]);
        }

        #endregion

        #region ----审核相关------

        /// <summary>
        /// 附属数据编辑记录（CIV_AUXEDIT_RECORD），AUDITSTATE 0 未审核，1 已审核
        /// </summary>
        private static Results<AuxEditEntity> AuxEditRecords(int auditState, string layerId, string featureOID, string auxTableName, string auxRecordOID, string operateType)
        {
            var results = new Results<AuxEditEntity>();
            var paras = new List<SqlParameter> { new SqlParameter("@auditState", auditState) };
            string sql = "select * from CIV_AUXEDIT_RECORD where AUDITSTATE=@auditState";
            // Each pair holds a column name and a request value. The name also becomes the
            // parameter name, so LAYERID adds "and LAYERID=@LAYERID".
            var filters = new[] { new[] { "LAYERID", layerId }, new[] { "FEATUREOID", featureOID }, new[] { "AUXRECORDOID", auxRecordOID }, new[] { "OPERATETYPE", operateType } };
            foreach (string[] filter in filters)
            {
                // Blank values add no filter.
                if (string.IsNullOrWhiteSpace(filter[1]))
                {
                    continue;
                }
                int value;
                // A value that is not an integer rejects the whole query with "-1", and the reply
                // names that column.
                if (!int.TryParse(filter[1], out value))
                {
                    results.say = new Status("-1", filter[0] + "无效");
                    return results;
                }
                sql += " and " + filter[0] + "=@" + filter[0];
                paras.Add(new SqlParameter("@" + filter[0], value));
            }
            // The table name is compared as text, so it is the only filter not parsed as a number.
            if (!string.IsNullOrWhiteSpace(auxTableName))
            {
                sql += " and AUXTABLENAME=@auxTableName";
                paras.Add(new SqlParameter("@auxTableName", auxTableName));
            }
            string err;
            // Records come newest first, and ID breaks ties between equal times.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by OPERATETIME desc, ID desc", paras.ToArray(), out err);
            if (!string.IsNullOrEmpty(err))
            {
                results.say = new Status("-2", err);
                return results;
            }
            foreach (DataRow row in dt.Rows)
            {
                results.getMe.Add(new AuxEditEntity
                {
                    id = DBTool.ToInt(row["ID"]),
                    layerId = DBTool.ToInt(row["LAYERID"]),
                    layerName = row["LAYERNAME"].ToString(),
                    featureOID = DBTool.ToInt(row["FEATUREOID"]),
                    auxName = row["AUXNAME"].ToString(),
                    featureAttr = row["FEATUREATTR"].ToString(),
                    featureKeyFieldName = row["FEATUREKEYFIELDNAME"].ToString(),
                    featureKeyFieldValue = row["FEATUREKEYFIELDVALUE"].ToString(),
                    auxTableName = row["AUXTABLENAME"].ToString(),
                    auxRecordOID = DBTool.ToInt(row["AUXRECORDOID"]),
                    oldValue = row["OLDVALUE"].ToString(),
                    newValue = row["NEWVALUE"].ToString(),
                    operateType = DBTool.ToInt(row["OPERATETYPE"]),
                    operatePerson = row["OPERATEPERSON"].ToString(),
                    operateTime = DBTool.ToDateString(row["OPERATETIME"], "yyyy-MM-dd HH:mm:ss")
                });
            }
            results.totalRcdNum = results.getMe.Count;
            return results;
        }

        public Results<AuxEditEntity> GetUnAuditAuxEditRecord(string layerId, string featureOID, string auxTableName, string auxRecordOID)
        {
            // Unaudited records can be narrowed by auxiliary record OID, but not by operation
            // type.
            return AuxEditRecords(0, layerId, featureOID, auxTableName, auxRecordOID, null);
        }

        public Results<AuxEditEntity> GetAuditedAuxEditRecord(string layerId, string featureOID, string auxTableName, string operateType)
        {
            // operateType is checked against AuxEditEntity's allowed types before the query.
            // Unaudited queries skip this check.
            if (!string.IsNullOrWhiteSpace(operateType))
            {
                int type;
                if (!int.TryParse(operateType, out type) || !AuxEditEntity.IsValidOperateType(type))
                {
                    var results = new Results<AuxEditEntity>();
                    results.say = new Status("-1", "operateType无效");
                    return results;
                }
            }
            // Audited records can be narrowed by operation type, but not by auxiliary record OID.
            return AuxEditRecords(1, layerId, featureOID, auxTableName, null, operateType);
        }

        /// <summary>
        /// 上报一条附属数据编辑，待审核
        /// </summary>
        public Status ReportAuxEditRecord(AuxEditEntity auxEditEntity)
        {
            // Entities that are null or fail IsValid are refused before any insert.
            if (auxEditEntity == null || !auxEditEntity.IsValid())
            {
                return new Status("-1", "编辑记录不完整");
            }
            DateTime operateTime;
            // A missing or unparsable operation time is replaced with the server's current time,
            // not refused.
            if (!DateTime.TryParse(auxEditEntity.operateTime, out operateTime))
            {
                operateTime = DateTime.Now;
            }
            string err;
            // AUDITSTATE is written as 0, so each reported edit shows up in
            // GetUnAuditAuxEditRecord until its state is changed.
            DataBaseHelper.ExecuteNonQuery("insert into CIV_AUXEDIT_RECORD(LAYERID,LAYERNAME,FEATUREOID,AUXNAME,FEATUREATTR,FEATUREKEYFIELDNAME,FEATUREKEYFIELDVALUE,AUXTABLENAME,AUXRECORDOID,OLDVALUE,NEWVALUE,OPERATETYPE,OPERATEPERSON,OPERATETIME,AUDITSTATE) " +
                "values(@layerId,@layerName,@featureOID,@auxName,@featureAttr,@featureKeyFieldName,@featureKeyFieldValue,@auxTableName,@auxRecordOID,@oldValue,@newValue,@operateType,@operatePerson,@operateTime,0)",
                new[]
                {
                    new SqlParameter("@layerId", auxEditEntity.layerId), new SqlParameter("@layerName", auxEditEntity.layerName), new SqlParameter("@featureOID", auxEditEntity.featureOID),
                    new SqlParameter("@auxName", auxEditEntity.auxName), new SqlParameter("@featureAttr", auxEditEntity.featureAttr),
                    new SqlParameter("@featureKeyFieldName", auxEditEntity.featureKeyFieldName), new SqlParameter("@featureKeyFieldValue", auxEditEntity.featureKeyFieldValue),
                    new SqlParameter("@auxTableName", auxEditEntity.auxTableName), new SqlParameter("@auxRecordOID", auxEditEntity.auxRecordOID),
                    new SqlParameter("@oldValue", auxEditEntity.oldValue), new SqlParameter("@newValue", auxEditEntity.newValue), new SqlParameter("@operateType", auxEditEntity.operateType),
                    new SqlParameter("@operatePerson", auxEditEntity.operatePerson), new SqlParameter("@operateTime", operateTime)
                }, out err);
            if (!string.IsNullOrEmpty(err))
            {
                // The database error text goes back with status "-2". A successful insert returns
                // the parameterless Status.
                return new Status("-2", err);
            }
            return new Status();
        }

        #endregion
    }
}
