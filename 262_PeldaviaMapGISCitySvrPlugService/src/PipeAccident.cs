using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data.SqlClient;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer.Interface;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;


namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    #region 一、用于爆管计算
    /// <summary>
    /// 爆管结果临时记录
    /// </summary>
    public class DeleteTemp
    {
        public DeleteTemp()
        {
            // The constructor always supplies an empty dictionary, so Execute only fails on dic if
            // a caller later sets it to null.
            dic = new Dictionary<string, Peldavia.MapGISCitySvr.PipeAccident.AccidentResult>();
        }
        public Dictionary<string, Peldavia.MapGISCitySvr.PipeAccident.AccidentResult> dic { set; get; }

        /// <summary>
        /// Key of the entry Execute removes from dic; a key not present is ignored rather than
        /// treated as an error.
        /// </summary>
        public string guid { set; get; }
    }

    /// <summary>
    ///爆管删除协议
    /// </summary>
    public class Accidentdelete : Peldavia.MapGISCitySvr.Lawer.Base.Task
    {

        public Accidentdelete(Peldavia.MapGISCitySvr.Lawer.Base.ISchedule schedule)
            : base(schedule)
        {

        }
        /// <summary>
        ///执行
        /// </summary>  
        public override void Execute(object param)
        {
            // The base task runs before the removal, so its work happens even when the removal
            // then fails.
            base.Execute(param);
            try
            {
                // A param that is not a DeleteTemp, or a null dic or guid, throws inside the try
                // and surfaces as the same FaultException as a failed removal.
                if ((param as DeleteTemp).dic.ContainsKey((param as DeleteTemp).guid))
                {
                    (param as DeleteTemp).dic.Remove((param as DeleteTemp).guid);
                }
            }
            catch
            {
                // The original exception is discarded; clients over WCF see only this fault
                // message.
                throw new FaultException("删除爆管结果临时记录失败");
            }
        }
    }
    #endregion

    #region 地热专业
#if PLUG_OPERATION_COPY // a copy of 249's PwLayerData (the same members): 249's is built
    /// <summary>
    /// Marked serializable so the request can be passed as one object graph.
    /// </summary>
    [Serializable]
    public class PwLayerData
    {
        public short dataType;
        public long layerid;
        public long subLayer;
        public PwLayerData()
        {

        }
    }
#endif

    [Serializable]
    public class PwAccidentOpr : BaseSerialOper
    {
        public PwLayerData layer;
        public D_Dot pntDot;
        public string strExtPara;
        public D_Rect dRect;
        public string LayerIDs;
        public string IsExact;
        public string strOpenValves; //打开阀门集
        public string strClosedValves; //关闭阀门集
        public int IsOpenFlg;
        public string Barrier;
        /// <summary>
        /// LayerIDs, IsExact, valve sets and Barrier stay null unless the caller sets them.
        /// </summary>
        public PwAccidentOpr()
        {
            this.layer = new PwLayerData();
            this.pntDot = new D_Dot();
            this.strExtPara = string.Empty;
            this.dRect = new D_Rect();
        }
    }

    [Serializable]
    public class PwMidPressOpr : BaseSerialOper
    {
        public D_Dot pntDot;
        public string strExtPara;
        public D_Rect dRect;
        public string LayerIDs;
        public int bIsExport;
        public PwMidPressOpr()
        {
            this.pntDot = new D_Dot();
            this.strExtPara = string.Empty;
            this.dRect = new D_Rect();
            LayerIDs = string.Empty;
        }

    }

#if PLUG_OPERATION_COPY // a copy of 249's PwQueryAuxAttOpr (the same members): 249's is built
    [Serializable]
    public class PwQueryAuxAttOpr : BaseSerialOper
    {
        public long nLayerID;
        public string strAuxTableName;
        public string strAuxIDs;
        public string strDisplayFld;
        public PwQueryAuxAttOpr()
        {
            // -1 is the default layer id until the caller assigns a real one; strDisplayFld stays
            // null.
            this.nLayerID = -1;
            this.strAuxIDs = "";
            this.strAuxTableName = "";
        }
    }
#endif
    #endregion
}
