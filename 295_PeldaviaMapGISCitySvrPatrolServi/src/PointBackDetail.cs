/*
 * Carries one point's send-back result: the point id, a map of named check items to bool results,
 * free text, image bytes and image URLs. The class is marked Serializable, so its private fields,
 * the initialised collections included, take part in runtime serialization.
 */
using System;
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class PointBackDetail
    {
        public PointBackDetail()
        {
        }

        private int pointID;
        /// <summary>
        /// 巡查点ID
        /// </summary>
        public int PointID
        {
            get { return pointID; }
            set { pointID = value; }
        }

        /// <summary>
        /// Created empty with each object, so items can be added at once, though the setter can
        /// still replace it with null. Keys use the default case-sensitive ordinal string
        /// comparison.
        /// </summary>
        private Dictionary<string, bool> details = new Dictionary<string, bool>();

        /// <summary>
        /// 井盖检查项
        /// </summary>
        public Dictionary<string, bool> Details
        {
            get { return details; }
            set { details = value; }
        }

        private string others;
        /// <summary>
        /// 其他内容
        /// </summary>
        public string Others
        {
            get { return others; }
            set { others = value; }
        }

        /// <summary>
        /// A single byte array rather than a list of arrays, so this class does not separate
        /// several images placed in it.
        /// </summary>
        private byte[] images;
        /// <summary>
        /// 图片数据列表
        /// </summary>
        public byte[] Images
        {
            get { return images; }
            set { images = value; }
        }

        private List<string> imageUrls = new List<string>();
        /// <summary>
        /// 图片地址列表
        /// </summary>
        public List<string> ImageUrls
        {
            get { return imageUrls; }
            set { imageUrls = value; }
        }
    }
}
