namespace CityServer.DataTypes
{
    /// <summary>
    /// 统一的AD数据结构
    /// </summary>
    public class AdModel
    {
        /// <summary>
        /// Both name and displayName are strings and sit next to each other, so swapping them at a
        /// call compiles silently. Note that typeId comes after displayName.
        /// </summary>
        public AdModel(string id,string name, string displayName, int typeId, string parentId)
        {
            Id = id;
            Name = name;
            TypeId = typeId;
            DisplayName = displayName;
            ParentId = parentId;
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string Id {get;set;}

        /// <summary>
        ///  名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型，目前包含两种
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// 父节点
        /// </summary>
        public string ParentId { get; set; }
    }
}
