/*
 * Holds one daily report row as all-string fields, and a result wrapper that carries a note plus
 * the list of rows. Both row constructors set every field to an empty string, so a freshly built
 * row has no null fields. The dated constructor also fills in No and Time from the day it is
 * given. It leaves the measurement fields blank for the caller to fill.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 污水厂日报表
    /// </summary>
    public class WasteWaterworksDailyForm
    {
        public string No;
        public string BOD5_进水;
        public string BOD5_出水;
        public string CODcr_进水;
        public string CODcr_出水_自检;
        public string CODcr_出水_在线;

        public string 氨氮_进水;
        public string 氨氮_出水_自检;
        public string 氨氮_出水_在线;

        public string SS_进水;
        public string SS_出水;

        public string 总磷_进水;
        public string 总磷_出水;

        public string 硫化物_进水;
        public string 硫化物_出水;

        public string 总氮_进水;
        public string 总氮_出水;

        public string 污泥沉降比_一期_1;
        public string 污泥沉降比_一期_2;
        public string 污泥沉降比_二期;

        public string MLSS_一期_1;
        public string MLSS_一期_2;
        public string MLSS_二期;

        public string SVI_一期_1;
        public string SVI_一期_2;
        public string SVI_二期;

        public string MLVSS_一期_1;
        public string MLVSS_一期_2;
        public string MLVSS_二期;

        public string 含水率;

        public string 取样时间;

        public string Time;

        /// <summary>
        /// Blank row with no number or date: every field, No and Time included, is an empty string.
        /// </summary>
        public WasteWaterworksDailyForm()
        {
            this.No = "";
            this.BOD5_进水 = "";
            this.BOD5_出水 = "";
            this.CODcr_进水 = "";
            this.CODcr_出水_自检 = "";
            this.CODcr_出水_在线 = "";

            this.氨氮_进水 = "";
            this.氨氮_出水_自检 = "";
            this.氨氮_出水_在线 = "";

            this.SS_进水 = "";
            this.SS_出水 = "";

            this.总磷_进水 = "";
            this.总磷_出水 = "";

            this.硫化物_进水 = "";
            this.硫化物_出水 = "";

            this.总氮_进水 = "";
            this.总氮_出水 = "";

            this.污泥沉降比_一期_1 = "";
            this.污泥沉降比_一期_2 = "";
            this.污泥沉降比_二期 = "";

            this.MLSS_一期_1 = "";
            this.MLSS_一期_2 = "";
            this.MLSS_二期 = "";

            this.SVI_一期_1 = "";
            this.SVI_一期_2 = "";
            this.SVI_二期 = "";

            this.MLVSS_一期_1 = "";
            this.MLVSS_一期_2 = "";
            this.MLVSS_二期 = "";

            this.含水率 = "";

            this.取样时间 = "";
            this.Time = "";
        }

        /// <summary>
        /// Row for one calendar day. new DateTime(y, m, d) throws ArgumentOutOfRangeException when
        /// y, m and d do not form a valid date, such as m = 2 with d = 30, so no row is produced in
        /// that case.
        /// </summary>
        public WasteWaterworksDailyForm(int y, int m, int d)
        {
            // No is the plain day number without padding, e.g. d = 7 gives "7", not "07".
            this.No = d.ToString();
            this.BOD5_进水 = "";
            this.BOD5_出水 = "";
            this.CODcr_进水 = "";
            this.CODcr_出水_自检 = "";
            this.CODcr_出水_在线 = "";

            this.氨氮_进水 = "";
            this.氨氮_出水_自检 = "";
            this.氨氮_出水_在线 = "";

            this.SS_进水 = "";
            this.SS_出水 = "";

            this.总磷_进水 = "";
            this.总磷_出水 = "";

            this.硫化物_进水 = "";
            this.硫化物_出水 = "";

            this.总氮_进水 = "";
            this.总氮_出水 = "";

            this.污泥沉降比_一期_1 = "";
            this.污泥沉降比_一期_2 = "";
            this.污泥沉降比_二期 = "";

            this.MLSS_一期_1 = "";
            this.MLSS_一期_2 = "";
            this.MLSS_二期 = "";

            this.SVI_一期_1 = "";
            this.SVI_一期_2 = "";
            this.SVI_二期 = "";

            this.MLVSS_一期_1 = "";
            this.MLVSS_一期_2 = "";
            this.MLVSS_二期 = "";

            this.含水率 = "";

            this.取样时间 = "";
            // Time uses a four-digit year and a two-digit month and day, so m = 3 with d = 7 gives
            // a value ending in "-03-07".
            this.Time = new DateTime(y, m, d).ToString("yyyy-MM-dd");
        }


    }

    /// <summary>
    /// 污水厂日报表查询结果
    /// </summary>
    public class WasteWaterworksDailyFormResult
    {
        /// <summary>
        /// Starts with an empty note and an empty row list, so callers can append rows directly.
        /// </summary>
        public WasteWaterworksDailyFormResult()
        {
            this.备注 = "";
            this.List = new List<WasteWaterworksDailyForm>();
        }

        [DataMember]
        public string 备注;
        [DataMember]
        public List<WasteWaterworksDailyForm> List;
    }
}
