/*
 * Carries one feedback record on old-pipe removal for a project. It links the project to a mapping
 * review ID and a task ID. It also records who gave the feedback, from which unit, and when, plus
 * completion and confirmation values. All values are strings, including ID, completion and
 * confirmation.
 */
namespace ValsaTix
{
    /// <summary>
    /// 老旧管道反馈
    /// 用于获取老旧管道反馈信息的实体
    /// </summary>
    public class OldPipeDelFeedbackModel
    {
        /// <summary>
        /// Every property except FeedbackType starts as an empty string. FeedbackType stays null
        /// until it is set, so code reading it must allow for null.
        /// </summary>
        public OldPipeDelFeedbackModel()
        {
            ID = "";
            ProjectID = "";        
            LaunchTime = "";            
            MappingReviewID = "";          
            TranGasTaskID = "";       
            // IsCompleted and IsSure are free text rather than bools. They start empty, and their
            // meaning depends on the text callers store.
            IsCompleted = "";             
            Description = "";            
            FeedbackMan = "";              
            FeedbackManID = "";            
            FeedbackTime = "";            
            FeedbackManUnit = "";            
            FeedbackManUnitID = "";            
            IsSure = "";                   
        }
        /// <summary>
        /// Unlike most other IDs here, this one is a string, so numeric IDs must be converted
        /// before they are assigned.
        /// </summary>
        public string ID { get; set; }   
                                     
        /// <summary>
        /// 工程编号
        /// </summary>
        public string ProjectID { get; set; }          
        /// <summary>
        /// 发起时间
        /// </summary>
        public string LaunchTime { get; set; }           
        /// <summary>
        /// 地下管线普查审核
        /// </summary>
        public string MappingReviewID { get; set; }         
        /// <summary>
        /// 绿色通道任务反馈
        /// </summary>
        public string TranGasTaskID { get; set; }        
        /// <summary>
        /// 是否完成
        /// </summary>
        public string IsCompleted { get; set; }               
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }          
        /// <summary>
        /// 反馈人
        /// </summary>
        public string FeedbackMan { get; set; }               
        /// <summary>
        /// 反馈人编号
        /// </summary>
        public string FeedbackManID { get; set; }          
        /// <summary>
        /// 反馈时间
        /// </summary>
        public string FeedbackTime { get; set; }        
        /// <summary>
        /// 反馈人单位
        /// </summary>
        public string FeedbackManUnit { get; set; }         
        /// <summary>
        /// 反馈人单位编号
        /// </summary>
        public string FeedbackManUnitID { get; set; }        
        /// <summary>
        /// 是否可确认作业
        /// </summary>
        public string IsSure { get; set; }
        /// <summary>
        /// 反馈类型
        /// </summary>
        public string FeedbackType { get; set; }  
    }
}
