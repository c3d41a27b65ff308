/*
 * Holds the data shapes passed between the event, rectification, notification and
 * outbound-interface code, plus a little behaviour. The two notification classes each build a
 * pending-task SQL query through an event-box helper, count its rows with DatabaseHelper and store
 * the count in the TipMessage they are given. JLInterfaceOper turns a DataTable into a SendModal
 * whose rows are rendered as SQL value lists, using GetTimeFields to pick out date and time
 * columns from 工单表字段配置表. It then posts the SendModal as JSON and reads back a ResModal. The
 * message and token classes only carry fields for JSON payloads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Data;
using System.IO;
using System.Text;
using System.Linq;
using Robot;
using CityServer.Lawer;
using CityServer.LogManager;
using TelnoDex;
using Newtonsoft.Json;

namespace CitySvr_Biz_VELRONIA.Entity
{

    class AssistModule
    {
    }

    #region 变化显示实体
    /// <summary>
    /// Carries one attribute change: the values before and after, the people involved, the event
    /// and user it belongs to, and where it happened. All members are plain properties with no
    /// checks.
    /// </summary>
    public class AttEditInfo
    {
        public string NewValue { get; set; }
        public string OldValue { get; set; }
        public string EquipFlag { get; set; }
        public string MapFlag { get; set; }
        public string Reporter { get; set; }
        public string Oper { get; set; }
        public string Time { get; set; }
        public string AttrField { get; set; }
        public string AuditUser { get; set; }
        public int EventID { get; set; }
        public int UserID { get; set; }
        public string RoadName { get; set; }
        public string Position { get; set; }
        public string Images { get; set; }
    }
    #endregion
}






#region 整改单
namespace CitySvr_Biz_VELRONIA
{
    public class EventItem
    {
        public int ID;
        public string EventName;
        public string EventCode;
        public string EventState;
        public string EventType;
        public string ReportStation;
        public string DealStation;
        public string ReporterName;
        public string ReporterDepart;
        public string ReportTime;
        public string FinishTime;
        public string UpdateTime;
        public string UpdateState;
        public string Picture;
        public string Radios;
        public string XY;
        public string BusinessType;
        public string Summary;
        public string SummaryDetail;
        public string BizCode;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string IsReport;
        public int IsRelatedCase;
        public int IsStick;
        public string RelateEvents;
        public string RelateFields;
        public string DealInfo;
        public string RelateParentEvent;
        public string GeoPath;
        public string GeoArea;

        //是否施工、隐患级别字段
        public string hiddenTroubleLevel;
        public string constructStatus;

        /// <summary>
        /// Sets every string field to an empty string and the numeric ones to 0, so a new item can
        /// be read or serialized field by field without null checks.
        /// </summary>
        public EventItem()
        {
            ID = 0;
            EventName = "";
            EventCode = "";
            EventState = "";
            EventType = "";
            ReportStation = "";
            DealStation = "";
            ReporterName = "";
            ReporterDepart = "";
            ReportTime = "";
            FinishTime = "";
            UpdateTime = "";
            UpdateState = "";
            Picture = "";
            Radios = "";
            XY = "";
            BusinessType = "";
            Summary = "";
            SummaryDetail = "";
            BizCode = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            IsCreate = "";
            IsReport = "";
            IsRelatedCase = 0;
            IsStick = 0;
            RelateEvents = "";
            RelateFields = "";
            DealInfo = "";
            RelateParentEvent = "";
            GeoPath = "";
            GeoArea = "";

            hiddenTroubleLevel = "";
            constructStatus ="";
        }
    }

    public class EventItemState
    {
        /// <summary>
        /// Starts with an empty status and a zero count, so the object is usable before it is
        /// filled.
        /// </summary>
        public EventItemState()
        {
            Status = "";
            Num = 0;
        }

        public EventItemState(string state, int num)
        {
            Status = state;
            Num = num;
        }

        public string Status { get; set; }
        public int Num { get; set; }
    }

    public class CaseRectificationModel
    {
        public int ID;
        public String CaseCode;
        public String MaintenanceProject;
        public String EquipmentType;
        public String GISCode;
        public String EquipmentCode;
        public String CoordinateX;
        public String CoordinateY;
        public String Position;
        public String FeedbackTime;
        public String EndTime;
        public String RectificationTerm;
        public String RectificationCondition;
        public String RectificationUnit;
        public String RectificationMan;
        public String remark;
        public String ScenePhotos;
        public String CaseState;
        public String UndertakeTime;

        /// <summary>
        /// As with EventItem, every text field starts empty rather than null and ID starts at 0.
        /// </summary>
        public CaseRectificationModel()
        {
            ID = 0;
            CaseCode = "";
            MaintenanceProject = "";
            EquipmentType = "";
            GISCode = "";
            EquipmentCode = "";
            CoordinateX = "";
            CoordinateY = "";
            Position = "";
            FeedbackTime = "";
            EndTime = "";
            RectificationTerm = "";
            RectificationCondition = "";
            RectificationUnit = "";
            RectificationMan = "";
            remark = "";
            ScenePhotos = "";
            CaseState = "";
            UndertakeTime = "";
        }
    }
}
#endregion






#region 隐患列表
namespace CitySvr_Biz_VELRONIA.Notification
{
    /// <summary>
    /// 隐患列表
    /// </summary>
    public class HiddenDangerListNotification : INewTaskNotification
    {
        /// <summary>
        /// 获取我的任务消息
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string errMsg;
            // EventMethod here resolves to the CitySvr_Biz_VELRONIA class, since enclosing
            // namespaces are searched before using directives. The arguments set event state 处理中
            // and event name 隐患事件 and leave the type, text and date filters empty.
            string querySql = EventMethod.GetEventBoxSql(userID.ToString(), "处理中", "", "隐患事件", "", "", "", "", "", "", "");
            int count = DatabaseHelper.Instance.GetRecordCount(querySql, out errMsg);
            // Any error text or a negative count is reported as failure and leaves tip untouched;
            // on success only tip.Count is written.
            if (!string.IsNullOrWhiteSpace(errMsg) || count < 0)
            {
                return false;
            }
            tip.Count = count;
            return true;
        }
    }
}
#endregion

#region 整改通知单
namespace CitySvr_Biz_VELRONIA.Notification
{
    /// <summary>
    /// 整改通知单
    /// </summary>
    public class ReformListNotification : INewTaskNotification
    {
        /// <summary>
        /// 获取我的任务消息
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string errMsg = "";

            //查询盒子，获取字符串
            int orderNum = 0;
            // Passes 处理中 and 整改流程 as filter values to the TelnoDex helper, with every other filter
            // left empty.
            string querySql = TelnoDex.EventMethod.GetDoingBoxSqlByNodeName2(userID.ToString(), "", "", "", "处理中", "整改流程", "", "", "", "");
            orderNum = DatabaseHelper.Instance.GetRecordCount(querySql, out errMsg);

            // errMsg is not consulted here: tip.Count takes whatever GetRecordCount returned, and
            // the method returns true in every case.
            tip.Count = orderNum;

            return true;
        }
    }
}
#endregion

#region 接入系统接口类化
namespace CitySvr_Biz_VELRONIA.DAL
{
    public class JLInterfaceModal
    {
        public JLInterfaceModal() { }
    }

    /// <summary>
    /// 报送的内容
    /// </summary>
    public class SendModal
    {
        public string table_name;
        /// <summary>
        /// One entry per DataTable row, in row order, filled by SendRequest.
        /// </summary>
        public List<ConModal> row_con;
    }

    /// <summary>
    /// 每行数据内容
    /// </summary>
    public class ConModal
    {
        /// <summary>
        /// id holds the row's id value as text. con holds the whole row as a comma-separated SQL
        /// value list, for example '7','O''Neil',NULL.
        /// </summary>
        public string id;
        public string con;
    }

    /// <summary>
    /// 返回的结果
    /// </summary>
    public class ResModal
    {
        /// <summary>
        /// SendRequest only reads Response; Code and Message are deserialized but not used there.
        /// </summary>
        public int Code;
        public string Message;
        public string Response;
    }

    /// <summary>
    ///  经纬km的操作类
    /// </summary>
    public class JLInterfaceOper
    {
        /// <summary>
        /// Returns an empty string on success, otherwise the service's Response text or an
        /// exception message. Every outcome is also logged together with the GIS table name.
        /// </summary>
        public string SendRequest(string gisTable, string tableName, DataTable dt)
        {
            string errMsg = "";
            // Read once before the loop; holds the comma-joined names of the date and time columns
            // configured for gisTable.
            string timeFields = GetTimeFields(gisTable);

            try
            {
                HttpWebRequest request = WebRequest.Create("http://gis-task.example:8088/api/bi_gis_task.json") as HttpWebRequest;
                //Post请求方式
                request.Method = "POST";
                request.ContentType = "application/json;charset=utf-8";
                //拼接参数

                SendModal sendModal = new SendModal();
                sendModal.table_name = tableName;
                sendModal.row_con = new List<ConModal>();
                // Values are appended in DataTable column order and carry no column names, so
                // position is the only link between a value and its column.
                foreach (DataRow dataRow in dt.Rows)
                {
                    ConModal conModal = new ConModal();
                    conModal.con = "";
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        string colName = dt.Columns[i].ColumnName;
                        // The id check comes first and ignores case. Its value is stored in
                        // conModal.id and also emitted as a quoted value, whatever the column
                        // type.
                        if (colName.ToLower() == "id")
                        {
                            conModal.id = DBTool.ToString(dataRow[colName]);
                            conModal.con += "'" + DBTool.ToString(dataRow[colName]).Replace("'", "''") + "',";
                        }
                        else if (dataRow[colName] == System.DBNull.Value)
                        {
                            // DBNull becomes an unquoted NULL, so the receiver gets a real null
                            // rather than an empty string.
                            conModal.con += "NULL,";
                        }
                        else if (timeFields.Split(',').Contains(colName))
                        {
                            // The value is re-parsed and given six zero fractional digits to match
                            // the FF6 part of the TO_TIMESTAMP format, so the text ends like
                            // 08:05:09.000000. If the value cannot be parsed, Convert throws and
                            // the whole send ends in the catch below.
                            string time = Convert.ToDateTime(dataRow[colName].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + ".000000";
                            conModal.con += "TO_TIMESTAMP('" + time + "', 'SYYYY-MM-DD HH24:MI:SS:FF6'),";
                        }
                        else
                        {
                            // Other values are quoted, with single quotes doubled, so O'Neil
                            // becomes 'O''Neil'.
                            conModal.con += "'" + DBTool.ToString(dataRow[colName]).Replace("'", "''") + "',";
                        }
                    }
                    // Removes the trailing comma left by the last value.
                    conModal.con = conModal.con.Trim(',');
                    sendModal.row_con.Add(conModal);
                }
                string postData = JsonConvert.SerializeObject(sendModal);

                var byteArray = Encoding.UTF8.GetBytes(postData);
                var newStream = request.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();
                // A non-success HTTP status makes GetResponse throw a WebException, which is
                // handled by the catch below.
                var response = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8);
                string resData = response.ReadToEnd();
                response.Close();

                // A body that fails to parse, or parses to null, also ends in the catch below,
                // because Response is read right after.
                ResModal resModal = JsonConvert.DeserializeObject(resData, typeof(ResModal)) as ResModal;

                // Only the exact text 成功 counts as success. Anything else is logged and returned
                // as errMsg, which is null when Response is null.
                if (resModal.Response == "成功")
                {
                    Logger.Append(DateTime.Now, "SendRequest", "GISWebServiceToJL", 0, "发送成功",
                        gisTable ?? "", DBTool.GetClientIP());
                }
                else
                {
                    errMsg = resModal.Response;
                    Logger.Append(DateTime.Now, "SendRequest", "GISWebServiceToJL", 0, "发送失败",
                    gisTable + ",错误信息：" + resModal.Response + "参数：" + postData, DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "SendRequest", "GISWebServiceToJL", 0, "发送失败",
                    gisTable + ",抛出异常：" + ex.Message, DBTool.GetClientIP());
                // The same failure text is returned to the caller, prefixed so it can be told
                // apart from a rejection by the service.
                errMsg = "发送请求处理异常！" + ex.Message;
            }

            return errMsg;
        }

        /// <summary>
        /// Returns the fields of the table whose 形态 is 时间 or 日期, comma-joined without a trailing
        /// comma, for example 上报时间,更新时间. A table with no such rows gives an empty string. A null
        /// table name is queried as an empty name, and embedded quotes are doubled.
        /// </summary>
        public string GetTimeFields(string table)
        {
            string timeFields = "";
            string sql = "select 字段名,形态 from 工单表字段配置表  where 表名 = '" + (table ?? "").Replace("'", "''") + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow dataRow in dt.Rows)
            {
                if (dataRow["形态"].ToString() == "时间" || dataRow["形态"].ToString() == "日期")
                {
                    timeFields += dataRow["字段名"].ToString() + ",";
                }
            }

            return timeFields.Trim(',');
        }
    }
}
#endregion

#region 推送消息接口方面类化
namespace CitySvr_Biz_VELRONIA.DAL
{
    #region 消息推送

    public class MessageParams
    {
        public UserInfo users;
        public string push;
        public long sendTime;
        public string templateId;
        public TemplateParams @params;

        public MessageParams()
        {
            users = new UserInfo();
            @params = new TemplateParams();
        }
    }

    public class UserInfo
    {
        public List<string> uid;
        public List<string> userno;
        public List<string> phone;
        /// <summary>
        /// uid, userno and phone each start as empty lists rather than null.
        /// </summary>
        public UserInfo()
        {
            uid = new List<string>();
            userno = new List<string>();
            phone = new List<string>();
        }
    }

    public class TemplateParams
    {
        public string content;
        public string eventCode;
    }

    public class MessageResult
    {
        public int code;
        public string msg;
        public string data;
        public bool success;
    }
    #endregion


    #region 短信推送获取token信息
    public class TokenParams
    {
        //固定字段（grant_type）：client_credential
        public string grant_type;
        public string client_id;//分配的appkey
        public string client_secret;//分配给客户端的注册密钥
    }

    public class TokenResult
    {
        public string access_token;//传统业务平台会话
        public int expires_in;//会话剩余有效时间，单位：秒
        public string refresh_token;//刷新令牌
        public string token_type;// 一种加密的算法
    }
    #endregion
}
#endregion
