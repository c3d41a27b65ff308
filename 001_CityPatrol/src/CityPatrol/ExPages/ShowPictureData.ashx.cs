/*
 * Serves JSON describing an event's pictures: one URL per picture, plus a remark and time when a
 * matching photo row is found. ProcessRequest reads optional paging values from the posted form,
 * then dispatches on the method parameter, and only GetPictures does any work. GetPictures takes a
 * comma-separated picture list and folder either directly from the request or from
 * PatrolManagerDb. It strips the extensions to look up photo rows, and builds each URL from the
 * referring page's host and port. The reply is a Say status object plus a GetMe array.
 */
using MapgisCity.PatrolManager;
using NetServ.Net.Json;
using System;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Web;

namespace CityPatrol.ExPages
{
    /// <summary>
    /// ShowPictureData 的摘要说明
    /// </summary>
    public class ShowPictureData : IHttpHandler
    {
        /// <summary>
        /// Paging values are instance fields, so each request starts from the defaults of page 1
        /// and 10 rows before the form values override them.
        /// </summary>
        private int nTotalNum = 0; //总数
        private int nPageNum = 1; //页码
        private int nPageSize = 10; // 每页显示
        private string strPageKeyName = "page"; //页码 key
        private string strPageSizeKeyName = "rows"; //每页显示条数 key

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            // A value is taken only when its form key is present and non-empty. int.Parse throws
            // on non-numeric text, so a bad page or rows value ends the request with an exception.
            if (context.Request.Form[strPageKeyName] != null)
            {
                if (!string.IsNullOrEmpty(context.Request.Form[strPageKeyName].ToString()))
                {
                    this.nPageNum = int.Parse(context.Request.Form[strPageKeyName]);
                }
            }

            if (context.Request.Form[strPageSizeKeyName] != null)
            {
                if (!string.IsNullOrEmpty(context.Request.Form[strPageSizeKeyName].ToString()))
                {
                    this.nPageSize = int.Parse(context.Request.Form[strPageSizeKeyName]);
                }
            }

            String sMethod = context.Request["method"];

            // A missing method writes an empty body, and an unrecognised method falls through the
            // switch and also writes nothing.
            if (string.IsNullOrWhiteSpace(sMethod))
            {
                return;
            }

            switch (sMethod)
            {
                case "GetPictures"://获取图片集
                    GetPictures(context);
                    break;
            }
        }

        /// <summary>
        /// 获取图片集
        /// </summary>
        /// <param name="context"></param>
        private void GetPictures(HttpContext context)
        {       
            string strEventID = "";
            string strIsPatrolEvent = "";
            string strFlag = "";
            string strKeyField = "";
            string strPicsField = "";
            string strTableName = "";
            string filepaths = "";
            string filenames = "";
            string strPicSource = "";
            string strPicPath = "";

            string strStatusCode = "0001"; //状态代码
            string strMessage = "获取图片失败";//提示消息

            JsonWriter writer = new JsonWriter();
            JsonObject GetAllEvents = new NetServ.Net.Json.JsonObject();
            JsonObject SayAreStatus = new NetServ.Net.Json.JsonObject();
            JsonArray TranslateItem = new NetServ.Net.Json.JsonArray();

            DataTable pPhotoTable = null;

            if (!string.IsNullOrWhiteSpace(context.Request["EventID"]))
            {
                strEventID = context.Request["EventID"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["IsPatrolEvent"]))
            {
                strIsPatrolEvent = context.Request["IsPatrolEvent"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["Flag"]))
            {
                strFlag = context.Request["Flag"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["KeyField"]))
            {
                strKeyField = context.Request["KeyField"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["PicsField"]))
            {
                strPicsField = context.Request["PicsField"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["TableName"]))
            {
                strTableName = context.Request["TableName"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["TableName"]))
            {
                strTableName = context.Request["TableName"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["filenames"]))
            {
                filenames = context.Request["filenames"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["filepath"]))
            {
                filepaths = context.Request["filepath"];
            }

            PatrolManagerDb db = new PatrolManagerDb();
            // Both filenames and filepath must be non-empty to bypass the database. Otherwise the
            // event fields choose the picture list, and strPicPath comes back through the out
            // parameter.
            if (filenames != "" && filepaths != "" )
            { //如果是,说明是巡查的时候点击图片查看... 
                strPicsField = filenames;
                strPicPath = filepaths;
            }
            else
            {//说明是巡查明细的图片查看...
                strPicsField = db.GetEventPics(strEventID, strIsPatrolEvent, strFlag, strTableName, strKeyField, strPicsField, out strPicPath);
            }
            

            if (strPicsField != "")
            {
                // The pattern removes a dot and its word characters before each comma, turning
                // ,a1.jpg,b2.png, into ,a1,b2,. The lookup therefore gets bare names, while
                // strPicsGuid keeps the extensions for the URLs.
                string pattern = @".\w+,";
                //创建Regex的对象
                Regex r = new Regex(pattern, RegexOptions.IgnoreCase);
                string dbstrPicsField=r.Replace(strPicsField,",");

                string pics = strPicsField;

                // The list is expected to start and end with a comma, so splitting ,a1.jpg,b2.png,
                // leaves empty first and last entries. The loops below run from index 1 to
                // Length-2 to skip them.
                string[] strPicsGuid = pics.Split(new char[] { ',' });

                if (pics.Length>1)
                {
                    // The ref values start as 0001 and a failure message, so the table is used
                    // only if GetPhotoInfo resets them to 0000 and an empty string.
                    pPhotoTable = db.GetPhotoInfo(dbstrPicsField, ref strStatusCode, ref strMessage);
                }

                if (pPhotoTable != null && strStatusCode=="0000" && strMessage=="")
                {
                    for (int i = 1; i < strPicsGuid.Length - 1; i++)
                    {
                        JsonObject yt2 = new JsonObject();
                        yt2.Add("url", "http://" + context.Request.UrlReferrer.Host + ":" + +context.Request.UrlReferrer.Port + strPicPath + "/" + strPicsGuid[i]);
                        // A picture takes remark and time from the first row whose GUID equals its
                        // name before the first dot. With no match, it keeps only its url.
                        for (int j = 0; j < pPhotoTable.Rows.Count; j++)
                        {
                            //根据guid关联
                            if (strPicsGuid[i].Split(new char[] { '.' })[0] == pPhotoTable.Rows[j]["GUID"].ToString())
                            {
                                yt2.Add("remark", pPhotoTable.Rows[j]["REMARK"].ToString());
                                yt2.Add("time", pPhotoTable.Rows[j]["TIME"].ToString());
                                break;
                            }
                        }
                        TranslateItem.Add(yt2);
                    }
                }
                else
                {
                    for (int i = 1; i < strPicsGuid.Length - 1; i++)
                    {
                        JsonObject yt2 = new JsonObject();
                        yt2.Add("url", "http://" + context.Request.UrlReferrer.Host + ":" + +context.Request.UrlReferrer.Port + strPicPath + "/" + strPicsGuid[i]);                    
                        TranslateItem.Add(yt2);
                    }
                }
            }

            // The reply always reports 0000 with an empty message, whatever the lookup returned.
            // An empty picture list yields an empty GetMe array.
            strStatusCode = "0000";
            strMessage = "";

            SayAreStatus.Add("StatusCode", strStatusCode);
            SayAreStatus.Add("Message", strMessage);

            GetAllEvents.Add("Say", SayAreStatus);
            GetAllEvents.Add("GetMe", TranslateItem);

            GetAllEvents.Write(writer);

            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// Returning false stops ASP.NET from reusing the instance, so paging fields set for one
        /// request never carry into another.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
