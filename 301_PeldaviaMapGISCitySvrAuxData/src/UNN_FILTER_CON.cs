/*
 * Holds two filter conditions, a chief and a minor one, along with each side's comma-separated
 * cumulation fields and aux names, a search direction, a physics file kind and two flags, all
 * exposed as a WCF data contract through its properties. The long constructor calls Init for
 * defaults first, builds both FILTER_CON objects from the layer and geometry arguments, and then
 * parses the text flags and enum names. The list properties split each stored string on read and
 * join it on write. The enum properties convert between enum values and their lowercase member
 * names.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.AuxData
{
    [DataContractAttribute]
    public class UNN_FILTER_CON
    {
        private string mapServerName;
        private FILTER_CON filterCon0;
        private FILTER_CON filterCon1;
        private string cumulationFlds0;
        private string cumulationFlds1;
        private string auxName0;
        private string auxName1;
        private bool saveFlg;
        private bool bkCumulationOnly;
        private SearchEnum searchType;
        private PhysicsFileEnum physicsFile;

        [DataContractAttribute]
        public enum SearchEnum
        {
            none,
            upstream,
            downstream
        }

        [DataContractAttribute]
        public enum PhysicsFileEnum
        {
            none,
            excel,
            access,
            csv
        }

        /// <summary>
        /// Sets every field except bkCumulationOnly to an empty or none default; bkCumulationOnly
        /// keeps the bool default false. Both constructors run it first, so the two FILTER_CON
        /// fields are non-null unless a setter later assigns null.
        /// </summary>
        private void Init()
        {
            this.mapServerName = "";
            this.filterCon0 = new FILTER_CON();
            this.filterCon1 = new FILTER_CON();
            this.cumulationFlds0 = "";
            this.cumulationFlds1 = "";
            this.auxName0 = "";
            this.auxName1 = "";
            this.saveFlg = false;
            this.searchType = SearchEnum.none;
            this.searchType = SearchEnum.none;
            this.physicsFile = PhysicsFileEnum.none;
            this.physicsFile = PhysicsFileEnum.none;

        }

        public UNN_FILTER_CON()
        {
            Init();
        }

        public UNN_FILTER_CON(string ServerName,
            string layerid0, string geometryType0, string geometry0, int inSR0,
            string layerid1, string geometryType1, string geometry1, int inSR1,
            string searchFields0, string searchFields1,
            string cumulationFlds0, string cumulationFlds1,
            string auxName0, string auxName1,
            string searchType, string saveFlg, string physicsFile, string bkCumulationOnly
            )
        {
            Init();

            mapServerName = ServerName;

            // searchFields0 is passed twice: as text, and negated through Convert.ToBoolean as a
            // flag. So it must be null, which counts as false, or "true"/"false" in any case; any
            // other text throws FormatException here.
            filterCon0 = new FILTER_CON(ServerName, layerid0, geometryType0, geometry0,
                inSR0, 0d, null, null, null,
                !System.Convert.ToBoolean(searchFields0),
                inSR0, searchFields0, null, null, null);

            filterCon1 = new FILTER_CON(ServerName, layerid1, geometryType1, geometry1,
                inSR1, 0d, null, null, null,
                !System.Convert.ToBoolean(searchFields1),
                inSR1, searchFields1, null, null, null);

            this.cumulationFlds0 = cumulationFlds0;
            this.cumulationFlds1 = cumulationFlds1;
            this.auxName0 = auxName0;
            this.auxName1 = auxName1;
            // A null or empty search type keeps the none value set by Init. PhysicsFile has no
            // such guard, so null throws from ToLower, and an empty or unknown name throws from
            // Enum.Parse.
            if (!string.IsNullOrEmpty(searchType)) SearchType = searchType;
            PhysicsFile = physicsFile;
            // Convert.ToBoolean turns null into false and accepts "True" or "false" in any case.
            // Other text, such as "1" or "yes", throws FormatException.
            this.saveFlg = System.Convert.ToBoolean(saveFlg);
            this.bkCumulationOnly = System.Convert.ToBoolean(bkCumulationOnly);
        }

        [DataMemberAttribute(Order = 0)]
        public string ServerName
        {
            get { return mapServerName; }
            set { mapServerName = value; }
        }

        [DataMemberAttribute(Order = 1)]
        public FILTER_CON FilterCon_Chief
        {
            get { return filterCon0; }
            set { filterCon0 = value; }
        }

        /// <summary>
        /// Both members share Order 1, so the serializer orders them by name within that order:
        /// Chief comes before Minor. The same applies to the Order 2 and Order 3 pairs.
        /// </summary>
        [DataMemberAttribute(Order = 1)]
        public FILTER_CON FilterCon_Minor
        {
            get { return filterCon1; }
            set { filterCon1 = value; }
        }

        [DataMemberAttribute(Order = 2)]
        public string[] CumulationFlds_Chief
        {
            get
            {
                // An empty store reads back as null, not as an empty array. Setting {"", ""}
                // stores "" and then reads back as null.
                if (string.IsNullOrEmpty(cumulationFlds0))
                { return null; }
                return cumulationFlds0.Split(',');
            }
            set
            {
                // A null array is stored as empty. Empty entries are dropped, so {"A","","B"} is stored
                // as "A,B" and reads back as {"A","B"}. An entry that contains a comma reads back
                // as two entries.
                cumulationFlds0 = string.Empty;
                foreach (string fld in value ?? new string[0])
                {
                    if (string.IsNullOrEmpty(fld)) continue;
                    if (cumulationFlds0.Length > 0)
                    {
                        cumulationFlds0 += ",";
                    }
                    cumulationFlds0 += fld;
                }
            }
        }

        [DataMemberAttribute(Order = 2)]
        public string[] CumulationFlds_Minor
        {
            get
            {
                if (string.IsNullOrEmpty(cumulationFlds1))
                { return null; }
                return cumulationFlds1.Split(',');
            }
            // Joins the same way as the chief setter: null becomes empty, empty entries are
            // skipped, and commas go only between kept entries.
            set
            {
                cumulationFlds1 = string.Empty;
                foreach (string fld in value ?? new string[0])
                {
                    if (string.IsNullOrEmpty(fld)) continue;
                    if (cumulationFlds1.Length > 0)
                    {
                        cumulationFlds1 += ",";
                    }
                    cumulationFlds1 += fld;
                }
            }
        }


        [DataMemberAttribute(Order = 3)]
        public string[] AuxNames_Chief
        {
            get
            {
                if (string.IsNullOrEmpty(auxName0))
                { return null; }
                return auxName0.Split(',');
            }
            // {"X", null, "Y"} is stored as "X,Y". A null array leaves auxName0 empty, so the
            // getter returns null.
            set
            {
                auxName0 = string.Empty;
                foreach (string name in value ?? new string[0])
                {
                    if (string.IsNullOrEmpty(name)) continue;
                    if (auxName0.Length > 0)
                    {
                        auxName0 += ",";
                    }
                    auxName0 += name;
                }
            }
        }

        [DataMemberAttribute(Order = 3)]
        public string[] AuxNames_Minor
        {
            get
            {
                if (string.IsNullOrEmpty(auxName1))
                { return null; }
                return auxName1.Split(',');
            }
            set
            {
                auxName1 = string.Empty;
                foreach (string name in value ?? new string[0])
                {
                    if (string.IsNullOrEmpty(name)) continue;
                    if (auxName1.Length > 0)
                    {
                        auxName1 += ",";
                    }
                    auxName1 += name;
                }
            }
        }

        [DataMemberAttribute(Order = 4)]
        public string SearchType
        {
            get { return searchType.ToString(); }
            // ToLower before a case-sensitive parse lets "Upstream" or "DOWNSTREAM" match the
            // lowercase members. Enum.Parse also accepts numeric text, so "2" sets downstream. The
            // getter returns the member name, e.g. "upstream".
            set { searchType = (SearchEnum)Enum.Parse(typeof(SearchEnum), value.ToLower(), false); }
        }

        [DataMemberAttribute(Order = 5)]
        public string PhysicsFile
        {
            get { return physicsFile.ToString(); }
            // Works like SearchType. "Excel" parses to excel and reads back as "excel". A name
            // that is not a member throws ArgumentException.
            set { physicsFile = (PhysicsFileEnum)Enum.Parse(typeof(PhysicsFileEnum), value.ToLower(), false); }
        }

        [DataMemberAttribute(Order = 6)]
        public bool IsSaveHistory
        {
            get { return saveFlg; }
            set { saveFlg = value; }
        }

        [DataMemberAttribute(Order = 7)]
        public bool BkCumulationOnly
        {
            // Never set by Init. It is false unless the long constructor or this setter supplies
            // true.
            get { return bkCumulationOnly; }
            set { bkCumulationOnly = value; }
        }

    }
}
