using System;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 点要素移动定义
    /// </summary>
    [Serializable]
    public class PwMoveOper : BaseSerialOper
    {
        /*[{
          "strOIDInfo":"2,3,4",
          "parameter":{
          "type":"move",
          "layerID":"1",
          "dx":"-1.2",
          "dy":"3.1"
          }
          }]*/
        //此结构体对应字符串为
        //移动点要素
        //[{操作类型string,图层ID,OID,dx,dy}
        public int nlayerID;
        //操作OID集合，逗号分割
        public string strOIDInfo;
        /// <summary>
        /// The sample request sends numbers as strings such as "-1.2"; they deserialize into
        /// doubles here. The offset applies to every OID in strOIDInfo.
        /// </summary>
        public double dx;
        public double dy;
    }

    /// <summary>
    /// 点要素集合移动定义
    /// </summary>
    [Serializable]
    public class PwMoveSetOper : BaseSerialOper
    {
        /*[{
          "moveDataInfo":"1,2;3,4;5,6",//多个点要素信息
          //每个点要素信息"图层ID,OID"，以;分隔
          "parameter":{
          "type":"move",
          "dx":"-1.2",
          "dy":"3.1"
          }
          }]*/
        public string moveDataInfo;
        /// <summary>
        /// This offset and dy apply to every feature listed in moveDataInfo, so all of them move by
        /// the same amount.
        /// </summary>
        public double dx;
        public double dy;
    }

    /// <summary>
    /// Carries only a layer ID.
    /// </summary>
    [Serializable]
    public class PwFieldExtOper : BaseSerialOper
    {
        /// <summary>
        /// Holds the ID of the layer whose fields this request concerns.
        /// </summary>
        public int layerID;
    }

    /// <summary>
    /// 新建要素定义
    /// </summary>
    [Serializable]
    public class PwEditOper : BaseSerialOper
    {
        //图层ID
        public int layerID;
        //true 表示增加，false表示修改
        public bool addnew;
        //柔性线编辑是否断开
        public bool bBreakLin;
        //修改的GeomID
        public string geomID;
        //实体数据
        public long nXYLen;
        //实体坐标
        public D_Dot[] pXY;
        //要素属性字段
        public string fieldkey;
        //要素属性值
        public string fieldvalue;
    }

    /// <summary>
    /// 新建要素定义
    /// </summary>
    [Serializable]
    public class PwMSEditOper : PwEditOper
    {
        /*"parameter":{
           "addnew":"true",
           "bForceUpdate":"false",
           "bBreakLin":"false",
           "attrs":"97-1-120-75-2-2.000000000",
           "geomS":"99-1-199-124-2-2.000000000;13-5-5-4-5-5.000000000;2000020-0-0-0-0-0.000000000;3000000-0-0-0-0-0.000000000"
            }*/
        //查询关键字
        public string strFindVal;
        //最后修改人，用于多人添加的情况下纪录编辑人
        public string m_strLastModifyFld;
    }

    /// <summary>
    /// 按ID查几何数据
    /// </summary>
    [Serializable]
    public class PwIDAskOper : BaseSerialOper
    {
        //图层ID
        public int layerID;
        //查询关键字
        public string geomIDs;
        /// 查询条件字符串
        public string searchText;
        /// 查询字段为多个，之间通过逗号分隔
        public string searchFields;
        /// <summary>
        /// 是否获取几何信息
        /// </summary>
        public bool returnGeometry;
        /// <summary>
        /// 指定数据输出的空间参考
        /// </summary>
        public int outSR;
    }

    /// <summary>
    /// Layer ID and OID are long here, while most other messages use int for layer IDs.
    /// </summary>
    [Serializable]
    public class PwJoinOper : BaseSerialOper
    {
        //图层ID
        public long layerID;
        //查询关键字
        public long OID;
    }

    /// <summary>
    /// delDataInfo holds groups separated by ';', where each group is a layer ID followed by that
    /// layer's OIDs, separated by ','.
    /// </summary>
    [Serializable]
    public class PwBatchDelOper : BaseSerialOper
    {
        /*删除
         * [{
         * "delDataInfo":"图层ID1,OID1,OID2;图层ID2,OID1,OID2;
         * "parameter":{
         * "type":"Batch_Delete",
         * "bRemoveLine":"1",
         * }]*/
        public string delDataInfo;
        /// <summary>
        /// Sent as a string "1" in the sample request, but declared as an int rather than a bool.
        /// </summary>
        public int bRemoveLine;
    }

    /// <summary>
    /// 用户外部数据检查
    /// </summary>
    [Serializable]
    public class PwOuterDataCheck : BaseSerialOper
    {
        /*检查
         * [{
         * "strDotUrl":"E:\\SDEtest\\外部数据测试\\点数据.DAT",
         * "strLinUrl":"E:\\SDEtest\\外部数据测试\\线数据.DAT",
         * "strNetName":"E:\\SDEtest\\外部数据测试\\网络1",
         * "bCheckAll":"true",
         * "strCheckType":" "
         * "parameter":{
         * "type":"outDataCheck"}
         * }]*/
        public string strDotUrl;
        public string strLinUrl;
        /// <summary>
        /// Not named in the sample request, which uses strNetName instead, so this field and
        /// strLinFileName are filled only by what the client sends.
        /// </summary>
        public string strDotFileName;
        public string strLinFileName;
        /// <summary>
        /// Carried as an int flag, while the sample request writes it as "true".
        /// </summary>
        public int bCheckAll;
        public string strCheckType;
    }

    /// <summary>
    /// 获取当前服务器上省级及市级网络
    /// </summary>
    [Serializable]
    public class PwGetNetData : BaseSerialOper
    {
        /*[{
         * "parameter":{
         * "type":"getNetData"}
         * }]*/
    }

    /// <summary>
    /// 获取网络结构信息
    /// </summary>
    [Serializable]
    public class PwGetNetInfo : BaseSerialOper
    {
        /*[{
         * "strNetName":"河南省",
         * "parameter":{
         * "type":"getNetInfo"}
         * }]*/
        public string strNetName;
    }

    /// <summary>
    /// 外部数据导入参数
    /// </summary>
    [Serializable]
    public class PwOuterDataImportOper : BaseSerialOper
    {
        /*[{
         * //外部数据文点要素文件路径
         * "strDotUrl":"E:\\SDEtest\\外部数据测试\\点数据.DAT",
         * //外部数据文线要素件路径
         * "strLinUrl":"E:\\SDEtest\\外部数据测试\\线数据.DAT",
         * //网络名称，为空表示新建网    络,名称非空表示修改往网络
         * "strNetName":"E:\\SDEtest\\外部数据测试\\网络1",
         * //符号库信息
         * "strLayerMap":"0,0,211;0,1,212",
         * //导入类型  0-节点 1-点和弧段
         * "nImportType":"0",
         * //数据分析      0-识别 1-导入自带
         * "nDateFldType":"0",
         * //最后修改人
         * "strLastModifyFlds":"editor",
         * "parameter":{
         * "type":"importOuter"
         * }
         * }]*/

        //外部数据文点要素文件路径
        public string strDotUrl;
        //外部数据文线要素件路径
        public string strLinUrl;
        /// <summary>
        /// Per the sample request, 0 imports nodes only and 1 imports points and arcs.
        /// </summary>
        public long nImportType;
        /// <summary>
        /// Per the sample request, 0 means recognize the fields and 1 means import the data's own
        /// fields.
        /// </summary>
        public long nDateFldType;
        /// <summary>
        /// An empty name means a new network is built; a non-empty name means an existing network
        /// is changed.
        /// </summary>
        public string strNetName;
        /// <summary>
        /// Entries are separated by ';' and items within an entry by ',', as in "0,0,211;0,1,212".
        /// </summary>
        public string strLayerMap;
        /// <summary>
        /// Records the last modifier, as in the sample value "editor".
        /// </summary>
        public string strLastModifyFlds;
    }

    /// <summary>
    /// 用测线的线从节点落地上将线打断
    /// </summary>
    [Serializable]
    public class PwCutLineByNodOper : BaseSerialOper
    {
        /*[{
         * "parameter":{
         * "type":"cutLineByNod"
         * },
         * "nLinLayerID":"1",
         * "nLinOID":"1",
         * "nNodLayerID":"0",
         * "nNodOID":"1"
         * }]*/
        public int nLinLayerID;
        /// <summary>
        /// The line is identified by a layer ID plus an OID, and so is the node below; each OID is
        /// only meaningful within its own layer.
        /// </summary>
        public long nLinOID;
        public int nNodLayerID;
        public long nNodOID;
    }

    /// <summary>
    /// 颜色分配
    /// </summary>
    public class PwEditColorOper : BaseSerialOper
    {
        /*修改
         * [{
         * "nLayerID":"0",
         * "strNums":"1,2,3",
         * "nColor":"2",
         * "parameter":{
         * "type":"setColor"}
         * }]*/
        public int nLayerID;
        /// <summary>
        /// Comma-separated numbers, as in "1,2,3", that all receive the single color in nColor.
        /// </summary>
        public string strNums;
        public int nColor;
    }
}
