/*
 * Packs a layer index, map ID and flag into the request as three values in that order, leaving
 * loop and index untouched.
 */
namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 缓冲分析图形信息类，也可用于简易网络分析（功能未启用）
    /// </summary>
    public class OpCGeomInfo : IXMLSerializable
    {
        private long layerIndex;//层ID
        /// <summary>
        /// 层ID
        /// </summary>
        public long LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }
        private long mapID;//地图ID
        /// <summary>
        /// 地图ID
        /// </summary>
        public long MapID
        {
            // MapID and FLAG have only setters; their values leave the object solely through
            // ClassToXML.
            set { mapID = value; }
        }
        private short sFlg;//标志
        /// <summary>
        /// 标志
        /// </summary>
        public short FLAG
        {
            set { sFlg = value; }
        }
        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            fieldValues.Add(this.layerIndex);//1
            fieldValues.Add(this.mapID);//2
            fieldValues.Add(this.sFlg);//3
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
        }

        #endregion
    }
}
