/*
 * Defines plain data-transfer classes: video equipment records, per-station and per-unit real-time
 * readings, and result wrappers for chart statistics. Callers fill them and serialize them to JSON
 * for the service replies. Newtonsoft.Json writes public fields and public properties alike under
 * their exact member names. The JSON keys therefore keep mixed casing such as fOrderBy, value and
 * FirstValue, and renaming a member breaks clients that read the old key. Every list member is
 * initialized inline, so a new instance serializes an empty array rather than null.
 */
using System.Collections.Generic;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using CityServer.Lawer;
using CityServer.Lawer.Data;
using Newtonsoft.Json;


namespace CityServer.PumpServer.supportClasses
{
    /// <summary>
    /// Holds one video equipment record for a station, linked by pumpID. Every member is a string
    /// except isActive, including port, createOn and updateOn. Consumers must parse those values
    /// themselves, and an unset member serializes as null.
    /// </summary>
    public class PumpVQ
    {
        public string id { get; set; }
        public string pumpID { get; set; }
        public string quipmentType { get; set; }
        public string brand { get; set; }
        public string modelNumber { get; set; }
        public string userName { get; set; }
        public string passWord { get; set; }
        public string ip { get; set; }
        public string fOrderBy { get; set; }
        public string port { get; set; }
        public string mark { get; set; }
        public string createBy { get; set; }
        public string createOn { get; set; }
        public string updateBy { get; set; }
        public string updateOn { get; set; }
        public bool isActive { get; set; }
        public string rtmp { get; set; }
        public string hls { get; set; }
        public string tongDaoNo { get; set; }
        public string sheBeiNo { get; set; }
        public string fOnLine { get; set; }
    }

    /// <summary>
    /// Pairs one BasePump with its equipment list, and both are created on construction. Code can
    /// add to vqList without a null check.
    /// </summary>
    public class PumpVQListData
    {
        public BasePump pump = new BasePump();
        public List<PumpVQ> vqList = new List<PumpVQ>();
    }

    /// <summary>
    /// Wraps the real-time readings of one station. It holds one PumpJZRealTimeData entry per unit,
    /// appended to the pre-created jzRealData list.
    /// </summary>
    public class PumpRealTimeData
    {
        public string pumpID { get; set; }
        public List<PumpJZRealTimeData> jzRealData = new List<PumpJZRealTimeData>();
    }

    /// <summary>
    /// Holds a flat set of readings for one unit, with fixed numbered slots instead of collections.
    /// Every numeric member defaults to 0, so a slot that is never assigned still appears in the
    /// JSON as 0. bianPinQiNum and pumpNum are stored beside the slots, but nothing in this class
    /// ties them to the slots.
    /// </summary>
    public class PumpJZRealTimeData
    {
        public string pumpJZID { get; set; }
        public string pumpJZArea { get; set; }
        public int bianPinQiNum { get; set; }
        public int pumpNum { get; set; }
        public string cjTime { get; set; }
        public double inLL { get; set; }
        public double outLL { get; set; }
        public double inSSLL { get; set; }
        public double outSSLL { get; set; }
        public double inLJLL { get; set; }
        public double outLJLL { get; set; }
        public double ljDL { get; set; }
        public double yl { get; set; }
        public double zd { get; set; }
        public double ph { get; set; }
        public double ddl { get; set; }
        public double rjy { get; set; }
        public double bfwd { get; set; }
        public double bfsd { get; set; }
        public double sxyw1 { get; set; }
        public double sxyw2 { get; set; }

        /// <summary>
        /// Each group of four members (RunTime, A, State, GL) repeats for slots 1 through 6, and
        /// State is the only integer in the group. Supporting a seventh slot means adding four new
        /// properties, because no array backs these values.
        /// </summary>
        public double pump1RunTime { get; set; }
        public double pump1A { get; set; }
        public int pump1State { get; set; }
        public double pump1GL { get; set; }

        public double pump2RunTime { get; set; }
        public double pump2A { get; set; }
        public int pump2State { get; set; }
        public double pump2GL { get; set; }

