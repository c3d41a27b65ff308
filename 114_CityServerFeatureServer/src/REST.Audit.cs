/*
 * Every public operation has a ...Post twin that reads its arguments from the posted form through
 * PostParams and calls the plain method with them. New submissions go through AddRecord. Audits
 * first check the record's state with WaitingRecord and then close it with SetAudit, which also
 * stamps the audit time. The listing and statistics methods build their SQL with the nested
 * Filter, which always starts from the service name and adds a condition only for arguments that
 * are filled in. Geometry error attachments are kept on disk, in one folder per record id, not in
 * the database.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using CityServer.DataTypes;
using CityServer.FeatureServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.FeatureServer
{
    /// <summary>
    /// 属性编辑的审核：提交的属性编辑、几何错误与批量编辑记在 ATTR_AUDIT（ErrNotification 为审核人计其待审核数），
    /// 审核通过（已审核）时才写到地图要素上。有初审人的记录先为“未审核_初审”，初审（AuditPreUpdate）后为“未审核”。
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// These state texts are stored in 審核状态 and also pasted as literals into the filter and
        /// statistics SQL below, so changing one changes which rows count as waiting or audited.
        /// </summary>
        private const string WaitFirst = "未审核_初审";
        private const string Wait = "未审核";
        private const string Audited = "已审核";
        /// <summary>
        /// This value is both the 操作 stored for geometry error reports and the test
        /// AuditUpdateGeometry uses to tell them from attribute edits.
        /// </summary>
        private const string GeometryError = "几何错误";

        #region 属性编辑

        /// <summary>
        /// CheckFieldValues runs before anything is stored. The layer from LayerId supplies both
        /// the id and the name kept in the record. Nothing on the map changes here. With a first
        /// reviewer (chushen) the record starts in WaitFirst and must pass AuditPreUpdate before
        /// AuditUpdateAtt accepts it; without one it starts in Wait. The returned id is the new
        /// ATTR_AUDIT row.
        /// </summary>
        public Message UpdateAttByAudit(string mapServerName, string layerId, int objectId, string fieldNames, string oldValues, string newValues, string operName, string reporter, string auditor, string operAliasName, string reporterDepart, string identifier, string chushen, string reporterStation)
        {
            return Answer(() =>
            {
                CheckFieldValues(fieldNames, newValues);
                LayerDetails layer = LayerId(GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName), layerId);
                int id = AddRecord(new Dictionary<string, object>
                {
                    ["服务名"] = mapServerName, ["图层ID"] = layer.id, ["图层标识"] = layer.name, ["设备标识"] = objectId.ToString(), ["操作"] = operName,
                    ["属性字段"] = fieldNames, ["原值"] = oldValues, ["新值"] = newValues, ["提交人"] = reporter, ["审核人"] = auditor,
                    ["操作别名"] = operAliasName, ["提交部门"] = reporterDepart, ["部门简写"] = identifier, ["初审人"] = chushen, ["提交站点"] = reporterStation,
                    ["审核状态"] = string.IsNullOrEmpty(chushen) ? Wait : WaitFirst
                });
                return new { success = true, msg = "提交成功，等待审核", id = id };
            });
        }

        public Message UpdateAttByAuditPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            // objectId is converted with DBTool.ToInt here. Missing form fields arrive as null,
            // and AddRecord stores them as database nulls.
            return UpdateAttByAudit(mapServerName, layerId, DBTool.ToInt(p["objectId"]), p["fieldNames"], p["oldValues"], p["newValues"], p["operName"], p["reporter"], p["auditor"],
                p["operAliasName"], p["reporterDepart"], p["identifier"], p["chushen"], p["reporterStation"]);
        }

        /// <summary>
        /// 待审核（未审核、未审核_初审）的属性编辑与几何错误
        /// </summary>
        public List<UpdateAttByAuditData> GetUpdateAttForAudit(string mapServerName, string auditor, string reporter, string starttime, string endtime, string operAliasName, string reporterDepart, string reporttime, string layerName, string chushen)
        {
            Filter filter = new Filter(mapServerName);
            // This clause carries no value, so Add keeps it as written. Both wait states are
            // listed, so records still awaiting first review appear in this list too.
            filter.Add("审核状态 in ('" + Wait + "','" + WaitFirst + "')", null);
            filter.Equal("审核人", auditor);
            filter.Equal("提交人", reporter);
            filter.Equal("操作别名", operAliasName);
            filter.Equal("提交部门", reporterDepart);
            filter.Equal("图层标识", layerName);
            filter.Equal("初审人", chushen);
            // starttime and endtime bound 提交时间 inclusively, and reporttime adds a whole-day
            // window. Date text that cannot be parsed fails the request with 400 Bad Request.
            filter.Between("提交时间", starttime, endtime);
            filter.Day("提交时间", reporttime);
            // Rows come back ordered by ID. Geometry error rows are included, with 几何类型, 几何范围 and
            // 描述 filled in and the attribute columns empty.
            return filter.Rows().Select(row => new UpdateAttByAuditData
            {
                id = DBTool.ToInt(row["ID"]),
                layerName = row["图层标识"].ToString(),
                layerId = DBTool.ToInt(row["图层ID"]),
                objectId = DBTool.ToInt(row["设备标识"]),
                operName = row["操作"].ToString(),
                fieldNames = row["属性字段"].ToString(),
                oldValues = row["原值"].ToString(),
                newValues = row["新值"].ToString(),
                reporter = row["提交人"].ToString(),
                reportTime = Time(row["提交时间"]),
                auditState = row["审核状态"].ToString(),
                jhlx = row["几何类型"].ToString(),
                jhfw = row["几何范围"].ToString(),
                errorDescription = row["描述"].ToString(),
                operAliasName = row["操作别名"].ToString(),
                reporterDepart = row["提交部门"].ToString()
            }).ToList();
        }

        public List<UpdateAttByAuditData> GetUpdateAttForAuditPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return GetUpdateAttForAudit(mapServerName, p["auditor"], p["reporter"], p["starttime"], p["endtime"], p["operAliasName"], p["reporterDepart"], p["reporttime"], p["layerName"], p["chushen"]);
        }

        /// <summary>
        /// 审核一条属性编辑：审核状态为已审核（不填即是）时，把字段值（不填则取提交的新值）写到要素上，再记下审核结果
        /// </summary>
        public Message AuditUpdateAtt(string mapServerName, string layerId, string objectId, string id, string fieldNames, string fieldValues, string opinion, string auditState)
        {
            return Answer(() =>
            {
                // Only a record in Wait is accepted, so a record still awaiting first review, or
                // one already decided, is refused before the map is touched.
                DataRow row = WaitingRecord(id, Wait);
                // When no fields are sent, the submitted fields and new values are used, so an
                // auditor can approve a record as submitted by sending only its id.
                if (string.IsNullOrEmpty(fieldNames))
                {
                    fieldNames = row["属性字段"].ToString();
                    fieldValues = row["新值"].ToString();
                }
                CheckFieldValues(fieldNames, fieldValues);
                auditState = string.IsNullOrEmpty(auditState) ? Audited : auditState;
                // Only the Audited state writes to the feature; any other state text, such as a
                // rejection, just closes the record. Layer and object fall back to the stored ones
                // when not given.
                if (auditState == Audited)
                {
                    EditFeature(mapServerName, string.IsNullOrEmpty(layerId) ? row["图层ID"].ToString() : layerId,
                        string.IsNullOrEmpty(objectId) ? row["设备标识"].ToString() : objectId, fieldNames, fieldValues);
                }
                // EditFeature runs first, so if it throws, this update is never reached and the
                // record stays in Wait. The fields and values actually applied replace the
                // submitted ones in the record.
                SetAudit(id, auditState, opinion, null, "属性字段 = @fields, 新值 = @values", new SqlParameter("@fields", fieldNames), new SqlParameter("@values", fieldValues));
                return new { success = true, msg = "审核成功" };
            });
        }

        public Message AuditUpdateAttPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return AuditUpdateAtt(mapServerName, layerId, p["objectId"], p["id"], p["fieldNames"], p["fieldValues"], p["opinion"], p["auditState"]);
        }

        /// <summary>
        /// 不经审核，直接写到要素上，并记下这次编辑（审核状态：不经审核）
        /// </summary>
        public Message NonAuditUpdateAtt(string mapServerName, string layerId, string objectId, string fieldNames, string oldValues, string newValues, string operName, string reporter, string operAliasName)
        {
            return Answer(() =>
            {
                CheckFieldValues(fieldNames, newValues);
                // The feature is edited before the record is added, so a log row exists only for
                // edits that did not throw. Its state 不经审核 is outside both wait states, so it
                // shows in the history and never in the waiting list.
                LayerDetails layer = EditFeature(mapServerName, layerId, objectId, fieldNames, newValues);
                AddRecord(new Dictionary<string, object>
                {
                    ["服务名"] = mapServerName, ["图层ID"] = layer.id, ["图层标识"] = layer.name, ["设备标识"] = objectId, ["操作"] = operName,
                    ["属性字段"] = fieldNames, ["原值"] = oldValues, ["新值"] = newValues, ["提交人"] = reporter, ["操作别名"] = operAliasName, ["审核状态"] = "不经审核"
                });
                return new { success = true, msg = "更新成功" };
            });
        }

        public Message NonAuditUpdateAttPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return NonAuditUpdateAtt(mapServerName, layerId, p["objectId"], p["fieldNames"], p["oldValues"], p["newValues"], p["operName"], p["reporter"], p["operAliasName"]);
        }

        /// <summary>
        /// 写到要素上并记为已审核
        /// </summary>
        public Message UpdateAttAndAudit(string mapServerName, string layerId, int objectId, string fieldNames, string oldValues, string newValues, string operName, string reporter, string auditor, string operAliasName, string reporterDepart, string chushen)
        {
            return Answer(() =>
            {
                CheckFieldValues(fieldNames, newValues);
                // As in the non-audited path, the feature is edited first, and the record is added
                // only if that edit did not throw.
                LayerDetails layer = EditFeature(mapServerName, layerId, objectId.ToString(), fieldNames, newValues);
                int id = AddRecord(new Dictionary<string, object>
                {
                    ["服务名"] = mapServerName, ["图层ID"] = layer.id, ["图层标识"] = layer.name, ["设备标识"] = objectId.ToString(), ["操作"] = operName,
                    ["属性字段"] = fieldNames, ["原值"] = oldValues, ["新值"] = newValues, ["提交人"] = reporter, ["审核人"] = auditor,
                    ["操作别名"] = operAliasName, ["提交部门"] = reporterDepart, ["初审人"] = chushen, ["审核状态"] = Audited
                });
                // AddRecord already stores Audited but sets only 提交时间, so this call adds the audit
                // time.
                SetAudit(id.ToString(), Audited, null, null, null);
                return new { success = true, msg = "更新并审核成功", id = id };
            });
        }

        public Message UpdateAttAndAuditPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return UpdateAttAndAudit(mapServerName, layerId, DBTool.ToInt(p["objectId"]), p["fieldNames"], p["oldValues"], p["newValues"], p["operName"], p["reporter"], p["auditor"],
                p["operAliasName"], p["reporterDepart"], p["chushen"]);
        }

        /// <summary>
        /// 已审核过（不再待审核）的记录
        /// </summary>
        public List<UpdatedAttByAuditHistoryData> GetUpdatedAttForAuditHistory(string mapServerName, string auditor, string starttime, string endtime, string auditState, string reporter, string operAliasName, string reporterDepart, string audittime, string auditMan, string layerName, string station, string objectId)
        {
            Filter filter = new Filter(mapServerName);
            // Everything not waiting counts as history, including rejected records and edits made
            // without audit.
            filter.Add("审核状态 not in ('" + Wait + "','" + WaitFirst + "')", null);
            filter.Equal("审核人", auditor);
            // auditor and auditMan both filter 审核人. If both are given, a row must match each, so
            // two different names give no rows.
            filter.Equal("审核人", auditMan);
            filter.Equal("审核状态", auditState);
            filter.Equal("提交人", reporter);
            filter.Equal("操作别名", operAliasName);
            filter.Equal("提交部门", reporterDepart);
            filter.Equal("图层标识", layerName);
            filter.Equal("提交站点", station);
            filter.Equal("设备标识", objectId);
            filter.Between("提交时间", starttime, endtime);
            // Submission time is bounded by starttime and endtime, while audittime selects one day
            // of 审核时间.
            filter.Day("审核时间", audittime);
            return filter.Rows().Select(row => new UpdatedAttByAuditHistoryData
            {
                id = DBTool.ToInt(row["ID"]),
                layerName = row["图层标识"].ToString(),
                layerId = row["图层ID"].ToString(),
                objectId = DBTool.ToInt(row["设备标识"]),
                operName = row["操作"].ToString(),
                fieldNames = row["属性字段"].ToString(),
                oldValues = row["原值"].ToString(),
                newValues = row["新值"].ToString(),
                reporter = row["提交人"].ToString(),
                reportTime = Time(row["提交时间"]),
                auditState = row["审核状态"].ToString(),
                auditTime = Time(row["审核时间"]),
                opinion = row["审核信息"].ToString(),
                jhlx = row["几何类型"].ToString(),
                jhfw = row["几何范围"].ToString(),
                errorDescription = row["描述"].ToString(),
                operAliasName = row["操作别名"].ToString(),
                auditor = row["审核人"].ToString(),
                reporterDepart = row["提交部门"].ToString(),
                identifier = row["部门简写"].ToString()
            }).ToList();
        }

        public List<UpdatedAttByAuditHistoryData> GetUpdatedAttForAuditHistoryPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return GetUpdatedAttForAuditHistory(mapServerName, p["auditor"], p["starttime"], p["endtime"], p["auditState"], p["reporter"], p["operAliasName"], p["reporterDepart"],
                p["audittime"], p["auditMan"], p["layerName"], p["station"], p["objectId"]);
        }

        public List<string> GetUpdatedAttReportDepartList(string mapServerName)
        {
            Filter filter = new Filter(mapServerName);
            filter.Add("提交部门 is not null and 提交部门 <> ''", null);
            // A column list makes Rows leave out order by ID, which SQL Server does not allow with
            // distinct unless ID is selected. The names are sorted in memory instead, and null or
            // empty departments are excluded.
            return filter.Rows("distinct 提交部门").Select(row => row["提交部门"].ToString()).OrderBy(d => d).ToList();
        }

        #endregion

        #region 几何错误

        /// <summary>
        /// 上报几何错误（几何类型jhxx、几何范围jhfw、错误描述），等待审核：其ID用于上传附件
        /// </summary>
        public Message ReportGeometryErrorByAudit(string mapServerName, string reporter, string auditor, string jhxx, string jhfw, string errorDescription, string operAliasName, string chushen, string reporterStation)
        {
            return Answer(() =>
            {
                // Only the extent is required; the type, the description and the people involved
                // may all be null.
                if (string.IsNullOrEmpty(jhfw))
                {
                    throw new Exception("几何范围不能为空");
                }
                // No layer or object is stored for a geometry error. 操作 is set to GeometryError so
                // that AuditUpdateGeometry can recognise the record.
                int id = AddRecord(new Dictionary<string, object>
                {
                    ["服务名"] = mapServerName, ["操作"] = GeometryError, ["几何类型"] = jhxx, ["几何范围"] = jhfw, ["描述"] = errorDescription, ["提交人"] = reporter,
                    ["审核人"] = auditor, ["操作别名"] = operAliasName, ["初审人"] = chushen, ["提交站点"] = reporterStation,
                    ["审核状态"] = string.IsNullOrEmpty(chushen) ? Wait : WaitFirst
                });
                // The returned id also names the folder that UploadGeometryErrorAttachmentPost
                // writes this report's files into.
                return new { success = true, msg = "上报成功", id = id };
            });
        }

        public Message ReportGeometryErrorByAuditPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return ReportGeometryErrorByAudit(mapServerName, p["reporter"], p["auditor"], p["jhxx"], p["jhfw"], p["errorDescription"], p["operAliasName"], p["chushen"], p["reporterStation"]);
        }

        public Message UploadGeometryErrorAttachmentPost(string mapServerName, string id, Stream stream)
        {
            return Answer(() =>
            {
                // Record throws when no ATTR_AUDIT row has this id, so files are kept only for
                // existing records. The record's type and state are not checked.
                Record(id);
                // The file is taken from the multipart field named filedata.
                HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
                if (parser.FileContents == null || string.IsNullOrEmpty(parser.Filename))
                {
                    throw new Exception("没有上传的文件");
                }
                string folder = AttachmentFolder(id);
                Directory.CreateDirectory(folder);
                // Only the file-name part of the uploaded name is used, and a file with the same
                // name already in the record's folder is replaced.
                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(parser.Filename)), parser.FileContents);
                return new { success = true, msg = "上传成功" };
            });
        }

        public Message GetGeometryErrorAttachmentList(string mapServerName, string id)
        {
            return Answer(() =>
            {
                Record(id);
                string folder = AttachmentFolder(id);
                // A record with no uploads yet gives an empty list, not an error. Names are sorted
                // ordinally.
                return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToList() : new List<string>();
            });
        }

        /// <summary>
        /// 几何错误记录id的附件fileName
        /// </summary>
        public Stream GetAttachmentDetail(string mapServerName, string id, string fileName)
        {
            // fileName is cut to its last path part, so only files directly in the record's folder
            // can be read; a null fileName becomes empty.
            string path = Path.Combine(AttachmentFolder(id), Path.GetFileName(fileName ?? ""));
            // An id that does not give a positive number, or a missing file, answers 404 directly,
            // because this method does not go through Answer.
            if (DBTool.ToInt(id) <= 0 || !File.Exists(path))
            {
                throw new WebFaultException(HttpStatusCode.NotFound);
            }
            // The content type is chosen from the file extension, and the whole file is read into
            // memory before it is returned.
            WebOperationContext.Current.OutgoingResponse.ContentType = MimeMapping.GetMimeMapping(path);
            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>
        /// 几何错误的审核：记下审核状态（不填即已审核）与意见
        /// </summary>
        public Message AuditUpdateGeometry(string mapServerName, string id, string opinion, string auditState)
        {
            return Answer(() =>
            {
                DataRow row = WaitingRecord(id, Wait);
                // The record must be a geometry error in Wait. An attribute edit id is refused
                // here because this path never edits the feature, so approving one here would
                // close it without applying it.
                if (row["操作"].ToString() != GeometryError)
                {
                    throw new Exception("该记录不是几何错误");
                }
                SetAudit(id, string.IsNullOrEmpty(auditState) ? Audited : auditState, opinion, null, null);
                return new { success = true, msg = "审核成功" };
            });
        }

        public Message AuditUpdateGeometryPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return AuditUpdateGeometry(mapServerName, p["id"], p["opinion"], p["auditState"]);
        }

        #endregion

        #region 统计

        /// <summary>
        /// 各提交部门在时间段内提交的记录数、已审核数与待审核数
        /// </summary>
        public Message GetReportStat(string mapServerName, string starttime, string endtime)
        {
            // Each row is one submitting department, with null and empty departments merged under
            // an empty name.
            return Answer(() => ReportStat(mapServerName, starttime, endtime).Rows.Cast<DataRow>()
                .Select(r => new { reporterDepart = r["提交部门"].ToString(), total = DBTool.ToInt(r["提交数"]), audited = DBTool.ToInt(r["已审核数"]), waiting = DBTool.ToInt(r["待审核数"]) }).ToList());
        }

        public Message GetReportStatXls(string mapServerName, string starttime, string endtime)
        {
            return Answer(() =>
            {
                string statusCode, errMsg;
                // The same statistics table is exported. Any status other than "0000" throws with
                // errMsg; otherwise the reply carries the returned url.
                string url = Robot.ExportOper.Export2Excel(ReportStat(mapServerName, starttime, endtime), "属性编辑统计", out statusCode, out errMsg);
                if (statusCode != "0000")
                {
                    throw new Exception(errMsg);
                }
                return new { success = true, url = url };
            });
        }

        private static DataTable ReportStat(string mapServerName, string starttime, string endtime)
        {
            Filter filter = new Filter(mapServerName);
            filter.Between("提交时间", starttime, endtime);
            // 提交数 counts every record in the range, 已审核数 only Audited ones, and 待审核数 both wait
            // states, so rejected and non-audited records count only in the total. For example,
            // one department with one Audited, one Wait and one 不经审核 record gives 3, 1 and 1.
            return filter.Table("isnull(提交部门, '') as 提交部门, count(1) as 提交数, sum(case when 审核状态 = '" + Audited + "' then 1 else 0 end) as 已审核数, " +
                "sum(case when 审核状态 in ('" + Wait + "','" + WaitFirst + "') then 1 else 0 end) as 待审核数", " group by isnull(提交部门, '') order by 提交部门");
        }

        #endregion

        #region 批量编辑与初审

        /// <summary>
        /// 提交范围geometry内要素的批量属性编辑，等待审核
        /// </summary>
        public Message UpdateAttByAuditBatch(string mapServerName, string layerId, string geometry, string fieldNames, string newValues, string operName, string reporter, string auditor, string operAliasName, string reporterDepart)
        {
            return Answer(() =>
            {
                // Checks run before anything is saved: CheckFieldValues, a non-empty extent, and
                // Geometry.fromJSON on the extent, whose result is not kept.
                CheckFieldValues(fieldNames, newValues);
                if (string.IsNullOrEmpty(geometry))
                {
                    throw new Exception("编辑范围不能为空");
                }
                Geometry.fromJSON(geometry);
                LayerDetails layer = LayerId(GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName), layerId);
                // Batch records always start in Wait, since no first reviewer is taken, and no
                // object id or old values are stored.
                int id = AddRecord(new Dictionary<string, object>
                {
                    ["服务名"] = mapServerName, ["图层ID"] = layer.id, ["图层标识"] = layer.name, ["操作"] = operName, ["属性字段"] = fieldNames, ["新值"] = newValues,
                    ["几何范围"] = geometry, ["提交人"] = reporter, ["审核人"] = auditor, ["操作别名"] = operAliasName, ["提交部门"] = reporterDepart, ["审核状态"] = Wait
                });
                return new { success = true, msg = "提交成功，等待审核", id = id };
            });
        }

        public Message UpdateAttByAuditBatchPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return UpdateAttByAuditBatch(mapServerName, layerId, p["geometry"], p["fieldNames"], p["newValues"], p["operName"], p["reporter"], p["auditor"], p["operAliasName"], p["reporterDepart"]);
        }

        /// <summary>
        /// 审核批量编辑：已审核（不填即是）时由GIS服务把新值写到范围内的要素上
        /// </summary>
        public Message AuditUpdateAttBatch(string mapServerName, string layerId, string id, string opinion, string auditState)
        {
            return Answer(() =>
            {
                // As with single edits, only Wait records are accepted. The batch is applied from
                // the stored extent, fields and values, not from request parameters.
                DataRow row = WaitingRecord(id, Wait);
                auditState = string.IsNullOrEmpty(auditState) ? Audited : auditState;
                if (auditState == Audited)
                {
                    MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                    LayerDetails layer = LayerId(msi, string.IsNullOrEmpty(layerId) ? row["图层ID"].ToString() : layerId);
                    // The GIS service applies the new values to every feature inside the stored
                    // extent, and the record is updated only after this call returns.
                    Done(new EditOperClient(mapServerName, ClientInfo.GetClientIP()).G_BatchEditAtt(msi.mapName, layer.id, row["几何范围"].ToString(), row["属性字段"].ToString(), row["新值"].ToString()));
                }
                SetAudit(id, auditState, opinion, null, null);
                return new { success = true, msg = "审核成功" };
            });
        }

        public Message AuditUpdateAttBatchPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return AuditUpdateAttBatch(mapServerName, layerId, p["id"], p["opinion"], p["auditState"]);
        }

        /// <summary>
        /// 初审（预处理）：待初审的记录交给审核人auditor（不填则仍是提交时的审核人），记下初审意见
        /// </summary>
        public Message AuditPreUpdate(string id, string opinion, string auditor)
        {
            return Answer(() =>
            {
                // The record must be in WaitFirst. Afterwards it is in Wait, so AuditUpdateAtt or
                // AuditUpdateGeometry can take it.
                WaitingRecord(id, WaitFirst);
                // The auditor column changes only when a new auditor is given; otherwise the one
                // chosen at submission stays. Unlike SetAudit, no audit time is set.
                string sql = "update ATTR_AUDIT set 审核状态 = @state, 审核信息 = @opinion" + (string.IsNullOrEmpty(auditor) ? "" : ", 审核人 = @auditor") + " where ID = @id";
                Execute(sql, new SqlParameter("@state", Wait), new SqlParameter("@opinion", (object)opinion ?? DBNull.Value), new SqlParameter("@auditor", (object)auditor ?? DBNull.Value),
                    new SqlParameter("@id", DBTool.ToInt(id)));
                return new { success = true, msg = "初审成功" };
            });
        }

        public Message AuditPreUpdatePost(Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return AuditPreUpdate(p["id"], p["opinion"], p["auditor"]);
        }

        #endregion

        #region ATTR_AUDIT

        private static string AttachmentFolder(string id)
        {
            // Each record gets its own folder under the city temp folder, named by its id as
            // converted by DBTool.ToInt.
            return Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "FeatureServer", "GeometryError", DBTool.ToInt(id).ToString());
        }

        private static string Time(object value)
        {
            // Null and DBNull become empty text; other values are formatted as year-month-day with
            // a 24-hour time.
            return value == null || value == DBNull.Value ? "" : Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 把属性写到要素上：其图层
        /// </summary>
        private static LayerDetails EditFeature(string mapServerName, string layerId, string objectId, string fieldNames, string values)
        {
            // The service is looked up by name for its map name, and the resolved layer is
            // returned so callers can store its id and name.
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            LayerDetails layer = LayerId(msi, layerId);
            int oid;
            // An object id that is not an integer throws before the GIS service is called.
            if (!int.TryParse(objectId, out oid))
            {
                throw new Exception("要素OID无效：" + objectId);
            }
            Done(new QueryOperClient(mapServerName, ClientInfo.GetClientIP()).EditEleAtt(msi.mapName, layer.id, oid, fieldNames, values));
            return layer;
        }

        private static int AddRecord(Dictionary<string, object> values)
        {
            List<string> names = values.Keys.ToList();
            string sql = "insert into ATTR_AUDIT (" + string.Join(",", names) + ",提交时间) values (" + string.Join(",", names.Select((n, i) => "@p" + i)) + ",GETDATE()); select SCOPE_IDENTITY()";
            string err;
            object id = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString,
                names.Select((n, i) => new SqlParameter("@p" + i, values[n] ?? DBNull.Value)).ToArray(), out err);
            // A non-empty err is raised as an exception. Otherwise the identity from
            // SCOPE_IDENTITY becomes the record id.
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return DBTool.ToInt(id);
        }

        private static void Execute(string sql, params SqlParameter[] parameters)
        {
            string err;
            // Any error text left in err is raised as an exception, so callers never continue
            // after a failed statement.
            DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.WorkflowConnectionString, parameters, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
        }

        private static void SetAudit(string id, string auditState, string opinion, string auditor, string more, params SqlParameter[] moreParameters)
        {
            string sql = "update ATTR_AUDIT set 审核状态 = @state, 审核信息 = @opinion, 审核时间 = GETDATE()" + (string.IsNullOrEmpty(more) ? "" : ", " + more) + " where ID = @id";
            Execute(sql, new[] { new SqlParameter("@state", auditState), new SqlParameter("@opinion", (object)opinion ?? DBNull.Value), new SqlParameter("@id", DBTool.ToInt(id)) }
                .Concat(moreParameters).ToArray());
        }

        /// <summary>
        /// Loads one full ATTR_AUDIT row by id. A database error or a missing row throws, so
        /// callers can index the returned row directly.
        /// </summary>
        private static DataRow Record(string id)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from ATTR_AUDIT where ID = @id", ConnectionStringManager.WorkflowConnectionString,
                new[] { new SqlParameter("@id", DBTool.ToInt(id)) }, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                throw new Exception("记录不存在：" + id);
            }
            return dt.Rows[0];
        }

        /// <summary>
        /// 处于state（未审核或未审核_初审）的记录
        /// </summary>
        private static DataRow WaitingRecord(string id, string state)
        {
            DataRow row = Record(id);
            // The stored state must match exactly, and the message names the state actually found.
            if (row["审核状态"].ToString() != state)
            {
                throw new Exception("该记录不在" + state + "状态：" + row["审核状态"]);
            }
            return row;
        }

        /// <summary>
        /// ATTR_AUDIT 的查询条件（服务名之下；空的条件不加）
        /// </summary>
        private class Filter
        {
            private readonly List<string> clauses = new List<string>();
            private readonly List<SqlParameter> parameters = new List<SqlParameter>();

            public Filter(string mapServerName)
            {
                // Every query starts scoped to one service name, but an empty name adds no clause,
                // so all services are then queried.
                Equal("服务名", mapServerName);
            }

            public void Add(string clause, object value)
            {
                if (value != null)
                {
                    string name = "@p" + parameters.Count;
                    parameters.Add(new SqlParameter(name, value));
                    clause = string.Format(clause, name);
                }
                clauses.Add(clause);
            }

            public void Equal(string column, string value)
            {
                // Null or empty values add nothing, so filters that are not given do not narrow
                // the query.
                if (!string.IsNullOrEmpty(value))
                {
                    Add(column + " = {0}", value);
                }
            }

            public void Between(string column, string start, string end)
            {
                // Both ends are inclusive and each may be given alone. An end given as a date only
                // means midnight at its start, so records later that day are left out.
                if (!string.IsNullOrEmpty(start))
                {
                    Add(column + " >= {0}", Date(start));
                }
                if (!string.IsNullOrEmpty(end))
                {
                    Add(column + " <= {0}", Date(end));
                }
            }

            /// <summary>
            /// 某一天之内
            /// </summary>
            public void Day(string column, string day)
            {
                if (!string.IsNullOrEmpty(day))
                {
                    // The time part is dropped, and the window runs from midnight up to but not
                    // including the next midnight.
                    DateTime date = Date(day).Date;
                    Add(column + " >= {0}", date);
                    Add(column + " < {0}", date.AddDays(1));
                }
            }

            private static DateTime Date(string text)
            {
                DateTime date;
                // Text that cannot be parsed fails the whole request with 400 Bad Request.
                if (!DateTime.TryParse(text, out date))
                {
                    throw new WebFaultException(HttpStatusCode.BadRequest);
                }
                return date;
            }

            public DataTable Table(string columns, string tail)
            {
                string err;
                // Clauses are joined with and under a single where, and tail, holding any group by
                // or order by text, is appended as given.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select " + columns + " from ATTR_AUDIT" + (clauses.Count == 0 ? "" : " where " + string.Join(" and ", clauses)) + tail,
                    ConnectionStringManager.WorkflowConnectionString, parameters.ToArray(), out err);
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                return dt;
            }

            public IEnumerable<DataRow> Rows(string columns = "*")
            {
                // Only the full-row form adds order by ID; a column list is returned in the
                // database's own order.
                return Table(columns, columns == "*" ? " order by ID" : "").Rows.Cast<DataRow>();
            }
        }

        #endregion
    }
}
