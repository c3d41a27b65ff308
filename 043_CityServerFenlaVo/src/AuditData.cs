/*
 * Plain data holders with public fields for the audit feature: AuditDataAttr carries one audit
 * entry, AuditHistoryData carries an entry together with its audit outcome, and GISFixMan pairs a
 * person's trueName with a gonghao value. None of the classes has logic beyond GISFixMan's
 * constructors, so they only carry values between the callers that fill and read them.
 */
namespace CityServer.FenlaVo
{
    /// <summary>
    /// Holds one audit entry: the layer and object affected, the changed fieldNames with their
    /// oldValues and newValues, who reported it and when, its auditState, and the file URLs
    /// attached at each audit step.
    /// </summary>
    public class AuditDataAttr
    {
        public int id;
        public string layerName;
        /// <summary>
        /// layerId is an int here but a string in AuditHistoryData, so a value moved between the
        /// two types has to be converted.
        /// </summary>
        public int    layerId;
        public int    objectId;
        public string code;
        public string    operName;
        public string    fieldNames;
        public string    oldValues;
        public string    newValues;
        public string    reporter;
        public string    reportTime;
        public string    auditState;
        public string    jhlx;
        public string    jhfw;
        public string    errorDescription;
        public string    operAliasName;
        public string    reporterDepart;
        public string eventType;
        public string eventSource;
        public string contactNumber;
        public string address;
        public string caseno;
        /// <summary>
        /// These strings sit beside the single int layerId and objectId, so one entry can name
        /// several layers and objects in text form.
        /// </summary>
        public string    layerIds;
        public string    objectIds;
        public string    auditBeforeFileUrl;
        public string    errorFileUrl;
        public string    auditAfterFileUrl; 
        public string opinion;
        public string gj;
        public string xy;
        public string gisName;
        public string bh;
    }

    /// <summary>
    /// Carries the same audit values as AuditDataAttr plus auditTime, auditor, identifier and
    /// originBh. Unlike AuditDataAttr, it has no code field and keeps layerId as a string.
    /// </summary>
    public class AuditHistoryData
    {
        public  int    id;
        public string		layerName;
        public string		layerId;
        public int			objectId;
        public string		operName;
        public string		fieldNames;
        public string		oldValues;
        public string		newValues;
        public string		reporter;
        public string		reportTime;
        public string		auditState;
        public string		auditTime;
        public string		opinion;
        public string		jhlx;
        public string		jhfw;
        public string		errorDescription;
        public string		operAliasName;
        public string		auditor;
        public string		reporterDepart;
        public string		identifier;
        public string       eventType;
        public string       eventSource;
        public string       contactNumber;
        public string       address;
        public string caseno;
        //auditBeforeFileUrl 审核前文件地址 ，errorFileUrl 审核中文件地址 ，auditAfterFileUrl  审核后文件地址
        public string       auditBeforeFileUrl;
        public string       auditAfterFileUrl;
        public string       errorFileUrl;
        //多图层
        public string       layerIds;
        public string       objectIds;
        public string gj;
        public string xy;
        public string gisName;
        public string bh;
        public string originBh;
    }

    /// <summary>
    /// Pairs a trueName with a gonghao value. The parameterless constructor leaves both fields
    /// null.
    /// </summary>
    public class GISFixMan
    {
        public string  trueName;
        public string gonghao;

        public GISFixMan()
        {
            
        }

        /// <summary>
        /// Stores both arguments exactly as given, without checks, so null or empty values pass
        /// straight through.
        /// </summary>
        public GISFixMan(string trueName, string gonghao)
        {
            this.trueName = trueName;
            this.gonghao = gonghao;
        }
    }
}
