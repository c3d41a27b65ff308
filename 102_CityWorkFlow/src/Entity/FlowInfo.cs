/*
 * Describes one workflow definition. The constructor sets both ints to zero and every string to
 * empty, so no property starts null.
 */
using System;



namespace CityWorkFlow.Entity
{
    public class FlowInfo
    {
        public FlowInfo()
        {
            FlowID = 0; FlowName = ""; Code = "";
            Type = ""; Text = ""; Timelimit = ""; Prefix = "";
            Exist = 0;
        }
        public int FlowID { get; set; } //流程ID
        public string FlowName { get; set; } //流程名称
        public string Code { get; set; } //流程编码
        public string Type { get; set; } //流程类型
        public string Text { get; set; } //流程说明
        /// <summary>
        /// The time limit is stored as a string, not a number.
        /// </summary>
        public string Timelimit { get; set; } //流程办理时限
        public string Prefix { get; set; } //案卷前缀
        public int Exist { get; set; } //流程状态
    }
}
