/*
 * Holds one auxiliary-table edit record as public fields and checks, through IsValid, that the
 * fields an operation needs are present. IsValid calls IsValidOperateType first, so any
 * operateType outside 1 to 3 fails before the per-type checks run.
 */
using System;

namespace CityServer.AuxDataServer.Model
{
    public class AuxEditEntity
    {
        public int id;
        public int layerId;
        public string layerName;
        public int featureOID;
        public string auxName;
        public string featureAttr;
        public string featureKeyFieldName;
        public string featureKeyFieldValue;
        public string auxTableName;
        public int auxRecordOID;
        public string oldValue;
        public string newValue;
        public int operateType;
        public string operatePerson;
        public string operateTime;

        /// <summary>
        /// Returns false at the first unmet requirement. For example, operateType 2 with
        /// auxRecordOID 5, oldValue "a" and newValue " " fails, because whitespace counts as empty.
        /// </summary>
        public bool IsValid() {
            // Every operation type needs layerId and featureOID of at least 1 and a non-blank
            // auxTableName and operatePerson; id, layerName and operateTime are never checked.
            if (layerId < 1 || featureOID < 1 || String.IsNullOrWhiteSpace(auxTableName) || String.IsNullOrWhiteSpace(operatePerson)) { return false; }
            if (!IsValidOperateType(operateType)) { return false; }
            if (operateType == 1 && (auxRecordOID < 1 || String.IsNullOrWhiteSpace(oldValue))) { return false; }
            if (operateType == 2 && (auxRecordOID < 1 || String.IsNullOrWhiteSpace(oldValue) || String.IsNullOrWhiteSpace(newValue))) { return false; }
            if (operateType == 3 && String.IsNullOrWhiteSpace(newValue)) { return false; }
            return true;
        }

        public static bool IsValidOperateType(int operateType) {
            if (operateType < 1 || operateType > 3) {
                return false;
            }
            return true;
        }
    }
}
