using System.Collections.Generic;

namespace ObreRel.Code.Model
{
    /// <summary>
    /// Water-well main task. Sub-task ids and executor ids are joined into strings; subTaskIDList
    /// holds the same sub-task ids as a list.
    /// </summary>
    public class WaterWellMainTaskModel
    {
        public int ID;//唯一标识ID
        public string taskName; //任务名称
        public string subTaskIDs;//子任务的任务ID，拼接成字符串
        public string createPersonID;//创建人ID
        public string createPersonName;//创建人姓名
        public string executorIDs;//执行人ID，拼接成字符串
        public string executorNames;//执行人姓名
        public string startTime;//主任务开始时间
        public string endTime;//主任务结束时间
        public string remarks;//备注信息
        public int feedbackSubTaskCount;//子任务已经反馈数量
        public int unFeedbackSubTaskCount;//子任务已经尚未反馈数量
        public List<int> subTaskIDList;//子任务ID的列表
    }
}
