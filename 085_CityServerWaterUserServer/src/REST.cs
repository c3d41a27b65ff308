/*
 * Exposes water-user (aux table) operations as a JSON web service. Each operation has a GET route
 * that takes query-string arguments and a POST twin that reads the same names from a form-encoded
 * body and delegates to the GET method. Every handler looks up the named map service, builds a
 * UserWaterOperClient for that service's GIS server address plus the caller's IP, makes one remote
 * call, and reshapes the returned DataSet, list or integer into a result object. No state is kept
 * between requests, and each call creates its own client. Exceptions never leave a handler: they
 * become success=false, with the exception text wherever the result type has a message member.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.AuxDataServer.supportClasses;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.WaterUserServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.WaterUserServer
{
    /// <summary>
    /// Declares the routes. Each GET route and its POST twin share one path, and the POST form uses
    /// the same parameter names as the GET query string.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 根据图层获取其上面有管线关系的空间数据
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="userTableName">管线名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getLayerDev?userTableName={userTableName}", ResponseFormat = WebMessageFormat.Json)]
        GetLayerDevResult GetLayerDevList(string mapServerName, string userTableName);


        /// <summary>
        /// 根据图层获取其上面有管线关系的空间数据
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/getLayerDev", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        GetLayerDevResult GetLayerDevListPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 根据设施OID查询未绑定的关联的属性
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerName">图层名</param>
        /// <param name="strAuxTblName">管线名称</param>
        /// <param name="whereStr">条件sql语句</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getNotLinkAuxDataUserInfoByDev?layerName={layerName}&strAuxTblName={strAuxTblName}&whereStr={whereStr}", ResponseFormat = WebMessageFormat.Json)]
        GetUserInfoResult GetNotLinkAuxDataUserInfoByDev(string mapServerName, string layerName, string strAuxTblName, string whereStr);

        /// <summary>
        /// 根据设施OID查询未绑定的关联的属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/getNotLinkAuxDataUserInfoByDev", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        GetUserInfoResult GetNotLinkAuxDataUserInfoByDevPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 根据管线OID列表查询未绑定的管线信息
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="strAuxTblName">管线名称</param>
        /// <param name="Objects">OID列表</param>
        /// <param name="auxDataFld">需要查询的字段，字符串用','分割</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getUnBindUserInfoByObjects?strAuxTblName={strAuxTblName}&Objects={Objects}&auxDataFld={auxDataFld}", ResponseFormat = WebMessageFormat.Json)]
        Message GetUnBindUserInfoByObjects(string mapServerName, string strAuxTblName, string Objects, string auxDataFld);
        /// <summary>
        /// 根据管线OID列表查询未绑定的管线信息
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/getUnBindUserInfoByObjects", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetUnBindUserInfoByObjectsPost(string mapServerName, Stream requestStream);
        /// <summary>
        /// 根据设施OID查询绑定的关联的属性
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerName">图层名</param>
        /// <param name="devOid">设施OID</param>
        /// <param name="strAuxTblName">管线名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getBindUserInfoByOneDev?layerName={layerName}&devOid={devOid}&strAuxTblName={strAuxTblName}&auxdataFlds={auxdataFlds}", ResponseFormat = WebMessageFormat.Json)]
        Message GetBindUserInfoByOneDev(string mapServerName, string layerName, string devOid, string strAuxTblName, string auxdataFlds);

        /// <summary>
        /// 根据设施OID查询绑定的关联的属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/getBindUserInfoByOneDev", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetBindUserInfoByOneDevPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 获取用户信息表结构
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="strAuxTblName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getUserWaterTblStruct?strAuxTblName={strAuxTblName}", ResponseFormat = WebMessageFormat.Json)]
        Message GetUserWaterTblStruct(string mapServerName,string strAuxTblName);
        /// <summary>
        /// 获取用户信息表结构
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/getUserWaterTblStruct", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetGetUserWaterTblStructPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Takes a table name, a field name and strCon as query arguments and returns a raw
        /// Message, so the JSON body is written by the handler instead of by WCF.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getUserWaterFldValues?strAuxTblName={strAuxTblName}&strFldName={strFldName}&strCon={strCon}", ResponseFormat = WebMessageFormat.Json)]
        Message GetUserWaterFldValues(string mapServerName, string strAuxTblName, string strFldName, string strCon);

        /// <summary>
        /// POST twin of getUserWaterFldValues; the body is parsed as a form-encoded string using
        /// the same keys.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/getUserWaterFldValues", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetGetUserWaterFldValuesPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Links the aux record auxOID to the feature devOid on layerName; the response carries
        /// only a success flag.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/bindUserByOneDev?layerName={layerName}&devOid={devOid}&strAuxTblName={strAuxTblName}&auxOID={auxOID}", ResponseFormat = WebMessageFormat.Json)]
        BindUserByOneDevResult BindUserByOneDev(string mapServerName, string layerName, string devOid, string strAuxTblName, string auxOID);

        /// <summary>
        /// POST twin of bindUserByOneDev, reading the same five keys from the form body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/bindUserByOneDev", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        BindUserByOneDevResult BindUserByOneDevPost(string mapServerName, Stream requestStream);


        /// <summary>
        /// Removes such a link; it takes the same arguments and returns the same result shape as
        /// bindUserByOneDev.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/removeBindAuxFromDev?layerName={layerName}&devOid={devOid}&strAuxTblName={strAuxTblName}&auxOID={auxOID}", ResponseFormat = WebMessageFormat.Json)]
        BindUserByOneDevResult RemoveBindAuxFromDev(string mapServerName, string layerName, string devOid, string strAuxTblName, string auxOID);

        /// <summary>
        /// POST twin of removeBindAuxFromDev; the form body may name the aux key either auxOID or
        /// aux0ID.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/removeBindAuxFromDev", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        BindUserByOneDevResult RemoveBindAuxFromDevPost(string mapServerName, Stream requestStream);
    }

    /// <summary>
    /// ConcurrencyMode.Multiple lets requests run in parallel on one instance. That works here
    /// because the class holds no fields and each method builds its own client.
    /// MaxItemsInObjectGraph raises the serializer's object count limit, so large typed results are
    /// not rejected.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST : IREST
    {
 

        /// <summary>
        /// 根据图层获取其上面有管线关系的空间数据
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="userTableName">管线名称</param>
        /// <returns></returns>
        public GetLayerDevResult GetLayerDevList(string mapServerName, string userTableName)
        {
            // The constructor leaves success=false and layerDevList empty, so the result is well
            // formed even if the first call throws.
            var GetLayerDevResult = new GetLayerDevResult();
            try
            {
                // Any failure from here on is caught below and reported through message. That
                // includes a null service info being dereferenced on the next statement.
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                // The client is aimed at the GIS server hosting this map service and is given the
                // caller's IP from ClientInfo.
                UserWaterOperClient userWaterOperClient = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(),
                    mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
                // Only the first table is read. It needs layerId and layerName columns; a missing
                // column throws and ends in the catch.
                DataSet ds = userWaterOperClient.GetLayerDevByUserWaterLst(mapServerName, userTableName);
                // A DataSet with no tables returns success=true with an empty list. A null DataSet
                // throws on this check and is reported as a failure.
                if (ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        LayerDev layerDev = new LayerDev();
                        // ToString turns a DBNull cell into an empty string, so null ids and names
                        // arrive as "" rather than null.
                        layerDev.layerId = ds.Tables[0].Rows[i]["layerId"].ToString();
                        layerDev.layerName = ds.Tables[0].Rows[i]["layerName"].ToString();
                        GetLayerDevResult.layerDevList.Add(layerDev);
                    }
                }
            }
            catch (Exception e)
            {
                // Rows added before the exception remain in layerDevList, so a failure response
                // can still carry a partial list.
                GetLayerDevResult.success = false;
                GetLayerDevResult.message = e.Message;
                return GetLayerDevResult;
            }
            GetLayerDevResult.success = true;
            return GetLayerDevResult;
        }

        /// <summary>
        /// 根据图层获取其上面有管线关系的空间数据
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public GetLayerDevResult GetLayerDevListPost(string mapServerName, Stream requestStream)
        {
            // The body is decoded with the system default code page before parsing. Disposing the
            // reader also disposes the request stream.
            using (var sw = new StreamReader(requestStream, Encoding.Default))
            {
                //post 的数据 为url方式格式化的数据
                var dataToPost = HttpUtility.ParseQueryString(sw.ReadToEnd());
                // A key missing from the form comes back as null and is passed on as a null
                // argument. Delegating keeps the GET and POST routes identical in behaviour.
                return GetLayerDevList(dataToPost["mapServerName"], dataToPost["userTableName"]);
            }
        }

        /// <summary>
        /// 根据设施OID查询未绑定的关联的属性
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerName">图层名</param>
        /// <param name="strAuxTblName">管线名称</param>
        /// <param name="whereStr">条件sql语句</param>
        /// <returns></returns>
        public GetUserInfoResult GetNotLinkAuxDataUserInfoByDev(string mapServerName,string layerName,string strAuxTblName,string whereStr)
        {
            // success stays false and objects stays an empty list unless the remote call returns
            // normally.
            var GetNotLinkAuxDataUserInfoByDevResult = new GetUserInfoResult();
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                UserWaterOperClient userWaterOperClient = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(),
                    mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
                // whereStr goes to the client unchanged. The OID list it returns replaces the
                // empty default, so a null return would serialize objects as null.
                List<long> objects = userWaterOperClient.GetNotLinkAuxDataUserInfoListByDev(mapServerName, layerName, strAuxTblName, whereStr);
                GetNotLinkAuxDataUserInfoByDevResult.objects = objects;
            }
            catch (Exception e)
            {
                GetNotLinkAuxDataUserInfoByDevResult.success = false;
                GetNotLinkAuxDataUserInfoByDevResult.message = e.Message;
                return GetNotLinkAuxDataUserInfoByDevResult;
            }
            GetNotLinkAuxDataUserInfoByDevResult.success = true;
            return GetNotLinkAuxDataUserInfoByDevResult;
        }


        /// <summary>
        /// POST twin: it reads mapServerName, layerName, strAuxTblName and whereStr from the form
        /// body and delegates to the GET handler.
        /// </summary>
        public GetUserInfoResult GetNotLinkAuxDataUserInfoByDevPost(string mapServerName, Stream requestStream)
        {
            using (var sw = new StreamReader(requestStream, Encoding.Default))
            {
                //post 的数据 为url方式格式化的数据
                var dataToPost = HttpUtility.ParseQueryString(sw.ReadToEnd());
                return GetNotLinkAuxDataUserInfoByDev(dataToPost["mapServerName"], dataToPost["layerName"], dataToPost["strAuxTblName"],dataToPost["whereStr"]);
            }
        }

        /// <summary>
        /// 根据管线OID列表查询未绑定的管线信息
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="strAuxTblName">管线名称</param>
        /// <param name="Objects">OID列表</param>
        /// <param name="auxDataFld">需要查询的字段，字符串用','分割</param>
        /// <returns></returns>
        public Message GetUnBindUserInfoByObjects(string mapServerName, string strAuxTblName, string Objects, string auxDataFld)
        {
            // These endpoints return a Message whose text is made by Json.NET. Json.NET writes
            // each attribute dictionary in attributesList as a JSON object, whereas the WCF JSON
            // serializer used by the typed endpoints writes dictionaries as key/value arrays.
            var GetUnBindUserInfoByObjectsResult = new GetUserInfoResult();
            var resultAttList = new List<object>();
            var fieldsList = new List<Field>();
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                UserWaterOperClient userWaterOperClient = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(),
                    mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
                // Objects and auxDataFld are forwarded as raw comma-separated strings, unsplit.
                DataSet ds  = userWaterOperClient.GetAuxAttByAuxIDs(mapServerName, strAuxTblName, Objects, auxDataFld);
                // With no data the constructor defaults are sent: success=false, an empty message
                // and empty lists.
                if (ds == null||ds.Tables.Count<1)
                {
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(GetUnBindUserInfoByObjectsResult), "application/json; charset=utf-8");
                }
                DataTable dt = ds.Tables[0];
                //拼接AuxFields信息
                foreach (DataColumn column in dt.Columns)
                {
                    // Fields are built from the returned columns, not from auxDataFld, so the
                    // schema follows whatever columns the server sends. Every field gets the same
                    // string type tag, and name and alias are both the column name.
                    Field field = new Field();
                    field.name = field.alias = column.ColumnName;
                    field.type = "civFieldTypeString";
                    // The comparison is case-sensitive. For example, columns OID, LayerID and Name
                    // give visible flags false, false and true, but a column named oid stays
                    // visible. Hidden columns still appear in each attribute row.
                    if (field.name=="OID"||field.name=="LayerID")
                    {
                        field.visible = false;
                    }
                    else
                    {
                            field.visible = true;
                    }
                    fieldsList.Add(field);
                }
                var attr = new Dictionary<string, object>();
                //转Attributes格式
                foreach (DataRow row in dt.Rows)
                {
                    // Each row is converted together with the full field list, and the result is
                    // cast to Dictionary<string, object>. Any other return type throws
                    // InvalidCastException and falls into the catch.
                    attr = (Dictionary<string, object>)GISServerK9ClientUtils.DataRow2Dictionary(row, fieldsList);
                    resultAttList.Add(attr);
                }
            }
            catch (Exception e)
            {
                // fields and attributesList are assigned only on the success path. A failure
                // part-way through therefore returns empty lists, and rows converted so far are
                // discarded.
                GetUnBindUserInfoByObjectsResult.success = false;
                GetUnBindUserInfoByObjectsResult.message = e.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(GetUnBindUserInfoByObjectsResult), "application/json; charset=utf-8");
            }
            // The schema and rows are attached together after every row converted, so a successful
            // response always pairs a complete field list with all its rows.
            GetUnBindUserInfoByObjectsResult.fields = fieldsList;
            GetUnBindUserInfoByObjectsResult.success = true;
            GetUnBindUserInfoByObjectsResult.attributesList = resultAttList;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(GetUnBindUserInfoByObjectsResult), "application/json; charset=utf-8");
        }


        /// <summary>
        /// POST twin: it reads mapServerName, strAuxTblName, Objects and auxDataFld from the form
        /// body and delegates to the GET handler.
        /// </summary>
        public Message GetUnBindUserInfoByObjectsPost(string mapServerName, Stream requestStream)
        {
            using (var sw = new StreamReader(requestStream, Encoding.Default))
            {
                //post 的数据 为url方式格式化的数据
                var dataToPost = HttpUtility.ParseQueryString(sw.ReadToEnd());
                return GetUnBindUserInfoByObjects(dataToPost["mapServerName"], dataToPost["strAuxTblName"], dataToPost["Objects"],dataToPost["auxDataFld"]);
            }
        }

        /// <summary>
        /// 根据设施OID查询绑定的关联的属性
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerName">图层名</param>
        /// <param name="devOid">设施OID</param>
        /// <param name="strAuxTblName">管线名称</param>
        /// <returns></returns>
        public Message GetBindUserInfoByOneDev(string mapServerName, string layerName, string devOid, string strAuxTblName,string auxdataFlds)
        {
            // This uses the same Json.NET Message path as GetUnBindUserInfoByObjects, so attribute
            // rows come out as JSON objects.
            var resultObject = new GetUserInfoResult();
            var resultAttList = new List<object>();
            var fieldsList = new List<Field>();
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                UserWaterOperClient userWaterOperClient = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(),
                    mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
                // auxdataFlds is forwarded to the client as one comma-separated string, and the
                // same string is split below to build the field list.
                var ds = userWaterOperClient.GetOneDevAuxInfo(mapServerName, layerName, devOid, strAuxTblName,auxdataFlds);
                // With no data the constructor defaults are sent: success=false, an empty message
                // and empty lists.
                if (ds == null || ds.Tables.Count < 1)
                {
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
                }
                // Fields come from the requested names, not from the DataSet columns. For example,
                // "Name,Addr" yields two visible string fields, Name then Addr. A null auxdataFlds
                // throws here and is reported through the catch.
                string[] auxFldArray = auxdataFlds.Split(',');
                //拼接AuxFields信息
                foreach (string fld in auxFldArray)
                {
                    Field field = new Field();
                    field.name =field.alias= fld;
                    field.type = "civFieldTypeString";
                    field.visible = true;
                    fieldsList.Add(field);
                }
                var table = ds.Tables[0];
                var attr = new Dictionary<string, object>();
                //转Attributes格式
                foreach (DataRow row in table.Rows)
                {
                    // The requested field list, not the table's own columns, is given to
                    // DataRow2Dictionary for every row.
                    attr = (Dictionary<string, object>)GISServerK9ClientUtils.DataRow2Dictionary(row, fieldsList);
                    resultAttList.Add(attr);
                }
            }
            catch (Exception e)
            {
                // Partial rows are dropped on failure, because fields and attributesList are only
                // set after the loop completes.
                resultObject.success = false;
                resultObject.message = e.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
            }
            resultObject.success = true;
            resultObject.fields = fieldsList;
            resultObject.attributesList = resultAttList;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 根据设施OID查询绑定的关联的属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message GetBindUserInfoByOneDevPost(string mapServerName, Stream requestStream)
        {
            // POST twin: it reads all five arguments, including auxdataFlds, from the form body.
            using (var sw = new StreamReader(requestStream, Encoding.Default))
            {
                //post 的数据 为url方式格式化的数据
                var dataToPost = HttpUtility.ParseQueryString(sw.ReadToEnd());
                return GetBindUserInfoByOneDev(dataToPost["mapServerName"], dataToPost["layerName"], dataToPost["devOid"], dataToPost["strAuxTblName"], dataToPost["auxdataFlds"]);
            }
        }

        /// <summary>
        /// 获取用户信息表结构
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="strAuxTblName"></param>
        /// <returns></returns>
        public Message GetUserWaterTblStruct(string mapServerName, string strAuxTblName)
        {
            // Only fields is filled for this endpoint; attributesList and objects stay empty in
            // the response.
            var resultObject = new GetUserInfoResult();
            var fieldsList = new List<Field>();
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                UserWaterOperClient userWaterOperClient = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(),
                    mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
                // Each row of the first table describes one field of the aux table, with fldName
                // and fldType columns.
                DataSet ds = userWaterOperClient.GetAuxTblStructOpr(mapServerName, strAuxTblName);
                if (ds == null || ds.Tables.Count < 1)
                {
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
                }

                // A missing fldName or fldType column throws and is reported through the catch
                // with the exception text.
                DataTable dt = ds.Tables[0];
                //拼接AuxFields信息
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    Field field = new Field();
                    // name and alias are both set to the stored field name; no separate alias is
                    // read.
                    field.name = field.alias = dt.Rows[j]["fldName"].ToString();
                    // The raw fldType text is mapped to a type tag by the client's
                    // returnFieldType. The other endpoints instead label every field with the
                    // fixed string tag.
                    field.type = userWaterOperClient.returnFieldType(dt.Rows[j]["fldType"].ToString());
                    field.visible = true;
                    fieldsList.Add(field);
                }
            }
            catch (Exception e)
            {
                resultObject.success = false;
                resultObject.message = e.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
            }
            resultObject.success = true;
            resultObject.fields = fieldsList;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
        }
        /// <summary>
        /// 获取用户信息表结构
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message GetGetUserWaterTblStructPost(string mapServerName, Stream requestStream)
        {
            // POST twin: it reads mapServerName and strAuxTblName from the form body.
            using (var sw = new StreamReader(requestStream, Encoding.Default))
            {
                //post 的数据 为url方式格式化的数据
                var dataToPost = HttpUtility.ParseQueryString(sw.ReadToEnd());
                return GetUserWaterTblStruct(dataToPost["mapServerName"], dataToPost["strAuxTblName"]);
            }
        }
        /// <summary>
        /// Fetches string values of strFldName in strAuxTblName, forwarding strCon unchanged, and
        /// writes them as fieldValues using Json.NET.
        /// </summary>
        public Message GetUserWaterFldValues(string mapServerName, string strAuxTblName, string strFldName, string strCon)
        {
            var resultObject = new AuxFieldValuesResult();
            // ds is declared outside the try so the values can be attached after it succeeds.
            string[] ds = null;
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                UserWaterOperClient userWaterOperClient = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(),
                    mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
                ds = userWaterOperClient.GetAuxDataFldValues(mapServerName, strAuxTblName, strFldName, strCon);
                // A null or empty array returns the defaults: success=false with fieldValues null.
                if (ds == null || ds.Length < 1)
                {
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
                }
            }
            catch (Exception e)
            {
                resultObject.success = false;
                resultObject.message = e.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
            }
            resultObject.success = true;
            // The array is sent as returned, in the client's order and with no duplicate removal
            // here.
            resultObject.fieldValues = ds;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resultObject), "application/json; charset=utf-8");
        }

        /// <summary>
        /// POST twin: it reads mapServerName, strAuxTblName, strFldName and strCon from the form
        /// body.
        /// </summary>
        public Message GetGetUserWaterFldValuesPost(string mapServerName, Stream requestStream)
        {
            using (var sw = new StreamReader(requestStream, Encoding.Default))
            {
                //post 的数据 为url方式格式化的数据
                var dataToPost = HttpUtility.ParseQueryString(sw.ReadToEnd());
                return GetUserWaterFldValues(dataToPost["mapServerName"], dataToPost["strAuxTblName"], dataToPost["strFldName"], dataToPost["strCon"]);
            }
        }

        /// <summary>
        /// The client returns an integer, and only 0 is read as failure.
        /// </summary>
        public BindUserByOneDevResult BindUserByOneDev(string mapServerName, string layerName, string devOid, string strAuxTblName, string auxOID)
        {
            var resultObject = new BindUserByOneDevResult();
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                UserWaterOperClient userWaterOperClient = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(),
                    mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
                // Convert.ToInt64 turns a null devOid into 0. It throws for text such as "12a" or
                // values beyond long range, and those exceptions land in the catch.
                long devOID = Convert.ToInt64(devOid);
                //绑定结果
                int bindResult = userWaterOperClient.BindUserByOneDev(mapServerName, layerName, devOID, strAuxTblName, auxOID);
                // For example, a return of 1 or -1 both count as success; only 0 sends
                // success=false.
                if (bindResult == 0)
                {
                    resultObject.success = false;
                    return resultObject;
                }
            }
            catch (Exception e)
            {
                // The result type has only a flag, so the exception text is dropped and the caller
                // sees just success=false.
                resultObject.success = false;
                return resultObject;
            }
            resultObject.success = true;
            return resultObject;
        }

        /// <summary>
        /// POST twin: it reads layerName, devOid, strAuxTblName and auxOID from the form body.
        /// </summary>
        public BindUserByOneDevResult BindUserByOneDevPost(string mapServerName, Stream requestStream)
        {
            using (var sw = new StreamReader(requestStream, Encoding.Default))
            {
                //post 的数据 为url方式格式化的数据
                var dataToPost = HttpUtility.ParseQueryString(sw.ReadToEnd());
                return BindUserByOneDev(dataToPost["mapServerName"], dataToPost["layerName"], dataToPost["devOid"], dataToPost["strAuxTblName"], dataToPost["auxOID"]);
            }
        }

        /// <summary>
        /// Removes the link between the feature and the aux record. The last argument is named
        /// aux0ID and goes to the client unchanged.
        /// </summary>
        public BindUserByOneDevResult RemoveBindAuxFromDev(string mapServerName, string layerName, string devOid, string strAuxTblName, string aux0ID)
        {
            var resultObject = new BindUserByOneDevResult();
            try
            {
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                UserWaterOperClient userWaterOperClient = new UserWaterOperClient(mapServiceInfo.GetGISServerIP(),
                    mapServiceInfo.GetGISServerPort(), ClientInfo.GetClientIP());
                // Same conversion as binding: a null devOid becomes 0, and non-numeric or
                // out-of-range text throws into the catch.
                long devOID = Convert.ToInt64(devOid);
                //解绑定结果
              int bindResult =  userWaterOperClient.RemoveBindAuxFromDev(mapServerName, layerName, devOID, strAuxTblName, aux0ID);
                // As with binding, only a return of exactly 0 counts as failure.
                if (bindResult == 0)
                {
                    resultObject.success = false;
                    return resultObject;
                }
            }
            catch (Exception e)
            {
                // The exception text is dropped because the result holds only the success flag.
                resultObject.success = false;
                return resultObject;
            }
            resultObject.success = true;
            return resultObject;
        }

        public BindUserByOneDevResult RemoveBindAuxFromDevPost(string mapServerName, Stream requestStream)
        {
            using (var sw = new StreamReader(requestStream, Encoding.Default))
            {
                //post 的数据 为url方式格式化的数据
                var dataToPost = HttpUtility.ParseQueryString(sw.ReadToEnd());
                // auxOID wins when present; otherwise the aux0ID key is used. For example, a body
                // with only aux0ID=7 still passes "7".
                return RemoveBindAuxFromDev(dataToPost["mapServerName"], dataToPost["layerName"], dataToPost["devOid"], dataToPost["strAuxTblName"], dataToPost["auxOID"] ?? dataToPost["aux0ID"]);
            }
        }

    }
}
