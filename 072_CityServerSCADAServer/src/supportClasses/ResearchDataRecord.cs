using System.Collections.Generic;

namespace CityServer.SCADAServer.supportClasses
{
    /// <summary>
    /// Every field is text, the submission time and submitted flag included, so no date or yes/no
    /// format is enforced here.
    /// </summary>
    public class ResearchRecord
    {
        /// <summary>
        /// 调查编号
        /// </summary>
        public string researchId;

        /// <summary>
        /// 上报编号
        /// </summary>
        public string numbering;

        /// <summary>
        /// 提交时间
        /// </summary>
        public string submitTime;

        /// <summary>
        /// 用户id
        /// </summary>
        public string userId;

        /// <summary>
        /// 供水管网情况
        /// </summary>
        public string gongShuiGK_WCD;

        /// <summary>
        /// 水厂基本情况
        /// </summary>
        public string shuiChangJBQK_WCD;

        /// <summary>
        /// 管网基本情况
        /// </summary>
        public string guanWangJBQK_WCD;

        /// <summary>
        /// 用户基本情况
        /// </summary>
        public string yongHuJBQK_WCD;

        /// <summary>
        /// 管理基本情况
        /// </summary>
        public string guanLiJBQK_WCD;

        /// <summary>
        /// 信息化基本情况
        /// </summary>
        public string xinXiHuaJBQK_WCD;

        /// <summary>
        /// 现场知情
        /// </summary>
        public string xianChangKC_WCD;

        /// <summary>
        /// 加压泵站配置
        /// </summary>
        public string jiaYaBZPZ_WCD;

        /// <summary>
        /// 是否提交处理
        /// </summary>
        public string shifou_TJ;
    }
    /// <summary>
    /// 城市给水管网GIS数据及泵站SCADA数据库(Cityfusion_Data)
    /// </summary>
    public class ScadaStructure
    {
        /// <summary>
        /// Has no members, so an instance serializes as an empty object.
        /// </summary>
        public ScadaStructure() { }
    }




    /// <summary>
    /// data is not created here and stays null until assigned.
    /// </summary>
    public class PartJson
    {
        public string partName;
        public List<string> data;
    }
}
