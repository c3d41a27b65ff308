/*
 * One record logs a single step of a maintenance work order on a case: the order state, a time, a
 * remark, and attached images and audio.
 */
namespace GalroRex
{
    /// <summary>
    /// 工单处理过程类，主要用于维修养护服务
    /// </summary>
    public class WorkBillProcess
    {
        private string _ID;
        private string _CaseID;
        /// <summary>
        /// The state is free text, and per its summary it holds an on-site or off-site value.
        /// Nothing here checks the value.
        /// </summary>
        private string _WorkBillState;
        /// <summary>
        /// The time is a string, so comparing or sorting process records by time depends on a
        /// consistent text format.
        /// </summary>
        private string _Time;
        private string _Remark;
        private string _Images;
        private string _Audios;

        /// <summary>
        /// 空值处理
        /// </summary>
        public WorkBillProcess()
        {
            ID = "";
            CaseID = "";
            WorkBillState = "";
            Time = "";
            Remark = "";
            Images = "";
            // Every field starts as an empty string, so a record with nothing filled in still
            // reads as empty text rather than null.
            Audios = "";
        }
        /// <summary>
        /// 流程过程ID
        /// </summary>
        public string ID { get => _ID; set => _ID = value; }

        /// <summary>
        /// 业务ID
        /// </summary>
        public string CaseID { get => _CaseID; set => _CaseID = value; }

        /// <summary>
        /// 工单状态：在场、离场
        /// </summary>
        public string WorkBillState { get => _WorkBillState; set => _WorkBillState = value; }

        /// <summary>
        /// 当前时间
        /// </summary>
        public string Time { get => _Time; set => _Time = value; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => _Remark; set => _Remark = value; }

        /// <summary>
        /// 当前图片
        /// </summary>
        public string Images { get => _Images; set => _Images = value; }

        /// <summary>
        /// 音频
        /// </summary>
        public string Audios { get => _Audios; set => _Audios = value; }
    }
}
