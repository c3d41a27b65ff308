/*
 * Defines the data-contract types returned by GetStepHandoverInfo. StepInfoPack carries one
 * workflow step's flow, activity and case identifiers, and StepHandoverInfo bundles it with the
 * handover directions, a user tree and activity ids.
 */
using System.Collections.Generic;
using MelveTec.WorkFlowDotNet;
using System.Runtime.Serialization;
using MelveTec.Utility;

namespace Peldavia.MapGISCitySvr.PatrolService {
    [DataContract]
    public class StepInfoPack {
        [DataMember]
        public long StepID0;

        [DataMember]
        public int FlowID;

        [DataMember]
        public string FlowName;

        [DataMember]
        public string ActivityName;

        [DataMember]
        public int ActivityID;

        [DataMember]
        public string CaseNo;

        [DataMember]
        public string CaseName;

        [DataMember]
        public long[] FunctionsID;
    }

    [DataContract]
    public class StepHandoverInfo {
        private long id;
        private StepInfoPack info;
        /// <summary>
        /// DataContractSerializer sends this enum-keyed dictionary as a list of key/value pairs,
        /// with each key written as the enum member's name.
        /// </summary>
        private Dictionary<HandoverDirection, string> handoverDirections;
        private TreeNodeSerializable userTree;
        private Dictionary<int, string> activeIds;
        [DataMember]
        public long ID { get => id; set => id = value; }
        [DataMember]
        public StepInfoPack Info { get => info; set => info = value; }
        [DataMember]
        public Dictionary<HandoverDirection, string> HandoverDirections { get => handoverDirections; set => handoverDirections = value; }
        [DataMember]
        public TreeNodeSerializable UserTree { get => userTree; set => userTree = value; }
        [DataMember]
        public Dictionary<int, string> ActiveIds { get => activeIds; set => activeIds = value; }
    }
}
