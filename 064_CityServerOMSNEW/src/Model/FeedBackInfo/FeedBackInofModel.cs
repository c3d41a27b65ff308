/*
 * Data holders for public facility feedback and ledger configuration. EquipFeedBackInfo groups
 * named EquipFeedBackChildrenInfo entries. EquiptQueryItem nests itself through children, with
 * parentID and level, to form a tree. MConfigureInfo is a flat configuration row, and
 * SqlIndexesConfigure holds one index suggestion. Apart from EquiptQueryItem, the constructors set
 * every string to "" and every number to 0, so no field starts null.
 */
using System.Collections.Generic;
using System.Web;
using CityServer.OMSNew.Model;

namespace CityServer.OMSNew.Model.FeedBackInfo
{
    /// <summary>
    /// 公共设施
    /// </summary>
    public class EquipFeedBackInfo
    {
        public string name;

        public List<EquipFeedBackChildrenInfo> children;

        public EquipFeedBackInfo()
        {
            this.name = "";
            this.children = new List<EquipFeedBackChildrenInfo>();
        }
    }

    public class EquipFeedBackChildrenInfo
    {
        public int ID;

        public int yhID;

        public string name;

        public string LedgerTable;

        /// <summary>
        /// Here LedgerFields and LedgerListFields are integers, while EquiptQueryItem and
        /// MConfigureInfo hold fields of the same names as strings. Moving values between these
        /// classes needs a conversion.
        /// </summary>
        public int LedgerFields;

        public int LedgerListFields;

        public string LedgerFieldsDetails;

        public string LedgerListFieldsDetails;

        public string parentName;

        public int order;

        public EquipFeedBackChildrenInfo()
        {
            ID = 0;
            yhID = 0;
            name = "";
            LedgerTable = "";
            LedgerFields = 0;
            LedgerListFields = 0;
            LedgerFieldsDetails = "";
            LedgerListFieldsDetails = "";
            parentName = "";
            order = 0;
        }
    }

    public class EquiptQueryItem
    {
        /// <summary>
        /// Only children is initialised. The string fields of this class start as null, unlike the
        /// other classes in this file.
        /// </summary>
        public List<EquiptQueryItem> children;

        public int ID;
        public int yhID;
        public string name;
        public string LedgerTable;
        public string LedgerFields;
        public string LedgerListFields;
        public string LedgerFieldsDetails;
        public string LedgerListFieldsDetails;
        public string parentName;
        /// <summary>
        /// parentID and level place an item in the tree alongside the nesting in children.
        /// </summary>
        public int parentID;
        public int level; 
        public int order;

        public EquiptQueryItem()
        {
            children = new List<EquiptQueryItem>();
        }
    }

    public class MConfigureInfo
    {
        public int ID;
        public string parentName;
        public string Name;
        public string LedgerTable;
        public string LedgerFields;
        public string LedgerListFields;

        public MConfigureInfo()
        {
            ID = 0;
            parentName = "";
            Name = "";
            LedgerTable = "";
            LedgerFields = "";
            LedgerListFields = "";
        }
    }
    public class SqlIndexesConfigure {
        public int key;
        public string dboTable;
        public string equalCol;
        public string unEqualCol;
        public string includeCol;
        /// <summary>
        /// All of the suggestion's measures, including counts and costs, are kept as text. Any
        /// arithmetic on them needs parsing first.
        /// </summary>
        public string querisTotal;
        public string averageIncome;
        public string averageCost;
        public string possibleImprovement;
        public string creatSqlIndexes;

        public SqlIndexesConfigure() {
            this.key = 0;
            this.dboTable = "";
            this.equalCol = "";
            this.unEqualCol = "";
            this.includeCol = "";
            this.querisTotal = "";
            this.averageIncome = "";
            this.averageCost = "";
            this.possibleImprovement = "";
            this.creatSqlIndexes = "";
        }
    }

}
