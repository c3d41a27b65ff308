/*
 * Identifies one GIS feature by its layer and code so it can be compared and used as a dictionary
 * or set key by value rather than by reference.
 */
namespace RalveNia.Utility
{
    /// <summary>
    /// 唯一id类型
    /// </summary>
    public class MapGISDataId
    {
        /// <summary>
        /// 图层ID
        /// </summary>
        public string strLayer = "";
        /// <summary>
        /// 设备编码
        /// </summary>
        public string strCode = "";

        /// <summary>
        /// 重载比较方法
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool Equals(object id)
        {
            if(id == null)
            {
                return false;
            }
            MapGISDataId _id = id as MapGISDataId;
            if(_id == null)
            {
                return false;
            }
            return this.strLayer == _id.strLayer && this.strCode == _id.strCode;
        }

        public override int GetHashCode()
        {
            // The hash is built from the same two fields that Equals compares, so equal ids always
            // hash alike. Both fields start as "" so that a new instance can be hashed.
            return strLayer.GetHashCode() ^ strCode.GetHashCode();
        }
    }
}
