/*
 * Defines task payloads: a detail reply wrapping one TaskDetail, a task id holder, push messages
 * that share a type string through TaskType and carry a list of new-task or delay-review entries,
 * and an upload request. All times and ids are strings here, including those the sample JSON shows
 * as numbers.
 */
using System;
using System.Collections.Generic;

namespace MapgisCity_BRITENIX_GL
{
    //{
    //    "Code": "0",
    //    "StatusCode": "1000",
    //    "Message": "string",
    //    "Data": {
    //        "taskId": "string",
    //        "desc": "string",
    //        "source": "string",
    //        "createTime": 0,
    //        "assignTime": 0,
    //        "acceptTime": 0,
    //        "goTime": 0,
    //        "arrivedTime": 0,
    //        "replyTime": 0,
    //        "completedTime": 0,
    //        "state": "string"
    //    }
    //}
    public class TaskDetailResponse
    {
        public TaskDetailResponse()
        {
            Code = "";
            StatusCode = "";
            Message = "";
            TaskDetail taskd = new TaskDetail();
        }
        public string Code { get; set; }
        public string StatusCode { get; set; }
        public string Message { get; set; }
        public TaskDetail Data { get; set; }
    }

    public class TaskInfo
    {
        public TaskInfo()
        {
            taskId = "";
        }
        public string taskId { get; set; }
    }

    /// <summary>
    /// Has no constructor, so every property starts as null; readers must null-check any field the
    /// sender may omit.
    /// </summary>
    public class TaskDetail
    {
        public string taskId { get; set; }
        /// <summary>
        /// Type is the only PascalCase name here, so serializers that use property names write it
        /// with different casing from its camelCase neighbors.
        /// </summary>
        public string Type { get; set; }
        public string desc { get; set; }
        public string source { get; set; }
        public string createTime { get; set; }
        public string assignTime { get; set; }
        public string acceptTime { get; set; }
        public string goTime { get; set; }
        public string arrivedTime { get; set; }
        public string replyTime { get; set; }
        public string completedTime { get; set; }
        public string state { get; set; }
        public string contactName { get; set; }
        public string contactPhone { get; set; }
        public string issueType { get; set; }
        public string issueContent { get; set; }
        public string issueAddress { get; set; }
        public string issueTime { get; set; }
        public string receiveComment { get; set; }
        public string bookingStartTime { get; set; }
        public string bookingEndtime { get; set; }
        /// <summary>
        /// The deadline fields are text like the event times, so comparing them with the current
        /// time needs parsing first.
        /// </summary>
        public string arrivedDeadLine { get; set; }
        public string replyDeadLine { get; set; }
        public string delayReplyDeadLine { get; set; }
        public string assignStation { get; set; }
        public string assignPerson { get; set; }
        public string assignComment { get; set; }
        public string userAccount { get; set; }
        public string userID { get; set; }
        public string meterCardId { get; set; }
    }

    public class TaskType
    {
        /// <summary>
        /// Runs before the NewTask and DelayTask constructors, so type is empty until the caller
        /// sets it; nothing ties type to which subclass is used.
        /// </summary>
        public TaskType()
        {
            type = "";
        }
        public string type { get; set; }
    }

    public class NewTask : TaskType
    {
        public NewTask()
        {
            // The list starts empty so entries can be added at once.
            content = new List<NewTaskInfo>();
        }
        public List<NewTaskInfo> content { get; set; }
    }

    public class NewTaskInfo
    {
        public NewTaskInfo()
        {
            taskId = "";
            taskType = "";
            source = "";
            desc = "";
        }
        public string taskId { get; set; }
        public string taskType { get; set; }
        public string source { get; set; }
        public string desc { get; set; }
    }

    public class DelayTask : TaskType
    {
        public DelayTask()
        {
            // Same pattern as NewTask: an empty list ready for entries, each holding a review
            // result, time, person and comment for one task id.
            content=new List<DelayTaskInfo>();
        }
        public List<DelayTaskInfo> content { get; set; }
    }
    public class DelayTaskInfo
    {
        public DelayTaskInfo()
        {
            taskId = "";
            reviewResult = "";
            reviewTime = "";
            reviewPerson = "";
            reviewComment = "";
        }
        public string taskId { get; set; }
        public string reviewResult { get; set; }
        public string reviewTime { get; set; }
        public string reviewPerson { get; set; }
        public string reviewComment { get; set; }
    }

    public class UploadInfo
    {
        public UploadInfo()
        {
            taskId = "";
            files = "";
        }

        public string taskId { get; set; }
        /// <summary>
        /// files is a single string, the same shape used in ReplyInfo.
        /// </summary>
        public string files { get; set; }
    }
}
