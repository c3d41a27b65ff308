/*
 * Defines the hotline message shapes: a request envelope holding an event string and one
 * HotlineItem, a delay request, and the LocationInfo point that the accept, go, arrive and reject
 * reports embed. Every constructor fills its members, so new instances carry empty strings, zeros
 * and nested objects rather than nulls.
 */
namespace MapgisCity_BRITENIX_GL
{
    public class DelayInfo
    {
        public DelayInfo()
        {
            taskId = "";
            userId = "";
            deadline = "";//预计完成时间
            delayTime = "";
            reason = "";
            comment = "";//备注
        }

        public string taskId { get; set; }
        public string userId { get; set; }
        public string deadline { get; set; }
        public string delayTime { get; set; }
        public string reason { get; set; }
        public string comment { get; set; }
    }

    public class HotlineItem
    {
        /// <summary>
        /// taskId and replyTime are ints and start at 0, while every other time is a string
        /// starting empty, so the two kinds need different handling when read.
        /// </summary>
        public HotlineItem()
        {
            taskId = 0;
            taskType = "";
            userId = "";
            desc = "";
            source = "";
            createTime = "";
            assignTime = "";
            acceptTime = "";
            goTime = "";
            arrivedTime = "";
            replyTime = 0;
            completedTime = "";
            state = "";
        }

        public int taskId { get; set; }//任务ID
        public string taskType { get; set; }//子系统类型                
        public string userId { get; set; }//人员id
        public string desc { get; set; }//问题描述
        public string source { get; set; }//流程来源
        public string createTime { get; set; }//任务登记时间
        public string assignTime { get; set; }//任务派发时间
        public string acceptTime { get; set; }//任务接单时间
        public string goTime { get; set; }//出发时间
        public string arrivedTime { get; set; }//到场时限
        public int replyTime { get; set; }//回复时限
        public string completedTime { get; set; }//完成时限
        public string state { get; set; }//任务状态
              
    }

    public class HotlineRequest
    {
        public HotlineRequest()
        {
            EVENT = "";
            // Building the nested item here means CONTENT can be filled field by field without a
            // null check.
            CONTENT = new HotlineItem();
        }

        public string EVENT { get; set; }//消息类型
        public HotlineItem CONTENT { get; set; }//消息内容
    }

    public class LocationInfo
    {
        public LocationInfo()
        {
            // Defaults to type "BD54" with both coordinates 0, so an unset location is sent as
            // that type at 0,0 rather than as missing.
            type = "BD54";
            lng = 0;
            lat = 0;
        }

        public string type { get; set; }//定位类型
        public double lng { get; set; }//经度
        public double lat { get; set; }//纬度

    }
}
