/*
 * Data holder for one step of a case in a workflow, carrying case, flow and activity identifiers,
 * the ids of people linked to the step, state strings, timing values and opinion text. Every
 * member is an auto-property with no checks, so whatever the caller assigns is kept as is,
 * including nulls, negative ids and out-of-range times. Unlike CaseInfo, nothing is initialised,
 * so string members start as null.
 */
using System;

namespace MapgisCity_WorkFlow.Code.Entity
{
    ///<summary>
    ///WF_CaseStep
    ///</summary>
    public class CaseStep
    {
        ///<summary>
        ///<para>AcceptTime</para><para></para>
        ///</summary>
        public System.DateTime AcceptTime
        {
            // System.DateTime is a value type, so an unset step reports DateTime.MinValue rather
            // than null, and a null check cannot tell whether it was ever assigned.
            get;
            set;
        }

        ///<summary>
        ///<para>ActiveID</para><para></para>
        ///</summary>
        public int ActiveID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>ActiveName</para><para></para>
        ///</summary>
        public string ActiveName
        {
            get;
            set;
        }

        ///<summary>
        ///<para>BinderID</para><para></para>
        ///</summary>
        public int BinderID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>CaseName</para><para></para>
        ///</summary>
        public string CaseName
        {
            get;
            set;
        }

        ///<summary>
        ///<para>CaseNo</para><para></para>
        ///</summary>
        public string CaseNo
        {
            // Stored as a string, so leading zeros or letters in a case number are kept exactly as
            // assigned.
            get;
            set;
        }

        ///<summary>
        ///<para>CaseState</para><para></para>
        ///</summary>
        public string CaseState
        {
            // Free text with no fixed set of allowed values enforced by this class.
            get;
            set;
        }

        ///<summary>
        ///<para>CurrentTag</para><para></para>
        ///</summary>
        public int CurrentTag
        {
            get;
            set;
        }

        ///<summary>
        ///<para>DealState</para><para></para>
        ///</summary>
        public string DealState
        {
            // Also free text; nothing here ties its value to CaseState.
            get;
            set;
        }

        ///<summary>
        ///<para>DelayTime</para><para></para>
        ///</summary>
        public double DelayTime
        {
            // A double defaulting to 0.0; this class enforces no unit or range.
            get;
            set;
        }

        ///<summary>
        ///<para>DoneTime</para><para></para>
        ///</summary>
        public string DoneTime
        {
            // Unlike AcceptTime, this is a string, so it defaults to null and any date format the
            // caller writes is stored unchecked.
            get;
            set;
        }

        ///<summary>
        ///<para>EntrustID</para><para></para>
        ///</summary>
        public int EntrustID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>FlowID</para><para></para>
        ///</summary>
        public int FlowID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>GongZuoSuoHuaShiJian</para><para></para>
        ///</summary>
        public string GongZuoSuoHuaShiJian
        {
            // Stored as a string and null until assigned, like the other string members.
            get;
            set;
        }

        ///<summary>
        ///<para>HandOverTo</para><para></para>
        ///</summary>
        public int HandOverTo
        {
            get;
            set;
        }

        ///<summary>
        ///<para>HistoryTag</para><para></para>
        ///</summary>
        public int HistoryTag
        {
            get;
            set;
        }

        ///<summary>
        ///<para>ID</para><para></para>
        ///</summary>
        public int ID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>MainUnderTakeManID</para><para></para>
        ///</summary>
        public int MainUnderTakeManID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>ParentFlowID</para><para></para>
        ///</summary>
        public int ParentFlowID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>PreStep</para><para></para>
        ///</summary>
        public int PreStep
        {
            // An int defaulting to 0; no check is made that it refers to an existing step.
            get;
            set;
        }

        ///<summary>
        ///<para>Remark</para><para></para>
        ///</summary>
        public string Remark
        {
            get;
            set;
        }

        ///<summary>
        ///<para>SequenceNo</para><para></para>
        ///</summary>
        public int SequenceNo
        {
            get;
            set;
        }

        ///<summary>
        ///<para>SpareTimeDB</para><para></para>
        ///</summary>
        public double SpareTimeDB
        {
            // A double defaulting to 0.0, with no relation to DelayTime enforced here.
            get;
            set;
        }

        ///<summary>
        ///<para>SuperviseID</para><para></para>
        ///</summary>
        public int SuperviseID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>UnderTakeManID</para><para></para>
        ///</summary>
        public int UnderTakeManID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>UnderTakeManOpinion</para><para></para>
        ///</summary>
        public string UnderTakeManOpinion
        {
            // Free text that starts as null, so callers concatenating it should expect null.
            get;
            set;
        }

        ///<summary>
        ///<para>Yibanshijian</para><para></para>
        ///</summary>
        public string Yibanshijian
        {
            get;
            set;
        }
        
        
        /// <summary>
        /// Empty, so each member keeps its type default: ints 0, doubles 0.0, strings null and
        /// AcceptTime DateTime.MinValue.
        /// </summary>
        public CaseStep()
        {
        }
    }









}
