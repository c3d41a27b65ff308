// TEMPORARY: the classes and members the patrol standard's files call and no file holds, with their
// signatures from their callers; their bodies are written next (each answers 501 until then).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    static class Pending
    {
        internal static Exception No() { return new WebFaultException(HttpStatusCode.NotImplemented); }
    }

    public partial class MaintainTaskMng
    {
        public bool UpdateGisRegInfo(string layerName, string layerKeyFld) { throw Pending.No(); }
        public bool UpdateGisDataFldVal(string layerName, string layerKeyFld, string regName) { throw Pending.No(); }
        public ResultWithoutData DWXSynchronizationXJ(string mapServerName, string keyfield, string station) { throw Pending.No(); }
        public ResultWithoutData GetXZName(string keyword) { throw Pending.No(); }
        public ResultWithoutData XZSynchronizationXJ(Stream stream) { throw Pending.No(); }
    }

    public partial class MyPlan
    {
        public static ResultsEx<PatrolInfo> FetchPatrollist(string station, string userName, string dateFrom) { throw Pending.No(); }
        public static ResultsEx<string> ExportPatrollistReportV1(string station, string userName, string dateFrom) { throw Pending.No(); }
    }
}

