/*
 * Serializable request for one virtual water meter operation. The caller fills OperType, the
 * point, the search rectangle and the meter's attribute strings, and sets the inherited mapName
 * and opName before GisSeverClient.SendRequest sends it. The constructor creates fresh D_Dot and
 * D_Rect objects and sets the string fields it lists to empty strings.
 */
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    [System.Serializable]
    public class PwVirtualMeterOper : BaseSerialOper
    {
        public string OperType;     //操作类型
        public D_Dot pntDot;         //点id，返回Resultstr用
        public string OID;        //要素编号
        public string NO;           //编号
        public string Position;    //位置
        /// <summary>
        /// Filled by VirtualmeterOperator as a square around pntDot whose half-width is the map
        /// scale times the pixel tolerance.
        /// </summary>
        public D_Rect dRect;        //查询的范围
        public string Region;       //地块
        public string User;         //用户数
        public string Total;        //总用量
        public string Remark;       //备注
        public string LoseRate;     //漏损率
        public string Lose;         //漏损量
        public string Watermeters;  //水表

        public PwVirtualMeterOper()
        {
            OperType = string.Empty;
            pntDot = new D_Dot();
            OID = string.Empty;
            NO = string.Empty;
            Region = string.Empty;
            User = string.Empty;
            Total = string.Empty;
            Remark = string.Empty;
            LoseRate = string.Empty;
            Lose = string.Empty;
            Watermeters = string.Empty;
            dRect = new D_Rect();
        }
    }
}
