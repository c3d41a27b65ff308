using System.Collections.Generic;

namespace CityServer.TELBETRA.Model
{
    /// <summary>
    /// 工程管理模板model类
    /// </summary>
    public class engineerManagement
    {
        /// <summary>
        /// 工程名称集合
        /// </summary>
        public List<string> engineerName;

        /// <summary>
        /// 业主单位集合
        /// </summary>
        public List<string> ownerUnit;
        
        /// <summary>
        /// 业主代表集合
        /// </summary>
        public List<string> ownerDeputy;
    }

    /// <summary>
    /// 工程管理报表model类
    /// </summary>
    public class engineerManaTable
    {
        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称;

        /// <summary>
        /// 业主单位
        /// </summary>
        public string 业主单位;
        
        /// <summary>
        /// 提交管线需求时间
        /// </summary>
        public string 提交管线需求时间;

        /// <summary>
        /// 管综设计审查提交时间
        /// </summary>
        public string 管综设计审查提交时间;

        /// <summary>
        /// 方案图审查提交时间
        /// </summary>
        public string 方案图审查提交时间;

        /// <summary>
        /// 初步设计审查提交时间
        /// </summary>
        public string 初步设计审查提交时间;

        /// <summary>
        /// 施工图审查提交时间
        /// </summary>
        public string 施工图审查提交时间;

        /// <summary>
        /// 施工单位
        /// </summary>
        public string 施工单位;

        /// <summary>
        /// 材料进场时间
        /// </summary>
        public string 材料进场时间;

        /// <summary>
        /// 试压
        /// </summary>
        public string 试压;

        /// <summary>
        /// 管道碰头
        /// </summary>
        public string 管道碰头;

        /// <summary>
        /// 冲洗消毒
        /// </summary>
        public string 冲洗消毒;

        /// <summary>
        /// 竣工验收
        /// </summary>
        public string 竣工验收;

        /// <summary>
        /// 移交办理
        /// </summary>
        public string 移交办理;

        /// <summary>
        /// 测量数据入库
        /// </summary>
        public string 测量数据入库;

        /// <summary>
        /// 承办人
        /// </summary>
        public string 承办人;

        /// <summary>
        /// 构造方法
        /// </summary>
        public engineerManaTable()
        {
            // Every column starts as an empty string rather than null, so a report row built
            // without a milestone still shows a blank cell. String operations on these fields do
            // not hit null unless a caller later assigns null. The field names double as the
            // column headers, so renaming one changes the header.
            this.工程名称 = "";
            this.业主单位 = "";
            this.提交管线需求时间 = "";
            this.管综设计审查提交时间 = "";
            this.方案图审查提交时间 = "";
            this.初步设计审查提交时间 = "";
            this.施工图审查提交时间 = "";
            this.施工单位 = "";
            this.材料进场时间 = "";
            this.试压 = "";
            this.管道碰头 = "";
            this.冲洗消毒 = "";
            this.竣工验收 = "";
            this.移交办理 = "";
            this.测量数据入库 = "";
            this.承办人 = "";
        }
    }

    /// <summary>
    /// 工程管理导出excel类
    /// </summary>
    public class exportEngineerInfo
    {
        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称 = "";

        /// <summary>
        /// 业主单位
        /// </summary>
        public string 业主单位 = "";

        /// <summary>
        /// 业主代表
        /// </summary>
        public string 业主代表 = "";

        /// <summary>
        /// 联系电话
        /// </summary>
        public string 联系电话 = "";
        
        /// <summary>
        /// 地址
        /// </summary>
        public string 地址 = "";

        /// <summary>
        /// 提交管线需求时间
        /// </summary>
        public string 提交管线需求时间 = "";

        /// <summary>
        /// 管综设计单位
        /// </summary>
        public string 管综设计单位 = "";

        /// <summary>
        /// 管综设计联系人
        /// </summary>
        public string 管综设计联系人 = "";

        /// <summary>
        /// 管综设计联系电话
        /// </summary>
        public string 管综设计联系电话 = "";

        /// <summary>
        /// 管综设计审查提交时间
        /// </summary>
        public string 管综设计审查提交时间 = "";

        /// <summary>
        /// 方案设计单位
        /// </summary>
        public string 方案设计单位 = "";

        /// <summary>
        /// 方案设计联系人
        /// </summary>
        public string 方案设计联系人 = "";

        /// <summary>
        /// 方案设计联系电话
        /// </summary>
        public string 方案设计联系电话 = "";

        /// <summary>
        /// 方案图审查提交时间
        /// </summary>
        public string 方案图审查提交时间 = "";

        /// <summary>
        /// 初步设计单位
        /// </summary>
        public string 初步设计单位 = "";

        /// <summary>
        /// 初步设计联系人
        /// </summary>
        public string 初步设计联系人 = "";

        /// <summary>
        /// 初步设计联系电话
        /// </summary>
        public string 初步设计联系电话 = "";

        /// <summary>
        /// 初步设计审查提交时间
        /// </summary>
        public string 初步设计审查提交时间 = "";

        /// <summary>
        /// 施工图设计单位
        /// </summary>
        public string 施工图设计单位 = "";

        /// <summary>
        /// 施工图设计联系人
        /// </summary>
        public string 施工图设计联系人 = "";

        /// <summary>
        /// 施工图设计联系电话
        /// </summary>
        public string 施工图设计联系电话 = "";

        /// <summary>
        /// 施工图审查提交时间
        /// </summary>
        public string 施工图审查提交时间 = "";

        /// <summary>
        /// 施工单位
        /// </summary>
        public string 施工单位 = "";

        /// <summary>
        /// 施工单位联系人
        /// </summary>
        public string 施工单位联系人 = "";

        /// <summary>
        /// 施工单位联系电话
        /// </summary>
        public string 施工单位联系电话 = "";

        /// <summary>
        /// 材质
        /// </summary>
        public string 材质 = "";

        /// <summary>
        /// 管道品牌
        /// </summary>
        public string 管道品牌 = "";

        /// <summary>
        /// 阀门品牌
        /// </summary>
        public string 阀门品牌 = "";

        /// <summary>
        /// 材料进场验收
        /// </summary>
        public string 材料进场验收 = "";

        /// <summary>
        /// 试压
        /// </summary>
        public string 试压 = "";

        /// <summary>
        /// 管道碰头
        /// </summary>
        public string 管道碰头 = "";

        /// <summary>
        /// 冲洗消毒
        /// </summary>
        public string 冲洗消毒 = "";

        /// <summary>
        /// 竣工验收
        /// </summary>
        public string 竣工验收 = "";

        /// <summary>
        /// 移交办理
        /// </summary>
        public string 移交办理 = "";

        /// <summary>
        /// 测量数据入库
        /// </summary>
        public string 测量数据入库 = "";
    }
}
