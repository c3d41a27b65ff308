/*
 * Implements each route the same way: it creates a new HydCalcClient for the named map server,
 * makes one call on it, serializes the result with Json.NET and returns the text as a UTF-8 JSON
 * response. The class has no fields, so requests share no state here and each builds its own
 * client. Routing, parameter binding and the choice of GET or POST all come from the interface's
 * attributes, so these methods receive arguments that are already bound. The POST handler parses
 * its form-style body and then calls the GET handler, so both give the same response.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.Data;
using System.Web;
using System.IO;
using CityServer.Lawer.GISServerK9;

namespace TaldaLor.HydCalc
{
    public class REST : IREST
    {
        /// <summary>
        /// 获取用水点用水量。
        /// </summary>
        public Message GetDemandInfo(string mapServerName, long nLayerID, long nOID)
        {
            // The client is bound to one map server by name and lives only for this request, since
            // it is held in a local variable.
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // Json.NET writes a DataTable as a JSON array with one object per row, keyed by column
            // name, so an empty table becomes an empty array.
            DataTable dtInfo = Client.GetDemandInfo(nLayerID, nOID);
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(dtInfo);
            // WebOperationContext.Current refers to the request being served, so this call only
            // works inside a WCF web operation. The text becomes the body under the given content
            // type and is not passed through the interface's JSON formatter.
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑用水点用水量。
        /// </summary>
        public Message EditDemandInfo(string mapServerName, long nLayerID, long nOID, string strDemandInfo)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            Boolean ret = Client.EditDemandInfo(nLayerID, nOID, strDemandInfo);
            // A Boolean serializes to the bare JSON literal true or false, and that literal is the
            // whole response body.
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(ret);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取模型配置信息
        /// </summary>
        public Message GetModelConfigInfo(string mapServerName, long nConfigType)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // A list of strings is sent as a JSON array of strings, and a null list is sent as
            // null.
            List<string> listInfo = Client.GetModelConfigInfo(nConfigType);
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(listInfo);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 管网模型检查
        /// </summary>
        public Message ModelCheck(string mapServerName)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // Each ModelCheckRtn item is written as a JSON object built from its public members.
            List<CityServer.Lawer.GISServerK9.supportClasses.HydCalc.ModelCheckRtn> retInfo = Client.ModelCheck();
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(retInfo);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取建模空间数据给百度地图显示
        /// </summary>
        public Message GetModelSpaceForBaidu(string mapServerName)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            DataSet layerInfo = Client.GetModelSpaceForBaidu();
            // Json.NET writes a DataSet as one object whose property names are the table names,
            // each holding that table's rows as an array.
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(layerInfo);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 爆管事故分析。
        /// </summary>
        public Message HydBreakAnly(string mapServerName, string layerName, string dataNo)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // The break analysis needs only a layer name and a data number, both passed through as
            // strings.
            List<CityServer.Lawer.GISServerK9.supportClasses.HydCalc.HydBreakAnlyRtn> listInfo = Client.HydBreakAnly(layerName, dataNo);
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(listInfo);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 水力计算分析
        /// </summary>
        public Message HydCalcAnly(string mapServerName, int day, int hour, int minute)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // Day, hour and minute are passed on unchecked, so any range rules are enforced by the
            // client.
            Boolean ret = Client.HydCalcAnly(day, hour, minute);
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(ret);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 该项目是水质扩散分析。
        /// </summary>
        public Message QualitySpreadAnly(string mapServerName, string strNo, int hour)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // The hour and the string identifier go straight to the client, and the resulting list
            // is serialized as an array of objects.
            List<CityServer.Lawer.GISServerK9.supportClasses.HydCalc.SpreadAnlyRtn> listInfo = Client.QualitySpreadAnly(strNo, hour);
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(listInfo);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 初始化水力计算数据库
        /// </summary>
        public Message InitHydDataBase(string mapServerName)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // Only the client's success flag is returned; no other details of the initialization
            // reach the caller.
            Boolean ret = Client.InitHydDataBase();
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(ret);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 向计算数据库中的表添加记录
        /// </summary>
        public Message AddRecordToDBTab(string mapServerName, string TableName, string Field)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // The route name and the client method differ: this calls AddRecordToTypeTable, with
            // Field passed exactly as received.
            Boolean ret = Client.AddRecordToTypeTable(TableName, Field);
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(ret);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        public Message AddRecordToDBTabPost(string mapServerName, Stream requestStream)
        {
            // The body bytes are decoded with Encoding.Default, unless they start with a
            // byte-order mark, not with any charset the request declares.
            StreamReader sr = new StreamReader(requestStream, Encoding.Default);
            string queryString = sr.ReadToEnd();//获取客户端提交的参数
            // Expects form-encoded text such as TableName=T&Field=a%2Cb. ParseQueryString
            // URL-decodes the values, so Field arrives as a,b.
            NameValueCollection nvc = HttpUtility.ParseQueryString(queryString);
            // A key that is missing from the body gives null, and that null is passed on
            // unchanged.
            string TableName = nvc["TableName"];
            string Field = nvc["Field"];
            // Calling the GET handler makes a POST request produce exactly the same client call
            // and response body.
            return AddRecordToDBTab(mapServerName, TableName, Field);
        }

        /// <summary>
        /// 获取计算数据库中的表记录
        /// </summary>
        public Message GetRecordFromDBTab(string mapServerName, string TableName, string sql)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // Both the table name and the sql text reach the client as the caller wrote them.
            DataTable dtInfo = Client.GetRecordFromDBTable(TableName, sql);
            Newtonsoft.Json.Converters.IsoDateTimeConverter timeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter();//这里使用自定义日期格式 
            // Quoting the hyphens and colons makes them literal, so the culture's time separator
            // cannot replace the colon. Dates come out as year-month-day hours:minutes:seconds on
            // a 24-hour clock, with no T and no time-zone part.
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss";
            // Only this route passes a converter and uses indented formatting; the others emit
            // compact JSON with Json.NET's default date handling.
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(dtInfo, Newtonsoft.Json.Formatting.Indented, timeConverter);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 从计算数据库中的表删除记录
        /// </summary>
        public Message DeleteRecordFromDBTab(string mapServerName, string TableName, string sql)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // The sql text selects which rows are removed and is passed through without changes.
            Boolean ret = Client.DeleteRecordFromDBTable(TableName, sql);
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(ret);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 从计算数据库中的表更新记录
        /// </summary>
        public Message UpdateRecordFromDBTab(string mapServerName, string TableName, string SetValue, string sql)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // SetValue and sql go to the client as received, so their syntax is whatever the
            // client expects.
            Boolean ret = Client.UpdateRecordFromDBTable(TableName, SetValue, sql);
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(ret);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 水厂优化调度
        /// </summary>
        public Message OptimalScheduling(string mapServerName)
        {
            HydCalcClient Client = new HydCalcClient(mapServerName);
            if (null == Client) { return null; }
            // Source and destination are the same fixed directory on the server's D: drive, and
            // the request cannot choose a different one.
            string strSrcPath = "D:\\HydOptimalSchedulingAICode\\";
            string strDestPath = "D:\\HydOptimalSchedulingAICode\\";
            string strRet = Client.OptimalScheduling(strSrcPath, strDestPath);
            // The string is serialized again, so the body is a quoted and escaped JSON string
            // literal, not the raw text, and a null return becomes null.
            string strResult = Newtonsoft.Json.JsonConvert.SerializeObject(strRet);
            return WebOperationContext.Current.CreateTextResponse(strResult, "application/json; charset=utf-8");
        }
    }
}
