/*
 * Exposes WCF web operations whose bodies are each a thin pass-through: take the request's values,
 * make one call, and send back whatever object returns as JSON text. Most operations hand the
 * shared _assmblyName field, followed by their own arguments in declared order, to Utils.Invoke. A
 * group in the gas supply section instead calls PeltaTra methods, or GasByKhlxAndFgs, directly. In
 * every operation the result is serialized with Newtonsoft.Json and wrapped through
 * WebOperationContext.Current.CreateTextResponse, so each must run inside a WCF web request. The
 * methods shown keep no state of their own and only read _assmblyName.
 */
using System.ServiceModel.Activation;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using CityWorkFlow;
using CityServer.Lawer;
using CityServer.DataTypes;
using Newtonsoft.Json;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Takes every drill field as a string, including the durations and results, so nothing is
        /// parsed or checked here before the fourteen values are passed on.
        /// </summary>
        public System.ServiceModel.Channels.Message EditDrillSummary(string ID, string name, string alarmResults, string alarmDuration, string consoleResults, string consoleDuration, string usage, string confirmationDuration, string headquartersResults, string headquartersDuration, string responseResults, string responseDuration, string disposalResults, string disposalDuration)
        {   
            // The values follow _assmblyName positionally, in exactly the order the parameters are
            // declared, so that order is what the receiving side gets.
            var result = Utils.Invoke(_assmblyName, ID, name, alarmResults, alarmDuration, consoleResults, consoleDuration, usage, confirmationDuration, headquartersResults, headquartersDuration, responseResults, responseDuration, disposalResults, disposalDuration);

            // Whatever type the result has, Newtonsoft.Json serializes it; a null result becomes
            // the text null rather than an error. WebOperationContext.Current is null outside a
            // WCF web operation, so calling this method directly from other code fails at this
            // line.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Only the ID string is forwarded; an empty or unknown ID is not checked here.
        /// </summary>
        public System.ServiceModel.Channels.Message DeleteDrillSummary(string ID)
        {
            // The single ID follows _assmblyName, the same shape as DeleteImprovementMeasures
            // below.
            var result = Utils.Invoke(_assmblyName, ID);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Takes no request values, so Utils.Invoke receives _assmblyName alone.
        /// </summary>
        public System.ServiceModel.Channels.Message GetImprovementMeasuresList()
        {
            var result = Utils.Invoke(_assmblyName);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// ID and name come first, then the five optimization texts, all passed as strings in this
        /// order.
        /// </summary>
        public System.ServiceModel.Channels.Message EditImprovementMeasures(string ID, string name, string alarmOptimization, string consoleOptimization, string resourceOptimization, string headquartersOptimization, string responseOptimization)
        {
            var result = Utils.Invoke(_assmblyName, ID, name, alarmOptimization, consoleOptimization, resourceOptimization, headquartersOptimization, responseOptimization);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Mirrors DeleteDrillSummary: one ID string passed on unchecked.
        /// </summary>
        public System.ServiceModel.Channels.Message DeleteImprovementMeasures(string ID)
        {
            var result = Utils.Invoke(_assmblyName, ID);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Here type precedes ID, and all twelve values, readings, volume and charge among them,
        /// stay strings, so no numeric conversion happens at this layer.
        /// </summary>
        public System.ServiceModel.Channels.Message UpdateLargeGas(string type, string ID, string userNo, string meterNo, string readTime, string reader, string endMark, string shouldCharge, string userName, string heatStation, string useGasVolume, string useLine)
        {
            var result = Utils.Invoke(_assmblyName, type, ID, userNo, meterNo, readTime, reader, endMark, shouldCharge, userName, heatStation, useGasVolume, useLine);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// The time range and the free query text are passed as raw strings; an empty startTime or
        /// endTime reaches Utils.Invoke unchanged.
        /// </summary>
        public System.ServiceModel.Channels.Message GetLargeGasList(string type, string startTime, string endTime, string query)
        {
            var result = Utils.Invoke(_assmblyName, type, startTime, endTime, query);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// One type string is the only input.
        /// </summary>
        public System.ServiceModel.Channels.Message GetEventTableName(string type)
        {
            var result = Utils.Invoke(_assmblyName, type);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// GetChargeSystem, GetHandoverSystem, GetHeatSystem and GetTotalGas take the same three
        /// strings and have identical bodies; within this file the only difference between them is
        /// which method runs.
        /// </summary>
        public System.ServiceModel.Channels.Message GetChargeSystem(string gasLine, string startTime, string endTime)
        {
            // gasLine, startTime, endTime are forwarded in that order.
            var result = Utils.Invoke(_assmblyName, gasLine, startTime, endTime);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Same arguments and body as GetChargeSystem above.
        /// </summary>
        public System.ServiceModel.Channels.Message GetHandoverSystem(string gasLine, string startTime, string endTime)
        {
            var result = Utils.Invoke(_assmblyName, gasLine, startTime, endTime);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Same arguments and body as GetChargeSystem above.
        /// </summary>
        public System.ServiceModel.Channels.Message GetHeatSystem(string gasLine, string startTime, string endTime)
        {
            var result = Utils.Invoke(_assmblyName, gasLine, startTime, endTime);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Same arguments and body as GetChargeSystem above.
        /// </summary>
        public System.ServiceModel.Channels.Message GetTotalGas(string gasLine, string startTime, string endTime)
        {
            var result = Utils.Invoke(_assmblyName, gasLine, startTime, endTime);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// ID is typed int here, unlike the string IDs of the other operations, and is passed ahead
		/// of type.
		/// </summary>
		public System.ServiceModel.Channels.Message DelLargeUserInfo(int ID,string type) {

            var result = Utils.Invoke(_assmblyName, ID, type);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// One areaName string selects what is returned; it is not checked here.
		/// </summary>
		public System.ServiceModel.Channels.Message GetWaterSupplyBaseInfo(string areaName) {

            var result = Utils.Invoke(_assmblyName, areaName);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Despite the update name it takes no request values, so only _assmblyName is passed.
		/// </summary>
		public System.ServiceModel.Channels.Message UpdateWaterSupplyBaseInfo() {

            var result = Utils.Invoke(_assmblyName);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Same single-area shape as GetWaterSupplyBaseInfo and GetValveTotalData.
		/// </summary>
		public System.ServiceModel.Channels.Message GetHydrantTotalData(string areaName) {

            var result = Utils.Invoke(_assmblyName, areaName);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// areaName, year, type are forwarded in that order; GetValveRepairData below has the same
		/// shape.
		/// </summary>
		public System.ServiceModel.Channels.Message GetHydrantRepairData(string areaName, string year, string type) {

            var result = Utils.Invoke(_assmblyName, areaName, year, type);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// year and month arrive as separate strings, so nothing here combines or checks them as a
		/// date.
		/// </summary>
		public System.ServiceModel.Channels.Message GetWaterSupplySurvey(string areaName, string year, string month) {

            var result = Utils.Invoke(_assmblyName, areaName, year, month);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Only a time range is passed, with no area filter.
		/// </summary>
		public System.ServiceModel.Channels.Message GetProjectCustodyTotalData(string startTime, string endTime) {

            var result = Utils.Invoke(_assmblyName, startTime, endTime);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Same single-area shape as GetHydrantTotalData.
		/// </summary>
		public System.ServiceModel.Channels.Message GetValveTotalData(string areaName) {

            var result = Utils.Invoke(_assmblyName, areaName);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Same three-string order as GetHydrantRepairData: area, year, type.
		/// </summary>
		public System.ServiceModel.Channels.Message GetValveRepairData(string areaName, string year, string type) {

            var result = Utils.Invoke(_assmblyName, areaName, year, type);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// No inputs; only _assmblyName is passed.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGISPipeOverview() {

            var result = Utils.Invoke(_assmblyName);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8"); 
        }

		/// <summary>
		/// type is second and the two times last here; the parameter fisrtTime is passed under that
		/// name.
		/// </summary>
		public System.ServiceModel.Channels.Message GetRepairCaseTotal(string area, string type, string fisrtTime, string secondTime)
        {

            var result = Utils.Invoke(_assmblyName, area, type, fisrtTime, secondTime);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }

		/// <summary>
		/// type comes last here, after the time range, so its argument order differs from
		/// GetRepairCaseTotal.
		/// </summary>
		public System.ServiceModel.Channels.Message GetRepairCaseTotalOfHiddenLeak(string area, string startTime, string endTime, string type)
        {

            var result = Utils.Invoke(_assmblyName, area, startTime, endTime, type);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8"); 
        }

		/// <summary>
		/// Area and time range only, in that order.
		/// </summary>
		public System.ServiceModel.Channels.Message GetPartPipeNetworkTotal(string area, string startTime, string endTime)
        {

            var result = Utils.Invoke(_assmblyName, area, startTime, endTime);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8"); 

        }

		/// <summary>
		/// year then month, both strings.
		/// </summary>
		public System.ServiceModel.Channels.Message GetHotlineDataTotal(string year, string month)
        {

            var result = Utils.Invoke(_assmblyName, year, month);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8"); 

        }

		/// <summary>
		/// caseType is followed by the two years being compared.
		/// </summary>
		public System.ServiceModel.Channels.Message GetHotlineContrastData(string caseType,string firstYear,string secondYear)
        {

            var result = Utils.Invoke(_assmblyName, caseType, firstYear, secondYear);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8"); 

        }

		/// <summary>
		/// No inputs; only _assmblyName is passed.
		/// </summary>
		public System.ServiceModel.Channels.Message GetHotlineType()
        {

            var result = Utils.Invoke(_assmblyName);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8"); 

        }

		/// <summary>
		/// The only operation here with a bool parameter; isBaoFei is passed last as a bool, after
		/// eight strings. The @ prefix lets the parameter be named where.
		/// </summary>
		public System.ServiceModel.Channels.Message Statistics(string areaName, string gfld, string sfld, string stype, string sections, string layerName, string @where, string encryption, bool isBaoFei)
        {

            // All nine values go on in declared order, so @where sits between layerName and
            // encryption.
            var result = Utils.Invoke(_assmblyName, areaName, gfld, sfld, stype, sections, layerName, @where, encryption, isBaoFei);

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8"); 	

        }

		/// <summary>
		/// No inputs; only _assmblyName is passed.
		/// </summary>
		public System.ServiceModel.Channels.Message GetLeakAnalysisData()
        {  
            var result = Utils.Invoke(_assmblyName);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }


		/// <summary>
		/// lineCode is the single input.
		/// </summary>
		public System.ServiceModel.Channels.Message GetLeakDetailData(string lineCode)
       {
            var result = Utils.Invoke(_assmblyName, lineCode);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }


		/// <summary>
		/// One date string, passed as received.
		/// </summary>
		public System.ServiceModel.Channels.Message GetWaterSaleData(string date)
        {  
            var result = Utils.Invoke(_assmblyName,date);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 综合收费率
        /// </summary>
		public System.ServiceModel.Channels.Message GetWaterRateData(string type, string startDate, string endDate)
        {
            var result = Utils.Invoke(_assmblyName,type,startDate,endDate);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 综合收费量
        /// </summary>
		public System.ServiceModel.Channels.Message GetWaterVolumeData(string type, string startDate, string endDate)
        {
            var result = Utils.Invoke(_assmblyName, type, startDate, endDate);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 抄表
        /// </summary>
		public System.ServiceModel.Channels.Message GetWaterReadData(string type, string startDate, string endDate)
        {
            var result = Utils.Invoke(_assmblyName, type, startDate, endDate);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 营业厅业务
        /// </summary>
		public System.ServiceModel.Channels.Message GetWaterBusinessData(string type, string startDate, string endDate)
        {
            var result = Utils.Invoke(_assmblyName, type, startDate, endDate);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }


		/// <summary>
		/// Receives the request content as a Stream rather than named values; it is passed on
		/// unread and is not closed here.
		/// </summary>
		public System.ServiceModel.Channels.Message UpdateInvestInfo(Stream stream)
		{
			var result = Utils.Invoke(_assmblyName, stream);
			return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
		}


		/// <summary>
		/// id is an int and the only input.
		/// </summary>
		public System.ServiceModel.Channels.Message DeleteInvestInfo(int id)
        {
            var result = Utils.Invoke(_assmblyName, id);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
		/// <summary>
		/// Time range only, two strings.
		/// </summary>
		public System.ServiceModel.Channels.Message GetInvestInfo(string startTime, string endTime)       
        {
            var result = Utils.Invoke(_assmblyName, startTime, endTime);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }


		/// <summary>
		/// No inputs; only _assmblyName is passed.
		/// </summary>
		public System.ServiceModel.Channels.Message GetCompanyList()
        {
            var result = Utils.Invoke(_assmblyName);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// One date string, as received.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasVolumeAndIncome(string date)
        {
            var result = Utils.Invoke(_assmblyName, date);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// company and nature are forwarded in that order.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasVolume(string company, string nature)
        {
            var result = Utils.Invoke(_assmblyName, company, nature);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// One year string.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasAlarmInfos(string year)
        {
            var result = Utils.Invoke(_assmblyName, year);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// One year string, same shape as GetGasAlarmInfos.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasNatureProportion(string year)
        { 
            var result = Utils.Invoke(_assmblyName, year);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
		/// <summary>
		/// No inputs; only _assmblyName is passed.
		/// </summary>
		public System.ServiceModel.Channels.Message GetWaterNatureType()
        {
            var result = Utils.Invoke(_assmblyName);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset= utf-8");
        }
		/// <summary>
		/// One time string, as received.
		/// </summary>
		public System.ServiceModel.Channels.Message GetNewUsers(string time)
        {
            var result = Utils.Invoke(_assmblyName, time);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset= utf-8");
        }

		/// <summary>
		/// Passes both the stream and tableName; the fully qualified type names here resolve to the
		/// same types as the using directives above.
		/// </summary>
		public System.ServiceModel.Channels.Message ImportByExcel(System.IO.Stream stream,string tableName)
        {
            var result = Utils.Invoke(_assmblyName, stream, tableName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Calls PeltaTra directly instead of Utils.Invoke, so _assmblyName plays no part; compare
		/// GetGasSupplyRateByMonth2 near the end, which takes departName from the caller and goes
		/// through Utils.Invoke.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasSupplyRateByMonth(string year, string month)
        {
            // The month's rates are the handler's of all departments (GetGasSupplyRateByMonth2 with none named).
            var result = PeltaTra.GetGasSupplyRateByMonth2(year, month, null);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Forwards year and departName straight to PeltaTra.GetGasSupplyRateByYear2, while the
		/// GetGasSupplyRateByYear2 operation below passes the same two values through Utils.Invoke.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasSupplyRateByYear(string year, string departName)
        {

            var result = PeltaTra.GetGasSupplyRateByYear2(year, departName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }

		/// <summary>
		/// The range and departName go to PeltaTra.GetGasChargeDataNew directly, not through
		/// Utils.Invoke.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasChargeData(string startDate, string endDate, string departName)
        {

            var result = PeltaTra.GetGasChargeDataNew(startDate, endDate, departName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }

		/// <summary>
		/// The GetGasByKhlxAndFgs operation below takes the same year and month but goes through
		/// Utils.Invoke instead of calling PeltaTra.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasSupplyRateByKhlx(string year, string month)
        {
            // The gas of each customer kind and branch in the month.
            var result = PeltaTra.GetGasByKhlxAndFgs(year, month);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// GasByKhlxAndFgs is called without a PeltaTra qualifier and takes a date range rather
		/// than a year and month.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasSupplyRateByKhlxAndDate(string startDate, string endDate)
        {
            // The same items month by month over the period (each carries its year-month).
            var result = GasByKhlxAndFgs(startDate, endDate);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Calls PeltaTra.GetUserCount directly; the GetUserCount operation below takes the same
		/// two strings through Utils.Invoke.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasUserNumberByKhlx(string year, string month)
        {

            var result = PeltaTra.GetUserCount(year, month);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }

		/// <summary>
		/// year then month, through Utils.Invoke.
		/// </summary>
		public System.ServiceModel.Channels.Message GetUserCount(string year, string month)
        {

            var result = Utils.Invoke(_assmblyName, year, month);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }

		/// <summary>
		/// year then month, through Utils.Invoke.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasByKhlxAndFgs(string year, string month)
        {

            var result = Utils.Invoke(_assmblyName, year, month);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }
		/// <summary>
		/// tableName and dlId are passed as strings, in that order.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasNameList(string tableName, string dlId)
        {
            var result = Utils.Invoke(_assmblyName, tableName, dlId);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }

		/// <summary>
		/// The edit is carried as one data string beside tableName; its content is not parsed here.
		/// </summary>
		public System.ServiceModel.Channels.Message EditGasData(string tableName, string data)
        {
            var result = Utils.Invoke(_assmblyName, tableName, data);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }
		/// <summary>
		/// tableName then the date range.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasList(string tableName, string startDate, string endDate)
        {
            var result = Utils.Invoke(_assmblyName, tableName, startDate, endDate);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }


		/// <summary>
		/// No inputs; only _assmblyName is passed.
		/// </summary>
		public System.ServiceModel.Channels.Message GetPdsAreaList()
        {
            var result = Utils.Invoke(_assmblyName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Five filter strings, including hasArea, are forwarded in declared order.
		/// </summary>
		public System.ServiceModel.Channels.Message GetVillageList(string departName, string community, string hasArea, string date, string reader)
        {
            var result = Utils.Invoke(_assmblyName, departName, community, hasArea, date, reader);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// ID and area, both strings, passed unchecked.
		/// </summary>
		public System.ServiceModel.Channels.Message EditVillageArea(string ID, string area)
        {
            var result = Utils.Invoke(_assmblyName, ID, area);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }


		/// <summary>
		/// Six filter strings; GetSecurityCheckByMonth, GetGasUseData and GetReadDataByMonth take
		/// the same six in the same order.
		/// </summary>
		public System.ServiceModel.Channels.Message GetSecurityCheck(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name)
        {
                var result = Utils.Invoke(_assmblyName, departName, community, checkStartDate, checkEndDate, cust_type, name);

                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8"); 
        }

		/// <summary>
		/// Same six arguments, in the same order, as GetSecurityCheck.
		/// </summary>
		public System.ServiceModel.Channels.Message GetSecurityCheckByMonth(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name)
        {
            var result = Utils.Invoke(_assmblyName, departName, community, checkStartDate, checkEndDate, cust_type, name);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// A single checkYear string.
		/// </summary>
		public System.ServiceModel.Channels.Message GetSecurityCheckByYear(string checkYear)
        {
            var result = Utils.Invoke(_assmblyName,checkYear);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Four of the security check filters, without the date range.
		/// </summary>
		public System.ServiceModel.Channels.Message GetUserData(string departName, string community, string cust_type, string name)
        {
                var result = Utils.Invoke(_assmblyName, departName, community, cust_type, name);
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
		/// <summary>
		/// Same first five arguments as GetSecurityCheck, but the sixth is type rather than name.
		/// </summary>
		public System.ServiceModel.Channels.Message GetReadAndSecurityCheckData(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string type)
        {
            var result = Utils.Invoke(_assmblyName, departName, community, checkStartDate, checkEndDate, cust_type, type);

            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Same six arguments, in the same order, as GetSecurityCheck.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasUseData(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name)
        {
                var result = Utils.Invoke(_assmblyName, departName, community, checkStartDate, checkEndDate, cust_type, name);
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Same six arguments, in the same order, as GetSecurityCheck.
		/// </summary>
		public System.ServiceModel.Channels.Message GetReadDataByMonth(string departName, string community, string checkStartDate, string checkEndDate, string cust_type, string name)
        {
            var result = Utils.Invoke(_assmblyName,departName, community, checkStartDate, checkEndDate, cust_type, name);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Date range only, two strings.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasChargeDataByMonth(string startDate, string endDate)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// One year string.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasDataByMonth(string year)
        {
            var result = Utils.Invoke(_assmblyName, year);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Date range then departName.
		/// </summary>
		public System.ServiceModel.Channels.Message GetReadDataByArea(string startDate, string endDate, string departName)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate, departName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Date range only, two strings.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasDataByArea(string startDate, string endDate)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// departName is the single input.
		/// </summary>
		public System.ServiceModel.Channels.Message GetUseCount(string departName)
        {
            var result = Utils.Invoke(_assmblyName, departName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Date range then departName, the same order as GetReadDataByArea.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasUse(string startDate, string endDate, string departName)
        {
            var result = Utils.Invoke(_assmblyName, startDate, endDate, departName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// area then community.
		/// </summary>
		public System.ServiceModel.Channels.Message GetAlarmUserData(string area, string community)
        {
            var result = Utils.Invoke(_assmblyName, area, community);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Same inputs as GetGasSupplyRateByYear above, but routed through Utils.Invoke.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasSupplyRateByYear2(string year, string departName)
        {
            var result = Utils.Invoke(_assmblyName, year, departName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// year then departName, the same shape as GetGasSupplyRateByYear2.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasQlData(string year, string departName)
        {
            var result = Utils.Invoke(_assmblyName, year, departName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

		/// <summary>
		/// Takes departName from the caller, where GetGasSupplyRateByMonth always supplies null.
		/// </summary>
		public System.ServiceModel.Channels.Message GetGasSupplyRateByMonth2(string year, string month, string departName)
        {
            var result = Utils.Invoke(_assmblyName, year, month, departName);
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
    }
}
