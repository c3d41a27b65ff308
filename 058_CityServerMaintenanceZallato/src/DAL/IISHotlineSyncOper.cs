/*
 * Recovers hotline dispatches that the OMS service log records as failed. GetHotlineInfo walks
 * each day of a date range and uses GetOMSLog to fetch that day's log entries of one log type. It
 * takes a 13-digit hotline number from each entry's description and skips numbers that already
 * appear in any of three event tables. For each remaining number it queries the log again,
 * deserializes the matching descriptions as Hotline records and hands them to
 * HotlineCaseOper.GetHotlineInfo, collecting the serial numbers that are accepted. The nested
 * classes mirror the JSON shape of the log service response.
 */
using CityServer.Lawer;
using CityWorkFlow.Module;
using CityWorkFlow.Robot.Lib.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>
    /// 类名：IISHotlineSyncOper
    /// 描述：国网IIS推送的日志搜索处理
    /// </summary>
    public class IISHotlineSyncOper
    {
        // IIS日志搜索，用于搜索官网IIS推送热线失败的情况：根据搜索条件，获取数据
        internal static string GetHotlineInfo(string startDate, string endDate)
        {
            string retStr = "";
            if (string.IsNullOrWhiteSpace(startDate))
            {
                // Missing dates default to today, so when both are empty only the current day is
                // scanned; DateTime.Parse throws on text it cannot read.
                startDate = DateTime.Now.ToString("yyyy-MM-dd");
            }
            if (string.IsNullOrWhiteSpace(endDate))
            {
                endDate = DateTime.Now.ToString("yyyy-MM-dd");
            }

            // 配置时间的转换格式
            DateTime dtStart = DateTime.Parse(startDate);
            DateTime dtEnd = DateTime.Parse(endDate);
            string ipPort = WorkFlowSupport.getDataDictValue("ipPort");
            if (string.IsNullOrWhiteSpace(ipPort))
            {
                // A fixed local host and port is used when the data dictionary has no ipPort
                // entry.
                ipPort = "127.0.0.1:8081";
            }

            // Both ends of the range are inclusive and the loop advances one day at a time; a
            // start after the end scans nothing and returns an empty string.
            while (dtStart <= dtEnd)
            {
                string queryDate = dtStart.ToString("yyyy-MM-dd");
                // Only queryDate changes from day to day; the request asks for entries from offset
                // 0 with a limit of 5000, filtered by an encoded log type.
                string strResponse = GetOMSLog("http://" + ipPort + "/Cityinterface/rest/services/OMS.svc/S_GetServiceLog?_version=121&_lgN=omsa&_dc=1611209522664&" +
                          "queryDate=" + queryDate + "&startTime=00%3A00&endTime=23%3A59&IP=%E5%85%A8%E9%83%A8&module=%E5%85%A8%E9%83%A8&" +
                          "operation=%E5%85%A8%E9%83%A8&logType=%E7%83%AD%E7%BA%BF%E6%B4%BE%E5%8D%95%E5%A4%B1%E8%B4%A5&description=&start=0&limit=5000");
                GetServiceLogResult listResult = JsonConvert.DeserializeObject<GetServiceLogResult>(strResponse);
                foreach (var item in listResult.root)
                {
                    string tempStr = item.description;
                    // 获取报错信息对应的热线编号，根据其与正编号一一对应
                    string eventNumber;
                    try
                    {
                        // The number is taken from characters 7 to 19 of the description; a null
                        // description, or one shorter than 20 characters, throws and is skipped by
                        // the catch.
                        eventNumber = tempStr.Substring(7, 13); //第 7位开始，长度为 13
                    }
                    catch(Exception e) {
                        continue;
                    }

                    // The extracted text must be exactly 13 characters and parse as a long, so a
                    // slice containing letters or spaces is also skipped.
                    if (string.IsNullOrWhiteSpace(eventNumber) || eventNumber.Length != 13 || !long.TryParse(eventNumber,out long lerrorNo))
                    {
                        continue;
                    }

                    // 搜索时优先推送疑似重复派单热线编号，如果发现此编号对应的事件，则不推送此编号
                    string cmdRxText = "select ID from 热线派单事件表 where 热线工单编号='" + eventNumber + "'";
                    string cmdLDText = "select ID from 检漏事件上报表 where 热线工单编号='" + eventNumber + "'";
                    string cmdCXText = "select ID from 巡线事件上报表 where 热线工单编号='" + eventNumber + "'";

                    // The record is pushed only when none of 热线派单事件表, 检漏事件上报表 and 巡线事件上报表 returns
                    // a positive ID for this hotline number.
                    if (DBTool.ToInt(DataBaseHelper.ExecuteScalar(cmdRxText)) <= 0 &&
                        DBTool.ToInt(DataBaseHelper.ExecuteScalar(cmdLDText)) <= 0 &&
                        DBTool.ToInt(DataBaseHelper.ExecuteScalar(cmdCXText)) <= 0)
                    {
                        // 调用官网接口，获得此编号对应的事件数据
                        string InfoResponse = GetOMSLog("http://" + ipPort + "/Cityinterface/rest/services/OMS.svc/S_GetServiceLog?_version=121&_lgN=omsa&_dc=1611210176906&" +
                              "queryDate=" + queryDate + "&startTime=00%3A00&endTime=23%3A59&IP=%E5%85%A8%E9%83%A8&module=%E5%85%A8%E9%83%A8&" +
                              "operation=%E5%85%A8%E9%83%A8&logType=%E7%83%AD%E7%BA%BF%E6%B4%BE%E5%8D%95%E4%BF%A1%E6%81%AF%E8%AF%A6%E6%83%85&description=" + eventNumber + "&start=0&limit=10");
                        // This second request uses the hotline number as the description filter
                        // and allows up to 10 entries for the same day.
                        var hotline = JsonConvert.DeserializeObject<GetServiceLogResult>(InfoResponse).root;
                        foreach (var hl in hotline)
                        {
                            if (string.IsNullOrWhiteSpace(hl.description))
                            {
                                continue;
                            }
                            // Each description holds a JSON Hotline record; the first record that
                            // HotlineCaseOper.GetHotlineInfo accepts adds its SerialNumber to the
                            // result and ends the search for this number, giving for example
                            // "A;B;" after two accepted numbers.
                            Hotline rx = JsonConvert.DeserializeObject<Hotline>(hl.description);
                            // 解析数据，并推送
                            string serverNumber = rx.SerialNumber;
                            if (HotlineCaseOper.GetHotlineInfo(rx))
                            {
                                retStr = retStr + serverNumber + ";";
                                break;
                            }
                        }
                    }
                }
                dtStart = dtStart.AddDays(1);
            }
            return retStr;

        }

        // 获取IIS日志， 解析http接口
        private static string GetOMSLog(string url)
        {
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.Method = "GET";
            request.ContentType = "application/json";
            string strResponse = "";
            // GetResponse throws WebException for error status codes, so those never reach this
            // check; the body is read only when the status description is exactly "OK", and
            // otherwise an empty string is returned.
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                if ("OK" == response.StatusDescription)
                {
                    var sr = new StreamReader(response.GetResponseStream());
                    strResponse = sr.ReadToEnd();
                    response.Close();
                    sr.Close();
                }
            }
            return strResponse;
        }

        // 声明base类返回结果，包含是否成功、返回消息和错误源
        public class BaseResult
        {
            public bool success;
            public ErrorSource source;
            public string message = "";
            public string messageEx = "";
        }

        // 声明Result类返回结果，继承base类，包含root和totalProperty
        public class GetServiceLogResult : BaseResult
        {
            public List<ServiceLogItem> root;
            public int totalProperty;

            /// <summary>
            /// Because root starts as an empty list, a response without a root property is read as
            /// zero entries.
            /// </summary>
            public GetServiceLogResult()
            {
                root = new List<ServiceLogItem>();
                totalProperty = 0;
            }
        }
        // 日志记录类
        public class ServiceLogItem
        {
            // 唯一编号
            public string ID;          
            // 日志时间
            public string logTime;
            // 来源ip
            public string IP;
            // 操作
            public string operation;
            // 模块
            public string module;
            // 用时
            public string useTime;
            // 日志类型
            public string logType;
            // 日志描述
            public string description;
        }

        // 错误源枚举
        public enum ErrorSource
        {
            /// <summary>
            /// By declaration order Service is 0 and GISServer is 1, while Other is fixed at 99.
            /// </summary>
            Service,
            GISServer,
            Other = 99
        }
    }
}
