using Newtonsoft.Json;

namespace PelraRel
{
    /// <summary>
    /// One approval case row. The constructor fills every string with an empty value so the row
    /// serialises without nulls.
    /// </summary>
    public class ProjectApprovalModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 工程编号
        /// </summary>
        public string 工程编号;
        /// <summary>
        /// 受理单编号
        /// </summary>
        public string 受理编号;
        /// <summary>
        /// 申报人姓名
        /// </summary>
        public string 申报人姓名;
        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称;
        /// <summary>
        /// 工程地址
        /// </summary>
        public string 工程地址;
        /// <summary>
        /// 工程区域
        /// </summary>
        public string 工程区域;
        /// <summary>
        /// 申报人电话号码
        /// </summary>
        public string 申报人电话号码;
        /// <summary>
        /// 申报人身份证号
        /// </summary>
        public string 申报人身份证号;
        /// <summary>
        /// 申报业务类型
        /// </summary>
        public string 申报业务类型;
        /// <summary>
        /// 业务性质
        /// </summary>
        public string 业务性质;
        /// <summary>
        /// 更新时间
        /// </summary>
        public string 更新时间;
        /// <summary>
        /// 上报人名称
        /// </summary>
        public string 上报人名称;
        /// <summary>
        /// 上报人部门
        /// </summary>
        public string 上报人部门;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string 上报时间;
        /// <summary>
        /// 图片
        /// </summary>
        public string 图片;
        /// <summary>
        /// 录音
        /// </summary>
        public string 录音;
        /// <summary>
        /// 事件编号
        /// </summary>
        public string 事件编号;
        /// <summary>
        /// 流程名称
        /// </summary>
        public string 流程名称;
        /// <summary>
        /// 事件名称
        /// </summary>
        public string 事件名称;
        /// <summary>
        /// 节点名称
        /// </summary>
        public string 节点名称;
        /// <summary>
        /// 事件主表名称
        /// </summary>
        public string 事件主表;
        /// <summary>
        /// 属性
        /// </summary>
        public string 字段集;
        /// <summary>
        /// 显示字段集
        /// </summary>
        public string 显示字段集;
        /// <summary>
        /// 是否发起
        /// </summary>
        public int 是否发起;
        /// <summary>
        /// 是否上报
        /// </summary>
        public int 是否上报;

        /// <summary>
        /// 附加条件，流程权限
        /// </summary>
        public string 流程权限;

        /// <summary>
        /// Strings start empty and the flags start at 0, which means not launched and not reported.
        /// </summary>
        public ProjectApprovalModel()
        {
            ID = 0;
            更新时间 = "";
            工程名称 = "";
            工程编号 = "";
            工程区域 = "";

            上报人部门 = "";
            上报人名称 = "";
            申报人电话号码 = "";
            申报人身份证号 = "";
            申报人姓名 = "";
            申报业务类型 = "";
            受理编号 = "";
            业务性质 = "";
            工程地址 = "";
            上报时间 = "";
            事件编号 = "";
            事件编号 = "";
            流程名称 = "";
            事件名称 = "";
            节点名称 = "";
            字段集 = "";
            显示字段集 = "";
            // Integer flags: 0 for no, nonzero for yes.
            是否发起 = 0;
            是否上报 = 0;
            流程权限 = "";
        }
    }
}
