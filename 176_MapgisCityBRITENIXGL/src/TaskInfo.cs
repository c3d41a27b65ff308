/*
 * Defines a task list reply and its TaskInfo2 entries, records for patrol areas, patrol staff
 * positions and patrol traces, and the reply listing PDAUnAcceptedTask entries. Each response
 * envelope builds an empty list in its constructor, so Data is never null on a new instance. Times
 * in TaskInfo2 are strings, while userID is an int.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MapgisCity_BRITENIX_GL
{
    //{
    //    "Code": "0",
    //    "StatusCode": "1000",
    //    "Message": "string",
    //    "Data": [
    //        {
    //            "taskId": "string",
    //            "taskType": "string",
    //            "desc": "string",
    //            "source": "string",
    //            "createTime": 0,
    //            "assignTime": 0,
    //            "acceptTime": 0,
    //            "goTime": 0,
    //            "arrivedTime": 0,
    //            "replyTime": 0,
    //            "completedTime": 0,
    //            "state": "string"
    //        }
    //    ]
    //}

    public class TaskInfoResponse
    {
        public TaskInfoResponse()
        {
            Code = "";
            StatusCode = "";
            Message = "";
            // An empty list rather than null, so callers can iterate or add straight away.
            Data = new List<TaskInfo2>();
        }

        public string Code { get; set; }
        public string StatusCode { get; set; }
        public string Message { get; set; }
        public List<TaskInfo2> Data { get; set; }
    }
    
    public class TaskInfo2
    {
        public TaskInfo2()
        {
            location = new LocationInfo();
        }
        /// <summary>
        /// Each DataMember Name repeats the property name exactly, so the key is the same with or
        /// without the attribute.
        /// </summary>
        [DataMember(Name="taskId")]
        public string taskId { get; set; }
        [DataMember(Name = "taskType")]
        public string taskType { get; set; }
        [DataMember(Name = "desc")]
        public string desc { get; set; }
        [DataMember(Name = "source")]
        public string source { get; set; }
        private LocationInfo location { get; set; }
        
        [DataMember(Name = "createTime")]
        public string createTime { get; set; }

        [DataMember(Name = "assignTime")]
        public string assignTime { get; set; }

        [DataMember(Name = "acceptTime")]
        public string acceptTime { get; set; }

        [DataMember(Name = "goTime")]
        public string goTime { get; set; }

        [DataMember(Name = "arrivedTime")]
        public string arrivedTime { get; set; }

        [DataMember(Name = "replyTime")]
        public string replyTime { get; set; }

        [DataMember(Name = "completedTime")]
        public string completedTime { get; set; }

        [DataMember(Name = "state")]
        public string state { get; set; }
        [DataMember(Name = "userAccount")]
        public string  userAccount { get; set; }
        /// <summary>
        /// userID is an int, unlike the string userId in PDAUnAcceptedTask, so values passed
        /// between the two must be converted.
        /// </summary>
        [DataMember(Name = "userID")]
        public int  userID { get; set; }
    }

    public class PatrolArea
    {
        /// <summary>
        /// areaPoly holds the area shape as one string and areaType starts at 0; nothing here
        /// parses or checks the shape.
        /// </summary>
        public PatrolArea()
        {
            areaName = "";
            parentArea = "";
            areaPoly = "";
            areaType = 0;
        }
        public string areaName { get; set; }
        public string parentArea { get; set; }
        public string areaPoly { get; set; }
        public int areaType { get; set; }
    }
    public class PatrolMan
    {
        /// <summary>
        /// isOnLine is an int rather than a bool and starts at 0, and both coordinates are also 0
        /// until a position is set.
        /// </summary>
        public PatrolMan()
        {
            ENo = "";
            patrolName = "";
            isOnLine = 0;
            locationX = 0;
            locationY = 0;
        }
        public string ENo { get; set; }
        public string patrolName { get; set; }
        public int isOnLine { get; set; }
        public double locationX { get; set; }
        public double locationY { get; set; }
    }
    public class PatrolHistory
    {
        public PatrolHistory()
        {
            ENo = "";
            trace = new List<PatrolTrace>();
        }
        public string ENo { get; set; }
        private List<PatrolTrace> trace { get; set; }
    }
    public class PatrolTrace
    {
        /// <summary>
        /// All three values start at 0, so a trace point that was never filled reads as coordinate
        /// 0,0 with battery 0.
        /// </summary>
        public PatrolTrace()
        {
            X = 0;
                Y= 0;
                battery= 0;
        }
        public double X { get; set; }
        public double Y { get; set; }
        public double battery { get; set; }
    }
    //{
    //        "customerId": "string",
    //        "taskId": "string",
    //        "userAccount": "string",
    //        "userId": "string"
    //}

    public class PDAUnAcceptedTask
    {
        /// <summary>
        /// All four ids are strings and start empty, so an unset id is "" rather than null.
        /// </summary>
        public PDAUnAcceptedTask()
        {
            customerId = "";
            taskId = "";
            userAccount = "";
            userId = "";
        }

        public string customerId { get; set; }
        public string taskId { get; set; }
        public string userAccount { get; set; }
        public string userId { get; set; }

    }


    //{
    //    "Code": "0",
    //    "StatusCode": "1000",
    //    "Message": "string",
    //    "Data": [
    //        {
    //            "customerId": "string",
    //            "taskId": "string",
    //            "userAccount": "string",
    //            "userId": "string"
    //        }
    //    ]
    //}
    public class UnAcceptedResponse
    {
        public UnAcceptedResponse()
        {
            Code = "";
            StatusCode = "";
            Message = "";
            // Starts as an empty list, so a reply with no pending tasks still has a Data list to
            // iterate.
            Data = new List<PDAUnAcceptedTask>();
        }

        /// <summary>
        /// Code and StatusCode are separate strings, as in the other envelopes; this class does not
        /// relate them.
        /// </summary>
        public string Code { get; set; }
        public string StatusCode { get; set; }
        public string Message { get; set; }
        public List<PDAUnAcceptedTask> Data { get; set; }
    }
}
