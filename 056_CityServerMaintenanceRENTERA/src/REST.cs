/*
 * Exposes service operations that each hand their work to a data or helper class and return that
 * class's result unchanged. The two hotline operations add logging around the call. They write a
 * detail entry first, then a success entry if the result is empty or whitespace, or a failure
 * entry with the result appended. The other operations create a new data-access object on each
 * call or forward to static ZK2 methods, so the class keeps no state between requests.
 */
using CityServer.LogManager;
using CityServer.Lawer;
using CityServer.Maintenance.LORROVEX;
using CityServer.Maintenance.RENTERA.DAL;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;

namespace CityServer.Maintenance.RENTERA
{
    public class REST : IREST
    {

        /// <summary>
        /// Reads 名称 from the first row of FLOW_USERS; the out parameter carries any database error
        /// text, with an empty string meaning no error.
        /// </summary>
        public string test()
        {
            string mes = "";
            string item = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out mes));

         
            // A non-empty error wins over any value read, so a failed query returns the message
            // instead of the name.
            if (mes != "")
            {
                return mes;
            }
            else
            {
                return item;
            }
            
        }


        #region 归档【3.0】热线

        /// <summary>
        /// 热线派单
        /// </summary>
        /// <returns></returns>
        public string SyncHotLine2GIS(HotLineInfo hotLineInfo)
        {

            // The detail entry is written before HotLineOper runs, so the request stays recorded
            // even when the later success or failure entry is not reached.
            Logger.Append(DateTime.Now, "热线派单", "SyncHotLine2GIS", 1, "热线派单信息详情", Newtonsoft.Json.JsonConvert.SerializeObject(hotLineInfo), DBTool.GetClientIP());

            string result = HotLineOper.SyncHotLine2GIS(hotLineInfo);
            // Only a null, empty or whitespace result counts as success; any other text is the
            // error, logged after ";err:" and returned as is.
            if (string.IsNullOrWhiteSpace(result))
            {
                Logger.Append(DateTime.Now, "热线派单", "SyncHotLine2GIS", 1, "热线派单成功", Newtonsoft.Json.JsonConvert.SerializeObject(hotLineInfo), DBTool.GetClientIP());
            }
            else
            {
                Logger.Append(DateTime.Now, "热线派单", "SyncHotLine2GIS", 1, "热线派单失败", Newtonsoft.Json.JsonConvert.SerializeObject(hotLineInfo) + ";err:" + result, DBTool.GetClientIP());
            }

            return result;

        }

        /// <summary>
        /// 热线撤单
        /// </summary>
        /// <returns></returns>
        public string HotLineDrawBack(string hotid, string reason)
        {

            // If hotid or reason is null, string concatenation treats it as empty, so the log text
            // still forms, for example "hotid:;reason:".
            Logger.Append(DateTime.Now, "热线撤单", "HotLineDrawBack", 1, "热线撤单信息详情", "hotid:" + hotid + ";reason:" + reason, DBTool.GetClientIP());

            string result = HotLineOper.HotLineDrawBack(hotid,reason);
            if (string.IsNullOrWhiteSpace(result))
            {
                Logger.Append(DateTime.Now, "热线撤单", "HotLineDrawBack", 1, "热线撤单成功", "hotid:" + hotid + ";reason:" + reason, DBTool.GetClientIP());
            }
            else
            {
                Logger.Append(DateTime.Now, "热线撤单", "HotLineDrawBack", 1, "热线撤单失败", "hotid:" + hotid + ";reason:" + reason + ";err:" + result, DBTool.GetClientIP());
            }

            return result;

        }

        #endregion

        #region 挪接C网功能【3.0】 

            public string UpdateYWdataToBigData()
            {
                // A new BigDataOper is built for each request rather than held in a field.
                CityServer.Maintenance.RENTERA.DAL.BigDataOper dal = new CityServer.Maintenance.RENTERA.DAL.BigDataOper();
                string result = dal.UpdateYWdataToBigData();
                return result;
            }
        #endregion

        #region 对讲机管理接口

        public System.ServiceModel.Channels.Message GetDuiJiangJiList()
        {
            CityServer.Maintenance.RENTERA.DAL.DJJOper djjOper = new DAL.DJJOper();
            return djjOper.GetDuiJiangJiList();
        }


        public System.ServiceModel.Channels.Message GetDuiJiangjiPatrol(string equipNo, string startTime,
              string endTime)
        {
            CityServer.Maintenance.RENTERA.DAL.DJJOper djjOper = new DAL.DJJOper();
            return djjOper.GetDuiJiangjiPatrol(equipNo, startTime, endTime);
        }

        public Message GetMapInfo(string mapServerName, string callback, string client, string token, string f, string annotation)
        {
            return ZK2.GetMapInfo(mapServerName, callback, client, token, f, annotation);
        }

        public Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache, string token)
        {
            // All nineteen arguments pass through in the same order without checks.
            return ZK2.Export(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, token);
        }




        #endregion

    }
}
