/*
 * Connects this server to a vehicle GPS platform, two SQL Server databases and an SMS gateway.
 * Vehicle calls go through CallProxy, which prefixes a base address read from the 车辆轨迹配置信息
 * dictionary. GetSessionId logs in, and GetAllPatrolCarInfo passes that session to
 * GetSingleCarTrace for each car it looks up, so one login serves the whole listing. Both vehicle
 * methods convert latitude and longitude into rounded x/y and report failures through a msg field
 * instead of throwing. SyncUserData loads third-party customer meter rows into a temporary table
 * and merges them into GasMeterInfo; SMSSend posts pending SMSDATA rows and marks the ones that
 * were sent.
 */
using CityServer.LogManager;
using Newtonsoft.Json;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.Security.Cryptography;

namespace CityServer.GeneralPorject.DAL.诸暨
{
    /// <summary>
    /// Holds no fields, so every method re-reads its configuration and connection strings on each
    /// call, and instances can be created freely.
    /// </summary>
    public class CarPatrolOper
    {
        /// <summary> 获取字符串MD5加密 </summary>
        /// <param name="str">要进行MD5的字符串</param>
        /// <returns>返回MD5加密的值</returns>
        public string GetMD5str(string str)
        {
            string md5str = "";
            // Produces a 32-character lowercase hex digest, two characters per hash byte; for
            // example, a byte of 0x0A is written as "0a".
            var md5 = System.Security.Cryptography.MD5.Create();
            //将字符串转换成字节数组
            byte[] byteOld = Encoding.UTF8.GetBytes(str);
            //调用加密方法
            byte[] byteNew = md5.ComputeHash(byteOld);
            //将加密结果转换为字符串
            for (int i = 0; i < byteNew.Length; i++)
            {
                //将得到的字符串使用十六进制类型格式。格式后的字符是小写的字母，如果使用大写（X）则格式后的字符是大写字符 
                md5str = md5str + byteNew[i].ToString("x2");
            }
            return md5str.ToLower();
        }
        public string CallProxy(string url)
        {
            // Each call re-reads the dictionary. If no node is named 请求IP, Find returns null and
            // reading NODEVALUE throws, which callers turn into their msg or exception.
            List<CityWorkFlow.Entity.DataDict> sa_car_api_info = CityWorkFlow.Module.WorkFlowSupport.getDataDict("车辆轨迹配置信息");
            string proxy = sa_car_api_info.Find(item => item.NODENAME == "请求IP").NODEVALUE;

            url = proxy + url;
            // The value after "password=" is replaced with *** up to the next &, so the login key
            // from GetSessionId never reaches the log in clear text.
            AppUtil.WriteLog(System.Text.RegularExpressions.Regex.Replace(url, "password=[^&]*", "password=***"));
            // ServicePointManager is process-wide, so this setting also applies to every other
            // outgoing request in the application from now on.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            WebRequest certificate_request = WebRequest.Create(url);//创建一个请求通道
            WebResponse W_Response = certificate_request.GetResponse();//发送请求
            Stream dataStream = W_Response.GetResponseStream();//将服务器返回的数据流读到SteamReader中
            StreamReader reader = new StreamReader(dataStream);
            // The whole body is returned as raw text; callers deserialize it themselves and check
            // rspCode.
            string result = reader.ReadToEnd();//读取全部返回信息
            return result;
        }

