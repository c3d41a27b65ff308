/*
 * Turns ADO.NET DataRow records into two call-center entities by reading named columns with
 * Convert. CallFeedback.BuildFromDataRow also rewrites its comma-separated Picture value. Each
 * path gets a leading slash. When the static flag CallCenterREST.useInterface is set, each path
 * also gets a "/SXRepairImage" folder in front. CallTask.BuildFromDataRow reads snake_case column
 * names and leaves PreengageTime and CurrentNodeType unset. Both methods fill their object inside
 * a try with an empty catch. A bad or missing column therefore stops the filling early, and the
 * caller still gets the object with the remaining members at their defaults.
 */
using System;

using System.Data;
using VelroMex.Code.Common;

namespace VelroMex.Code.Entity.CallCenter
{
    /// <summary>
    /// 集成平台反馈信息,用于回显
    /// </summary>
    public class CallFeedback
    {
        public int ID { get; set; }
        public string TaskID { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 图片地址，多个以','分开
        /// </summary>
        public string Picture { get; set; }
        /// <summary>
        /// 节点类型(原10008,移动10005)
        /// </summary>
        public int NodeType { get; set; }
        /// <summary>
        /// 反馈人姓名
        /// </summary>
        public string Reporter { get; set; }
        /// <summary>
        /// 反馈人ID
        /// </summary>
        public int ReporterID { get; set; }
        /// <summary>
        /// 反馈打的时间
        /// </summary>
        public string ReportTime { get; set; }
        /// <summary>
        /// 反馈位置
        /// </summary>
        public string Position { get; set; }
        /// <summary>
        /// 预约时间
        /// </summary>
        public string PreengageTime { get; set; }

        /// <summary>
        /// 用数据行构造对象
        /// </summary>
        /// <param name="row">反馈信息表中的一行记录</param>
        public static CallFeedback BuildFromDataRow(DataRow row)
        {
            // The object is created before the try so that it can still be returned when a column
            // read throws partway through.
            CallFeedback item = new CallFeedback();
            try
            {
                // Column order matters here. Convert.ToInt32 throws on DBNull or non-numeric text,
                // and an absent column name throws too. A failure at ID, NodeType or ReporterID
                // therefore leaves every later property at its default (null or 0). String columns
                // that hold DBNull come back as an empty string.
                item.ID = Convert.ToInt32(row["ID"]);
                item.TaskID = Convert.ToString(row["TaskID"]);
                item.Description = Convert.ToString(row["Description"]);
                item.Picture = Convert.ToString(row["Picture"]);
                item.NodeType = Convert.ToInt32(row["NodeType"]);
                item.Reporter = Convert.ToString(row["Reporter"]);
                item.ReporterID = Convert.ToInt32(row["ReporterID"]);
                item.ReportTime = Convert.ToString(row["ReportTime"]);
                item.Position = Convert.ToString(row["Position"]);
                item.PreengageTime = Convert.ToString(row["PreengageTime"]);
                // Null, empty and whitespace-only Picture values are left as they are, with no
                // prefix added.
                if (!string.IsNullOrWhiteSpace(item.Picture))
                {
                    string immediateFolder = CallCenterREST.useInterface ? "/SXRepairImage" : "";
                    string[] paths = item.Picture.Split(',');
                    for (int i = 0; i < paths.Length; i++)
                    {
                        // The prefix is rebuilt from immediateFolder for each path, so a slash
                        // added for one entry does not carry into the next.
                        string prefix = immediateFolder;
                        // IndexOf('/') != 0 means the path does not already start with a slash; an
                        // empty piece, where IndexOf gives -1, also gets one. Example with
                        // useInterface true and Picture "a.jpg,/b.jpg": "a.jpg" becomes
                        // "/SXRepairImage/a.jpg" and "/b.jpg" becomes "/SXRepairImage/b.jpg". With
                        // the flag false, the result is "/a.jpg,/b.jpg".
                        if (paths[i].IndexOf('/') != 0)
                        {
                            prefix += "/";
                        }
                        paths[i] = prefix + paths[i];
                    }
                    // The prefix is applied to each comma-separated path.
                    item.Picture = string.Join(",", paths);
                }
            }
            catch
            {
            }
            return item;
        }
    }

    /// <summary>
    /// 受理单基本信息
    /// </summary>
    public class CallTask
    {
        /// <summary>
        /// 任务单号
        /// </summary>
        public string WorkTaskSeq { get; set; }
        /// <summary>
        /// 受理创建时间
        /// </summary>
        public string SaveDate { get; set; }
        /// <summary>
        /// 受理类型/类别
        /// </summary>
        public string ComplainTypeName { get; set; }
        /// <summary>
        /// 电话受理菜单
        /// </summary>
        public string ComplainTypeinfoName { get; set; }
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string ComplainPerson { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string RelationTel { get; set; }
        /// <summary>
        /// 客户Id
        /// </summary>
        public string CustomerId { get; set; }
        /// <summary>
        /// 受理地点
        /// </summary>
        public string AddressTablet { get; set; }
        /// <summary>
        /// 紧急程度-排队时限
        /// </summary>
        public string DealtimeLongdate { get; set; }
        /// <summary>
        /// 诉求内容
        /// </summary>
        public string QuestionMemo { get; set; }
        /// <summary>
        /// 受理备注
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// 允许停留时间
        /// </summary>
        public int ServiceTime { get; set; }
        /// <summary>
        /// 附件地址，多以;分隔
        /// </summary>
        public string AddFileSave { get; set; }
        /// <summary>
        /// 受理状态
        /// </summary>
        public string StateName { get; set; }

        /// <summary>
        /// 预约时间
        /// </summary>
        public string PreengageTime { get; set; }

        /// <summary>
        /// 当前结点在受理单任务中的继序
        /// </summary>
        public int CurrentNodeType;

        /// <summary>
        /// 从表格读取的受理单信息
        /// </summary>
        /// <param name="row">CC_InfoData中的一行记录</param>
        public static CallTask BuildFromDataRow(DataRow row)
        {
            CallTask task = new CallTask();
            // Unlike CallFeedback, the columns here use snake_case names. ServiceTime is the only
            // integer read, so a DBNull there leaves AddFileSave and StateName null. PreengageTime
            // and CurrentNodeType are not read from the row and stay null and 0.
            try
            {
                task.WorkTaskSeq = Convert.ToString(row["work_task_seq"]);
                task.SaveDate = Convert.ToString(row["save_date"]);
                task.ComplainTypeName = Convert.ToString(row["complain_type_name"]);
                task.ComplainTypeinfoName = Convert.ToString(row["complain_typeinfo_name"]);
                task.ComplainPerson = Convert.ToString(row["complain_person"]);
                task.RelationTel = Convert.ToString(row["relation_tel"]);
                task.CustomerId = Convert.ToString(row["customer_id"]);
                task.AddressTablet = Convert.ToString(row["address_tablet"]);
                task.DealtimeLongdate = Convert.ToString(row["dealtimelongdate"]);
                task.QuestionMemo = Convert.ToString(row["question_memo"]);
                task.Memo = Convert.ToString(row["memo"]);
                task.ServiceTime = Convert.ToInt32(row["service_time"]);
                task.AddFileSave = Convert.ToString(row["add_file_save"]);
                task.StateName = Convert.ToString(row["state_name"]);

            }
            catch
            {
            }
            return task;
        }


    }


}
