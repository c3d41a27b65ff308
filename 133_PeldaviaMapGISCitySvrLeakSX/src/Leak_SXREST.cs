/*
 * Defines the data contracts returned by the leak service and the WCF class that serves them over
 * HTTP. GET operations pass their query strings straight to the inherited Leak_SXService wrappers.
 * The insert and update POST operations read the whole body as text, split it into name/value
 * pairs, unescape each value and pass the values on as separate arguments. Result types pair a Rnt
 * or InsertRnt status with a payload list, and their constructors fill every member, so a reply
 * built in code carries no null lists or strings. The two workflow operations call WorkFlowSupport
 * directly instead of the plug-in factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Text;
using System.Xml.Serialization;

using System.Data;
using System.Collections.Specialized;
using Peldavia.MapGISCitySvr.Lawer.Base;

using CityWorkFlow.Module;

//国土城管_泄漏源_业务微服务
namespace Peldavia.MapGISCitySvr.Leak_SX
{
    #region 结果类型

    #region	结果类结构
    /// <summary>
    /// Status part of every reply. The constructor starts it as failure with an empty message, so a
    /// reply that nothing marks successful reads IsSuccess=false. DataContractSerializer does not
    /// run constructors when deserializing, so these defaults hold only for objects created in
    /// code.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            this.IsSuccess = false;
            this.Msg = "";
        }

        /// <summary>
        /// Order fixes each member's position in the serialized output, so IsSuccess is always
        /// written before Msg.
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess
        {
            set;
            get;

        }

        [DataMember(Order = 2)]
        public string Msg
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Same status as Rnt plus an ID string that starts empty; InsertLeakPlanResult uses this type
    /// instead of Rnt.
    /// </summary>
    [DataContract]
    public class InsertRnt
    {
        public InsertRnt()
        {
            this.IsSuccess = false;
            this.Msg = "";
            this.ID = "";
        }

        [DataMember(Order = 1)]
        public bool IsSuccess
        {
            set;
            get;

        }

        [DataMember(Order = 2)]
        public string Msg
        {
            set;
            get;
        }

        [DataMember(Order = 3)]
        public string ID
        {
            set;
            get;
        }
    }
    #endregion

    #region 泄漏信息类
    /// <summary>
    /// One polygon area of a plan. The numeric IDs start at 0 and AreaType at -1, so an area whose
    /// type was never set serializes AreaType as -1 rather than 0.
    /// </summary>
    [DataContract]
    public class LeakAreaBase
    {
        public LeakAreaBase()
        {
            this.ID = 0;
            this.PlanID = 0;
            this.AreaType = -1;
            this.AreaRange = "";
            this.AreaColor = "";
        }

        [DataMember(Order = 1)]
        public int ID
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public int PlanID
        {
            set;
            get;
        }

        [DataMember(Order = 3)]
        public int AreaType
        {
            set;
            get;
        }

        [DataMember(Order = 4)]
        public string AreaRange
        {
            set;
            get;
        }

        [DataMember(Order = 5)]
        public string AreaColor
        {
            set;
            get;
        }
    }

    /// <summary>
    /// A plan with its areas and key points. All three lists are created empty, so a plan built in
    /// code serializes them as empty arrays rather than null. CreateTime is a string, not a
    /// DateTime, so its format is whatever the producer writes.
    /// </summary>
    [DataContract]
    public class LeakPlanBase
    {
        public LeakPlanBase()
        {
            this.ID = 0;
            this.Name = "";
            this.Position = "";
            this.UserName = "";
            this.UserID = 0;
            this.CreateTime = "";
            this.Advise = "";
            this.PlanAreas = new List<LeakAreaBase>();
            this.PlanKeyPoints = new List<LeakPlanKeyPointBase>();
            this.TaskKeyPoints = new List<LeakTaskKeyPointBase>();
        }

        [DataMember(Order = 1)]
        public int ID
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public string Name
        {
            set;
            get;
        }

        [DataMember(Order = 3)]
        public string Position
        {
            set;
            get;
        }

        [DataMember(Order = 4)]
        public string UserName
        {
            set;
            get;
        }

        [DataMember(Order = 5)]
        public int UserID
        {
            set;
            get;
        }

        [DataMember(Order = 6)]
        public string CreateTime
        {
            set;
            get;
        }
        [DataMember(Order = 7)]
        public List<LeakAreaBase> PlanAreas
        {
            set;
            get;
        }

        [DataMember(Order = 8)]
        public string Advise
        {
            set;
            get;
        }

        [DataMember(Order = 9)]
        public List<LeakPlanKeyPointBase> PlanKeyPoints
        {
            set;
            get;
        }

        [DataMember(Order = 10)]
        public List<LeakTaskKeyPointBase> TaskKeyPoints
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Key point of a plan. Every member, including ID and PlanID, is a string that starts empty,
    /// unlike the int IDs of LeakPlanBase and LeakAreaBase.
    /// </summary>
    [DataContract]
    public class LeakPlanKeyPointBase
    {
        public LeakPlanKeyPointBase()
        {
            this.ID = "";
            this.PlanID = "";
            this.Position = "";
            this.Remark = "";
        }

        [DataMember(Order = 1)]
        public string ID
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public string PlanID
        {
            set;
            get;
        }

        [DataMember(Order = 3)]
        public string Position
        {
            set;
            get;
        }

        [DataMember(Order = 4)]
        public string Remark
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Reply of ExportKeyPointListPost: a status plus key points, with the list starting empty.
    /// </summary>
    [DataContract]
    public class LeakPlanKeyPointResult
    {
        public LeakPlanKeyPointResult()
        {
            this.rnt = new Rnt();
            this.LeakPlanKeyPoints = new List<LeakPlanKeyPointBase>();
        }

        [DataMember(Order = 1)]
        public Rnt rnt
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public List<LeakPlanKeyPointBase> LeakPlanKeyPoints
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Pairs a status with zero or more DataTable objects; the list starts empty.
    /// </summary>
    [DataContract]
    public class DataTableResult
    {
        public DataTableResult()
        {
            this.rnt = new Rnt();
            this.DataTables = new List<DataTable>();
        }

        [DataMember(Order = 1)]
        public Rnt rnt
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public List<DataTable> DataTables
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Reply shape shared by GetLeakPlan and GetLeakSubPlan. A default instance holds an empty
    /// LeakPlans list with IsSuccess=false.
    /// </summary>
    [DataContract]
    public class GetLeakPlanResult
    {
        public GetLeakPlanResult()
        {
            this.rnt = new Rnt();
            this.LeakPlans = new List<LeakPlanBase>();
        }

        [DataMember(Order = 1)]
        public Rnt rnt
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public List<LeakPlanBase> LeakPlans
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Reply of InsertLeakPlanPost. It carries both an int PlanID starting at 0 and the string ID
    /// inside InsertRnt.
    /// </summary>
    [DataContract]
    public class InsertLeakPlanResult
    {
        public InsertLeakPlanResult()
        {
            this.rnt = new InsertRnt();
            this.PlanID = 0;
        }

        [DataMember(Order = 1)]
        public InsertRnt rnt
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public int PlanID
        {
            set;
            get;
        }
    }

    /// <summary>
    /// A task with the plans attached to it. ArriveSum and TotalSum are counters starting at 0,
    /// while IDs and times are kept as strings.
    /// </summary>
    [DataContract]
    public class LeakTaskBase
    {
        public LeakTaskBase()
        {
            this.ID = "";
            this.CaseNO = "";
            this.Name = "";
            this.StartTime = "";
            this.EndTime = "";
            this.Depart = "";
            this.LeakPlans = new List<LeakPlanBase>();
            this.ArriveSum = 0;
            this.TotalSum = 0;
        }

        [DataMember(Order = 1)]
        public string ID
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public string CaseNO
        {
            set;
            get;
        }

        [DataMember(Order = 3)]
        public string Name
        {
            set;
            get;
        }

        [DataMember(Order = 4)]
        public string StartTime
        {
            set;
            get;
        }

        [DataMember(Order = 5)]
        public string EndTime
        {
            set;
            get;
        }

        [DataMember(Order = 6)]
        public string Depart
        {
            set;
            get;
        }

        [DataMember(Order = 7)]
        public List<LeakPlanBase> LeakPlans
        {
            set;
            get;
        }

        [DataMember(Order = 8)]
        public int ArriveSum
        {
            set;
            get;
        }

        [DataMember(Order = 9)]
        public int TotalSum
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Per-task record of a key point: whether and when it was reached, and by whom. IsArrive is a
    /// string, not a bool, and starts empty.
    /// </summary>
    [DataContract]
    public class LeakTaskKeyPointBase
    {
        public LeakTaskKeyPointBase()
        {
            this.ID = "";
            this.TaskID = "";
            this.Position = "";
            this.IsArrive = "";
            this.ArriveMan = "";
            this.ArriveTime = "";
            this.Remark = "";
        }

        [DataMember(Order = 1)]
        public string ID
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public string TaskID
        {
            set;
            get;
        }

        [DataMember(Order = 3)]
        public string Position
        {
            set;
            get;
        }

        [DataMember(Order = 4)]
        public string IsArrive
        {
            set;
            get;
        }

        [DataMember(Order = 5)]
        public string ArriveMan
        {
            set;
            get;
        }

        [DataMember(Order = 6)]
        public string ArriveTime
        {
            set;
            get;
        }

        [DataMember(Order = 7)]
        public string Remark
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Reply of GetLeakTaskInfo: a status plus a task list, with the list starting empty.
    /// </summary>
    [DataContract]
    public class GetTaskListResult
    {
        public GetTaskListResult()
        {
            this.rnt = new Rnt();
            this.TaskList = new List<LeakTaskBase>();
        }

        [DataMember(Order = 1)]
        public Rnt rnt
        {
            set;
            get;
        }

        [DataMember(Order = 2)]
        public List<LeakTaskBase> TaskList
        {
            set;
            get;
        }
    }
    #endregion
    #endregion

    #region 服务类
    /// <summary>
    /// Allowed lets the service run with or without ASP.NET compatibility mode, and Multiple lets
    /// WCF dispatch several calls on one instance at once. The class keeps no fields and each
    /// method works only on locals, so concurrent calls share no state in this class.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]

    public class Leak_SXREST : Leak_SXService, ILeak_SXREST
    {
        #region REST GET方法
        /// <summary>
        /// Passes the comma-separated ID text through unchanged; splitting it is left to the
        /// factory reached through the base class.
        /// </summary>
        public GetLeakPlanResult GetLeakPlan(string IDList)
        {
            return this._GetLeakPlan(IDList);
        }

        public GetLeakPlanResult GetLeakSubPlan(string TaskID)
        {
            return this._GetLeakSubPlan(TaskID);
        }

        public GetTaskListResult GetLeakTaskInfo(string TaskIDs)
        {
            return this._GetLeakTaskInfo(TaskIDs);
        }
        #endregion

        #region REST Post方法
        /// <summary>
        /// Unlike the other POST operations, this one does not read the body here: the raw stream
        /// goes to the factory untouched.
        /// </summary>
        public LeakPlanKeyPointResult ExportKeyPointListPost(string f, Stream stream)
        {
            return this._ExportKeyPointList(stream);
        }

        /// <summary>
        /// Reads the body as one string, parses it into name/value pairs with FillFromString, and
        /// unescapes each field with Uri.UnescapeDataString. That call turns %xx sequences back
        /// into characters but leaves '+' as it is, so a space must be sent as %20. Every field
        /// read below must be present: a missing key gives null from the collection, ToString then
        /// throws, and the request fails before the factory is called.
        /// </summary>
        public InsertLeakPlanResult InsertLeakPlanPost(string f, Stream stream)
        {
            // On .NET Framework, Encoding.Default is the machine's ANSI code page. Non-ASCII text
            // in the body therefore decodes as intended only if it is percent-escaped or matches
            // that code page.
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            string s = sr.ReadToEnd();
            NameValueCollection queryParameters = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(s);
            // Convert.ToInt16 limits PlanType to -32768..32767 and throws on non-numeric text. For
            // example, PlanType=1 becomes 1, while PlanType=x throws FormatException.
            int PlanType = Convert.ToInt16(Uri.UnescapeDataString(queryParameters["PlanType"].ToString()));
            string PlanName = Uri.UnescapeDataString(queryParameters["PlanName"].ToString());
            string PlanAddr = Uri.UnescapeDataString(queryParameters["PlanAddr"].ToString());
            string UserName = Uri.UnescapeDataString(queryParameters["UserName"].ToString());
            string UserID = Uri.UnescapeDataString(queryParameters["UserID"].ToString());
            string AreaRings = Uri.UnescapeDataString(queryParameters["AreaRings"].ToString());
            string AreaType = Uri.UnescapeDataString(queryParameters["AreaType"].ToString());
            string AreaColor = Uri.UnescapeDataString(queryParameters["AreaColor"].ToString());
            string pointList = Uri.UnescapeDataString(queryParameters["PointList"].ToString());
            string AllowSameName = Uri.UnescapeDataString(queryParameters["AllowSameName"].ToString());
            // Only the exact text "1" enables AllowSameName; "true", "0" or an empty value all
            // give false.
            return this._InsertLeakPlan(PlanType, PlanName, PlanAddr, UserName, UserID, AreaRings, AreaType, AreaColor, pointList, AllowSameName == "1");
        }

        /// <summary>
        /// Parses the body the same way as InsertLeakPlanPost. Here PlanID and AreaID stay strings,
        /// and there is no PlanType, UserName or UserID.
        /// </summary>
        public Rnt UpdateLeakPlanPost(string f, Stream stream)
        {
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            string s = sr.ReadToEnd();
            NameValueCollection queryParameters = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(s);
            string PlanID = Uri.UnescapeDataString(queryParameters["PlanID"].ToString());
            string PlanName = Uri.UnescapeDataString(queryParameters["PlanName"].ToString());
            string PlanAddr = Uri.UnescapeDataString(queryParameters["PlanAddr"].ToString());
            string AreaID = Uri.UnescapeDataString(queryParameters["AreaID"].ToString());
            string AreaRings = Uri.UnescapeDataString(queryParameters["AreaRings"].ToString());
            string AreaType = Uri.UnescapeDataString(queryParameters["AreaType"].ToString());
            string AreaColor = Uri.UnescapeDataString(queryParameters["AreaColor"].ToString());
            string pointList = Uri.UnescapeDataString(queryParameters["PointList"].ToString());
            string AllowSameName = Uri.UnescapeDataString(queryParameters["AllowSameName"].ToString());
            // The argument order differs from the order the fields are read: AreaID goes second,
            // before PlanName, to match the _UpdateLeakPlan signature.
            return this._UpdateLeakPlan(PlanID, AreaID ,PlanName, PlanAddr, AreaRings, AreaType, AreaColor, pointList, AllowSameName == "1");
        }

        /// <summary>
        /// Takes the advice text from the PlanAdvise key into Advice. This operation reads no name,
        /// key point list or same-name flag, so only the seven keys below must be present.
        /// </summary>
        public Rnt UpdateLeakSubPlanPost(string f, Stream stream)
        {
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            string s = sr.ReadToEnd();
            NameValueCollection queryParameters = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(s);
            string PlanID = Uri.UnescapeDataString(queryParameters["PlanID"].ToString());
            string Advice = Uri.UnescapeDataString(queryParameters["PlanAdvise"].ToString());
            string PlanAddr = Uri.UnescapeDataString(queryParameters["PlanAddr"].ToString());
            string AreaID = Uri.UnescapeDataString(queryParameters["AreaID"].ToString());
            string AreaRings = Uri.UnescapeDataString(queryParameters["AreaRings"].ToString());
            string AreaType = Uri.UnescapeDataString(queryParameters["AreaType"].ToString());
            string AreaColor = Uri.UnescapeDataString(queryParameters["AreaColor"].ToString());
            // PlanAddr is passed before Advice here, to match _UpdateLeakSubPlan.
            return this._UpdateLeakSubPlan(PlanID, AreaID, PlanAddr, Advice, AreaRings, AreaType, AreaColor);
        }

        /// <summary>
        /// The whole change set arrives as one field and is passed on unsplit after unescaping.
        /// </summary>
        public Rnt UpdateLeakTaskPost(string f, Stream stream)
        {
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            string s = sr.ReadToEnd();
            NameValueCollection queryParameters = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(s);
            string TaskChanges = Uri.UnescapeDataString(queryParameters["TaskChanges"].ToString());
            return this._UpdateLeakTask(TaskChanges);
        }

        #region 工作流接口
        /// <summary>
        /// Starts a workflow case through WorkFlowSupport rather than the plug-in factory. It
        /// passes an empty string as the third argument and a fixed description literal as the
        /// last, and returns the resulting string as is.
        /// </summary>
        public string WFCreateCase(string flowName,int userID,string caseName)
        {
            return WorkFlowSupport.WFCreateNewCase(flowName, userID,"",caseName,"新增案件");
        }
		/// <summary>
		/// Hands a case on to the next activity; nextUserID may list several users separated by
		/// commas.
		/// </summary>
		public string CaseHandOverForSX(Int64 ID0, Int64 nextActID, string nextUserID, string option)
        {
			// An empty or null user list passes null to WFCaseHandOver. Otherwise the list is
			// split on commas, so "12,15" becomes {"12","15"} and "12," becomes {"12",""}.
			if (nextUserID == "" || nextUserID == null)
			{
				return WorkFlowSupport.WFCaseHandOver(ID0, nextActID, null, 1, option);
			}
			else
			{
				return WorkFlowSupport.WFCaseHandOver(ID0, nextActID, nextUserID.Split(','), 1, option);
			}
		}
        #endregion
        #endregion
    }
    #endregion
}