        public string GetSessionId()
        {
            List<CityWorkFlow.Entity.DataDict> sa_car_api_info = CityWorkFlow.Module.WorkFlowSupport.getDataDict("车辆轨迹配置信息");
            string userName = sa_car_api_info.Find(item => item.NODENAME == "用户名").NODEVALUE;
            string key = sa_car_api_info.Find(item => item.NODENAME == "key").NODEVALUE;
            string proxy = sa_car_api_info.Find(item => item.NODENAME == "请求IP").NODEVALUE;
            // The configured key is sent as the password and the user name as userId; CallProxy
            // prefixes the base address to this relative path.
            string url_login = "/gps-web/api/login.jsp?password=" + key + "&userId=" + userName + "&loginType=user&loginWay=interface&loginLang=zh_CN";
            string res_login = CallProxy(url_login);
            LoginModal loginRes = JsonConvert.DeserializeObject<LoginModal>(res_login);
            // The platform reports failure with an rspCode of 0, and rspDesc is passed into the
            // exception text so callers see the platform's reason.
            if (loginRes.rspCode == 0)
            {
                throw new Exception("获取sessionID失败，" + loginRes.rspDesc);
            }
            return loginRes.sessionId;
        }

        /// <summary>
        /// 获取所有巡检车的基本信息
        /// </summary>
        /// <returns></returns>
        public CarInfoResult GetAllPatrolCarInfo()
        {
            CarInfoResult resultList = new CarInfoResult();

            try
            {
                // data is created before any remote call, so on failure the caller still gets a
                // non-null list, holding whatever cars were added before the error.
                resultList.data = new List<CarInfo>();
                // One session is fetched here and reused for every per-car history lookup below,
                // instead of logging in again for each car.
                string sessionId = GetSessionId();
                // teamId and carIds are left empty, which asks for the current positions of all
                // cars on the account.
                string url_carinfo = "/gps-web/api/get_gps_r.jsp?teamId=&carIds=&sessionId=" + sessionId;
                string res_carinfo = CallProxy(url_carinfo);
                CarResModal carRes = JsonConvert.DeserializeObject<CarResModal>(res_carinfo);
                if (carRes.rspCode == 0)
                {
                    throw new Exception(carRes.rspDesc);
                }

                for (int i = 0; i < carRes.list.Count; i++)
                {
                    CarModal tmpCarInfo = carRes.list[i];
                    CarInfo tmp = new CarInfo();

                    tmp.imei = tmpCarInfo.carPlate;
                    tmp.time = tmpCarInfo.time;
                    tmp.sudu = tmpCarInfo.speed;
                    tmp.name = tmpCarInfo.carName;
                    tmp.keyForCar = tmpCarInfo.carId;
                    tmp.group_id = tmpCarInfo.teamId;
                    tmp.group_name = tmpCarInfo.teamName;
                    // State codes fold into three carStatus values. For example, state "3" gives
                    // "3", state "6" gives "2", and any other value (including null) gives "1".
                    if (tmpCarInfo.state == "1" || tmpCarInfo.state == "2" || tmpCarInfo.state == "3" || tmpCarInfo.state == "4")
                    {
                        // 离线
                        tmp.carStatus = "3";
                    }
                    else if (tmpCarInfo.state == "5" || tmpCarInfo.state == "6" || tmpCarInfo.state == "7" || tmpCarInfo.state == "8")
                    {
                        // 停止
                        tmp.carStatus = "2";
                    }
                    else
                    {
                        // 移动
                        tmp.carStatus = "1";
                    }
                    tmp.lat = tmpCarInfo.lat;
                    tmp.lng = tmpCarInfo.lng;
                    // 非停止状态查询最新轨迹点
                    if (tmp.carStatus != "2")
                    {
                        // For a car that is not stopped, the position is refreshed from its last
                        // trace point over the past two days. The time strings use the yyyy-MM-dd
                        // HH:mm:ss form, which GetSingleCarTrace re-parses into its own format.
                        string historyStartTime, historyEndTime;
                        DateTime now = DateTime.Now;
                        now = now.AddDays(-2);
                        historyStartTime = now.ToString("yyyy-MM-dd HH:mm:ss");
                        now = DateTime.Now;
                        historyEndTime = now.ToString("yyyy-MM-dd HH:mm:ss");
                        CarHistoryResult history = GetSingleCarTrace(tmpCarInfo.carId, historyStartTime, historyEndTime, sessionId);
                        // GetSingleCarTrace never throws, and if it fails early its data list may
                        // still be null. Checking msg first short-circuits before data is touched.
                        // The last element is used because it is the final point in the returned
                        // list.
                        if (String.IsNullOrWhiteSpace(history.msg) && history.data.Count > 0)
                        {
                            tmp.lat = history.data[history.data.Count - 1].lat;
                            tmp.lng = history.data[history.data.Count - 1].lng;
                        }
                    }
                    double blat, blon;
                    // The transform writes latitude into blat and longitude into blon, so x takes
                    // the longitude result and y the latitude. Both are rounded to three decimal
                    // places.
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(tmp.lat, tmp.lng, out blat, out blon);
                    tmp.x = Math.Round(blon, 3);
                    tmp.y = Math.Round(blat, 3);

                    resultList.data.Add(tmp);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a failed login or rspCode 0, ends the loop. The message
                // is returned alongside the cars collected so far.
                resultList.msg = e.Message;
            }

            return resultList;
        }

        /// <summary>
        /// 获取指定车辆历史轨迹
        /// </summary>
        /// <param name="carCode">车辆编号</param>
        /// <param name="startTime">查询开始时间 (格式：yyyyMMddHHmmss)</param>
        /// <param name="endTime">查询结束时间 (格式：yyyyMMddHHmmss)</param>
        public CarHistoryResult GetSingleCarTrace(string carCode, string startTime, string endTime, string sessionIdTmp = "")
        {
            CarHistoryResult resultList = new CarHistoryResult();

            try
            {
                // Callers may pass any string that Convert.ToDateTime can parse. It is normalised
                // to the yyyyMMddHHmmss form the platform URL expects.
                startTime = Convert.ToDateTime(startTime).ToString("yyyyMMddHHmmss");
                // A string that Convert.ToDateTime cannot parse throws here. The exception is
                // caught below, so msg is set and data is left null.
                endTime = Convert.ToDateTime(endTime).ToString("yyyyMMddHHmmss");
                resultList.data = new List<CarHistoryPoint>();

                // An empty or blank sessionIdTmp, such as the default, triggers a fresh login;
                // GetAllPatrolCarInfo passes its own session to avoid one login per car.
                string sessionId = sessionIdTmp;
                if (String.IsNullOrWhiteSpace(sessionId))
                {
                    sessionId = GetSessionId();
                }
                // carCode is placed in the query unchanged, so it must already be in the form the
                // platform expects for a carId.
                string url_car = "/gps-web/api/get_gps_h.jsp?carId=" + carCode + "&startTime=" + startTime + "&endTime=" + endTime + "&filter0=true&sessionId=" + sessionId;
                string res_car = CallProxy(url_car);
                CarTraceResModal carRunInfo = JsonConvert.DeserializeObject<CarTraceResModal>(res_car);
                if (carRunInfo.rspCode == 0)
                {
                    throw new Exception(carRunInfo.rspDesc);
                }

                // Every returned point is kept in platform order, each with its raw lat/lng and
                // time plus x/y converted the same way as in GetAllPatrolCarInfo.
                for (int i = 0; i < carRunInfo.list.Count; i++)
                {
                    CarTraceModal carRun = carRunInfo.list[i];
                    CarHistoryPoint tmpRes = new CarHistoryPoint();
                    tmpRes.lat = carRun.lat;
                    tmpRes.lng = carRun.lng;
                    tmpRes.time = carRun.time;
                    double blat, blon;
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(tmpRes.lat, tmpRes.lng, out blat, out blon);
                    tmpRes.x = Math.Round(blon, 3);
                    tmpRes.y = Math.Round(blat, 3);
                    resultList.data.Add(tmpRes);
                }
            }
            catch (Exception e)
            {
                resultList.msg = e.Message;
            }

            return resultList;
        }

        /// <summary>
        /// 营收用户信息表同步
        /// </summary>
        /// <param name="statusCode">0000：成功，EX1001：失败</param>
        /// <param name="errMsg">错误信息</param>
        public void SyncUserData(out string statusCode, out string errMsg)
        {
            // The target (gasUsercharge) and source (thirdUser) connection strings are resolved by
            // name on every run.
            string gisSdeDb = CityServer.Lawer.ConnectionStringManager.GetConnString("gasUsercharge");//GIS数据库
            string yingshouSdeDb = CityServer.Lawer.ConnectionStringManager.GetConnString("thirdUser");//第三方数据库

            statusCode = "0000";
            errMsg = "";

            string sql = "";

            // The target table is created only when it is missing. An existing GasMeterInfo is
            // never altered, and columns such as 表册号 or 所属公司 are not filled by this sync.
            if (!CityServer.Lawer.DataBaseHelper.ExistTable("GasMeterInfo", gisSdeDb, out errMsg))//表不存在，则创建新的表
            {
                sql = @"CREATE TABLE [dbo].[GasMeterInfo](
	                                [OID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [用户号] [varchar](50) NOT NULL,
	                                [表具号] [varchar](50) NULL,
	                                [表册号] [varchar](50) NULL,
	                                [用户名] [varchar](200) NULL,
	                                [联系人] [varchar](100) NULL,
	                                [主要联系电话] [varchar](200) NULL,
	                                [备用联系电话] [varchar](50) NULL,
	                                [用户状态] [varchar](50) NULL,
	                                [用户类型] [varchar](50) NULL,
	                                [UserNatureID] [int] NULL,
	                                [表具厂家] [varchar](100) NULL,
	                                [表具类型] [varchar](50) NULL,
	                                [用户地址] [varchar](500) NULL,
	                                [安装位置] [varchar](50) NULL,
	                                [表向] [varchar](50) NULL,
	                                [表具条形码] [varchar](200) NULL,
	                                [表具钢印号] [varchar](200) NULL,
	                                [抄表员] [varchar](50) NULL,
	                                [抄表方式] [varchar](50) NULL,
	                                [抄表方式ID] [int] NULL,
	                                [抄表周期] [varchar](50) NULL,
	                                [装表日期] [datetime] NULL,
	                                [通气日期] [datetime] NULL,
	                                [停用日期] [datetime] NULL,
                                    [所属公司] [varchar](100) NULL,
	                                [所属营业所] [varchar](100) NULL)";
                // A non-empty errMsg is the only failure signal from the helper, so the method
                // stops before touching the temporary table.
                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, gisSdeDb, out errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))//executequery失败
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterMeterInfo 表失败:" + errMsg;
                    return;
                }
            }

