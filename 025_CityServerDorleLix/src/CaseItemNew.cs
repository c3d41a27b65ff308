/*
 * Defines four case records derived from CaseItem, each adding its own string members tagged as
 * data members and a constructor that starts them as empty strings rather than null. CaseItemTyqKt
 * and CaseItemTyqZg share their first five members, and CaseItemTyqZg adds KTRQ and two integer
 * counts. The types hold data only and do not reference one another.
 */
namespace CityServer.DorleLix
{
    using System.Runtime.Serialization;
    using TelnoDex;

    #region  案件
    public class CaseItemNew : CaseItem
    {
        [DataMember]
        public string TYQMC;//同意确名称
        [DataMember]
        public string TYQBH;//同意确编号
        [DataMember]
        public string SGDW;//施工单位
        [DataMember]
        public string GZRQ;//开栓时间
        [DataMember]
        public string FMBH;
        [DataMember]
        public string WZ;
        public CaseItemNew()
        {            
            TYQMC = "";
            TYQBH = "";
            SGDW = "";
            GZRQ = "";            
            FMBH = "";
            WZ = "";
        }
       
    }

    //事件反馈同意确开栓案件信息
    public class CaseItemTyqAndFm : CaseItem
    {
        /// <summary>
        /// state and SFKTTYQ are free text that the constructor sets to empty strings; nothing here
        /// limits their values.
        /// </summary>
        [DataMember]
        public string state;

        [DataMember]
        public string SFKTTYQ;
        public CaseItemTyqAndFm()
        {
            state = "";
            SFKTTYQ = "";
        }

    }

    //建设计划审核案件的开栓的信息
    public class CaseItemTyqKt : CaseItem
    {
        [DataMember]
        public string TYQMC;//同意确名称
        [DataMember]
        public string TYQBH;//同意确编号
        [DataMember]
        public string KTDRQ;//计划开栓日期
        [DataMember]
        public string SGDW;//施工单位
        [DataMember]
        public string KTZT;
        public CaseItemTyqKt()
        {
            TYQMC = "";
            TYQBH = "";
            KTDRQ = "";
            SGDW = "";
            KTZT = "";
        }
    }

    //建设计划审核案件的整改的信息
    public class CaseItemTyqZg : CaseItem
    {
        [DataMember]
        public string TYQMC;//同意确名称
        [DataMember]
        public string TYQBH;//同意确编号
        [DataMember]
        public string KTDRQ;//计划开栓日期
        [DataMember]
        public string SGDW;//施工单位
        [DataMember]
        //开栓状态
        public string KTZT;
        [DataMember]
        public string KTRQ;
        /// <summary>
        /// BFHXSL and YZGSL are whole-number counts starting at zero, the only non-text members
        /// among these case records.
        /// </summary>
        [DataMember]
        public int BFHXSL;
        [DataMember]
        public int YZGSL;

        public CaseItemTyqZg()
        {
            TYQMC = "";
            TYQBH = "";
            KTDRQ = "";
            SGDW = "";
            KTZT = "";
            KTRQ = "";
            BFHXSL = 0;
            YZGSL = 0;

        }
    }
    #endregion
}
