/*
 * Serves REST requests that batch-edit features on a named map service. Each working operation
 * runs inside Answer, which turns the object a job returns into a JSON response and any exception
 * into a JSON fault. Validation therefore reports failure by throwing. The Post variants read a
 * form-encoded body with PostParams and forward to the matching query-string method. Attribute and
 * parameter edits resolve the service by name, map the layer through LayerId, call EditOperClient
 * and pass its PwReturn through Done. Batch delete builds its own PwBatchDelOper request instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.FeatureServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.GISServerClientV2;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.EditOper;
using Newtonsoft.Json;

namespace CityServer.FeatureServer
{
    /// <summary>
    /// 要素服务：属性编辑的审核（ATTR_AUDIT，REST.Audit.cs），表格数据服务（CivTableData，REST.TableData.cs），
    /// 单位服务的批量编辑（GIS服务的 G_BatchEditAtt、G_ParamBrush、BatchDel）。
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class REST : IREST
    {
        #region 单位服务

        public Message UpdateAttBatch(string mapServerName, string layerId, string geometry, string fields, string fieldValues, string con, string Log, string encryption)
        {
            return Answer(() =>
            {
                // With encryption "1", con arrives as Base64 of URL-encoded UTF-8 text. It is
                // decoded before the SQL check, so the check sees the plain condition. An empty
                // con is passed on as it is.
                if ("1" == encryption && !string.IsNullOrEmpty(con))
                {
                    con = HttpUtility.UrlDecode(Encoding.UTF8.GetString(Convert.FromBase64String(con)));
                }
                if (!DBTool.ProcessSqlStr(con, ""))
                {
                    throw new Exception("查询条件不合法");
                }
                // Field and value counts are checked before any service lookup, so a mismatched
                // request never reaches the GIS service.
                CheckFieldValues(fields, fieldValues);
                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                EditOperClient client = new EditOperClient(mapServerName, ClientInfo.GetClientIP());
                return Done(client.G_BatchEditAtt(msi.mapName, LayerId(msi, layerId).id, geometry, fields, fieldValues, con));
            });
        }

        public Message UpdateAttBatchPost(string mapServerName, Stream requestStream)
        {
            // A key missing from the body gives null, which then goes through the same checks as
            // an absent query parameter.
            NameValueCollection p = PostParams(requestStream);
            return UpdateAttBatch(mapServerName, p["layerId"], p["geometry"], p["fields"], p["fieldValues"], p["con"], p["Log"], p["encryption"]);
        }

        public Message UpdateParamBatch(string mapServerName, string layerId, string oId, string geometry, string log)
        {
            return Answer(() =>
            {
                long oid;
                // A non-numeric reference OID such as "abc" is rejected here, before the map
                // service is looked up.
                if (!long.TryParse(oId, out oid))
                {
                    throw new Exception("参考要素OID无效：" + oId);
                }
                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                EditOperClient client = new EditOperClient(mapServerName, ClientInfo.GetClientIP());
                return Done(client.G_ParamBatchEdit(msi.mapName, LayerId(msi, layerId).id, oid, geometry));
            });
        }

        public Message UpdateParamBatchPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return UpdateParamBatch(mapServerName, p["layerId"], p["oId"], p["geometry"], p["log"]);
        }

        /// <summary>
        /// 批量删除管线节点：图层nLayerID中OID为strNodOIDs（逗号分隔）的要素，由GIS服务的BatchDel删除
        /// </summary>
        public Message BatchDeletePnt(string mapServerName, string nLayerID, string strNodOIDs)
        {
            return Answer(() =>
            {
                // For "12, 15,,7" the empty entry is dropped and each item is trimmed, giving [12,
                // 15, 7]. A non-numeric item makes long.Parse throw, and Answer returns that as a
                // JSON fault.
                List<long> oids = (strNodOIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => long.Parse(s.Trim())).ToList();
                if (oids.Count == 0)
                {
                    throw new Exception("没有要删除的节点");
                }
                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                GisSeverClient client = new GisSeverClient();
                client.InitWebSvr(msi.GetGISServerIP(), msi.GetGISServerPort(), "", false);
                PwBatchDelOper del = new PwBatchDelOper();
                del.opName = "GVP_EditOper.BatchDel";
                del.mapName = msi.mapName;
                // The request text is the layer id followed by the OIDs. For layer 3 and the OIDs
                // above it is "3,12,15,7".
                del.delDataInfo = LayerId(msi, nLayerID).id + "," + string.Join(",", oids);
                BaseResultInfo result = client.SendRequest(del);
                // Only ErrFlag 1 counts as success. The error text is ErrDisc, or RtnCode when
                // ErrDisc is null.
                if (result == null || result.ErrFlag != 1)
                {
                    throw new Exception(result == null ? "删除失败" : result.ErrDisc ?? result.RtnCode);
                }
                return new { success = true, msg = "删除成功" };
            });
        }

        // 以下各项：树中没有任何代码说明它们读写什么（GIS服务的操作名、参数与结果均无出处），答复501。
        public Message ExtendPointToLine(string mapServerName, string nodeLayerId, string nodeOID, string lineLayerID, string lineOID) { return NotWritten(); }
        /// <summary>
        /// These operations call NotWritten directly rather than through Answer, so the
        /// WebFaultException reaches WCF as an HTTP 501 instead of a JSON fault.
        /// </summary>
        public Message MergePoint(string mapServerName, string comDotLayerID0, string comDotOID0, string comDotLayerID1, string comDotOID1) { return NotWritten(); }
        public Message GetEmentIsNear(string mapServerName, string nLayerID0, string nOID0, string nLayerID1, string nOID1) { return NotWritten(); }
        public Message CatchDiscardNet(string mapServerName, string nLayerID, string nOIDs) { return NotWritten(); }
        public Message CancelDiscarded(string mapServerName, string nLayerID, string strOIDs) { return NotWritten(); }
        public Message GetLayerAttDefault(string mapServerName, string layerid) { return NotWritten(); }
        public Message CaliberMaterialQuery(string mapServerName, string queryGeometry, string layerIDList, string check) { return NotWritten(); }
        public Message ThreeLinksCheck(string mapServerName, string queryGeometry, string layerID) { return NotWritten(); }
        public Message ToPoErrorCheck(string mapServerName, string queryGeometry, string layerID) { return NotWritten(); }
        public Message CheckCaliberDot(string mapServerName, string queryGeometry, string layerID) { return NotWritten(); }
        public Message ToPoLinkCheck(string mapServerName, string queryGeometry, string layerID, string strLinkLevelList, string strAttCon) { return NotWritten(); }
        public Message BatchUpdatePipeAttr(string mapServerName, string pipName, string stateFld, string influential, string noInfluence) { return NotWritten(); }
        public Message UpdateTaskProperty(string mapServerName, string objectId, string newProperty) { return NotWritten(); }

        #endregion

        #region 公共

        private static Message NotWritten()
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        private static NameValueCollection PostParams(Stream requestStream)
        {
            // Disposing the reader also closes the request stream, so the body can be read only
            // once. ParseQueryString URL-decodes each value.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        private static Message Json(object result)
        {
            // This needs an active WebOperationContext, which exists only while a WCF web request
            // is being handled.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 作业的结果；作业拒绝或失败时为 {"error":{"message":...}}
        /// </summary>
        private static Message Answer(Func<object> job)
        {
            object result;
            try
            {
                // Every exception from the job is caught here, including parse errors and GIS
                // client failures. Only its Message reaches the client.
                result = job();
            }
            catch (Exception ex)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(ex.Message), "application/json; charset=utf-8");
            }
            return Json(result);
        }

        /// <summary>
        /// GIS服务编辑的结果：失败时抛出其错误
        /// </summary>
        private static object Done(PwReturn result)
        {
            // A null result is reported as an invalid edit range (only a rectangle or polygon is
            // allowed). Any non-null flag other than RIGHT_FLG fails with the service's own
            // errmsg.
            if (result == null)
            {
                throw new Exception("编辑范围只能是矩形或多边形");
            }
            if (result.flag != PwReturn.RIGHT_FLG)
            {
                throw new Exception(result.errmsg);
            }
            return new { success = true, msg = "编辑成功" };
        }

        private static LayerDetails LayerId(MapServiceInfo msi, string layerId)
        {
            int id;
            // A non-numeric id and an id the service lacks both give the same "layer does not
            // exist" error.
            LayerDetails layer = int.TryParse(layerId, out id) ? msi.GetLayerDetails(id) : null;
            if (layer == null)
            {
                throw new Exception("图层不存在：" + layerId);
            }
            return layer;
        }

        /// <summary>
        /// 字段名与字段值（均以逗号分隔）须一一对应
        /// </summary>
        private static void CheckFieldValues(string fieldNames, string values)
        {
            if (string.IsNullOrEmpty(fieldNames))
            {
                throw new Exception("字段名不能为空");
            }
            // Counts are compared on a plain comma split. "A,B" with "1,2" passes, while "A,B"
            // with a null value list splits to one empty entry and fails. "A" with null passes,
            // since both sides count one.
            if (fieldNames.Split(',').Length != (values ?? "").Split(',').Length)
            {
                throw new Exception("字段名与字段值个数不一致");
            }
        }

        #endregion
    }
}
