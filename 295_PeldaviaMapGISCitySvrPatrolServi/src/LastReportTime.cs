/*
 * Two plain data holders with no logic beyond get/set. LastReportTime pairs a patrol person's ID
 * with the time of their last data upload. PatrolManStatistics carries one person's summary
 * figures as a data contract for DataContractSerializer, and every figure, counts included, is
 * kept as a string.
 */
using System;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
	/// <summary>
    /// 巡检人员上次上传时间(LastReportTime)表的实体映射类
	/// </summary>
	public class LastReportTime
	{
        /// <summary>
        /// 巡检人员ID
        /// </summary>
        public int NPatrolManID
        {
            set { nPatrolManID = value; }
            get { return nPatrolManID; }
        }
        /// <summary>
        /// 数据上传的时间
        /// </summary>
        public DateTime DtmLastTime
        {
            set { dtmLastTime = value; }
            get { return dtmLastTime; }
        }
		#region  构造函数 
  
        /// <summary>
        /// 构造函数
        /// </summary>
		public LastReportTime(){}
 		#endregion

        /// <summary>
        /// Backing fields are declared after the properties; after the parameterless constructor
        /// they hold 0 and DateTime.MinValue until set.
        /// </summary>
        private int nPatrolManID;
        private DateTime dtmLastTime;
	}
    

    /// <summary>
    /// 该类主要用于数据统计
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class PatrolManStatistics
    {
        /// <summary>
        /// DataMember puts each property into the data contract; a property without it would be
        /// left out when DataContractSerializer writes or reads the object.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string PATROLMANID
        {
            set { paCId = value; }
            get { return paCId; }
        }
        [System.Runtime.Serialization.DataMember]
        public string PATROLMANNAME
        {
            set { paCName = value; }
            get { return paCName; }
        }


        [System.Runtime.Serialization.DataMember]
        public string NORMALPOINTCOUNT
        {
            set { normalCount = value; }
            get { return normalCount; }
        }
        [System.Runtime.Serialization.DataMember]
        public string UNNORMALPOINTCOUNT
        {
            set { unnormalCount = value; }
            get { return unnormalCount; }
        }


        [System.Runtime.Serialization.DataMember]
        public string REPORTEVENTCOUNT
        {
            set { reportEvents = value; }
            get { return reportEvents; }
        }

        [System.Runtime.Serialization.DataMember]
        public string ERRORCOUNT
        {
            set { errorcouunt = value; }
            get { return errorcouunt; }
        }

        /// <summary>
        /// Distance is free text here, with no unit or number format fixed by this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string TRACEDISTANCE
        {
            set { toatldistance = value; }
            get { return toatldistance; }
        }


        [System.Runtime.Serialization.DataMember]
        public string EQUIPMENTCOUNT
        {
            set { equipmentcount = value; }
            get { return equipmentcount; }
        }

        /// <summary>
        /// Work time is also a string, so its format is whatever the code that fills it chooses.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string PATROLMANWORKTIME
        {
            set { patrolmanworktime = value; }
            get { return patrolmanworktime; }
        }


        /// <summary>
        /// Counts, distance and work time are all strings, so a caller that adds or compares them
        /// must parse them first; any field never set stays null and DataContractSerializer writes
        /// it as null.
        /// </summary>
        private string paCId;
        private string paCName;
        private string normalCount;
        private string unnormalCount;
        private string reportEvents;
        private string errorcouunt;
        private string toatldistance;
        private string equipmentcount;
        private string patrolmanworktime;

    }
}
