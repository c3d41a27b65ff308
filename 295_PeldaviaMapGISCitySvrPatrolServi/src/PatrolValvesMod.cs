/*
 * Serializable entity for one valve patrol record, covering who checks it, where the valve sits
 * and its pipe details, and the flags and times that follow it from creation to postback. Values
 * can be set one by one after the empty constructor, or all twenty at once through the full
 * constructor, which copies each argument unchanged into its field. Nullable types mark values
 * that may be absent, such as the checking user, calibre, coordinates, postback time and plan end
 * time. The other fields fall back to their type defaults.
 */
using System;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
	/// <summary>
    /// 阀门巡查(PatrolValves)，是PatrolValves的实体映射
	/// </summary>
	[Serializable]
	public class PatrolValvesMod
	{


		#region  构造函数 
  
		public PatrolValvesMod(){}
		/// <summary>
		/// Twenty positional arguments in field order. Several share a type, such as the strings,
		/// the decimal? coordinates, the bools and the DateTimes, so a swapped pair compiles
		/// without any warning.
		/// </summary>
		public PatrolValvesMod(int? nCheckUserId,string strPatrolManName,int nPatrolPointId,string strPointNO,string strPatrolPointPosition,string strPointDeep,decimal? dPipeRound,decimal? dbPatrolPositonX,decimal? dbPatrolPositonY,string strPointPipeType,string strPatrolDept,DateTime dtmAddTime,bool bIsPostback,DateTime? dtmPostbackTime,string strRemark,DateTime? dtmPlantimeEnd,bool bIsGet,string strAddby,bool bIsAssign,DateTime dtmServerTime)
		{
			this.nCheckUserId =nCheckUserId;
			this.strPatrolManName =strPatrolManName;
			this.nPatrolPointId =nPatrolPointId;
			this.strPointNO =strPointNO;
			this.strPatrolPointPosition =strPatrolPointPosition;
			this.strPointDeep =strPointDeep;
			this.dPipeRound =dPipeRound;
			this.dbPatrolPositonX =dbPatrolPositonX;
			this.dbPatrolPositonY =dbPatrolPositonY;
			this.strPointPipeType =strPointPipeType;
			this.strPatrolDept =strPatrolDept;
			this.dtmAddTime =dtmAddTime;
			this.bIsPostback =bIsPostback;
			this.dtmPostbackTime =dtmPostbackTime;
			this.strRemark =strRemark;
			this.dtmPlantimeEnd =dtmPlantimeEnd;
			this.bIsGet =bIsGet;
			this.strAddby =strAddby;
			this.bIsAssign =bIsAssign;
			this.dtmServerTime =dtmServerTime;
		}
		#endregion
   		
		#region  字段响应属性 
		/// <summary>
		/// A null checking user ID means no user is set, so readers must test HasValue before using
		/// Value.
		/// </summary>
		private int? nCheckUserId;
		public int ? NCheckUserId
		{
			set{ nCheckUserId = value;}
			get{return nCheckUserId;}
		}
       
		private string strPatrolManName;
        public string StrPatrolManName
        {
            set { strPatrolManName = value; }
            get { return strPatrolManName; }
        }
		
		/// <summary>
		/// The patrol point ID is non-nullable and reads 0 when unset, unlike the nullable user ID
		/// above.
		/// </summary>
		private int nPatrolPointId;
        public int NPatrolPointId
		{
			set{ nPatrolPointId = value;}
			get{ return nPatrolPointId;}
		}
		
		private string strPointNO;
        public string StrPointNO
        {
            set { strPointNO = value; }
            get { return strPointNO; }
        }

		private string strPatrolPointPosition;
        public string StrPatrolPointPosition
        {
            set { strPatrolPointPosition = value; }
            get { return strPatrolPointPosition; }
        }

		/// <summary>
		/// Depth is held as text, while calibre and coordinates below are numeric.
		/// </summary>
		private string strPointDeep;
		public string StrPointDeep
		{
			set{ strPointDeep = value;}
			get{return strPointDeep;}
		}
		
		/// <summary>
		/// The calibre is stored in dPipeRound but exposed as DbPipeRound.
		/// </summary>
		private decimal ? dPipeRound;
		public decimal ? DbPipeRound
		{
			set{ dPipeRound = value;}
			get{return dPipeRound;}
		}
		
		/// <summary>
		/// Coordinates are decimal? here, unlike the doubles in PatrolFirePlugInfo. Null means no
		/// coordinate, which is distinct from 0.
		/// </summary>
		private decimal ? dbPatrolPositonX;
		public decimal ? DbPatrolPositonX
		{
			set{ dbPatrolPositonX = value;}
			get{return dbPatrolPositonX;}
		}
		
		private decimal ? dbPatrolPositonY;
		public decimal ? DbPatrolPositonY
		{
			set{ dbPatrolPositonY = value;}
			get{return dbPatrolPositonY;}
		}
		
		private string strPointPipeType;
        public string StrPointPipeType
        {
            set { strPointPipeType = value; }
            get { return strPointPipeType; }
        }
   
		private string strPatrolDept;
        public string StrPatrolDept
        {
            set { strPatrolDept = value; }
            get { return strPatrolDept; }
        }
		
		/// <summary>
		/// The add time is non-nullable, so an unset value reads DateTime.MinValue.
		/// </summary>
		private DateTime dtmAddTime;
        public DateTime DtmAddTime
        {
            set { dtmAddTime = value; }
            get { return dtmAddTime; }
        }

		/// <summary>
		/// BIsPostback and DtmPostbackTime are set independently, and nothing keeps the time null
		/// while the flag is false.
		/// </summary>
		private bool bIsPostback;
        public bool BIsPostback
        {
            set { bIsPostback = value; }
            get { return bIsPostback; }
        }

		private DateTime? dtmPostbackTime;
        public DateTime? DtmPostbackTime
        {
            set { dtmPostbackTime = value; }
            get { return dtmPostbackTime; }
        }

		private string strRemark;
		public string StrRemark
		{
			set{ strRemark = value;}
			get{return strRemark;}
		}
		
		/// <summary>
		/// The plan end time may be null when no end is given.
		/// </summary>
		private DateTime? dtmPlantimeEnd;
        public DateTime? DtmPlantimeEnd
        {
            set { dtmPlantimeEnd = value; }
            get { return dtmPlantimeEnd; }
        }
		
		/// <summary>
		/// Download and assignment flags default to false when the empty constructor is used.
		/// </summary>
		private bool bIsGet;
		public bool BIsGet
		{
			set{ bIsGet = value;}
			get{return bIsGet;}
		}
		
		private string strAddby;
		public string StrAddby
		{
			set{ strAddby = value;}
			get{return strAddby;}
		}
		
		private bool bIsAssign;
		public bool BIsAssign
		{
			set{ bIsAssign = value;}
			get{return bIsAssign;}
		}
		
		/// <summary>
		/// The server time is non-nullable and has no link in this class to the add time.
		/// </summary>
		private DateTime dtmServerTime;
		public DateTime DtmServerTime
		{
			set{ dtmServerTime = value;}
			get{return dtmServerTime;}
		}
		#endregion

	}
}
