using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Audit
{
    /// <summary>
    /// 修改点编辑属性结构类型
    /// </summary>
    public class PwEditOper:BaseSerialOper
    {
        /// <summary>
        /// 图层ID
        /// </summary>
        public int layerID;

        /// <summary>
        /// 是否是新添加节点
        /// </summary>
        public bool addnew;

        /// <summary>
        /// 参数1 点数组的长度
        /// </summary>
        public long nXYLen;						//参数1 点数组的长度

        /// <summary>
        /// X、Y,Z、Theta+ 序号域数组值
        /// </summary>
        public D_Dot[] pXY;

        /// <summary>
        /// 序号域字段
        /// </summary>
        public string fieldkey;
        /// <summary>
        /// 序号域值
        /// </summary>
        public string fieldvalue;
    }
}
