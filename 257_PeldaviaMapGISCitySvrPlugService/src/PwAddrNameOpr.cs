using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// CityLocatorServer服务中查询操作的参数输入列表
    /// </summary>
    [Serializable]
    public class PwAddrNameOpr : BaseSerialOper
    {

        /// <summary>
        /// 要进行词典查询的关键字符串
        /// </summary>
        public  string fitName;
        /// <summary>
        /// 查询的词典表示关键字,0–位置库，1-建筑物名库，2-兴趣点名库，3-单位名库，4-位置线名库，5-街道门牌库。
        /// </summary>
        public string opFlg;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PwAddrNameOpr()
        {
        }
    }
}
