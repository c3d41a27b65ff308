/*
 * Plain serializable carrier for one connecting line of a flow, filled field by field from a
 * FLOWTEMPRLA row.
 */
using System;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowModel.Entity
{
    [Serializable]
    public class LineStruct
    {
        public LineStruct() { }

        /// <summary>
        /// 流程ID
        /// </summary>
        public int  FlowId;

        public int BackFlag;
       
         public int Group;

         public int LineID;

         public int RuleID;

         public string  Remark;

         public int  InnerStartNodeID;
         
         public int  InnerEndNodeID;

         /// <summary>
         /// Copies all eight fields from the row, with STNOD and ENDNOD becoming the inner node
         /// IDs. A null row does not throw: the int fields stay at 0 and Remark stays null.
         /// </summary>
         public LineStruct(FLOWTEMPRLA line)
         {
             if (line != null)
             {
                 FlowId = line.LiuChengID;
                 BackFlag = line.TuiHuiBiaoJi;
                 Group = line.FenZu;
                 LineID = line.XianID;
                 Remark = line.BeiZhu;
                 RuleID = line.GuiZeID;
                 InnerStartNodeID = line.STNOD;
                 InnerEndNodeID = line.ENDNOD;
             }
         }


    }
}
