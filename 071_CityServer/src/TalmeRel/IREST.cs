/*
 * Exposes the project statistics query as a JSON GET endpoint, plus a test endpoint that checks
 * database access. REST passes each call on to a new GatherOper.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.Lawer.GIS;
using CityServer.GIS;
using TelnoDex;
using CityServer.DataTypes;
using CityServer.GISProject;
using CityServer.TalmeRel.DAL;
using CityServer.TalmeRel.Model;

namespace CityServer.TalmeRel
{
    [ServiceContract(Namespace = "http://www.gis-vendor.example/civ")]
    public interface IREST
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// The query parameter netWorkClass binds to the argument newWorkClass. REST passes it on
        /// by position, so it arrives in GatherOper as netWorkClass.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GisPorject/ProjecStatis?userId={userId}&station={station}&gisGatherMan={gisGatherMan}&gisProjectStatus={gisProjectStatus}&dateFrom={dateFrom}&dateTo={dateTo}&netWorkClass={newWorkClass}&mapName={mapName}", ResponseFormat = WebMessageFormat.Json)]
        Results<ProjecStatisNew> ProjecStatis(string userId, string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo, string newWorkClass, string mapName);
    }

    public class REST : IREST
    {
        /// <summary>
        /// Returns 名称 from one FLOW_USERS row when the query succeeds and the database error text
        /// when it fails, so a caller can tell whether the connection works.
        /// </summary>
        public string test()
        {
            string error = "";
            string sql = "select top 1 名称 from FLOW_USERS";
            string str = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out error));
            if (error != "")
                return error;
            return str;
        }

        /// <summary>
        /// 工程统计
        /// </summary>
        /// <param name="userId">当前登陆人Id，用来查询该登陆人的站点信息</param>
        /// <param name="station">站点查询，为空则自动获取登陆人站点信息</param>
        /// <param name="gisGatherMan">采集人</param>
        /// <param name="gisProjectStatus">工程状态</param>
        /// <param name="dateFrom">上报开始时间</param>
        /// <param name="dateTo">上报结束时间</param>
        /// <param name="netWorkClass">工程类型</param>
        public Results<ProjecStatisNew> ProjecStatis(string userId, string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo, string netWorkClass, string mapName)
        {
            // A new GatherOper is created for each request and holds no state, so nothing is
            // shared between calls.
            GatherOper op = new GatherOper();
            return op.ProjecStatis(userId, station, gisGatherMan, gisProjectStatus, dateFrom, dateTo, netWorkClass, mapName);
        }
    }
}
