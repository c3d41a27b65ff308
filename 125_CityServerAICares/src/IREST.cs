/*
 * Declares the WCF contract for the sensor-data endpoints. Every operation answers in JSON, and
 * most return Results<AISensorValue>. The exceptions are SaveWeatherHistory (a plain string),
 * DataCleanCheck (an AICheckStatus) and TestStandardDistribution (Results<double>). The POST
 * operations keep WebInvoke's default bare body style. The request body is therefore the
 * serialized AISensors object itself, not wrapped in a property named sensors.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.AICares.SupportClass;
using CityServer.Lawer;

namespace CityServer.AICares
{
    /// <summary>
    /// The service contract of REST (its "RESTful接口"), which no part holds: each operation at its own name,
    /// its text values in the query and the sensors it takes as the JSON body.
    /// </summary>
    [ServiceContract]
    public interface IREST
    {
        /// <summary>
        /// The URI has no variables, so all input comes from the JSON body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DataPredict", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        Results<AISensorValue> DataPredict(AISensors sensors);

        /// <summary>
        /// from and to stay strings at the contract. A query value left out of the URI binds as
        /// null, so parsing and defaults are up to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DataPredictBySensorID?sensorID={sensorID}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        Results<AISensorValue> DataPredictBySensorID(string sensorID, string from, string to);

        /// <summary>
        /// Both values arrive as text, and the answer is a bare JSON string rather than a Results
        /// wrapper.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SaveWeatherHistory?cityid={cityid}&time={time}", ResponseFormat = WebMessageFormat.Json)]
        string SaveWeatherHistory(string cityid, string time);

        /// <summary>
        /// It takes the same body as the other POST operations but returns a status object instead
        /// of values.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DataCleanCheck", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        AICheckStatus DataCleanCheck(AISensors sensors);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DataCleanInAll", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        Results<AISensorValue> DataCleanInAll(AISensors sensors);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TimestampAlign", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        Results<AISensorValue> TimestampAlign(AISensors sensors);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TimeFrequency", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        Results<AISensorValue> TimeFrequency(AISensors sensors);

        /// <summary>
        /// This is the only operation that uses both channels: mode comes from the query string and
        /// the sensors from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TimestampInterpolation?mode={mode}", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        Results<AISensorValue> TimestampInterpolation(string mode, AISensors sensors);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TimeOutlierRevise", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
        Results<AISensorValue> TimeOutlierRevise(AISensors sensors);

        [OperationContract]
        [WebGet(UriTemplate = "readSensorExcel?excelName={excelName}&sheetName={sheetName}", ResponseFormat = WebMessageFormat.Json)]
        Results<AISensorValue> readSensorExcel(string excelName, string sheetName);

        /// <summary>
        /// sensorIds arrives as one string; how it is split is left to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "TestCSharpPy?sensorIds={sensorIds}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<AISensorValue> TestCSharpPy(string sensorIds, string startTime, string endTime);

        [OperationContract]
        [WebGet(UriTemplate = "TestCSharpMATLAB?sensorIds={sensorIds}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<AISensorValue> TestCSharpMATLAB(string sensorIds, string startTime, string endTime);

        /// <summary>
        /// It takes no input at all, because the template has no variables.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "TestStandardDistribution", ResponseFormat = WebMessageFormat.Json)]
        Results<double> TestStandardDistribution();
    }
}
