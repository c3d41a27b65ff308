/*
 * Data contracts for service replies, plus a comparer for trace strings. Several result types pair
 * a Status named Say with a payload named GetMe, and every constructor sets non-null defaults so
 * an untouched result serializes with empty strings, empty lists or preset folder paths. EventList
 * carries a table as parallel lists, EventDetail carries one event with pictures, custom fields
 * and file lists, and the position types mirror the ones used for live patroller positions.
 * CompareTrace orders comma-separated trace strings by the timestamp before their first comma.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.Lawer;

namespace CityServer.PatrolServer.supportClasses
{
    [DataContract]
    public class SimpleDeptInfo
    {
        public SimpleDeptInfo()
        {
            DeptID = "";
            DeptName = "";
        }
        [DataMember(Order = 1)]
        public string DeptID { get; set; }
        [DataMember(Order = 2)]
        public string DeptName { get; set; }
    }
    [DataContract]
    public class StringResult
    {
        /// <summary>
        /// GetMe starts as an empty string, not null, so a reply whose payload was never set still
        /// carries a value.
        /// </summary>
        public StringResult()
        {
            Say = new Status();
            GetMe = "";
        }
        [DataMember(Order = 1)]
        public Status Say { get; set; }
        [DataMember(Order = 2)]
        public string GetMe { get; set; }
    }
    [DataContract]
    public class WorkTimeBase
    {
        /// <summary>
        /// Defaults span a whole day, 00:00:00 to 23:59:59, with TimeID 0.
        /// </summary>
        public WorkTimeBase()
        {
            TimeID = 0;
            StartTime = "00:00:00";
            EndTime = "23:59:59";
            Remark = "";
        }
        [DataMember(Order = 1)]
        public int TimeID { get; set; }
        [DataMember(Order = 2)]
        public string StartTime { get; set; }
        [DataMember(Order = 3)]
        public string EndTime { get; set; }
        [DataMember(Order = 4)]
        public string Remark { get; set; }
    }
    [DataContract]
    public class WorkTime
    {
        /// <summary>
        /// A new WorkTime has a failed Rnt and an empty time list until the caller fills both.
        /// </summary>
        public WorkTime()
        {
            rnt = new Rnt();
            time = new List<WorkTimeBase>();
        }
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }
        [DataMember(Order = 2)]
        public List<WorkTimeBase> time { get; set; }
    }
    [DataContract]
    public class GetEventListResult
    {
        public GetEventListResult()
        {
            Say = new Status();
            GetMe = new EventList();
        }
        [DataMember(Order = 1)]
        public Status Say { get; set; }
        [DataMember(Order = 2)]
        public EventList GetMe { get; set; }
    }
    [DataContract]
    public class EventList
    {
        /// <summary>
        /// EventField holds column names, FieldWidth the matching widths, and each inner list of
        /// EventValue one row; nothing here keeps their lengths aligned, so the filler must.
        /// </summary>
        public EventList()
        {
            EventField = new List<string>();
            FieldWidth = new List<int>();
            EventValue = new List<List<string>>();
        }
        [DataMember(Order = 1)]
        public List<string> EventField { get; set; }
        [DataMember(Order = 2)]
        public List<int> FieldWidth { get; set; }
        [DataMember(Order = 3)]
        public List<List<string>> EventValue { get; set; }
    }
    [DataContract]
    public class EventDetail
    {
        /// <summary>
        /// PicPath and the FilePathInfo defaults give relative folder paths that Pics and FileNames
        /// entries are meant to be joined with.
        /// </summary>
        public EventDetail()
        {
            EventField = new List<string>();
            EventValue = new List<string>();
            Pics = new List<string>();
            PicPath = "/BufFile/OutFiles/DownLoadFiles/DownPic/";
            EquipType = "";
            EquipCode = "";
            // CFields holds key/value pairs of the EventField class defined below, separate from
            // the EventField list of names above.
            CFields = new List<EventField>();
            BigImg = new FilePathInfo();
            Sound = new FilePathInfo();
        }
        [DataMember(Order = 1)]
        public List<string> EventField { get; set; }
        [DataMember(Order = 2)]
        public List<string> EventValue { get; set; }
        [DataMember(Order = 3)]
        public List<string> Pics { get; set; }
        [DataMember(Order = 4)]
        public string PicPath { get; set; }
        [DataMember(Order = 5)]
        public string EquipType { get; set; }
        [DataMember(Order = 6)]
        public string EquipCode { get; set; }
        [DataMember(Order = 7)]
        public List<EventField> CFields { get; set; }
        [DataMember(Order = 8)]
        public FilePathInfo BigImg { get; set; }
        [DataMember(Order = 9)]
        public FilePathInfo Sound { get; set; }
    }
    [DataContract]
    public class GetEventDetailResult
    {
        public GetEventDetailResult()
        {
            Say = new Status();
            GetMe = new EventDetail();
        }
        [DataMember(Order = 1)]
        public Status Say { get; set; }
        [DataMember(Order = 2)]
        public EventDetail GetMe { get; set; }
    }
    [DataContract]
    public class FilePathInfo
    {
        /// <summary>
        /// FilePath defaults to the upload temp folder; FileNames starts empty.
        /// </summary>
        public FilePathInfo()
        {
            FilePath = "/BufFile/OutFiles/UpLoadFiles/temp/";
            FileNames = new List<FileInfoBase>();
        }
        [DataMember(Order = 1)]
        public string FilePath { get; set; }
        [DataMember(Order = 2)]
        public List<FileInfoBase> FileNames { get; set; }
    }
    [DataContract]
    public class FileInfoBase
    {
        public FileInfoBase()
        {
            FileName = "";
            Exist = 0;
        }
        [DataMember(Order = 1)]
        public string FileName { get; set; }
        [DataMember(Order = 2)]
        public int Exist { get; set; }
    }
    [DataContract]
    public class EventField
    {
        public EventField()
        {
            Key = "";
            Value = "";
        }
        [DataMember(Order = 1)]
        public string Key { get; set; }
        [DataMember(Order = 2)]
        public string Value { get; set; }
    }
    [DataContract]
    public class PatrolerHisPosition
    {
        public PatrolerHisPosition()
        {
            rntinfo = new Rnt();
            Ppoint = new List<OneHisPosition>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<OneHisPosition> Ppoint { get; set; }
    }
    [DataContract]
    public class OneHisPosition
    {
        /// <summary>
        /// Unlike PatrolerPosition, which keeps a list of point objects, this record holds its
        /// positions in a single string, Ppoint.
        /// </summary>
        public OneHisPosition()
        {
            PerID = "";
            Ppoint = "";
            PerName = "";
        }

        [DataMember(Order = 1)]
        public string PerID { get; set; }
        [DataMember(Order = 2)]
        public string Ppoint { get; set; }
        [DataMember(Order = 3)]
        public string PerName { get; set; }
    }
    /// <summary>
    /// Orders trace strings such as "08:30:00,x,y" by the text before the first comma, parsed as a
    /// DateTime.
    /// </summary>
    public class CompareTrace : IComparer<string>
    {
        public int Compare(string onePoint1, string onePoint2)
        {
            // Null or whitespace items sort before all other items and compare equal to each other.
            if (!(string.IsNullOrWhiteSpace(onePoint1) || string.IsNullOrWhiteSpace(onePoint2)))
            {
                // A string with no comma is parsed whole, since Split then returns the entire
                // string as element 0.
                string time1 = onePoint1.Split(',')[0];
                string time2 = onePoint2.Split(',')[0];
                DateTime dtime1 = new DateTime();
                DateTime dtime2 = new DateTime();
                // TryParse uses the current culture and sets the value to DateTime.MinValue on
                // failure, so unparseable timestamps sort first and tie with each other.
                DateTime.TryParse(time1, out dtime1);
                DateTime.TryParse(time2, out dtime2);

                // Example: "08:30:00,..." against "09:15:00,..." parses to the same date with
                // different times, so dtime1 is smaller and -1 is returned.
                if (dtime1 > dtime2)
                {
                    return 1;
                }
                else if (dtime1 == dtime2)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                bool blank1 = string.IsNullOrWhiteSpace(onePoint1);
                bool blank2 = string.IsNullOrWhiteSpace(onePoint2);
                // Example: (" ", "a") gives blank1 true and blank2 false, so -1; ("a", null) gives
                // 1.
                return blank1 == blank2 ? 0 : (blank1 ? -1 : 1);
            }

        }
    }
}
