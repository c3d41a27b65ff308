/*
 * Exposes the coordinate conversions as WCF web HTTP operations. Each REST method creates a new
 * PatternOper and passes it the deserialized request argument. It then puts the returned data into
 * a Results envelope, together with the status code and error message that PatternOper filled in.
 * The IREST interface holds the routing: every conversion is a POST with its own URI template and
 * a JSON response, and test is a GET under CaseManage/test. REST keeps no fields, so calls share
 * nothing through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using TelnoDex;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.Lawer;

namespace CityServer.PatternServer
{
    public class REST : IREST
    {
        /// <summary>
        /// Checks that the database can be reached by reading one value from FLOW_USERS.
        /// DataBaseHelper reports failure through the status out parameter. When status is not
        /// empty, that text is returned in place of the value, so the caller gets either the value
        /// or an error message in the same string.
        /// </summary>
        public string test()
        {
            string status = "";
            string reval = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out status));
            if (status != "")
            {
                return status;
            }
            return reval;
        }

        /// <summary>
        /// Converts projected points back to B/L values. The OID of each input point is carried
        /// into its result, so callers can match outputs to inputs.
        /// </summary>
        public Results<BLInfo> GetCoorTransToBL(List<XYInfo> info)
        {
            Results<BLInfo> resvals = new Results<BLInfo>();
            String statusCode = "";
            String errMsg = "";
            PatternOper op = new PatternOper();
            resvals.getMe = op.GetCoorTransToBL(info, out statusCode, out errMsg);
            // PatternOper sets statusCode to "0000" and errMsg to empty before converting, so the
            // envelope reports those values whenever the conversion does not throw.
            resvals.say.statusCode = statusCode;
            resvals.say.errMsg = errMsg;
            return resvals;
        }
        /// <summary>
        /// Works like GetCoorTransToBL over a list of groups. The result keeps the grouping and
        /// order: one result list for each input list.
        /// </summary>
        public Results<List<BLInfo>> BatchGetCoorTransToBL(List<List<XYInfo>> info)
        {
            Results<List<BLInfo>> resvals = new Results<List<BLInfo>>();
            String statusCode = "";
            String errMsg = "";
            PatternOper op = new PatternOper();
            resvals.getMe = op.BatchGetCoorTransToBL(info, out statusCode, out errMsg);
            resvals.say.statusCode = statusCode;
            resvals.say.errMsg = errMsg;
            return resvals;
        }

        /// <summary>
        /// The opposite direction: B/L values go in and projected X/Y come out, with each OID
        /// copied through.
        /// </summary>
        public Results<XYInfo> GetCoorTransToXY(List<BLInfo> info)
        {
            Results<XYInfo> resvals = new Results<XYInfo>();
            String statusCode = "";
            String errMsg = "";
            PatternOper op = new PatternOper();
            resvals.getMe = op.GetCoorTransToXY(info, out statusCode, out errMsg);
            resvals.say.statusCode = statusCode;
            resvals.say.errMsg = errMsg;
            return resvals;
        }
        /// <summary>
        /// Batch form of GetCoorTransToXY, keeping one output group for each input group.
        /// </summary>
        public Results<List<XYInfo>> BatchGetCoorTransToXY(List<List<BLInfo>> info)
        {
            Results<List<XYInfo>> resvals = new Results<List<XYInfo>>();
            String statusCode = "";
            String errMsg = "";
            PatternOper op = new PatternOper();
            resvals.getMe = op.BatchGetCoorTransToXY(info, out statusCode, out errMsg);
            resvals.say.statusCode = statusCode;
            resvals.say.errMsg = errMsg;
            return resvals;
        }

        /// <summary>
        /// The nested lists end in two-value point arrays. PatternOper overwrites each pair in
        /// place, so getMe refers to the same list object that arrived as info, now holding
        /// projected values.
        /// </summary>
        public Results<List<List<List<List<double>>>>> GetBandCoorTransToXY(List<List<List<List<List<double>>>>> info)
        {
            Results<List<List<List<List<double>>>>> resvals = new Results<List<List<List<List<double>>>>>();
            String statusCode = "";
            String errMsg = "";
            PatternOper op = new PatternOper();
            resvals.getMe = op.GetBandCoorTransToXY(info, out statusCode, out errMsg);
            resvals.say.statusCode = statusCode;
            resvals.say.errMsg = errMsg;
            return resvals;
        }

        /// <summary>
        /// Same in-place conversion as GetBandCoorTransToXY, with one more level of lists around
        /// it.
        /// </summary>
        public Results<List<List<List<List<List<double>>>>>> BatchGetBandCoorTransToXY(List<List<List<List<List<List<double>>>>>> info)
        {
            Results<List<List<List<List<List<double>>>>>> resvals = new Results<List<List<List<List<List<double>>>>>>();
            String statusCode = "";
            String errMsg = "";
            PatternOper op = new PatternOper();
            resvals.getMe = op.BatchGetBandCoorTransToXY(info, out statusCode, out errMsg);
            resvals.say.statusCode = statusCode;
            resvals.say.errMsg = errMsg;
            return resvals;
        }

        /// <summary>
        /// Line geometry: three list levels above each point array, which is rewritten in place.
        /// </summary>
        public Results<List<List<List<double>>>> GetLineCoorTransToXY(List<List<List<List<double>>>> info)
        {
            Results<List<List<List<double>>>> resvals = new Results<List<List<List<double>>>>();
            String statusCode = "";
            String errMsg = "";
            PatternOper op = new PatternOper();
            resvals.getMe = op.GetLineCoorTransToXY(info, out statusCode, out errMsg);
            resvals.say.statusCode = statusCode;
            resvals.say.errMsg = errMsg;
            return resvals;
        }
        /// <summary>
        /// A flat list of point arrays, each converted in place.
        /// </summary>
        public Results<List<double>> GePointCoorTransToXY(List<List<double>> info)
        {
            Results<List<double>> resvals = new Results<List<double>>();
            String statusCode = "";
            String errMsg = "";
            PatternOper op = new PatternOper();
            resvals.getMe = op.GePointCoorTransToXY(info, out statusCode, out errMsg);
            resvals.say.statusCode = statusCode;
            resvals.say.errMsg = errMsg;
            return resvals;
        }
    }

    /// <summary>
    /// The namespace qualifies the contract's names in the service metadata.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// This is the only GET operation, and it has nothing to do with coordinate conversion.
        /// </summary>
        [OperationContract]//测试接口
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// Each POST operation takes its single argument from the request body, and its result is
        /// serialized as JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetCoorTransToBL", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<BLInfo> GetCoorTransToBL(List<XYInfo> info);
        [OperationContract]
        [WebInvoke(UriTemplate = "BatchGetCoorTransToBL", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<List<BLInfo>> BatchGetCoorTransToBL(List<List<XYInfo>> info);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetCoorTransToXY", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<XYInfo> GetCoorTransToXY(List<BLInfo> info);
        [OperationContract]
        [WebInvoke(UriTemplate = "BatchGetCoorTransToXY", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<List<XYInfo>> BatchGetCoorTransToXY(List<List<BLInfo>> info);
        
        /// <summary>
        /// The nesting depth in these signatures determines what JSON shape clients must send for
        /// polygon-style data.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetBandCoorTransToXY", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<List<List<List<List<double>>>>> GetBandCoorTransToXY(List<List<List<List<List<double>>>>> info);

        [OperationContract]
        [WebInvoke(UriTemplate = "BatchGetBandCoorTransToXY", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<List<List<List<List<List<double>>>>>> BatchGetBandCoorTransToXY(List<List<List<List<List<List<double>>>>>> info);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetLineCoorTransToXY", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<List<List<List<double>>>> GetLineCoorTransToXY(List<List<List<List<double>>>> info);

        /// <summary>
        /// The URI template keeps the method's spelling, so clients must call GePointCoorTransToXY
        /// exactly as written.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GePointCoorTransToXY", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Results<List<double>> GePointCoorTransToXY(List<List<double>> info);
    }
}
