/*
 * Serves a REST service's regulation-document, monitor-point, patrol, valve and
 * pipeline-inspection endpoints. Regulation files are added and deleted only under a fixed folder,
 * and monitor-point attachments are streamed from a second base folder. Monitor-point details are
 * built in memory and returned as JSON text. Patrol coverage and valve state come from SQL Server
 * through ConnectionStringManager connection strings, and valve commands are published to an
 * ActiveMQ queue before the SCADA table is updated. SetValveControl marks a valve's 操作状态 as
 * pending and records the target value, and SyncValveOperStatus later settles that status by
 * comparing the target with the reported LastValue. The monthly and daily inspection summaries
 * resolve per-month GIS result tables by name, then aggregate them per district.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Newtonsoft.Json;
using Apache.NMS;
using Apache.NMS.Util;
using Apache.NMS.ActiveMQ;
using ISession = Apache.NMS.ISession;
using CityServer.DataTypes;
using System.IO;
using System.Data;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Builds the target path from folderPath and name, keeps the upload only when the path
        /// passes the regulation-folder check and no file of that name exists, and writes the
        /// multipart "filedata" part to disk. success is set to true only on the path that reaches
        /// the end; any exception's message goes into msg instead.
        /// </summary>
        public CategoryResult AddFile(string name, string folderPath, System.IO.Stream stream)
        {
            CategoryResult result = new CategoryResult();
            HttpMultipartParser parser = null;
            try
            {
                // Path.Combine returns name unchanged when name is rooted, so the containment
                // check below must run on the combined path rather than on folderPath alone.
                string filePath = Path.Combine(folderPath, name);
                if (!IsInsideFolder(Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "企业管理/规章制度"), filePath))
                {
                    result.msg = "路径无效";
                    return result;
                }

                // An existing file is reported and left untouched, so an upload never overwrites a
                // document.
                if (System.IO.File.Exists(filePath))
                {
                    result.msg = "已存在同名文件";
                    return result;
                }

                // 解析上传的流数据
                parser = new HttpMultipartParser(stream, "filedata");
                // The whole part is held as one byte array from the parser and written in a single
                // call, which creates the file.
                System.IO.File.WriteAllBytes(filePath, parser.FileContents);

                result.success = true;
                result.categories = new List<Category>();
                // The single returned entry describes the new file, with the display name stripped
                // of its extension, e.g. "制度.pdf" becomes "制度".
                result.categories.Add(new Category()
                {
                    name = Path.GetFileNameWithoutExtension(filePath),
                    type = "file",
                    path = filePath
                });

                return result;
            }
            catch (Exception ex)
            {
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Deletes a regulation folder or file after the same containment check as AddFile,
        /// choosing the delete call by type, and echoes type and path back as one entry on success.
        /// Failures from the file system come back as msg with success not set.
        /// </summary>
        public CategoryResult DeleteCategory(string type, string path)
        {
            CategoryResult result = new CategoryResult();
            try
            {
                if (!IsInsideFolder(Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "企业管理/规章制度"), path))
                {
                    result.msg = "路径无效";
                    return result;
                }

                // type is compared case-sensitively, so only the exact strings "folder" and "file"
                // reach a delete.
                if (type == "folder")
                {

                    // The non-recursive Directory.Delete overload throws IOException on a folder
                    // that still has content, so only empty folders can be removed; the exception
                    // lands in the catch below.
                    Directory.Delete(path);
                }
                else if (type == "file")
                {
                    System.IO.File.Delete(path);
                }
                else
                {
                    result.msg = "type参数错误";
                    return result;
                }

                result.success = true;
                result.categories = new List<Category>();
                result.categories.Add(new Category()
                {
                    type = type,
                    path = path
                });

                return result;
            }
            catch (Exception ex)
            {
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Builds the attachment listing as a DTO and serializes it with Json.NET, returning a raw
        /// Message so the response body and its content type are set exactly as written here.
        /// </summary>
        public Message GetMonitorPointAttachment(string monitorPointId)
        {
            MonitorPointAttachment dto = new MonitorPointAttachment();
            dto.pictures = new List<string>(){
                 "IMG_3818.jpg", "IMG_3819.jpg",
                 "IMG_3820.jpg", "IMG_3822.jpg"
            };

            dto.docs = new List<string>(){
                 "1.docx", "2.docx", "3.docx"
            };

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(dto), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Streams one attachment whose path is baseDir + type + "\" + fileName, e.g. type
        /// "pictures" and fileName "IMG_3818.jpg" give baseDir\pictures\IMG_3818.jpg. The response
        /// content type is set from the file extension before the stream is returned for WCF to
        /// write out.
        /// </summary>
        public Stream GetMonitorPointAttachmentFile(string type, string monitorPointId, string fileName)
        {
            // GetFullPath normalizes the base, and the trailing backslash keeps the prefix test
            // below from accepting a sibling folder whose name merely starts with the same text.
            string baseDir = Path.GetFullPath(AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\小沙加压泵站\");
            // GetFullPath resolves any ".." segments in type or fileName, so the prefix test sees
            // the real target location.
            string path = Path.GetFullPath(baseDir + type + @"\" + fileName);
            // Any path that resolves outside baseDir is reported as FileNotFoundException, the
            // same outcome a caller gets for a file that is absent.
            if (!path.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new FileNotFoundException("文件不存在", fileName);
            }
            // The extension is lowercased before the MIME lookup, e.g. ".JPG" is looked up as
            // ".jpg".
            string tempType = Path.GetExtension(path).ToLower();

            string mime = FileContentType.GetMimeType(tempType);
            WebOperationContext.Current.OutgoingResponse.ContentType = mime;
            // FileShare.Read lets other requests read the same file while this stream is open; the
            // stream is handed to WCF to copy into the response.
            return System.IO.File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }


        /// <summary>
        /// Builds the basic-information DTO with its device list and returns it as JSON text with
        /// an explicit UTF-8 content type.
        /// </summary>
        public Message GetMonitorPointBasicInfo(string monitorPointId)
        {
            MonitorPointBasicInfo dto = new MonitorPointBasicInfo();
            dto.name = "山水人家(中压)二次泵房";
            dto.location = "示例路1号示例小区1幢地下室";
            dto.devices = new List<MonitorPointDevice>(){
                new MonitorPointDevice(){name="余氯仪"},
                new MonitorPointDevice(){name="pH仪"},
                new MonitorPointDevice(){name="浊度仪"},
                new MonitorPointDevice(){name="电磁流量计"}
            };
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(dto), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Returns a JSON array of maintenance records; the list form keeps the response an array
        /// even with a single record.
        /// </summary>
        public Message GetMonitorPointDeviceBaoYang(string monitorPointId, string deviceId)
        {
            List<MonitorPointDeviceBaoYang> dto = new List<MonitorPointDeviceBaoYang>();
            dto.Add(new MonitorPointDeviceBaoYang()
            {
                date = "2016年3月8日",
                type = "常规保养",
                content = "查看",
                remarks = "正常"
            });

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(dto), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Returns a JSON array of repair records in the same list shape as the maintenance
        /// endpoint.
        /// </summary>
        public Message GetMonitorPointDeviceWeiXiu(string monitorPointId, string deviceId)
        {
            List<MonitorPointDeviceWeiXiu> dto = new List<MonitorPointDeviceWeiXiu>();
            dto.Add(new MonitorPointDeviceWeiXiu()
            {
                happenTime = "2016-4-19 10:10:10",
                fixTime = "2016-4-19 16:16:16",
                guzhangXingzhi = "故障性质",
                guzhangWenti = "故障问题",
                weixiuNeirong = "维修内容",
                yijian = "受理/驳回意见",
                chuliJieguo = "处理结果",
                remark = "预防措施及建议",
            });
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(dto), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Returns a JSON array of asset-disposal records, each giving the state before and after
        /// disposal.
        /// </summary>
        public Message GetMonitorPointDeviceZiChanChuLi(string monitorPointId, string deviceId)
        {
            List<MonitorPointDeviceZiChanChuLi> dto = new List<MonitorPointDeviceZiChanChuLi>();
            dto.Add(new MonitorPointDeviceZiChanChuLi()
            {
                chuliTime = "2016-4-19 10:10:10",
                chuliqianState = "停用",
                chulihouState = "正常",
                zhidanren = "张三"
            });

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(dto), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Returns a JSON array of asset-transfer records, each giving the department and custody
        /// point before and after the transfer.
        /// </summary>
        public Message GetMonitorPointDeviceZiChanDiaoBo(string monitorPointId, string deviceId)
        {
            List<MonitorPointDeviceZiChanDiaoBo> dto = new List<MonitorPointDeviceZiChanDiaoBo>();
            dto.Add(new MonitorPointDeviceZiChanDiaoBo()
            {
                diaoboDate = "2016年3月8日",
                diaoboqianBumen = "A部门",
                diaobohouBumen = "B部门",
                diaoboqianBaoguandian = "A保管点",
                diaobohouBaoguandian = "B保管点",
                zhidannren = "责任人"
            });

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(dto), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Pages through patrolled line segments, returning each as "Geom|ArriveTimes" plus the
        /// overall segment count in total. Only the dates go in as SQL parameters; the page bounds
        /// are computed integers written into the SQL text. Errors set success false and copy the
        /// message; rows already read stay in data.
        /// </summary>
        public Result<string> PatrolLines(string from, string to, int pageIndex, int pageSize)
        {
            Result<string> result = new Result<string>();

            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // RESULT sums IsArrive per Geom over dispatched (已派发) tasks whose task,
                        // plan and area rows all have IsExist = 1, whose plan lies within @from
                        // and @to, and whose segment Lenth is positive. PAGERESULT numbers the
                        // rows by Geom for a stable order and attaches the full row count to every
                        // row. Example: pageIndex 2, pageSize 10 give BETWEEN 11 AND 20.
                        command.CommandText = string.Format(@"
                                            WITH RESULT AS (
	                                            	SELECT DISTINCT
		                                                a.Geom,
		                                                SUM (a.IsArrive) AS ArriveTimes
	                                                FROM
		                                                CIV_PATROL_TASK_POINT a
	                                                JOIN CIV_PATROL_TASK b ON a.TaskID = b.ID
	                                                AND b.IsExist = 1
	                                                AND b.CheckState = '已派发'
	                                                JOIN CIV_PATROL_PLAN c ON c.ID = b.PlanID
	                                                AND c.IsExist = 1
	                                                AND c.StartTime >= @from
	                                                AND c.EndTime <= @to
	                                                JOIN CIV_PATROL_AREA d ON d.ID = c.AreaID
	                                                AND d.IsExist = 1
	                                                WHERE
		                                                a.Lenth > 0
	                                                GROUP BY
		                                                a.Geom
                                            ),
                                                PAGERESULT AS (
	                                            SELECT
		                                            ROW_NUMBER () OVER (ORDER BY Geom) AS ID,
		                                            Geom,
		                                            ArriveTimes,
		                                            COUNT(1) OVER() AS Total
	                                            FROM
		                                            RESULT
                                            )
                                            SELECT
	                                            *
                                            FROM
	                                            PAGERESULT
                                            WHERE
	                                            ID BETWEEN {0}
                                            AND {1}
                                            ", (pageIndex - 1) * pageSize + 1, pageIndex * pageSize);
                        // A null value would leave the parameter unsupplied and fail the command,
                        // so null dates are replaced with empty strings.
                        command.Parameters.AddWithValue("@from", from ?? string.Empty);
                        command.Parameters.AddWithValue("@to", to ?? string.Empty);
                        using (SqlDataReader dataReader = command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // Every row carries the same window count, so it is read from the
                                // first row only; a page past the end returns no rows and total
                                // stays at its initial value.
                                if (result.total == 0)
                                {
                                    result.total = DBTool.ToInt(dataReader["Total"]);
                                }

                                string g = dataReader["Geom"].ToString();
                                string a = dataReader["ArriveTimes"].ToString();
                                // A segment reached three times yields its Geom text followed by
                                // "|3".
                                result.data.Add(g + "|" + a);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Measures how much patrolled length was actually reached within the date range, filling
        /// data with three values in fixed order: reached length, total length and their ratio.
        /// Callers read the values by position. Errors set success false and copy the message.
        /// </summary>
        public Result<double> PatrolLineStatistics(string from, string to)
        {
            Result<double> result = new Result<double>();

            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // ALLLEN applies the same filters as PatrolLines but groups by Geom and
                        // Lenth, so each segment keeps its length. ValidLength sums only segments
                        // with a nonzero arrival count, Length sums all of them, and Rate guards
                        // against division by zero by returning 0. Example: segments of 100
                        // (reached twice) and 50 (never reached) give ValidLength 100, Length 150
                        // and Rate 100/150 as computed in SQL.
                        command.CommandText = @"WITH ALLLEN AS (
	                                        SELECT DISTINCT
		                                        a.Geom,
		                                        a.Lenth,
		                                        SUM (a.IsArrive) AS ArriveTimes
	                                        FROM
		                                        CIV_PATROL_TASK_POINT a
	                                        JOIN CIV_PATROL_TASK b ON a.TaskID = b.ID
	                                        AND b.IsExist = 1
	                                        AND b.CheckState = '已派发'
	                                        JOIN CIV_PATROL_PLAN c ON c.ID = b.PlanID
	                                        AND c.IsExist = 1
	                                        AND c.StartTime >= @from
	                                        AND c.EndTime <= @to
	                                        JOIN CIV_PATROL_AREA d ON d.ID = c.AreaID
	                                        AND d.IsExist = 1
	                                        WHERE
		                                        a.Lenth > 0
	                                        GROUP BY
		                                        a.Geom,
		                                        a.Lenth
                                        ),
                                         RESULT AS (
	                                        SELECT
		                                        SUM (
			                                        CASE ArriveTimes
			                                        WHEN 0 THEN
				                                        0
			                                        ELSE
				                                        ISNULL(LENTH, 0)
			                                        END
		                                        ) AS ValidLength,
		                                        SUM (ISNULL(LENTH, 0)) AS Length
	                                        FROM
		                                        ALLLEN
                                        ) SELECT
	                                        ValidLength,
	                                        Length,
	                                        (
		                                        CASE Length
		                                        WHEN 0 THEN
			                                        0
		                                        ELSE
			                                        ValidLength / Length
		                                        END
	                                        ) AS Rate
                                        FROM
	                                        RESULT";
                        command.Parameters.AddWithValue("@from", from ?? string.Empty);
                        command.Parameters.AddWithValue("@to", to ?? string.Empty);
                        using (SqlDataReader dataReader = command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // The aggregate without GROUP BY yields a single row, so data ends
                                // up holding exactly these three values on success.
                                double validLength = DBTool.ToDouble(dataReader["ValidLength"]);
                                double length = DBTool.ToDouble(dataReader["Length"]);
                                double rate = DBTool.ToDouble(dataReader["Rate"]);
                                result.data.Add(validLength);
                                result.data.Add(length);
                                result.data.Add(rate);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Reads every row of the 主控阀门 table from the SCADA database into Valve objects. LastValue,
        /// x and y go through QuickConvert with 0 passed as the second argument, and every other
        /// column is read as text. Exceptions are not caught here and reach the caller.
        /// </summary>
        public List<supportClasses.Valve> GetValveState()
        {
            List<supportClasses.Valve> retsult = new List<supportClasses.Valve>();
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    // string.Format with no arguments returns its text unchanged, so this is the
                    // plain query.
                    command.CommandText = string.Format("select * from [主控阀门]");
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            supportClasses.Valve valve = new supportClasses.Valve();
                            valve.code = dataReader["编号"].ToString();
                            valve.simCode = dataReader["SIM编号"].ToString();
                            valve.name = dataReader["名称"].ToString();
                            valve.value = QuickConvert.ToInt32(dataReader["LastValue"], 0);
                            valve.time = dataReader["LastTime"].ToString();
                            valve.x = QuickConvert.ToDouble(dataReader["x"], 0);
                            valve.y = QuickConvert.ToDouble(dataReader["y"], 0);
                            valve.type = dataReader["类型"].ToString();
                            valve.area = dataReader["区域"].ToString();
                            valve.lastOpertime = dataReader["上次操作时间"].ToString();
                            valve.operStatus = dataReader["操作状态"].ToString();
                            valve.destinationCommand = dataReader["目的指令"].ToString();
                            valve.progress = dataReader["阀门开度"].ToString();
                            retsult.Add(valve);
                        }
                    }
                }
            }
            return retsult;
        }

        /// <summary>
        /// 打开\关闭一个阀
        /// </summary>
        /// <param name="tcpServer"></param>
        /// <param name="tcpIP"></param>
        /// <param name="simCode"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool SetValveControl(string tcpServer, string tcpIP, string simCode, string command)
        {
            // An empty queue name falls back to the default queue.
            if (string.IsNullOrEmpty(tcpServer))
            {
                tcpServer = "toServer";
            }
            // An empty broker address falls back to a fixed host and port.
            if (string.IsNullOrEmpty(tcpIP))
            {
                tcpIP = "203.0.113.10:61616";
            }
            // Without a SIM code or a command there is nothing to send, so the call returns false
            // before any connection is made.
            if (string.IsNullOrEmpty(simCode) || string.IsNullOrEmpty(command))
            {
                return false;
            }
            // Only "开" maps to 1 and anything else maps to 0, e.g. "关" gives 0; this value is
            // stored as 目的指令 and later compared with LastValue by SyncValveOperStatus.
            int strcommand = command == "开" ? 1 : 0;
            string destination = "queue://" + tcpServer;
            Uri uri = new Uri("activemq:tcp://" + tcpIP);
            IConnectionFactory factory = new ConnectionFactory(uri);

            try
            {
                using (IConnection connection = factory.CreateConnection())
                {
                    using (ISession session = connection.CreateSession())
                    {
                        IDestination dest = SessionUtil.GetDestination(session, destination);
                        using (IMessageProducer producer = session.CreateProducer(dest))
                        {
                            // The connection is started before the send, and the using blocks
                            // close producer, session and connection afterwards.
                            connection.Start();
                            // The JSON body is assembled by string formatting, e.g. SIM "13800"
                            // and command "开" give {"devicesim":"13800","operate":"开"}.
                            string text = string.Format("\"devicesim\":\"{0}\",\"operate\":\"{1}\"", simCode, command);
                            text = "{" + text + "}";
                            ITextMessage textMessage = session.CreateTextMessage(text);
                            producer.Send(textMessage);
                            // The table is updated only after the message has been sent, so if
                            // this update throws, false is returned for a command the queue has
                            // already received.
                            using (SqlConnection sqlConnection = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                            {
                                sqlConnection.Open();
                                using (SqlCommand updateCommand = sqlConnection.CreateCommand())
                                {
                                    updateCommand.CommandText = @"update [主控阀门] set 目的指令=@destinationCommand,
                                            操作状态 = @operStatus,
                                            上次操作时间=@operTime
                                            where SIM编号=@simCode";
                                    updateCommand.Parameters.AddWithValue("@destinationCommand", strcommand);
                                    // The status becomes the command followed by "阀中", e.g. "开阀中",
                                    // which stays in place until SyncValveOperStatus replaces it.
                                    updateCommand.Parameters.AddWithValue("@operStatus", command + "阀中");
                                    updateCommand.Parameters.AddWithValue("@operTime", DateTime.Now);
                                    updateCommand.Parameters.AddWithValue("@simCode", simCode);
                                    updateCommand.ExecuteNonQuery();
                                }
                            }
                            // The row count from the update is not checked, so true comes back
                            // even when no valve has this SIM code.
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any broker or database failure is reported only as false; the exception is
                // discarded.
                return false;
            }
        }


        /// <summary>
        /// 更新阀门操作状态
        /// </summary>
        /// <returns></returns>
        public Status SyncValveOperStatus()
        {
            Status ret = new Status();
            string errMsg = "";
            // Each CASE branch is tried in order: "成功" when the target equals the reported
            // LastValue, otherwise "失败" when LastTime is more than 7 minutes after the operation,
            // otherwise "超时" when more than the row's 指令超时时间 minutes have passed since the
            // operation, otherwise the status is kept. datediff(mi) counts minute boundaries
            // crossed. Example: an operation at 10:00 with LastTime 10:09 and a LastValue that
            // does not match gives 9 > 7, so "失败". Rows where both 目的指令 and 上次操作时间 are null are
            // left out.
            string updateCommand = @" UPDATE [主控阀门]
                            SET 操作状态 = t.操作状态
                            FROM (
	                            SELECT 编号
		                            , CASE 
			                            WHEN 目的指令 = LastValue THEN '成功'
                                        WHEN datediff(mi, 上次操作时间, LastTime) > 7 THEN '失败'
			                            WHEN datediff(mi, 上次操作时间, GETDATE()) > 指令超时时间 THEN '超时'
			                            ELSE 操作状态
		                            END AS 操作状态
	                            FROM 主控阀门
	                            WHERE 目的指令 IS NOT NULL
		                            OR 上次操作时间 IS NOT NULL
                            ) t
                            WHERE [主控阀门].编号 = t.编号";
            // Failures are not thrown; whatever message DataBaseHelper reports is copied into the
            // returned Status.
            DataBaseHelper.ExecuteNonQuery(updateCommand, out errMsg);
            ret.errMsg = errMsg;
            return ret;
        }

        /// <summary>
        /// 发送指定的控制指令
        /// </summary>
        /// <param name="tcpServer"></param>
        /// <param name="tcpIP"></param>
        /// <param name="deviceid"></param>
        /// <param name="sensorID"></param>
        /// <param name="operate"></param>
        /// <param name="value"></param>
        /// <param name="procedureName"></param>
        /// <returns></returns>
        public bool SetValueControl(string tcpServer, string tcpIP, string deviceid, string sensorID, string operate, string value, string procedureName)
        {
            if (string.IsNullOrEmpty(tcpServer))
            {
                // An empty queue name falls back to this method's own default queue.
                tcpServer = "FactioryTCPServer";
            }
            if (string.IsNullOrEmpty(tcpIP))
            {
                tcpIP = "203.0.113.10:61616";
            }
            // value is not required; a null value is formatted as an empty string in the message.
            if (string.IsNullOrEmpty(deviceid) || string.IsNullOrEmpty(sensorID) || string.IsNullOrEmpty(operate))
            {
                return false;
            }

            string destination = "queue://" + tcpServer;
            Uri uri = new Uri("activemq:tcp://" + tcpIP);
            IConnectionFactory factory = new ConnectionFactory(uri);

            try
            {
                using (IConnection connection = factory.CreateConnection())
                {
                    using (ISession session = connection.CreateSession())
                    {
                        IDestination dest = SessionUtil.GetDestination(session, destination);
                        using (IMessageProducer producer = session.CreateProducer(dest))
                        {
                            connection.Start();
                            // Example: deviceid "D1", sensorID "S2", operate "set" and value "5"
                            // give {"deviceid":"D1","sensorID":"S2","operate":"set","value":"5"}.
                            string text = string.Format("\"deviceid\":\"{0}\",\"sensorID\":\"{1}\",\"operate\":\"{2}\",\"value\":\"{3}\"", deviceid, sensorID, operate, value);
                            text = "{" + text + "}";
                            ITextMessage textMessage = session.CreateTextMessage(text);
                            producer.Send(textMessage);
                            string error = "";
                            // The stored procedure runs only after the send, inside the same using
                            // scope; its error text decides the return value.
                            DataBaseHelper.ExecuteStoredProcedure(procedureName, ConnectionStringManager.SCADAConnectionString, null, out error);

                            if (!string.IsNullOrWhiteSpace(error))
                            {
                                return false;
                            }
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region 巡线统计接口
        /// <summary>
        /// 巡线统计-按月(给相应部门)
        /// </summary>
        public List<supportClasses.PipelineInsepectionSummary> PipelineInsepectionSummaryForDepartment(string year, string month)
        {
            List<supportClasses.PipelineInsepectionSummary> data = new List<supportClasses.PipelineInsepectionSummary>();
            supportClasses.PipelineInsepectionSummary datap = null;

            string tableNameResultT = "";
            string tableNameResultT1 = "";
            // month loses leading zeros so the logical table name matches, e.g. "03" becomes "3",
            // giving year + "年3月管段巡线结果".
            string gdbcTableName = year + "年" + month.TrimStart('0') + "月管段巡线结果";
            // The second table is the monthly result table for yesterday's month, so on the first
            // day of a month it points at the previous month.
            string gdbcTableName1 =DateTime.Now.AddDays(-1).Year.ToString()+ "年" + DateTime.Now.AddDays(-1).Month.ToString().TrimStart('0') + "月管段巡线结果";
            // proDate is the first day of the requested month and bounds the event query below as
            // [proDate, next month).
            DateTime proDate = Convert.ToDateTime(year.ToString() + '-' + month.ToString() + "-01");


            // GetTableName resolves each logical name to the table name used in queries; an empty
            // result makes the matching query below be skipped. Exceptions here occur before the
            // try and reach the caller unwrapped.
            using (Lawer.GISServerK9.directOperateGISDatabase.GisDataHelp gdh = new Lawer.GISServerK9.directOperateGISDatabase.GisDataHelp())
            {
                tableNameResultT = gdh.GetTableName(gdbcTableName, Lawer.GISServerK9.directOperateGISDatabase.ClsType.MULTIPLE, Lawer.GISServerK9.directOperateGISDatabase.TableType.USERDATA);
                tableNameResultT1 = gdh.GetTableName(gdbcTableName1, Lawer.GISServerK9.directOperateGISDatabase.ClsType.MULTIPLE, Lawer.GISServerK9.directOperateGISDatabase.TableType.USERDATA);
            }
            try
            {

                string quertStr = "";
                DataTable resultT1 = null;//day
                DataTable resultT = null;//month
                DataTable resultD = null;



                if (!string.IsNullOrEmpty(tableNameResultT1))
                {
                    // Yesterday's column is chosen by day of month, e.g. the 15th reads Day15, and
                    // each district sums 管长 weighted by that column.
                    quertStr = "select sum(管长*Day" + DateTime.Now.AddDays(-1).Day.ToString() + ") yesterdayDoneLen,分区名称  from " + tableNameResultT1 + " group by 分区名称 ";
                    resultT1 = GetGDBCDataTable(quertStr);
                }
                if (!string.IsNullOrEmpty(tableNameResultT))
                {
                    string DayField = "";
                    // Builds "Day1+Day2+…+Day31" so the CASE below counts a segment's full length
                    // once if any day's value is positive, giving doneLen, while totalLen sums
                    // every segment.
                    for (int i = 1; i <= 31; i++)
                    {
                        DayField += "Day" + i.ToString() + "+";
                    }
                    DayField = DayField.TrimEnd('+');
                    quertStr = "select sum(管长)totalLen,sum(管长*(case when (" + DayField + ")>0 then 1 else 0 end))doneLen,分区名称 from " + tableNameResultT + " group by 分区名称 ";
                    resultT = GetGDBCDataTable(quertStr);
                }

                // Reports from both event tables within the month are combined with UNION, which
                // also drops duplicate rows.
                quertStr = "select ID,上报时间,所属区域 from 检漏维修事件表  where 上报时间 >='"+proDate+"' and 上报时间<'"+proDate.AddMonths(1)
                                +"'union select ID,上报时间,所属区域 from 巡检维修事件表  where 上报时间 >='" + proDate + "' and 上报时间<'" + proDate.AddMonths(1) + "'";
                resultD = GetPatorlTable(quertStr);

                #region 表格保留最多数据的表格
                // Example: 5 districts in the month table and 4 in yesterday's table make the
                // month table the source; equal counts favor yesterday's table. When both tables
                // are null, data stays empty.
                bool isChangeTable = false;

                if (resultT != null || resultT1 != null)
                {
                    if (resultT != null && resultT1 == null) isChangeTable = true;
                    if (resultT == null && resultT1 != null) isChangeTable = false;

                    if (resultT != null && resultT1 != null)
                        if (resultT.Rows.Count > resultT1.Rows.Count)
                        {
                            isChangeTable = true;
                        }
                        else
                        {
                            isChangeTable = false;
                        }

                    if (isChangeTable)
                    {
                        for (int i = 0; i < resultT.Rows.Count; i++)
                        {

                            datap = new supportClasses.PipelineInsepectionSummary();
                            datap.dept = resultT.Rows[i]["分区名称"].ToString();
                            data.Add(datap);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < resultT1.Rows.Count; i++)
                        {

                            datap = new supportClasses.PipelineInsepectionSummary();
                            datap.dept = resultT1.Rows[i]["分区名称"].ToString();
                            data.Add(datap);
                        }
                    }
                }


                DataRow[] dr_temp = null;

                // Metrics are looked up by district name in each table, so a district missing from
                // one table keeps that metric at its default, and districts found only in the
                // table not chosen above are not listed.
                for (int i = 0; i < data.Count; i++)
                {
                    string deptname = data[i].dept;
                    if (resultT != null)
                    {
                        dr_temp = resultT.Select("分区名称 = '" + deptname + "'");
                        if (dr_temp.Length > 0)
                        {
                            // Example: a doneLen of 12345 becomes 12.345.
                            data[i].miles = Math.Round(Convert.ToDouble(dr_temp[0]["doneLen"]) / 1000, 3);
                            data[i].totalLen = Math.Round(Convert.ToDouble(dr_temp[0]["totalLen"]) / 1000, 3);
                        }
                    }

                    if (resultT1 != null)
                    {
                        dr_temp = resultT1.Select("分区名称 = '" + deptname + "'");
                        if (dr_temp.Length > 0)
                            data[i].milesYesterday = Math.Round(Convert.ToDouble(dr_temp[0]["yesterdayDoneLen"]) / 1000, 3);
                    }

                    if(resultD!=null)
                    {
                        // The count is simply the number of report rows whose 所属区域 equals the
                        // district name.
                        dr_temp = resultD.Select("所属区域= '" + deptname + "'");
                        if (dr_temp.Length > 0)
                            data[i].reportCount = dr_temp.Length;
                    }

                }

                #endregion

            }
            catch (Exception ex)
            {

                // Errors are rethrown as a plain Exception carrying only the message.
                throw new Exception(ex.Message);
            }
            return data;

        }

        /// <summary>
        /// 当月每天巡线统计
        /// </summary>
        public supportClasses.PipelineDayInsepectionSummaryData PipelineInsepectionSummaryForDay(string year, string month)
        {
            supportClasses.PipelineDayInsepectionSummaryData data = null;
            List<supportClasses.ValuesItem> valuedata = new List<supportClasses.ValuesItem>();
            supportClasses.ValuesItem valuedatap = null;

            string tableNameResultT = "";
            string gdbcTableName = year + "年" + month.TrimStart('0') + "月管段巡线结果";
            DateTime proDate = Convert.ToDateTime(year + "-" + month + "-01");
            // The span to the same day next month gives the month's day count, e.g. 29 for
            // February of a leap year, so only Day1..DayN columns are read even though all 31 are
            // queried.
            TimeSpan t = proDate.AddMonths(1) - proDate;

            using (Lawer.GISServerK9.directOperateGISDatabase.GisDataHelp gdh = new Lawer.GISServerK9.directOperateGISDatabase.GisDataHelp())
            {
                tableNameResultT = gdh.GetTableName(gdbcTableName, Lawer.GISServerK9.directOperateGISDatabase.ClsType.MULTIPLE, Lawer.GISServerK9.directOperateGISDatabase.TableType.USERDATA);

            }
            try
            {

                string quertStr = "";
                // Each DayN column becomes SUM(管长*DayN) aliased as DayN, grouped per district.
                for (int i = 1; i <= 31; i++)
                {
                    quertStr += "SUM(管长*Day" + i.ToString() + ")Day" + i.ToString() + ",";
                }

                quertStr = "select " + quertStr + "分区名称 from " + tableNameResultT + " group by 分区名称";

                DataTable result = GetGDBCDataTable(quertStr);
                data = new supportClasses.PipelineDayInsepectionSummaryData();
                data.fields = new List<string>();
                for (int i = 0; i < result.Rows.Count; i++)
                {
                    data.fields.Add(result.Rows[i]["分区名称"].ToString());
                    for (int j = 1; j <= t.Days; j++)
                    {
                        // The first district row creates the day items and stamps each with its
                        // date, e.g. month "3" and day 5 give year + "-03-05 00:00:00". Later rows
                        // append to the item at index j - 1, keeping values aligned with fields.
                        if (i == 0)
                        {
                            valuedatap = new supportClasses.ValuesItem();
                            valuedatap.time = year + "-" + month.PadLeft(2, '0') + "-" + j.ToString().PadLeft(2, '0') + " 00:00:00";
                            valuedatap.values.Add(Math.Round(Convert.ToDouble(result.Rows[i]["Day" + j.ToString()]) / 1000, 3));
                            data.miles.Add(valuedatap);
                        }
                        else
                        {
                            data.miles[j - 1].values.Add(Math.Round(Convert.ToDouble(result.Rows[i]["Day" + j.ToString()]) / 1000, 3));
                        }

                         proDate = proDate.AddDays(1);//下一天
                    }
                }
            }
            catch (Exception ex)
            {

                // Errors, including a query against an unresolved table, are rethrown as a plain
                // Exception carrying only the message.
                throw new Exception(ex.Message);
            }
            return data;
        }
        #endregion

    }
}
