using System;

namespace CityServer.CaseCenter.Model
{
    /// <summary>
    /// MaintenanceNotification 系统维护实体
    /// </summary>
    public class MaintenanceNotification
    {
        /// <summary>
        /// 系统维护编码
        /// </summary>
        public int ID;
        /// <summary>
        /// 系统维护类型
        /// </summary>
        public string Type;
        /// <summary>
        /// 系统维护创建人
        /// </summary>
        public string CreatePerson;
        /// <summary>
        /// 系统维护创建时间
        /// </summary>
        public string CreateTime;
        /// <summary>
        /// 系统维护标题
        /// </summary>
        public string Title;
        /// <summary>
        /// 系统维护内容
        /// </summary>
        public string Content;
        /// <summary>
        /// 系统维护开始时间
        /// </summary>
        public string StartTime;
        /// <summary>
        /// 系统维护结束时间
        /// </summary>
        public string EndTime;
        /// <summary>
        /// 是否有效
        /// </summary>
        public int IsValid;

    }
}