            //清空临时表
            if (CityServer.Lawer.DataBaseHelper.ExistTable("relationshipTmp", gisSdeDb, out errMsg))//
            {
                // A temporary table left over from an earlier run that failed after creating it,
                // for example during the MERGE below, is dropped here. Without this, the CREATE
                // TABLE below would fail.
                sql = "drop table relationshipTmp";
                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, gisSdeDb, out errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))//executequery失败
                {
                    statusCode = "EX1001";
                    errMsg = "删除临时表失败：" + errMsg;
                    return;
                }
            }

            // Each source column is aliased to the matching Chinese column name of
            // relationshipTmp, because the bulk copy below maps columns by name.
            sql = @"SELECT [c_id] 用户号
                      ,[m_Code] 表具号
                      ,[c_name] 用户名
                      ,[C_BankPerson] 联系人
                      ,[C_Mobile] 主要联系电话
                      ,[C_Tel] 备用联系电话
                      ,[C_NowState] 用户状态
                      ,[C_Class] 用户类型
                      ,[m_plant] 表具厂家
                      ,[m_class] 表具类型
                      ,[C_Address] 用户地址
                      ,[m_MeterPlace] 安装位置
                      ,[m_Direct] 表向
                      ,[C_FireDate] 通气日期
                      ,[C_CloseTime] 停用日期
                  FROM [dbo].[bus]";
            // The whole source table is read into memory in one query with no filter, so every run
            // processes all customer rows.
            DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, yingshouSdeDb, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))//executequery失败
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败：" + errMsg;
                return;
            }
            try
            {
                // The temp table is created, loaded, merged and dropped on one open connection,
                // one step after another. No transaction wraps these steps, so a failure partway
                // leaves earlier steps in place.
                using (SqlConnection conn = new SqlConnection(gisSdeDb))//GIS数据库
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = @"CREATE TABLE [dbo].[relationshipTmp](
	                                [用户号] [varchar](50) NOT NULL,
	                                [表具号] [varchar](50) NULL,
	                                [用户名] [varchar](200) NULL,
	                                [联系人] [varchar](100) NULL,
	                                [主要联系电话] [varchar](200) NULL,
	                                [备用联系电话] [varchar](50) NULL,
	                                [用户状态] [varchar](50) NULL,
	                                [用户类型] [varchar](50) NULL,
	                                [表具厂家] [varchar](100) NULL,
	                                [表具类型] [varchar](50) NULL,
	                                [用户地址] [varchar](500) NULL,
	                                [安装位置] [varchar](50) NULL,
	                                [表向] [varchar](50) NULL,
	                                [通气日期] [datetime] NULL,
	                                [停用日期] [datetime] NULL)";
                        command.ExecuteNonQuery();//建临时表

                        SqlBulkCopy bulkCopy = new SqlBulkCopy(conn);
                        bulkCopy.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "relationshipTmp");

                        // Mapping each source column to a destination column with the same name
                        // relies on the aliases in the SELECT above. A source column with no
                        // matching destination name makes WriteToServer fail.
                        foreach (DataColumn column in dt.Columns)
                        {
                            bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                        }
                        // Using the row count as the batch size sends everything as one batch.
                        // With zero rows the value is 0, which SqlBulkCopy also treats as a single
                        // batch.
                        bulkCopy.BatchSize = dt.Rows.Count;
                        // 600 seconds.
                        bulkCopy.BulkCopyTimeout = 10 * 60;//十分钟
                        bulkCopy.WriteToServer(dt);//管道进去

                        // Rows are matched on 用户号 together with 表具号. Matched rows get every other
                        // synced column overwritten; unmatched rows are inserted. GasMeterInfo
                        // rows absent from the source are left untouched. DISTINCT removes fully
                        // identical source rows, but two source rows with the same key and
                        // different details would both match one target row.
                        command.CommandText = @"merge into GasMeterInfo l
                                                    USING 
                                                        (SELECT distinct
                                                            用户号,
                                                            表具号,
                                                            用户名,
                                                            联系人,
                                                            主要联系电话,
                                                            备用联系电话,
                                                            用户状态,
                                                            用户类型,
                                                            表具厂家,
                                                            表具类型,
                                                            用户地址,
                                                            安装位置,
                                                            表向,
                                                            通气日期,
                                                            停用日期
                                                        FROM relationshipTmp) r
                                                        ON l.用户号 = r.用户号
                                                            AND l.表具号 = r.表具号
                                                        WHEN matched THEN
                                                    UPDATE SET 用户名 = r.用户名,
                                                             联系人 = r.联系人,
                                                             主要联系电话 = r.主要联系电话,
                                                             备用联系电话 = r.备用联系电话,
                                                             用户状态 = r.用户状态,
                                                             用户类型 = r.用户类型,
                                                             表具厂家 = r.表具厂家,
                                                             表具类型 = r.表具类型,
                                                             用户地址 = r.用户地址,
                                                             安装位置 = r.安装位置,
                                                             表向 = r.表向,
                                                             通气日期 = r.通气日期,
                                                             停用日期 = r.停用日期
                                                        WHEN NOT matched THEN
                                                        insert(用户号,表具号,用户名,联系人,主要联系电话,备用联系电话,用户状态,用户类型,表具厂家,表具类型,用户地址,安装位置,表向,通气日期,停用日期) 
                                                        values(r.用户号,r.表具号,r.用户名,r.联系人,r.主要联系电话,r.备用联系电话,r.用户状态,r.用户类型,r.表具厂家,r.表具类型,r.用户地址,r.安装位置,r.表向,r.通气日期,r.停用日期);";
                        command.ExecuteNonQuery();//执行更新插入语句，临时表中有数据的同步
                        command.CommandText = "drop table relationshipTmp";
                        command.ExecuteNonQuery();//删除临时表
                    }
                }
            }
            catch (Exception e)
            {
                // Failures from table creation, the bulk copy, the merge or the drop all end here.
                // In that case relationshipTmp may remain until the next run removes it.
                statusCode = "EX1001";
                errMsg = "同步营收用户数据失败：" + e.Message;
                return;
            }
        }

        #region 短信同步相关函数
        /// <summary>
        /// 短信发送
        /// </summary>
        /// <param name="phoneNumberField">电话号码列的列名</param>
        /// <param name="content">短信内容</param>
        /// <param name="objectIds">业务对象的id，被追溯的对象的id</param>
        /// <param name="statusCode">0000：成功，EX1001：失败</param>
        /// <param name="errMsg">错误信息</param>
        public void SMSSend(string phoneNumberField, string content, int objectIds, out string statusCode, out string errMsg)
        {
            try
            {
                // Logs the start of the run under the 诸暨燃气接口对接 category, together with the client
                // IP.
                Logger.Append(DateTime.Now, "诸暨燃气接口对接", "AfterSMSSendReport", 1,"开始", "参数：", Lawer.DBTool.GetClientIP());
                statusCode = "0000";
                errMsg = "";
                string smsUrl = "http://sms-gateway.example:17598/api/ZDInterface/SMSSend";
                string myResult = "";
                string strError2 = "";
                if (!CityServer.Lawer.DataBaseHelper.ExistTable("SMSDATA", CityServer.Lawer.ConnectionStringManager.GetConnString("SMSDB"), out errMsg))
                {
                    strError2 = errMsg;
                    statusCode = "-203";
                    return;
                }
                // Pending rows are those whose 发送状态 is 0 or NULL. Rows marked 1 by earlier runs
                // are skipped, so each row is posted once it succeeds.
                DataTable dt11 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable("select * from SMSDATA where 发送状态 = 0 or 发送状态 is null", CityServer.Lawer.ConnectionStringManager.GetConnString("SMSDB"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "-204";
                    return;
                }
                try
                {
                    if (dt11.Rows.Count > 0)
                    {
                        // One timestamp is taken before the loop, so every row sent in this run
                        // records the same 发送时间.
                        string dt2 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        for (int j = 0; j < dt11.Rows.Count; j++)
                        {
                            string rowId = dt11.Rows[j]["ID"].ToString();
                            MessageModel mes = new MessageModel();
                            // Every message carries the same objectIds value as sms_cid. The text
                            // and number come from the row's 短信内容 and 电话号码 columns, not from the
                            // content and phoneNumberField parameters.
                            mes.sms_cid = objectIds;
                            mes.sms_content = dt11.Rows[j]["短信内容"].ToString();
                            mes.sms_class = " GiS通知";
                            mes.sms_mobile = dt11.Rows[j]["电话号码"].ToString();                 
                            // Each row gets its own POST with a JSON body, and the full response
                            // body is read before the next row is sent.
                            System.Net.HttpWebRequest request = WebRequest.Create(smsUrl) as HttpWebRequest;
                            request.ContentType = "application/json	";
                            request.Method = "POST";                   
                            byte[] bs = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(mes));
                            request.ContentLength = bs.Length;
                            using (Stream reqStream = request.GetRequestStream())
                            { 
                                reqStream.Write(bs, 0, bs.Length);
                                reqStream.Close();
                            }
                            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                            Stream stream = response.GetResponseStream();
                            using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                            {                            
                                myResult = streamReader.ReadToEnd();
                            }
                            // A code of "0" means the gateway accepted the message. Any other code
                            // sets EX1001 and respMsg here, but the failure text added below makes
                            // the final status -205.
                            messageModle resultModel = JsonConvert.DeserializeObject<messageModle>(myResult);
                            if (resultModel.code != "0")
                            {
                                statusCode = "EX1001";                           
                                errMsg = resultModel.respMsg;
                            }
                            if (resultModel.code == "0")
                            {
                                // The row ID comes from the database but is still quoted by
                                // doubling single quotes before being placed in the SQL. Only
                                // accepted rows are marked 1, so rejected rows stay pending and
                                // are retried on the next run.
                                string sql3 = "UPDATE  SMSDATA SET 发送状态 =1,发送时间='" + dt2 + "',短信平台返回结果 ='OK' WHERE ID='" + rowId.Replace("'", "''") + "'";
                                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql3, CityServer.Lawer.ConnectionStringManager.GetConnString("SMSDB"), out strError2);
                                if (!string.IsNullOrEmpty(strError2))
                                {
                                    strError2 = strError2 + "ID：" + rowId + " 发送状态修改失败," + dt11.Rows[j]["电话号码"].ToString() + ";\r\n";
                                }                               
                            }
                            else
                            {                                
                                // The failure line for this row is appended to strError2.
                                // strError2 is later returned as errMsg when it is not empty after
                                // the loop.
                                strError2 = strError2 + "ID：" + rowId + " 发送失败," + dt11.Rows[j]["电话号码"].ToString() + ";\r\n";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A network or parsing exception stops the loop at this row. Rows already
                    // marked as sent keep their update, and the rest stay pending.
                    errMsg = ex.Message;
                    statusCode = "-205";
                    return;
                }
                // Example: if one row is rejected, strError2 holds its failure line, so the method
                // ends with -205 and that text. This replaces the EX1001 set inside the loop.
                if (!string.IsNullOrWhiteSpace(strError2))//同步状态更改失败
                {
                    errMsg = strError2;
                    statusCode = "-205";
                    return;
                }               
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "诸暨燃气接口对接", "AfterSMSSendReport", 1, "失败", "错误信息：" + ex.Message, Lawer.DBTool.GetClientIP());
                // The error is logged as 失败 and rethrown with only the original message, so the
                // original stack trace is not carried into the new exception.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// MD5加密方法 32 大写
        /// </summary>
        /// <param name="strInput">要加密的字符串</param>
        /// <returns>md5加密字符串</returns>
        public static string getMd5HexString(string strInput)
        {
            try
            {
                // Unlike GetMD5str, this returns uppercase hex. Any exception, such as one raised
                // for a null strInput, makes it return null instead of throwing.
                MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
                byte[] bytes = Encoding.UTF8.GetBytes(strInput);
                byte[] hash = md5Hasher.ComputeHash(bytes);
                md5Hasher.Clear();
                return ByteArrayToHexString(hash);
            }
            catch (Exception ex)
            {
                return null;
            }
           
        }
        /// <summary>
        /// Joins the per-byte hex strings in order; a 16-byte MD5 hash gives 32 characters.
        /// </summary>
        private static string ByteArrayToHexString(byte[] bArray)
        {
            string temp = "";
            for (int i = 0; i < bArray.Length; i++)
            {
                temp = temp + ByteToHexString(bArray[i]);
            }
            return temp;
        }       
        private static string ByteToHexString(byte bt)
        {
            string hex = "";
            // {0:X} drops leading zeros, so PadLeft restores two digits; for example, byte 10
            // formats as "A" and becomes "0A".
            hex = string.Format("{0:X}", bt);
            return hex.PadLeft(2, '0');
        }
        #endregion
    }
}
