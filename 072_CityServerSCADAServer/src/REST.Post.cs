/*
 * Accepts form-encoded POST bodies for operations that otherwise take their values as separate
 * arguments. Each method reads the body once through ReadForm into a NameValueCollection, picks
 * fields by name and passes them on to the matching method or Product call, sometimes after
 * converting them with DBTool. A field missing from the form reaches the callee as null, because
 * the NameValueCollection indexer returns null for an absent key. The two Gzip methods instead
 * serialize a Product result to JSON, compress it into a memory stream and set the response
 * headers so the client can unpack it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// The POST forms of the GET operations: the body is a form of the GET form's values, by their names
    /// (as AddPumpStationPost reads its "str"); and the gzip forms of two JSON answers.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Reads the whole body as UTF-8 and parses it as a query string, so "a=1&amp;b=x%20y"
        /// yields a="1" and b="x y"; disposing the reader also closes the request stream, so each
        /// caller reads the form once and keeps the collection.
        /// </summary>
        private static NameValueCollection ReadForm(Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        public Message RealtimeDataPost(Stream requestStream)
        {
            NameValueCollection coll = ReadForm(requestStream);
            // Both values are passed as raw strings, null where the form lacks them.
            return RealtimeData(coll["f"], coll["scadaCodes"]);
        }

        public Message AddMeteringAreaPost(Stream requestStream)
        {
            NameValueCollection coll = ReadForm(requestStream);
            // Every field is passed as the raw form string, including numeric ones such as
            // parentId, userCount and level, in the order AddMeteringArea takes them.
            return AddMeteringArea(coll["creator"], coll["areaCode"], coll["areaName"], coll["parentId"], coll["geometry"], coll["userCount"],
                coll["meterBrand"], coll["transType"], coll["departName"], coll["targetLeakage"], coll["level"]);
        }

        public Message ModifyMeteringAreaPost(Stream requestStream)
        {
            NameValueCollection coll = ReadForm(requestStream);
            // Unlike the add form, this one is keyed by id and carries no creator, parentId or
            // level.
            return ModifyMeteringArea(coll["id"], coll["areaCode"], coll["areaName"], coll["geometry"], coll["userCount"],
                coll["meterBrand"], coll["transType"], coll["departName"], coll["targetLeakage"]);
        }

        public Message UpdatePressureThresholdPost(Stream requestStream)
        {
            return UpdatePressureThreshold(ReadForm(requestStream)["str"]);
        }

        public Message SetStationScalePost(Stream requestStream)
        {
            return SetStationScale(ReadForm(requestStream)["scales"]);
        }

        /// <summary>
        /// sensorIDs comes in as a separate argument, not from the body; only sensorLimits is read
        /// from the form.
        /// </summary>
        public Message SetSensorLimitValuesPost(string sensorIDs, Stream requestStream)
        {
            return SetSensorLimitValues(sensorIDs, ReadForm(requestStream)["sensorLimits"]);
        }

        public Results<ScadaAreaInfo> AddScadaAreaPost(Stream requestStream)
        {
            NameValueCollection coll = ReadForm(requestStream);
            return Product.AddScadaArea(coll["Name"], coll["areaPolygon"], coll["stationTypeIDs"]);
        }

        public Results<ScadaAreaInfo> EditScadaAreaPost(Stream requestStream)
        {
            NameValueCollection coll = ReadForm(requestStream);
            // The name field here is "areaName", while AddScadaAreaPost reads "Name"; ID is turned
            // into an int with DBTool.ToInt before it reaches Product.
            return Product.EditScadaArea(DBTool.ToInt(coll["ID"]), coll["areaName"], coll["areaPolygon"], coll["stationTypeIDs"]);
        }

        public Results<ScadaAreaInfo> DeleteScadaAreaPost(Stream requestStream)
        {
            return Product.DeleteScadaArea(DBTool.ToInt(ReadForm(requestStream)["ID"]));
        }

        public Message SetPipeLineDataPost(Stream stream)
        {
            NameValueCollection coll = ReadForm(stream);
            return SetPipeLineData(coll["ID"], coll["name"], coll["positions"], coll["type"], coll["sensorID"], DBTool.ToDouble(coll["heightOffset"]));
        }

        public Message GetReportHistoryDataPost(Stream requestStream)
        {
            NameValueCollection coll = ReadForm(requestStream);
            return GetReportHistoryData(coll["sensorIds"], coll["date"]);
        }

        public Message GetSpecialProjectPost(Stream requestStream)
        {
            NameValueCollection coll = ReadForm(requestStream);
            return GetSpecialProject(coll["sensorIds"], coll["date"]);
        }

        public Message AddAreaPost(Stream stream)
        {
            NameValueCollection coll = ReadForm(stream);
            // parentID is the only field converted, to an int; the rest go to AddArea as strings.
            return AddArea(coll["name"], coll["level"], coll["color"], coll["alpha"], coll["geometry"], DBTool.ToInt(coll["parentID"]), coll["viewParam"], coll["linkArea"]);
        }

        public Message EditAreaPost(Stream stream)
        {
            NameValueCollection coll = ReadForm(stream);
            return EditArea(DBTool.ToInt(coll["ID"]), coll["name"], coll["level"], coll["color"], coll["alpha"], coll["geometry"], coll["viewParam"], coll["linkArea"]);
        }

        public Message SetStructureDataPost(Stream stream)
        {
            NameValueCollection coll = ReadForm(stream);
            return SetStructureData(coll["ID"], coll["stationID"], coll["structureName"], coll["structureView"], coll["structurePosition"], coll["rooms"]);
        }

        public RealTimeScadaData GetRealTimeScadaAllPost(Stream requestStream)
        {
            return Product.GetRealTimeScadaAll(ReadForm(requestStream)["stationID"]);
        }

        /// <summary>
        /// An answer's JSON, gzip-compressed (Content-Encoding: gzip), for the large real-time and station lists.
        /// </summary>
        private static Stream GzipJson(object value)
        {
            // The compressed bytes collect here and become the response body.
            MemoryStream memory = new MemoryStream();
            // leaveOpen is true so that leaving the using block writes the final gzip block and
            // trailer but keeps memory open; the data is complete only after that dispose.
            using (GZipStream zip = new GZipStream(memory, CompressionMode.Compress, true))
            {
                byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
                zip.Write(data, 0, data.Length);
            }
            // Rewinds the stream so that WCF sends the response from the first compressed byte,
            // not from the end.
            memory.Position = 0;
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/json; charset=utf-8";
            // Without this header the client would receive raw gzip bytes labelled as JSON and
            // could not read them.
            WebOperationContext.Current.OutgoingResponse.Headers["Content-Encoding"] = "gzip";
            return memory;
        }

        public Stream GetRealTimeScadaForTipGzip(string stationID, string userId)
        {
            return GzipJson(Product.GetRealTimeScadaForTip(stationID, userId));
        }

        public Stream GetStationListGzip(string stationTypeID)
        {
            return GzipJson(Product.GetStationList(stationTypeID));
        }
    }
}
