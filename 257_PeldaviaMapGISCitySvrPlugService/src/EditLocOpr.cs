using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 位置线添加操作时的定义变量列表
    /// </summary>
    [Serializable]
    public class PwAddLocLinOper : BaseSerialOper
    {
        /// <summary>
        /// 位置线层级
        /// </summary>
        public string strLevel;
        /// <summary>
        /// 上级位置名称
        /// </summary>
        public string strPreLocName;
        /// <summary>
        /// 位置线名称
        /// </summary>
        public string strLocName;
        /// <summary>
        /// 位置线的坐标点个数
        /// </summary>
        public Int64 nXYLen;
        /// <summary>
        /// 位置线的坐标点
        /// </summary>
        public  Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot[] pXY;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PwAddLocLinOper()
        {
        }
    }

    /// <summary>
    /// 位置线删除操作时的定义变量列表 
    /// </summary>
    [Serializable]
    public class PwDelLocLinOper : BaseSerialOper
    {
        /// <summary>
        /// 要进行删除操作的位置线规则:层级:位置线名称:OID列表
        /// </summary>
        public  string strLocLin;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PwDelLocLinOper()
        {
        }
    }

    /// <summary>
    /// 位置线修改操作时的定义变量列表
    /// </summary>
    [Serializable]
    public class PwEditLocLinOper : BaseSerialOper
    {
        /// <summary>
        /// 指定要编辑的线信息的层ID
        /// </summary>
        public string strLevel;
        /// <summary>
        /// 位置线的OID
        /// </summary>
        public Int64 nOID;
        /// <summary>
        /// 位置线名称
        /// </summary>
        public string strFirstLoc;
        /// <summary>
        /// 位置线名称
        /// </summary>
        public string strSecondLoc;
        /// <summary>
        /// 位置线名称
        /// </summary>
        public string strThirdLoc;
        /// <summary>
        /// 位置线名称
        /// </summary>
        public string strFourthLoc;
        /// <summary>
        /// 是否调整位置线要素的属性:1-表示要修改属性;0-表示不需要修改
        /// </summary>
        public Int32 bEditAtt;
        /// <summary>
        /// 位置线的坐标点个数
        /// </summary>
        public Int64 nXYLen;
        /// <summary>
        /// 位置线的坐标点
        /// </summary>
        public  Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot[] pXY;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PwEditLocLinOper()
        {
        }
    }

    /// <summary>
    /// 位置线的平移操作时的定义变量列表
    /// </summary>
    [Serializable]
    public class PwMoveLocLinOper : BaseSerialOper
    {
        /// <summary>
        /// 要进行平移操作的位置线规则:层级:位置线名称:OID列表
        /// </summary>
        public string strLocLinOID;
        /// <summary>
        /// X坐标平移值
        /// </summary>
        public double dx;
        /// <summary>
        /// Y坐标平移值
        /// </summary>
        public double dy;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PwMoveLocLinOper()
        {
        }
    }
    /// <summary>
    /// Parameter list for finding where two roads cross. It is marked Serializable, so its field
    /// names and types make up the serialized form; renaming or retyping a field changes what the
    /// other side receives.
    /// </summary>
    [Serializable]
    public class PwGetRoadCrosPosOpr : BaseSerialOper
    {
        /// <summary>
        /// Name of the first road. Nothing here checks it, so an empty or unset name is passed
        /// through as is.
        /// </summary>
        public string strRoadName1;
        /// <summary>
        /// Name of the second road. The two names are plain fields with no order rule set in this
        /// class.
        /// </summary>
        public string strRoadName2;
        /// <summary>
        /// Leaves both road names null; callers must assign them before the object is sent.
        /// </summary>
        public PwGetRoadCrosPosOpr()
        {

        }
    }
}
