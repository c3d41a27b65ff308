using System.Collections.Generic;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 材料结构体
    /// </summary>
    public class MaterialItem
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 子项
        /// </summary>
        public List<MaterialItem> subItems;
    }
    /// <summary>
    /// 材料实体
    /// </summary>
    public class MaterialInfo
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int id;
        /// <summary>
        /// 案件编号
        /// </summary>
        public string caseNo;
        /// <summary>
        /// 材料编号
        /// </summary>
        public string materialNub;
        /// <summary>
        /// 材料类型
        /// </summary>
        public string materialType;
        /// <summary>
        /// 材料名称
        /// </summary>
        public string materialName;
        /// <summary>
        /// 材料规格
        /// </summary>
        public string materialSpec;
        /// <summary>
        /// 材料单位
        /// </summary>
        public string materialUnit;
        /// <summary>
        /// 抢修人
        /// </summary>
        public string user;
    }
}
