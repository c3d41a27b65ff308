using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.AuxData
{
    /// <summary>
    /// 辅助数据REST服务：IAuxDataREST的实现，各操作由AuxDataService交给按服务名加载的辅助数据插件（IAuxDataFactory）。
    /// 没有对应插件操作的GetAuxTableInfo、GetFieldLimit、StatReport尚未写出，返回501 Not Implemented。
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class AuxDataREST : AuxDataService, IAuxDataREST
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// POST请求体的表单参数
        /// </summary>
        private static NameValueCollection Form(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
            {
                return (NameValueCollection)Tools.FillFromString(reader.ReadToEnd());
            }
        }

        private static string Value(NameValueCollection form, string name)
        {
            return form[name] == null ? null : Uri.UnescapeDataString(form[name]);
        }

        private static int Number(NameValueCollection form, string name)
        {
            string value = Value(form, name);
            return string.IsNullOrEmpty(value) ? 0 : int.Parse(value);
        }

        private static FILTER_CON Filter(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text,
            string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f)
        {
            return new FILTER_CON(mapServerName, layerId, geometryType, geometry, inSR, 0, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f);
        }

        private static auxTblRecordEdit RecordEdit(string layerId, string featureOID, string auxTabName, string recordOIDs, string record, string operation)
        {
            auxTblRecordEdit edit = new auxTblRecordEdit();
            edit.nLayerID = layerId;
            edit.nFeatureOID = featureOID;
            edit.strAuxTblName = auxTabName;
            edit.strAuxRecordOIDs = recordOIDs;
            edit.strAuxReocrd = record;
            edit.auxRecordOpr = operation;
            return edit;
        }

        public GetAuxLayersResult GetAuxLayerList(string ServerName)
        {
            return _GetAuxLayerList(ServerName);
        }

        public AuxDataList GetAuxDataList(string ServerName, string layerid, string tag, string f)
        {
            return _GetAuxDataList(new AuxDataInfo(ServerName, layerid, tag, f));
        }

        public AuxDataResult GetAuxData(string ServerName, string layerid, string tag, string auxid, string f)
        {
            return _GetAuxData(new AuxDataInfo(ServerName, layerid, tag, auxid, f));
        }

        public AuxAttStru GetAuxDataAttStru(string mapServerName, string strLayerID, string strAuxTabName)
        {
            return _GetAuxDataAttStru(mapServerName, strLayerID, strAuxTabName);
        }

        public AuxDataResult GetAuxDataPost(string ServerName, Stream stream)
        {
            string layerid, tag, auxid, f;
            using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
            {
                PostTranTool.GetAuxDataPostTran(reader.ReadToEnd(), out layerid, out tag, out auxid, out f);
            }
            return GetAuxData(ServerName, layerid, tag, auxid, f);
        }

        public AuxDataResult GetWholeAuxData(string ServerName, string layerid, string f)
        {
            return _GetAuxData(new AuxDataInfo(ServerName, layerid, null, f));
        }

        public List<MapGISField> GetAuxTableInfo(string ServerName, string auxid, string f)
        {
            throw Pending();
        }

        public FieldLimit[] GetFieldLimit(string ServerName, string auxid, string guid, string fields, string f)
        {
            throw Pending();
        }

        public ReportResult StatReport(string ServerName, string guid, string xFields, string yFields, string reportType, string f)
        {
            throw Pending();
        }

        public AuxDataResult GetAuxDataByCon(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text,
            string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f,
            string limitPolygon, string limitType, int limitSR)
        {
            return _GetAuxDataByCon(Filter(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f));
        }

        public UnnFindResult UnnConAsk(string ServerName, string layerid0, string geometryType0, string geometry0, int inSR0, string layerid1,
            string geometryType1, string geometry1, int inSR1, string searchFields0, string searchFields1, string cumulationFlds0,
            string cumulationFlds1, string auxName0, string auxName1, string searchType, string saveFlg, string physicsFile,
            string bkCumulationOnly, string limitPolygon, string limitType, int limitSR)
        {
            UNN_FILTER_CON filterCon = new UNN_FILTER_CON(ServerName, layerid0, geometryType0, geometry0, inSR0, layerid1, geometryType1, geometry1, inSR1,
                searchFields0, searchFields1, cumulationFlds0, cumulationFlds1, auxName0, auxName1, searchType, saveFlg, physicsFile, bkCumulationOnly);
            return _UnnConAsk(filterCon);
        }

        public AuxTblAttStru GetAuxTblAttStru(string ServerName, string layerId, string auxTabName)
        {
            return _GetAuxTblAttStru(ServerName, layerId, auxTabName);
        }

        public AuxEditResult AppendAuxRecord(string ServerName, string layerId, string featureOID, string auxTabName, string record)
        {
            return _AuxRecordEdit(ServerName, RecordEdit(layerId, featureOID, auxTabName, null, record, "APPEND_RECORD"));
        }

        public AuxEditResult UpdateAuxRecord(string ServerName, string layerId, string auxTabName, string recordOID, string record)
        {
            return _AuxRecordEdit(ServerName, RecordEdit(layerId, null, auxTabName, recordOID, record, "UPDATE_RECORD"));
        }

        public AuxEditResult DeleteAuxRecord(string ServerName, string layerId, string auxTabName, string auxRecordOIDs)
        {
            return _AuxRecordEdit(ServerName, RecordEdit(layerId, null, auxTabName, auxRecordOIDs, null, "DELETE_RECORD"));
        }

        public AuxDataResult AuxQueryByAuxCon(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text,
            string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f,
            string limitPolygon, string limitType, int limitSR, string strAuxTableName, string strCon)
        {
            return _AuxQueryByAuxCon(Filter(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f),
                strAuxTableName, strCon);
        }

        public FindResult DevQueryByAuxInfo(string mapServerName, string layerId, string AuxTableName, string strOID, short bRecord)
        {
            return _DevQueryByAuxInfo(mapServerName, layerId, AuxTableName, strOID, bRecord);
        }

        public AuxTablesInfo GetAuxDataTablesInfo(string mapServerName, string LayerId)
        {
            return _GetAuxDataTablesInfo(mapServerName, LayerId);
        }

        public GetAuxDataResult GetAuxTableData(string mapServerName, string LayerId, string OIDs, string tableName, string paging)
        {
            return _GetAuxTableData(mapServerName, LayerId, OIDs, tableName, paging);
        }

        public GetAuxDataResult GetAuxTableDataPost(string mapServerName, string LayerId, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return GetAuxTableData(mapServerName, LayerId, Value(form, "OIDs"), Value(form, "tableName"), Value(form, "paging"));
        }

        public ExportResult ExportAuxTableData(string mapServerName, string LayerId, string tableName, string OIDs)
        {
            return _ExportTableData(mapServerName, LayerId, OIDs, tableName);
        }

        public ExportResult ExportAuxTableDataPost(string mapServerName, string LayerId, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return ExportAuxTableData(mapServerName, LayerId, Value(form, "tableName"), Value(form, "OIDs"));
        }

        public GetAuxDataIDsResult GetAuxDataIDs(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text,
            string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f,
            string limitPolygon, string limitType, int limitSR, string strAuxTableName, string strCon)
        {
            return _GetAuxDataIDs(Filter(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f),
                strAuxTableName, strCon);
        }

        public GetAuxDataIDsResult GetAuxDataIDsPost(string mapServerName, string layerId, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return GetAuxDataIDs(mapServerName, layerId, Value(form, "geometryType"), Value(form, "geometry"), Number(form, "inSR"), Value(form, "text"),
                Value(form, "where"), Value(form, "spatialRel"), Value(form, "returnGeometry") == "true", Number(form, "outSR"), Value(form, "outFields"),
                Value(form, "paging"), Value(form, "orderby"), Value(form, "f"), Value(form, "limitPolygon"), Value(form, "limitType"), Number(form, "limitSR"),
                Value(form, "strAuxTableName"), Value(form, "strCon"));
        }

        public AuxDataResult QueryAuxAttByIDs(string mapServerName, string layerId, string strAuxTableName, string strAuxIDs)
        {
            return _QueryAuxAttByIDs(mapServerName, long.Parse(layerId), strAuxTableName, strAuxIDs);
        }

        public ExportDataResult ExportAuxAttByIDs(string mapServerName, string layerId, string strAuxTableName, string strAuxIDs)
        {
            return _ExportAuxAttByIDs(mapServerName, long.Parse(layerId), strAuxTableName, strAuxIDs);
        }

        public ExportDataResult ExportAuxAttByIDsPost(string mapServerName, string layerId, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return ExportAuxAttByIDs(mapServerName, layerId, Value(form, "auxTableName"), Value(form, "OIDs"));
        }

        public AuxDataResult QueryAuxAttByDevIDs(string mapServerName, string layerId, string strAuxTableName, string strOIDs)
        {
            return _QueryAuxAttByDevIDs(mapServerName, long.Parse(layerId), strAuxTableName, strOIDs);
        }

        public ExportDataResult ExportAuxAttByDevIDs(string mapServerName, string layerId, string strAuxTableName, string strOIDs)
        {
            return _ExportAuxAttByDevIDs(mapServerName, long.Parse(layerId), strAuxTableName, strOIDs);
        }

        public ExportDataResult ExportAuxAttByDevIDsPost(string mapServerName, string layerId, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return ExportAuxAttByDevIDs(mapServerName, layerId, Value(form, "auxTableName"), Value(form, "OIDs"));
        }

        public GetAuxDataIDsResult GetDataIDs(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text,
            string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f,
            string limitPolygon, string limitType, int limitSR)
        {
            return _GetDataIDs(Filter(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f));
        }

        public GetAuxDataIDsResult GetLinkedDataIDs(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text,
            string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f,
            string limitPolygon, string limitType, int limitSR, string strAuxTableName)
        {
            return _GetDevIDsLinkedAuxData(Filter(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f),
                strAuxTableName);
        }

        public AuxDataResult QueryDataAttByIDs(string mapServerName, string layerId, string strOIDs)
        {
            return _QueryDataAttByIDs(mapServerName, long.Parse(layerId), strOIDs);
        }

        public ExportDataResult ExportDataAttByIDs(string mapServerName, string layerId, string strOIDs)
        {
            return _ExportDataAttByIDs(mapServerName, long.Parse(layerId), strOIDs);
        }

        public ExportDataResult ExportDataAttByIDsPost(string mapServerName, string layerId, Stream stream)
        {
            return ExportDataAttByIDs(mapServerName, layerId, Value(Form(stream), "OIDs"));
        }

        public FldValuesResult GetDataFldValues(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text,
            string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f,
            string limitPolygon, string limitType, int limitSR, string fldName)
        {
            return _GetDataFldValues(Filter(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f),
                fldName);
        }

        public SpaceInfoResult QueryPntSpaceInfo(string mapServerName, string layerId, string strDataIDs)
        {
            return _QueryPntSpaceInfo(mapServerName, long.Parse(layerId), strDataIDs);
        }

        public SpaceInfoResult QueryLinSpaceInfo(string mapServerName, string layerId, string strDataIDs)
        {
            return _QueryLinSpaceInfo(mapServerName, long.Parse(layerId), strDataIDs);
        }

        public FldValuesResult GetAuxDataFldValues(string mapServerName, string layerId, string geometryType, string geometry, int inSR, string text,
            string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f,
            string limitPolygon, string limitType, int limitSR, string fldName, string strAuxTableName, string strCon)
        {
            return _GetAuxDataFldValues(Filter(mapServerName, layerId, geometryType, geometry, inSR, text, where, spatialRel, returnGeometry, outSR, outFields, paging, orderby, f),
                fldName, strAuxTableName, strCon);
        }

        public string ExportAuxDataByAuxIDs(string mapServerName, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return _ExportAuxDataByAuxIDs(mapServerName, Number(form, "nLayerID"), Value(form, "auxTblName"), Value(form, "auxIDs"));
        }

        public GetAuxDataIDsResult QueryAuxDataIDs(string mapServerName, string LayerId, string TableName, string ReferenceIDs)
        {
            return _QueryAuxDataIDs(mapServerName, LayerId, TableName, ReferenceIDs);
        }

        public GetAuxDataIDsResult QueryAuxDataIDsPost(string mapServerName, string LayerId, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return QueryAuxDataIDs(mapServerName, LayerId, Value(form, "TableName"), Value(form, "ReferenceIDs"));
        }

        public GetAuxDataResult QueryAuxTableData(string mapServerName, string LayerId, string TableName, string OIDs)
        {
            return _QueryAuxTableData(mapServerName, LayerId, TableName, OIDs);
        }

        public GetAuxDataResult QueryAuxTableDataPost(string mapServerName, string LayerId, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return QueryAuxTableData(mapServerName, LayerId, Value(form, "TableName"), Value(form, "OIDs"));
        }

        public GetAuxDataResult ExportAuxTableDataNew(string mapServerName, string LayerId, Stream stream)
        {
            NameValueCollection form = Form(stream);
            return _ExportAuxTableDataNew(mapServerName, LayerId, Value(form, "TableName"), Value(form, "OIDs"));
        }
    }
}
