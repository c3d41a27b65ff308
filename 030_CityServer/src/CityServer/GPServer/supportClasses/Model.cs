using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.DataTypes;

namespace CityServer.GPServer.supportClasses
{
    // The results and items that the GP service's operations fill and that no part holds,
    // written from the operations that fill them (REST*.cs and src/TaldaLor/GPServer).

    /// <summary>The map download (MapDownload, MapDownloadNew): the file written under CityTemp.</summary>
    [DataContract]
    public class ExportResult
    {
        [DataMember(Order = 1)]
        public bool isSuccess;

        [DataMember(Order = 2)]
        public string msg;

        [DataMember(Order = 3)]
        public string fileName;

        [DataMember(Order = 4)]
        public string subFolder;
    }

    /// <summary>The maintenance map workbook (ExportMaintenanceMap2).</summary>
    [DataContract]
    public class ExportMaintenanceMapResult
    {
        [DataMember(Order = 1)]
        public bool success;

        [DataMember(Order = 2)]
        public string message;

        [DataMember(Order = 3)]
        public string fileName;

        [DataMember(Order = 4)]
        public string subFolder;
    }

    /// <summary>The water flow path from the GIS server (WaterFlowPathAnly, WaterFlowPathAnlyNew).</summary>
    [DataContract]
    public class WaterFlowPathAnlyResult
    {
        [DataMember(Order = 1)]
        public bool success;

        [DataMember(Order = 2)]
        public string message;

        [DataMember(Order = 3)]
        public string result;
    }

    /// <summary>A row of the CAD export log (导出CAD记录表).</summary>
    [DataContract]
    public class CADLog
    {
        [DataMember(Order = 1)]
        public int ID;
        [DataMember(Order = 2)]
        public string userID;
        [DataMember(Order = 3)]
        public string fullName;
        [DataMember(Order = 4)]
        public string loginName;
        [DataMember(Order = 5)]
        public string department;
        [DataMember(Order = 6)]
        public string mapServerName;
        [DataMember(Order = 7)]
        public string layerNames;
        [DataMember(Order = 8)]
        public string geometry;
        [DataMember(Order = 9)]
        public string exportTime;
        [DataMember(Order = 10)]
        public string fileName;
        [DataMember(Order = 11)]
        public string recieverName;
        [DataMember(Order = 12)]
        public string recieverDepart;
        [DataMember(Order = 13)]
        public string recieverPhone;
        [DataMember(Order = 14)]
        public string usage;
        [DataMember(Order = 15)]
        public string IP;
    }

    /// <summary>A page of the CAD export log, with the count of all matching rows and their users and departments.</summary>
    [DataContract]
    public class CADLogResult
    {
        [DataMember(Order = 1)]
        public int total;
        [DataMember(Order = 2)]
        public List<string> userList = new List<string>();
        [DataMember(Order = 3)]
        public List<string> departNameList = new List<string>();
        [DataMember(Order = 4)]
        public List<CADLog> data = new List<CADLog>();
    }

    /// <summary>The metadata of a GP task (its name and parameters), answered before the task is run.</summary>
    public class TaskInfo
    {
        public string name;
        public string displayName;
        public string description;
        public string category;
        public string helpUrl;
        public string executionType;
        public List<TaskInfoParameter> parameters;
    }

    public class TaskInfoParameter
    {
        public string name;
        public string dataType;
        public string displayName;
        public string description;
        public string direction;
        public string defaultValue;
        public string parameterType;
        public string category;
        public List<string> choiceList;
    }

    /// <summary>A feature read from the GIS server's query answer: its geometry as "x,y,x,y..." and its attributes in order.</summary>
    public class QueryFeature
    {
        public string geometryType;
        public string geometry;
        public List<KeyValuePair<string, string>> attributes;
    }

    /// <summary>The features of a query, written out in the esri JSON form.</summary>
    public class QueryResult
    {
        public string displayFieldName;
        public List<KeyValuePair<string, string>> fieldAliases;
        public List<Field> fields;
        public string geometryType;
        public string spatialReference;
        public bool hasM;
        public bool hasZ;
        public List<QueryFeature> features;
    }

    /// <summary>
    /// An area tied to a menu of the pipe network health analysis (PipeNetHealthSettings02.json):
    /// its name, the menu, and its shape.
    /// </summary>
    public class PipeNetHealthAssiArea
    {
        public string name;
        public string relatedMenuName;
        public Geometry geometry;

        /// <summary>The area in the JSON given; null when none is given.</summary>
        public static PipeNetHealthAssiArea fromJSON(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PipeNetHealthAssiArea>(jsonString, new JsonGeometryConverter());
        }
    }

    /// <summary>The grading rules of the pipe network health (PipeNetHealthSettings01.json), saved as the client sends them.</summary>
    public class PipeNetHealthExpress
    {
        public List<PipeNetHealthRankSection> ranks;
    }

    /// <summary>A grade of the rules; the service keeps what the client sends and reads none of its members.</summary>
    public class PipeNetHealthRankSection
    {
    }

    /// <summary>A database's place and login, read from its connection string (SplitConnectionString).</summary>
    public class DBConnectionInfo
    {
        public string dbType;
        public string name;
        public string ip;
        public string dbName;
        public string userName;
        public string password;
    }
}
