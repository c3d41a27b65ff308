using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Locator
{
    /// <summary>
    /// The answers of 311's locator service (ILocatorREST) and of the Locator plug-in (257), which no part holds:
    /// written from what 311's service and 257's plug-in build and read.
    /// </summary>
    [DataContract]
    public class LocPoint
    {
        [DataMember]
        public double X { get; set; }
        [DataMember]
        public double Y { get; set; }
    }

    /// <summary>A place that a name matched: the name, its point, the score and what kind of place it is (type, ...).</summary>
    [DataContract]
    [KnownType(typeof(Candidate))]
    public class AddressCandidate
    {
        public AddressCandidate(string address, LocPoint location, double score, Dictionary<string, object> attributes)
        {
            Address = address;
            Location = location;
            Score = score;
            Attributes = attributes;
        }

        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public LocPoint Location { get; set; }
        [DataMember]
        public double Score { get; set; }
        [DataMember]
        public Dictionary<string, object> Attributes { get; set; }
    }

    /// <summary>A located place with its line (roads and location lines) and the feature's id.</summary>
    [DataContract]
    public class Candidate : AddressCandidate
    {
        public Candidate(string address, LocPoint location, double score, Dictionary<string, object> attributes, Polyline polyline, long objectId = 0)
            : base(address, location, score, attributes)
        {
            Polyline = polyline;
            ObjectID = objectId;
        }

        [DataMember]
        public Polyline Polyline { get; set; }
        [DataMember]
        public long ObjectID { get; set; }
    }

    [DataContract]
    public class ListAddress
    {
        [DataMember]
        public List<AddressCandidate> lisadd { get; set; } = new List<AddressCandidate>();
    }

    [DataContract]
    public class ListCandidate
    {
        [DataMember]
        public bool isSuccess { get; set; }
        [DataMember]
        public string Msg { get; set; }
        [DataMember]
        public int RcdNum { get; set; }
        [DataMember]
        public List<Candidate> lisadd { get; set; } = new List<Candidate>();
    }

    /// <summary>The request of a search whose matches are written to a file.</summary>
    public class FindCandidateInfor
    {
        public FindCandidateInfor(string serverName, string keyfield, string outfield, string userid, string type, ExportEnum f)
        {
            ServerName = serverName;
            this.keyfield = keyfield;
            this.outfield = outfield;
            this.userid = userid;
            this.type = type;
            this.f = f;
        }

        public string ServerName;
        public string keyfield;
        public string outfield;
        public string userid;
        public string type;
        public ExportEnum f;
    }

    /// <summary>The file (under the download folder) that holds a search's matches.</summary>
    [DataContract]
    public class FindCandidateByFile
    {
        [DataMember]
        public bool Sucess { get; set; }
        [DataMember]
        public string FilePath { get; set; }
    }

    /// <summary>The outcome of adding, changing or deleting a user's label: done, the message, and whether the name was taken.</summary>
    [DataContract]
    public class TipCandidate
    {
        public TipCandidate(bool success, string message, bool exist)
        {
            Success = success;
            Message = message;
            Exist = exist;
        }

        [DataMember]
        public bool Success { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public bool Exist { get; set; }
    }

    /// <summary>A hot area of a map service: its name, note and shape (given as geometry JSON, its type and reference).</summary>
    [DataContract]
    public class HotArea
    {
        public HotArea()
        {
        }

        public HotArea(string serverName, string operation, string geometry, string geometryType, string hotName, string hotExt, int inSR, int outSR, string ftype)
        {
            ServerName = serverName;
            Operation = operation;
            HotAreaName = hotName;
            HotAreaExt = hotExt;
            OutSR = outSR;
            FType = ftype;
            if (!string.IsNullOrEmpty(geometry))
            {
                GeomTry = Filter_Con_Geom.StringToGeom(geometryType, geometry, inSR);
            }
        }

        [DataMember]
        public string ServerName { get; set; }
        [DataMember]
        public string Operation { get; set; }
        [DataMember]
        public string HotAreaName { get; set; }
        [DataMember]
        public string HotAreaExt { get; set; }
        [DataMember]
        public Lawer.Base.Geometry GeomTry { get; set; }
        [DataMember]
        public int OutSR { get; set; }
        [DataMember]
        public string FType { get; set; }
    }

    [DataContract]
    public class OperResult
    {
        [DataMember]
        public bool success { get; set; }
        [DataMember]
        public string message { get; set; }
    }

    /// <summary>A crossing of two roads: its code and point.</summary>
    [DataContract]
    public class RoadCrossPosItem
    {
        [DataMember]
        public string crossCode { get; set; }
        [DataMember]
        public double X { get; set; }
        [DataMember]
        public double Y { get; set; }
    }

    /// <summary>A point tip (a place a reporter marked) as GetPointTips lists it.</summary>
    [DataContract]
    public class PointTip
    {
        [DataMember]
        public string ID;
        [DataMember]
        public string CODE;
        [DataMember]
        public string ADDRESS;
        [DataMember]
        public string x;
        [DataMember]
        public string y;
        [DataMember]
        public string MEDIA;
        [DataMember]
        public string DESCRIPTION;
        [DataMember]
        public string REPORTER;
        [DataMember]
        public string TIME;
    }

    /// <summary>The key places table: its fields (joined by commas) or its rows, each as its values in the table's column order.</summary>
    [DataContract]
    public class SpecialPlaceResult
    {
        [DataMember]
        public bool isSuccess;
        [DataMember]
        public string msg = "";
        [DataMember]
        public string fields;
        [DataMember]
        public List<string[]> list = new List<string[]>();
    }

    /// <summary>The places search's answer (Google places: status and results), read by JavaScriptSerializer.</summary>
    [DataContract]
    public class GoogleLocResult
    {
        [DataMember]
        public string status { get; set; }
        [DataMember]
        public List<GooglePlace> results { get; set; }
    }

    [DataContract]
    public class GooglePlace
    {
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string vicinity { get; set; }
    }

    /// <summary>Baidu's place search answer: 005's SearchPlaceData (status, message, total, results).</summary>
    public class BaiduPlaceLocResult : CityServer.Baidu.v2.supportClasses.SearchPlaceData
    {
    }
}
