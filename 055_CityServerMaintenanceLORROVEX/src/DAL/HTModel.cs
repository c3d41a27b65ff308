/*
 * Plain data classes for the request and response bodies of a contract-signing service. DataModal
 * describes one contract: its document ids and its signatories. Each SignModal holds ActionModal
 * steps, and each step lists operator contacts and LocationModal positions that point back to a
 * documentId. ResModal returns a documentId inside ResultModal, and ResModal2 returns a
 * contractId. InfoDataModal holds contact and company details. The classes hold data only;
 * defaults come from field initializers.
 */
using System.Collections.Generic;

namespace CityServer.Maintenance.LORROVEX.DAL
{
    public class ResModal
    {
        public int code;
        public string message;
        public ResultModal result;
    }
    public class ResultModal
    {
        public long documentId;
    }


    public class ResModal2
    {
        /// <summary>
        /// 状态码 成功时为200
        /// </summary>
        public int code;
        /// <summary>
        /// 状态描述
        /// </summary>
        public string message;
        /// <summary>
        /// 合同唯一标识
        /// </summary>
        public long contractId;
    }

    public class DataModal
    {
        public string subject;
        public string sn;
        public string categoryId;
        /// <summary>
        /// Holds document ids of the same long type as ResultModal.documentId and
        /// LocationModal.documentId.
        /// </summary>
        public List<long> documents;
        public List<SignModal> signatories;
        public string tenantName = "示范供水集团";
        public bool send = true;
        public bool extraSign = true;
        public bool mustSign = true;

    }

    public class SignModal
    {
        public string tenantType;
        public string tenantName;
        public string receiverName;
        public string contact;

        public List<ActionModal> actions;

        /// <summary>
        /// Defaults to 1, so a single signatory needs no explicit order.
        /// </summary>
        public int serialNo = 1;
    }
    public class ActionModal
    {
        public string type;
        public string name;
        public string sealId;
        public List<ActionOperModal> actionOperators;
        public List<LocationModal> locations;

        public int serialNo = 1;

        public bool autoSign = false;
    }
    public class ActionOperModal
    {
        public string operatorContact;
    }

    public class LocationModal
    {
        public long documentId;
        /// <summary>
        /// Defaults to the first page when no page is given.
        /// </summary>
        public int page = 1;
        public string rectType;
        public float offsetX;
        public float offsetY;
        public string keyword;
        public int keywordIndex;
        public bool bindSeal;
    }

    public class InfoDataModal
    {
        public string name;
        public string phone;
        public string type;
        public string jbMan;
        public string mainMan;
        public string company;
        public string fzx;
        public string fzxInfo;
    }
}
