/*
 * Sends outage notices through an HTTP messaging service and runs a pipe-burst analysis on a map
 * service. SendMessage first calls Gettoken, which reads client credentials from the 短信请求配置
 * dictionary group, posts a SHA-256 digest of them and returns an access token. SendMessage then
 * puts that token in a request header, builds a template message from the outage fields and the
 * recipient list, and posts it. SquibAnalysis turns each clicked point into a layer-and-object key
 * through MapIdentifyPoint and hands the joined keys to GetSquibAnalysisResult, which forwards
 * them by GET to a separately configured analysis endpoint. The messaging methods report failure
 * as status code EX1001 with a message, while the analysis methods log and throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using CityServer.LogManager;
using System.Text;
using System.Security.Cryptography;
using System.ServiceModel.Web;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CityServer.SOLDAFEN
{

    /// <summary>
    /// Has no fields, so calls share no state. Each call reads its configuration from the data
    /// dictionary again, so a changed dictionary entry takes effect on the next call.
    /// </summary>
    public class GisManageOper
    {
        /// <summary>
        /// 对外接口，发送短信
        /// </summary>
        /// <param name="userInfos">接收人信息数组</param>
        /// <param name="stopType">停水类型</param>
        /// <param name="branch">供水分公司</param>
        /// <param name="stopPosition">停水位置</param>
        /// <param name="stopReason">停水原因</param>
        /// <param name="stopTime">停水时间</param>
        /// <param name="stopRange">停水范围</param>
        /// <param name="repairTime">预计恢复时间</param>
        /// <param name="sendTime">发送时间，为空时则为当前时间</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">返回信息</param>
        public void SendMessage(string userInfos, string stopType, string branch, string stopPosition, string stopReason
            , string stopTime, string stopRange, string repairTime, string sendTime, out string statusCode, out string errMsg)
        {
            // "0000" means success. It is replaced by the Gettoken result and later by EX1001 on
            // any send failure.
            statusCode = "0000";
            errMsg = "";
            string postURL = "";
            string sResult = "";
            //消息中台地址(IP:端口)
            string tidings_url = "";
            // The service takes a JSON array of messages, so the single message is wrapped in a
            // list before it is serialized.
            List<MessageParams> messageParamsInfo = new List<MessageParams>();
            //短信请求参数对象
            MessageParams pMessage = new MessageParams();
            // If no token is obtained, the method returns at once and passes Gettoken's status
            // code and message straight to the caller.
            string token = Gettoken(out statusCode, out errMsg);
            if (statusCode != "0000")
            {
                return;
            }

            //获取短信模板
            List<CityWorkFlow.Entity.DataDict> templateLi = WorkFlowSupport.getDataDict("短信模板配置");

            // Uses the same dictionary group as Gettoken but reads a different entry, tidings_IP,
            // so the push host can differ from the token host. If several entries match, the last
            // one wins.
            List<CityWorkFlow.Entity.DataDict> tidingsLi = WorkFlowSupport.getDataDict("短信请求配置");
            foreach (CityWorkFlow.Entity.DataDict item in tidingsLi)
            {
                if (item.NODENAME == "tidings_IP")
                {
                    tidings_url = item.NODEVALUE;
                }
            }
            //消息中台发送地址
            postURL = "http://" + tidings_url + "/msg-api/push";
            HttpWebRequest httpWebRequest = WebRequest.Create(postURL) as HttpWebRequest;
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "POST";
            httpWebRequest.Headers.Add("messageToken", token); //添加 token到请求头
            //发送时间不为空则使用传入的时间，否则为0即发送当前时间
            if (!string.IsNullOrEmpty(sendTime))
            {
                // The milliseconds are counted from 08:00 on 1 Jan 1970. For example, a sendTime
                // of "1970-01-01 09:00:00" gives 3600000. A value that Convert.ToDateTime cannot
                // parse throws here, outside the try block.
                DateTime baseTime = new DateTime(1970, 1, 1, 8, 0, 0);
                long ticks = Convert.ToInt64(Convert.ToDateTime(sendTime).Subtract(baseTime).TotalMilliseconds);

                pMessage.sendTime = ticks;
            }
            else
            {
                // Zero tells the service to send immediately.
                pMessage.sendTime = 0;
            }
            // Requests delivery on two channels, given as one comma-separated value.
            pMessage.push = "sms,wx";
            // The template is chosen by matching the dictionary entry name to stopType. If nothing
            // matches, templateId keeps its default value. If several entries match, the last one
            // wins.
            foreach (CityWorkFlow.Entity.DataDict item in templateLi)
            {
                if (item.NODENAME == stopType)
                {
                    pMessage.templateId = item.NODEVALUE;
                }
            }
            pMessage.@params.stopType = stopType;
            pMessage.@params.branch = branch;
            pMessage.@params.stopPosition = stopPosition;
            pMessage.@params.stopReason = stopReason;
            pMessage.@params.stopTime = stopTime;
            pMessage.@params.stopRange = stopRange;
            pMessage.@params.repairTime = repairTime;
            // userInfos must be a comma-separated list of userno-phone pairs. For example,
            // "u1-p1,u2-p2" adds u1 and u2 to userno and p1 and p2 to phone, in matching order. An
            // entry with no '-' has no index 1 and throws.
            string[] StrArrUserrs = userInfos.Split(',');
            for (int i = 0; i < StrArrUserrs.Length; i++)
            {
                pMessage.users.userno.Add(StrArrUserrs[i].Split('-')[0]);
                pMessage.users.phone.Add(StrArrUserrs[i].Split('-')[1]);
            }
            // The request payload is logged before sending, including every phone number.
            messageParamsInfo.Add(pMessage);
            LogManager.Logger.Append(DateTime.Now, "CityServer.SOLDAFEN", "SendMessage", 0, "发送短信", "URL:" + postURL + "，参数：" + JsonConvert.SerializeObject(messageParamsInfo), "");

            // Serialization happens a second time here, so the logged JSON and the sent JSON are
            // produced separately from the same object.
            try
            {
                byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageParamsInfo));
                httpWebRequest.ContentLength = requestBytes.Length;
                using (Stream requestStream = httpWebRequest.GetRequestStream())//创建请求
                {
                    requestStream.Write(requestBytes, 0, requestBytes.Length);
                    requestStream.Close();
                }
                //发送
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream responseStream = httpWebResponse.GetResponseStream();

                using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
                {
                    sResult = streamReader.ReadToEnd();
                }
                // A code of 0 from the service means accepted. Any other code is reported together
                // with the service's own msg text.
                MessageResult msg = JsonConvert.DeserializeObject<MessageResult>(sResult);
                if (msg.code != 0)
                {
                    statusCode = "EX1001";
                    errMsg = "短信发送失败，第三方短信平台接口报错：" + msg.msg;
                    return;
                }
            }
            catch (Exception ex)
            {
                // This catch covers network errors, non-success HTTP statuses (GetResponse throws
                // on these) and responses that are not valid JSON.
                statusCode = "EX1001";
                errMsg = "短信发送失败，发送请求过程中遇到错误：" + ex.Message;
            }
        }

        /// <summary>
        /// 对外接口，获取token
        /// </summary>
        public string Gettoken(out string statusCode, out string errMsg)
        {
            // Returns the token text on success. On every failure path it returns an empty string
            // and sets statusCode to EX1001.
            statusCode = "0000";
            errMsg = "";
            string ip = ""; //发送短信ip地址
            string clientId = ""; //请求短信接口 客户端 id
            string clientSecret = ""; //请求短信接口客户端secret
            string postURL = ""; //消息中台地址(IP:端口)获取token
            string sResult = "";
            //短信请求参数对象
            TokenParams pmessageParams = new TokenParams();
            //获取消息中台配置
            List<CityWorkFlow.Entity.DataDict> li = WorkFlowSupport.getDataDict("短信请求配置");

            // Picks up the three credential entries by name. A later duplicate entry overwrites an
            // earlier one.
            foreach (CityWorkFlow.Entity.DataDict item in li)
            {
                if (item.NODENAME == "IP")
                {
                    ip = item.NODEVALUE;
                }
                if (item.NODENAME == "client_id")
                {
                    clientId = item.NODEVALUE;
                }
                if (item.NODENAME == "client_secret")
                {
                    clientSecret = item.NODEVALUE;
                }
            }
            //判断传入参数
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(clientSecret))
            {
                // Returns before any network call when configuration is incomplete.
                statusCode = "EX1001";
                errMsg = "请检查短信请求配置";
                return "";
            }

            // The IP entry is expected to hold host:port, just like tidings_IP.
            postURL = "http://" + ip + "/msg-api/oauth/accessToken";
            HttpWebRequest httpWebRequest = WebRequest.Create(postURL) as HttpWebRequest;
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "POST";

            pmessageParams.clientId = clientId;
            // The secret field is not sent as plain text. It carries the SHA-256 hex digest of
            // "clientId$clientSecret". For example, id "a" and secret "b" send the digest of
            // "a$b".
            pmessageParams.clientSecret = SHA256EncryptString(clientId + "$" + clientSecret);
            try
            {
                byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(pmessageParams));
                httpWebRequest.ContentLength = requestBytes.Length;
                using (Stream requestStream = httpWebRequest.GetRequestStream())//创建请求
                {
                    requestStream.Write(requestBytes, 0, requestBytes.Length);
                    requestStream.Close();
                }
                //发送
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream responseStream = httpWebResponse.GetResponseStream();

                using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
                {
                    sResult = streamReader.ReadToEnd();
                }
                // A failed response is logged with the raw body and clientId, but not the secret.
                TokenResult msg = JsonConvert.DeserializeObject<TokenResult>(sResult);
                if (!msg.success)
                {
                    LogManager.Logger.Append(DateTime.Now, "CityServer.SOLDAFEN", "Gettoken", 0, "获取token", "URL:" + postURL + "，参数：clientId=" + pmessageParams.clientId + ",结果：" + sResult, "");
                    statusCode = "EX1001";
                    errMsg = "获取 token 失败，请检查第三方接口";
                    return "";
                }
                // Assumes that a successful response always has a data object.
                return msg.data.token;

            }
            catch (Exception ex)
            {
                // Only the exception text is returned here, with no prefix, unlike SendMessage.
                statusCode = "EX1001";
                errMsg = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// sha256 加密字符串
        /// </summary>
        public string SHA256EncryptString(string data)
        {
            // The input is hashed as UTF-8 bytes, so non-ASCII text gives a different digest than
            // the same text in another encoding.
            byte[] bytes = Encoding.UTF8.GetBytes(data);

            byte[] hash = SHA256.Create().ComputeHash(bytes);


            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Each of the 32 digest bytes becomes two lowercase hex digits, giving 64
                // characters.
                builder.Append(hash[i].ToString("x2"));
            }


            return builder.ToString();

        }

        /// <summary>
        /// 爆管分析（全部|部分关闭）
        /// </summary>
        public System.ServiceModel.Channels.Message SquibAnalysis(string mapServerName, string geometryType, string geometry, string mapExtent,
            string imageDisplay, int tolerance, int sr,string valveNods,int isOpenFlg)
        {

            //查询服务
            var mapInfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            try
            {
                // Builds a layer filter naming every layer of the service, for example
                // "show:0,1,2". layerDic maps each id to its name for the analysis service. A
                // duplicate layer id would throw on Add.
                string strInfo = "show:";
                Dictionary<string, string> layerDic = new Dictionary<string, string>();

                foreach (var layer in mapInfo.layers)
                {
                    string layerId = layer.id.ToString();
                    string layerName = layer.name;
                    strInfo = strInfo + layerId + ",";
                    layerDic.Add(layerId, layerName);
                }
                strInfo = strInfo.TrimEnd(',');

                // Several clicked points are separated by '|'. Each point is queried on its own
                // against all layers.
                string[] arr = geometry.Split('|');
                string valveKeys = "";
                foreach (string geom in arr)
                {
                    Peldavia.MapGISCitySvr.Lawer.Map.FILTER_CON fCon = new Peldavia.MapGISCitySvr.Lawer.Map.FILTER_CON(mapServerName.ToLower(), strInfo, geometryType, geom, mapExtent,
                    imageDisplay, tolerance, sr, true, "json");

                    // Returns null when the query request fails or the server reports no result.
                    // That case aborts the whole analysis.
                    Peldavia.MapGISCitySvr.Lawer.Map.SnapResult sResult = MapIdentifyPoint(fCon);
                    if (sResult == null)
                    {
                        LogManager.Logger.Append(System.DateTime.Now, "爆管分析失败", "SquibAnalysis", 1, "点击查询失败", "错误信息：" + "选取的分析点无效" + Newtonsoft.Json.JsonConvert.SerializeObject(sResult), CityServer.Lawer.DBTool.GetClientIP());
                        throw new Exception("选取的分析点无效");
                    }
                    // Uses only the first hit. It adds "LayerID,OID|", so two points give, for
                    // example, "3,15|3,22|".
                    valveKeys = valveKeys + sResult.results[0].attributes.Atts["LayerID"] + "," + sResult.results[0].attributes.Atts["OID"] + "|";
                }
                // Removes the trailing '|'. Because geometry.Split always returns at least one
                // element, valveKeys is never empty here.
                valveKeys = valveKeys.Remove(valveKeys.Length - 1);
                // Returns the analysis service text as it was received, as a JSON HTTP response of
                // the current WCF call.
                return WebOperationContext.Current.CreateTextResponse(GetSquibAnalysisResult(mapServerName, valveKeys, valveNods, isOpenFlg, layerDic), "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                // Both the invalid-point exception and downstream errors are logged here and
                // rethrown with a prefix. The invalid-point case is therefore logged twice.
                LogManager.Logger.Append(System.DateTime.Now, "爆管分析失败", "SquibAnalysis", 1, "点击查询失败", "错误信息：" + ex.Message, CityServer.Lawer.DBTool.GetClientIP());
                throw new Exception("爆管分析失败:" + ex.Message);
            }
        }
        /// <summary>
        /// 点要素空间查询
        /// </summary>
        /// <param name="filterCon">查询条件</param>
        /// <returns>查询结果</returns>
        public Peldavia.MapGISCitySvr.Lawer.Map.SnapResult MapIdentifyPoint(Peldavia.MapGISCitySvr.Lawer.Map.FILTER_CON filterCon)
        {
            // These system fields are passed to DataTable2Dictionary together with the layer's own
            // fields when attributes are built.
            string[] fieldNams = new string[]{"LayerID", 
                                                   "OID",
                                                   "ElemID",
                                                   "MediaFlag",
                                                   "AuxFlag",
                                                   "CompletedPicFlag"};

            // Only identify-type conditions with a Point geometry are accepted. Anything else is
            // rejected as a FaultException before any server call.
            if (filterCon == null || filterCon.ConType != Peldavia.MapGISCitySvr.Lawer.Map.FILTER_CON.FilterConEnum.IDENTIFY.ToString())
                throw new FaultException("查询条件非法");
            if (filterCon.GeomCon.GeometryType != "Point")
                throw new FaultException("点击查询传入参数非法");
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfo111 = SvrTool.GetMapInfo(filterCon.ServerName);
            if (mapInfo111 == null)
                throw new FaultException("服务不存在");

            CityServer.Lawer.GISServerK9.GISServerClientV2.GisSeverClient client = new CityServer.Lawer.GISServerK9.GISServerClientV2.GisSeverClient();
            // The client connects using the data source DSN, with Aux1 parsed as an integer. A
            // non-numeric Aux1 throws.
            client.InitWebSvr(mapInfo111.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo111.LayersInfo.MapDataSource.Aux1), "", false);

            CityServer.Lawer.GISServerK9.supportClasses.QueryOper.PwPntQueryOpr bQuOpr = new CityServer.Lawer.GISServerK9.supportClasses.QueryOper.PwPntQueryOpr();
            // Aux2 of the data source names the map that the point query runs against.
            bQuOpr.mapName = mapInfo111.LayersInfo.MapDataSource.Aux2;
            bQuOpr.opName = "GVP_QueryOper.PntQuerOpr";

            CityServer.Lawer.GISServerK9.supportClasses.D_Dot pDot = new CityServer.Lawer.GISServerK9.supportClasses.D_Dot();
            MapPoint mp = filterCon.GeomCon.Geom as MapPoint;
            pDot.x = mp.X;
            pDot.y = mp.Y;
            bQuOpr.pntDot = pDot;

            Envelope me = new Envelope();
            me = filterCon.GeomCon.MapExtent;
            Peldavia.MapGISCitySvr.Lawer.Map.Screen ms = new Peldavia.MapGISCitySvr.Lawer.Map.Screen();
            ms = filterCon.GeomCon.ImageDisplay;
            // dScale is map units per pixel, taking the larger of the two axes. For example, an
            // extent of 1000 by 800 units on a 500 by 500 image gives max(2, 1.6) = 2, and the
            // server receives 1/2 = 0.5.
            double dScale = Math.Max((me.XMax - me.XMin) / ms.Width, (me.YMax - me.YMin) / ms.Height);
            bQuOpr.dScale = 1 / dScale;

            CityServer.Lawer.GISServerK9.supportClasses.D_Rect bRect = new CityServer.Lawer.GISServerK9.supportClasses.D_Rect();
            // The search box reaches Tolerance pixels around the point in each direction. With
            // dScale 2 and a tolerance of 5, the box spans 10 map units on each side of the click.
            bRect.xmin = mp.X - double.Parse((dScale * filterCon.GeomCon.Tolerance).ToString());
            bRect.xmax = mp.X + double.Parse((dScale * filterCon.GeomCon.Tolerance).ToString());
            bRect.ymin = mp.Y - double.Parse((dScale * filterCon.GeomCon.Tolerance).ToString());
            bRect.ymax = mp.Y + double.Parse((dScale * filterCon.GeomCon.Tolerance).ToString());
            bQuOpr.box = bRect;

            // Layer ids come from the "show:" filter, resolved against the service layers. Ids 3
            // and 7 become "3,7," here, and the trailing comma is then trimmed.
            List<int> layerIDs = new List<int>(filterCon.LayerCon.GetLayerIDs(SvrTool.GetMapInfo(filterCon.ServerName).LayersInfo));
            for (int i = 0; i < layerIDs.Count; i++)
            {
                bQuOpr.LayerIDs += layerIDs[i].ToString();
                bQuOpr.LayerIDs += ",";
            }
            if (bQuOpr.LayerIDs.Length > 0)
                bQuOpr.LayerIDs = bQuOpr.LayerIDs.Substring(0, bQuOpr.LayerIDs.Length - 1);
            System.Data.DataSet mes = new System.Data.DataSet();
            CityServer.Lawer.GISServerK9.GISServerClientV2.BaseResultInfo result;
            try
            {
                // Any transport failure is swallowed and reported as null. SquibAnalysis treats
                // that as an invalid point.
                result = client.SendRequest(bQuOpr);
            }
            catch
            {
                return null;
            }
            string strIDandCount = "";
            // The reply is decoded with the platform default encoding. It is split at the first
            // '#' into a comma header and an XML dataset.
            if (result.ErrFlag == 1)
            {
                result.ResultStr = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                // If '#' is missing, or is the very first character, the header stays empty. The
                // three-part check below then throws.
                int tempIndex = result.ResultStr.IndexOf("#");
                if (tempIndex > 0)
                {
                    strIDandCount = result.ResultStr.Substring(0, tempIndex);
                    result.ResultStr = result.ResultStr.Substring(tempIndex + 1);
                    Tools.GetDSFromXML(result.ResultStr, out mes);
                }

                //构造返回的结果集
                List<Peldavia.MapGISCitySvr.Lawer.Map.SnapResultItem> items = new List<Peldavia.MapGISCitySvr.Lawer.Map.SnapResultItem>();
                // The header must have exactly three comma parts, and the second one is the layer
                // id. For example, "a,12,b" selects layer 12.
                string[] objs = strIDandCount.Split(',');
                if (objs.Length != 3)
                    throw new FaultException("点击查询返回格式非法");

                Peldavia.MapGISCitySvr.Lawer.Map.SnapResultItem item = new Peldavia.MapGISCitySvr.Lawer.Map.SnapResultItem();
                // Layer metadata for the hit is taken from the service description, not from the
                // reply.
                Peldavia.MapGISCitySvr.Lawer.Map.FeatureLayer feaLayer = mapInfo111.GetFeatureLayerByID(Convert.ToInt32(objs[1]));
                item.layerId = objs[1];
                item.layerName = feaLayer.FeatureName;
                item.displayFieldName = feaLayer.DisplayField;
                item.geometryType = feaLayer.GeometryType;
                // Only the first row is used, so each point yields at most one feature.
                System.Data.DataTable dtTemp = mes.Tables[0].Copy();
                item.attributes.Atts = Tools.DataTable2Dictionary(dtTemp.Copy(), feaLayer.Fields, fieldNams);
                // The display field name is looked up in its escaped form, with $, & and !
                // replaced by the three replacement strings. The cell value is then converted back
                // to the plain characters.
                if (dtTemp.Columns.Contains(item.displayFieldName.Replace("$", "华丽的美元符号替换符").Replace("&", "华丽的邮件符号替换符").Replace("!", "华丽的惊叹号替换符")))
                {
                    string tempStr = item.displayFieldName.Replace("$", "华丽的美元符号替换符");
                    tempStr = tempStr.Replace("&", "华丽的邮件符号替换符");
                    tempStr = tempStr.Replace("!", "华丽的惊叹号替换符");
                    item.value = dtTemp.Rows[0][tempStr].ToString().Replace("华丽的美元符号替换符", "$");
                    item.value = item.value.Replace("华丽的邮件符号替换符", "&");
                    item.value = item.value.Replace("华丽的惊叹号替换符", "!");
                }

                // xyPoints uses ';' between coordinates, which is turned into ',' before parsing.
                // The spatial reference of the clicked point is used for the parsed geometry.
                if (dtTemp.Columns.Contains("xyPoints"))
                {
                    string geomStr = dtTemp.Rows[0]["xyPoints"].ToString();
                    geomStr = geomStr.Replace(";", ",");
                    if (!string.IsNullOrEmpty(geomStr))
                        item.GeomTry = Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom.StringToGeom(item.geometryType, geomStr, filterCon.GeomCon.Geom.SpatialReference.ReferenceID);
                }
                Peldavia.MapGISCitySvr.Lawer.Map.SnapResult pSnapResult = new Peldavia.MapGISCitySvr.Lawer.Map.SnapResult();
                items.Add(item);
                // Returns a single-item result. This fits how SquibAnalysis reads results[0].
                pSnapResult.results = items.ToArray();
                return pSnapResult;

            }
            // Reached when ErrFlag is not 1, meaning the server found nothing usable.
            return null;
        }
        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="strInfo">图层ID,要素ID|图层ID,要素ID</param>
        public string GetSquibAnalysisResult(string mapServerName, string strInfo, string valveNods, int isOpenFlg, Dictionary<string, string> layerDic)
        {

            // Last matching IP entry wins. A missing entry leaves the host empty, and the request
            // error is caught below.
            List<CityWorkFlow.Entity.DataDict> li = WorkFlowSupport.getDataDict("爆管分析IP配置");
            string ip = "";
            string retStr = "";
            foreach (CityWorkFlow.Entity.DataDict item in li)
            {
                if (item.NODENAME == "IP")
                {
                    ip = item.NODEVALUE;
                }
            }
            // Sends a GET with keys, valve nodes, flag and the layer-name map serialized as JSON.
            // All of these are inserted into the query string exactly as they are.
            string postURL = "http://" + ip + string.Format("/CityInterface/rest/Services/GPServer.svc/{0}/IncidentSX?strInfo={1}&valveNods={2}&isOpenFlg={3}&layerDic={4}", mapServerName, strInfo, valveNods, isOpenFlg, JsonConvert.SerializeObject(layerDic));

            try
            {
                System.Net.WebRequest wReq = System.Net.WebRequest.Create(postURL);
                // The request is authenticated with the process's default Windows credentials.
                wReq.Credentials = System.Net.CredentialCache.DefaultCredentials;
                System.Net.HttpWebResponse response;
                try
                {
                    response = (System.Net.HttpWebResponse)wReq.GetResponse();
                }
                catch (Exception ex)
                {
                    throw new Exception("请求爆管分析服务时遇到错误：" + ex.Message);
                }

                // Compares the status text rather than the numeric code. Any other text is turned
                // into an exception and logged like a request failure.
                if ("OK" == response.StatusDescription)
                {
                    System.IO.Stream s = response.GetResponseStream();

                    System.IO.StreamReader sr = new System.IO.StreamReader(s);
                    retStr = sr.ReadToEnd();
                    s.Close();
                    response.Close();
                    sr.Close();
                }
                else
                {
                    throw new Exception("请求爆管分析服务时遇到错误：response.StatusDescription不等于OK:" + response.StatusDescription);
                }
            }
            catch (Exception ex)
            {
                // Both the log entry and the rethrown message include the full request URL.
                LogManager.Logger.Append(System.DateTime.Now, "爆管分析", "GetSquibAnalysisResult", 1, "点击查询失败", "请求爆管分析服务时遇到错误,url=" + postURL + "：" + ex.Message, CityServer.Lawer.DBTool.GetClientIP());
                throw new Exception("请求爆管分析服务时遇到错误,url=" + postURL + "：" + ex.Message);
            }
            return retStr;

        }

    }

}
