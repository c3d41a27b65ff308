/*
 * Serves the contract's operations in two ways. The three simple-record operations each build a
 * new CityServer.IntegratedServer.REST per call and invoke its method of the same name. They then
 * move the result into this namespace's OperResult or SimpleRecordResult by serializing it to JSON
 * with Newtonsoft and deserializing it back. Every other operation throws the HTTP 501 fault that
 * Pending builds. No state is kept between calls, so the operations can be called in any order.
 */
using System.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.IO;
using CityServer.IntegratedServer.GarteRel.supportClasses;
using System.ServiceModel.Channels;
using Newtonsoft.Json;

namespace CityServer.IntegratedServer.GarteRel
{
    /// <summary>
    /// The operations of the contract that no file of the part holds: the quick records are the integrated
    /// service's (039's, the same operations); the others' work is not yet written, and each answers 501 Not Implemented.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// A new fault is built on every call, so each throwing operation sends its own 501; WCF's
        /// web stack turns a thrown WebFaultException into that status code on the reply.
        /// </summary>
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// The JSON round trip converts between two separate types that share member names. Members
        /// the local type lacks are dropped, and members the source lacks keep their defaults. The
        /// upload stream is handed on unread, so the called method is the one that consumes it.
        /// </summary>
        public OperResult UploadSimpleRecord(string tableName, string fileName, string reporter, string department, Stream stream) => Newtonsoft.Json.JsonConvert.DeserializeObject<OperResult>(Newtonsoft.Json.JsonConvert.SerializeObject(new CityServer.IntegratedServer.REST().UploadSimpleRecord(tableName, fileName, reporter, department, stream)));
        /// <summary>
        /// Same conversion for the query. All six filter strings pass through unchanged, so any
        /// parsing or validation of start, end, from and to happens in the called method.
        /// </summary>
        public SimpleRecordResult GetSimpleRecords(string tableName, string fileName, string start, string end, string from, string to) => Newtonsoft.Json.JsonConvert.DeserializeObject<SimpleRecordResult>(Newtonsoft.Json.JsonConvert.SerializeObject(new CityServer.IntegratedServer.REST().GetSimpleRecords(tableName, fileName, start, end, from, to)));
        /// <summary>
        /// The deletion result is converted the same way; tableName and fileName go through as
        /// given.
        /// </summary>
        public OperResult DeleteSimpleRecord(string tableName, string fileName) => Newtonsoft.Json.JsonConvert.DeserializeObject<OperResult>(Newtonsoft.Json.JsonConvert.SerializeObject(new CityServer.IntegratedServer.REST().DeleteSimpleRecord(tableName, fileName)));

        /// <summary>
        /// These bodies only throw, so a caller of any of them always receives HTTP 501 and never a
        /// value, whatever arguments it sends.
        /// </summary>
        public ScadaStation[] ScadaStations(string stationIDs, string names, string categories) => throw Pending();
        public ScadaTag[] ScadaTags(string tagIDs, string equipIDs, string equipTypes, string equipCodes, string stationIDs, string stationNames, string paramIDs, string paramNames) => throw Pending();
        public ScadaTag[] ScadaTagsPost(Stream stream) => throw Pending();
        public CameraStation[] CameraStations(string stationIDs, string names) => throw Pending();
        public Camera[] Cameras(string stationIDs, string stationNames) => throw Pending();
        public ParamAlarm[] GetStationAlarm() => throw Pending();
        public StationAlarm2[] GetStationAlarm2(string stationType) => throw Pending();
        public string SaveStationBoundary(string stationIDs, string paramNames, string values) => throw Pending();
        public string SaveStationBoundaryPost(Stream stream) => throw Pending();
        public TagAlarm[] GetAlarmInfo(string time) => throw Pending();
        public AlarmInfo[] GetAlarmHistory(string StationName, string ParamName, string AlarmTimeFrom, string AlarmTimeTo, string DurationFrom, string DurationTo, string Flag) => throw Pending();
        public RealAlarm[] GetRealAlarmInfo(string stationid, string starttime, string endtime) => throw Pending();
        public Message GetDDTableDataNew2() => throw Pending();
        public List<string> GetHotlineDeparts(string t) => throw Pending();
        public HotlineEventPageResult GetRtHotlineEvents(string from, string to, string d, string s, string e, string state, String search) => throw Pending();
    }
}
