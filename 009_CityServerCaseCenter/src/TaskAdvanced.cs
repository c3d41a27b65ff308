/*
 * Holds patrol task settings: a plan number, a check-in point distance and a route deviation in
 * meters, a special-attention area coordinate string and its offset. TaskAdvanced exposes them as
 * properties, its nested TaskAdvancedValue as fields, and GetTaskAdvanced adds a record ID and
 * uses capitalised public fields.
 */
namespace CityServer.CaseCenter
{
    //任务设置
    public class TaskAdvanced
    {
        /// <summary>
        /// Numbers start at zero and strings start empty; SpecialRadius is a string although the
        /// other radii are integers.
        /// </summary>
        public TaskAdvanced()
        {
            this.planID = 0;
            this.pointRadius = 0;
            this.lineRadius = 0;
            this.specialPoints = "";
            this.SpecialRadius = "";
        }

        /// <summary>
        /// 方案编号
        /// </summary>
        public int planID { get; set; }
        /// <summary>
        /// 打卡点距离（单位：米）
        /// </summary>
        public int pointRadius { get; set; }
        /// <summary>
        /// 路线偏离（单位：米）
        /// </summary>
        public int lineRadius { get; set; }
        /// <summary>
        /// 特别关注区域（坐标串，格式为#x,y|x1,y1|x2,y2#）
        /// </summary>
        public string specialPoints { get; set; }
        /// <summary>
        /// 特别关注区域偏移范围（单位：米）
        /// </summary>
        public string SpecialRadius { get; set; }
        /// <summary>
        /// Uses the same names as fields, but lineRadius is a string here where the property is an
        /// int, so values must be converted when copying between them.
        /// </summary>
        public class TaskAdvancedValue
        {
            public int planID;
            public int pointRadius;
            public string lineRadius;
            public string specialPoints;
            public string SpecialRadius;
        }
        
    }
   //任务设置
    public class GetTaskAdvanced 
    {
        /// <summary>
        /// Uses the same zero and empty defaults as TaskAdvanced, and ID also starts at zero.
        /// </summary>
        public GetTaskAdvanced()
        {
            this.ID = 0;
            this.PlanID = 0;
            this.PointRadius = 0;
            this.LineRadius = 0;
            this.SpecialPoints = "";
            this.SpecialRadius = "";
        }

        /// <summary>
        /// 方案编号
        /// </summary>
        public int ID;
       public int PlanID;
        /// <summary>
        /// 打卡点距离（单位：米）
        /// </summary>
        public int PointRadius;
        /// <summary>
        /// 路线偏离（单位：米
        /// </summary>
        public int LineRadius;
        /// <summary>
        /// 特别关注区域（坐标串，格式为#x,y|x1,y1|x2,y2#）
        /// </summary>
        public string SpecialPoints; 
        /// <summary>
        /// 特别关注区域偏移范围（单位：米）
        /// </summary>
        public string SpecialRadius; 
       
    }
}
