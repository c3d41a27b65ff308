/*
 * Data holders for a complex, its floor-plan pictures and its attached files; the complex holds
 * both as lists.
 */
using System.Collections.Generic;

namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// 复合体（楼宇等多层建筑）：名称、地上层数、地下层数、位置，以及各楼层的平面图和附件
    /// </summary>
    public class ComplexItem
    {
        public int id;
        public string name;
        /// <summary>
        /// Floor counts are kept as strings, not numbers.
        /// </summary>
        public string floor;
        public string underground;
        /// <summary>
        /// 位置，客户端给的几何JSON原样保存
        /// </summary>
        public string geometry;
        public string userId;
        public string userName;
        public string address;
        public string organization;
        public string master;
        public string description;
        public string createTime;
        public List<FloorPicture> pictures;
        public List<ComplexFile> files;

        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them or serialize them
        /// without checks.
        /// </summary>
        public ComplexItem()
        {
            pictures = new List<FloorPicture>();
            files = new List<ComplexFile>();
        }
    }

    /// <summary>
    /// 复合体某一层的平面图
    /// </summary>
    public class FloorPicture
    {
        public int id;
        /// <summary>
        /// The floor the picture belongs to, as text.
        /// </summary>
        public string floor;
        public string title;
        public string fileName;
        /// <summary>
        /// 图片在 CityTemp 下的相对路径
        /// </summary>
        public string path;
        public string userName;
        public string uploadTime;
    }

    /// <summary>
    /// 复合体的附件
    /// </summary>
    public class ComplexFile
    {
        public int id;
        public string type;
        /// <summary>
        /// The size is held as text.
        /// </summary>
        public string size;
        public string fileName;
        /// <summary>
        /// 附件在 CityTemp 下的相对路径
        /// </summary>
        public string path;
        public string userName;
        public string uploadTime;
    }
}
