/*
 * Serializable entity for one patrol plan row. It holds the plan ID, plan type ID, assigned patrol
 * person ID, creator, download and enabled flags, and creation, last-download, start and end
 * times. An instance is either built empty and filled through properties, or filled in one call by
 * the ten-argument constructor, which copies each argument straight into its field.
 */
using System;
namespace  Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
	/// <summary>
    /// 巡检计划类(PatrolPlan)，是PatrolPlan的实体映射
	/// </summary>
	[Serializable]
	public class PatrolPlanMod
	{
		#region  构造函数 
  
		public PatrolPlanMod(){}
        /// <summary>
        /// Arguments are positional; several share a type, so swapping two ints or two DateTimes
        /// compiles but stores values in the wrong fields. strCreator goes to PPL_Creator.
        /// </summary>
        public PatrolPlanMod(int nPPL_ID, int nPPC_ID, int nPPL_PTMen_ID, string strCreator, int nIfGet, int nIfOpen, DateTime dtmCreateTime, DateTime dtmLastGetTime, DateTime dtmStartTime, DateTime dtmEndTime)
		{
			this.nPPL_ID =nPPL_ID;
			this.nPPC_ID =nPPC_ID;
			this.nPPL_PTMen_ID =nPPL_PTMen_ID;
			this.strPPL_Creator = strCreator;
			this.nIfGet =nIfGet;
			this.nIfOpen =nIfOpen;
			this.dtmCreateTime =dtmCreateTime;
			this.dtmLastGetTime =dtmLastGetTime;
            this.dtmStartTime = dtmStartTime;
            this.dtmEndTime = dtmEndTime;
        }
		#endregion
   		#region  字段响应属性 
       
        private int nPPL_ID;
		/// <summary>
        /// 巡检计划ID(自增类型)(主键)
		/// </summary>
		public int PPL_ID
		{
			set{ nPPL_ID = value;}
			get{return nPPL_ID;}
		}
		
		private int nPPC_ID;
		/// <summary>
        /// 巡检计划类型ID
		/// </summary>
		public int PPC_ID
		{
			set{ nPPC_ID = value;}
			get{return nPPC_ID;}
		}
		
		private int nPPL_PTMen_ID;
		/// <summary>
		/// 巡检人员ID
		/// </summary>
		public int PPL_PTMen_ID
		{
			set{ nPPL_PTMen_ID = value;}
			get{return nPPL_PTMen_ID;}
		}
		
		/// <summary>
		/// The creator is kept as free text, not as a person ID.
		/// </summary>
		private string strPPL_Creator;
        public string PPL_Creator
        {
            set { strPPL_Creator = value; }
            get { return strPPL_Creator; }
        }

		/// <summary>
		/// IfGet and IfOpen are ints, not bools, and this class does not restrict them to 0 or 1.
		/// </summary>
		private int nIfGet;
		/// <summary>
        /// 该巡检计划是否下载
		/// </summary>
		public int IfGet
		{
			set{ nIfGet = value;}
			get{return nIfGet;}
		}
		
		private int nIfOpen;
		/// <summary>
        /// 该巡检计划是否启用
		/// </summary>
		public int IfOpen
		{
			set{ nIfOpen = value;}
			get{return nIfOpen;}
		}
		
		/// <summary>
		/// The time fields are non-nullable, so after the empty constructor they read
		/// DateTime.MinValue rather than null.
		/// </summary>
		private DateTime dtmCreateTime;
        /// <summary>
        /// 创建巡检计划时间
		/// </summary>
		public DateTime CreateTime
		{
			set{ dtmCreateTime = value;}
			get{return dtmCreateTime;}
		}
		
		private DateTime dtmLastGetTime;
		/// <summary>
		/// 上次下载该计划时间
		/// </summary>
		public DateTime LastGetTime
		{
			set{ dtmLastGetTime = value;}
			get{return dtmLastGetTime;}
        }
        /// <summary>
        /// Nothing here checks that StartTime comes before EndTime.
        /// </summary>
        private DateTime dtmStartTime;
        /// <summary>
        /// 巡检计划开始时间
        /// </summary>
        public DateTime StartTime
        {
            set { dtmStartTime = value; }
            get { return dtmStartTime; }
        }
        private DateTime dtmEndTime;
        /// <summary>
        /// 巡检计划结束时间
        /// </summary>
        public DateTime EndTime
        {
            set { dtmEndTime = value; }
            get { return dtmEndTime; }
        }
        #endregion
    }
}