        public double pump3RunTime { get; set; }
        public double pump3A { get; set; }
        public int pump3State { get; set; }
        public double pump3GL { get; set; }

        public double pump4RunTime { get; set; }
        public double pump4A { get; set; }
        public int pump4State { get; set; }
        public double pump4GL { get; set; }

        public double pump5RunTime { get; set; }
        public double pump5A { get; set; }
        public int pump5State { get; set; }
        public double pump5GL { get; set; }

        public double pump6RunTime { get; set; }
        public double pump6A { get; set; }
        public int pump6State { get; set; }
        public double pump6GL { get; set; }


        /// <summary>
        /// Each group of seven members repeats for slots 1 through 6, so there are 42 properties in
        /// all. They follow the same fixed-slot pattern as the pump groups above.
        /// </summary>
        public double bian1RunTime { get; set; }
        public double bian1A { get; set; }
        public double bian1PL { get; set; }
        public double bian1Temp { get; set; }
        public double bian1GL { get; set; }
        public double bian1ZLDY { get; set; }
        public double bian1SCDY { get; set; }


        public double bian2RunTime { get; set; }
        public double bian2A { get; set; }
        public double bian2PL { get; set; }
        public double bian2Temp { get; set; }
        public double bian2GL { get; set; }
        public double bian2ZLDY { get; set; }
        public double bian2SCDY { get; set; }

        public double bian3RunTime { get; set; }
        public double bian3A { get; set; }
        public double bian3PL { get; set; }
        public double bian3Temp { get; set; }
        public double bian3GL { get; set; }
        public double bian3ZLDY { get; set; }
        public double bian3SCDY { get; set; }

        public double bian4RunTime { get; set; }
        public double bian4A { get; set; }
        public double bian4PL { get; set; }
        public double bian4Temp { get; set; }
        public double bian4GL { get; set; }
        public double bian4ZLDY { get; set; }
        public double bian4SCDY { get; set; }

        public double bian5RunTime { get; set; }
        public double bian5A { get; set; }
        public double bian5PL { get; set; }
        public double bian5Temp { get; set; }
        public double bian5GL { get; set; }
        public double bian5ZLDY { get; set; }
        public double bian5SCDY { get; set; }

        public double bian6RunTime { get; set; }
        public double bian6A { get; set; }
        public double bian6PL { get; set; }
        public double bian6Temp { get; set; }
        public double bian6GL { get; set; }
        public double bian6ZLDY { get; set; }
        public double bian6SCDY { get; set; }
    }

    /// <summary>
    /// Holds one chart point with a string x-axis label and paired in/out values, which default to
    /// 0.
    /// </summary>
    public class InOutStatisItem
    {
        public string xAxisValue;
        public double inValue;
        public double outValue;
    }

    /// <summary>
    /// Holds one chart point with a label, a count, a single value and six numbered values. These
    /// are public fields rather than properties, and all of them serialize.
    /// </summary>
    public class CommonStatisItem
    {
        public string xAxisValue;
        public int countValue;
        public double value;
        public double FirstValue;
        public double SecondValue;
        public double ThirdValue;
        public double FourthValue;
        public double FifthValue;
        public double SixthValue;
    }

    /// <summary>
    /// Wraps in/out chart points. success defaults to false and msg and unit default to empty
    /// strings, so a result returned without being filled reports failure with no data.
    /// </summary>
    public class InOutStatisDataResult
    {
        public bool success;
        public string msg = "";
        public string unit = "";
        public List<InOutStatisItem> pData = new List<InOutStatisItem>();
    }

    /// <summary>
    /// Wraps chart points the same way as InOutStatisDataResult. It adds jzAreaList, a list of
    /// strings that is serialized beside pData.
    /// </summary>
    public class CommonStatisItemResult
    {
        public bool success;
        public string msg = "";
        public string unit = "";
        public List<string> jzAreaList = new List<string>();
        public List<CommonStatisItem> pData = new List<CommonStatisItem>();
    }
}
