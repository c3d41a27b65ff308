/*
 * Declares plain data models for weekly gas bills and reports, per-sensor volume series, volume
 * corrections, weekly gas declarations and board messages. No type holds logic beyond a
 * constructor. The constructors set their strings to empty, numbers to zero and lists to new empty
 * lists, so a fresh instance can mostly be read without null checks. WeekGasReportDetailModel
 * nests one WeekGasReportModel with a list of WeekGasReportDataModel rows. ExportGasModel and
 * GasVolumeModel each keep two parallel lists whose entries are matched by index.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace EvleVel
{
    #region 气量相关

    /// <summary>
    /// 周报相关
    /// </summary>
    public class WeekGasCheckBillModel
    {
        /// <summary>
        /// Every field in this model is a string, even those beside amounts, so any sum or
        /// comparison needs parsing first, and an empty string has to be read as no value rather
        /// than zero.
        /// </summary>
        public string bh;
        public string gsmc;
        public string qsrq;
        public string zzrq;
        //亏量
        public string bzql_hgql;
        public string qj_hgql;
        public string bzyf_hgql;
        public string bzyif_hgql;
        public string xzyf_hgql;
        public string fx_hgql;
        public string yfkze;
        public string mark;

        /// <summary>
        /// bzrq sits apart from the grid groups and stands alone rather than in a prefix-suffix
        /// pair.
        /// </summary>
        public string bzrq;
        //不平
        public string bzql_bzbhg;
        public string qj_bzbhg;
        public string bzyf_bzbhg;
        public string bzyif_bzbhg;
        public string xzyf_bzbhg;
        public string fx_bzbhg;

        //累计
        public string bzql_ljbhg;
        public string qj_ljbhg;
        public string bzyf_ljbhg;
        public string bzyif_ljbhg;
        public string xzyf_ljbhg;
        public string fx_ljbhg;

        //本周实际
        public string bzql_btqzl;
        public string qj_btqzl;
        public string bzyf_btqzl;
        public string bzyif_btqzl;
        public string xzyf_btqzl;
        public string fx_btqzl;
        //本周差异
        public string bzql_bzbtl;
        public string qj_bzbtl;
        public string bzyf_bzbtl;
        public string bzyif_bzbtl;
        public string xzyf_bzbtl;
        public string fx_bzbtl;
        //本月实际
        public string bzql_btqyl;
        public string qj_btqyl;
        public string bzyf_btqyl;
        public string bzyif_btqyl;
        public string xzyf_btqyl;
        public string fx_btqyl;

        /// <summary>
        /// isDel and status are strings too, so any flag or state check is a text comparison
        /// against whatever values the caller stores.
        /// </summary>
        public string isDel;
        public string status;

        //上期预付
        public string sqyf_hgql;
        public string sqyf_bzbhg;
        public string sqyf_ljbhg;
        public string sqyf_btqzl;
        public string sqyf_bzbtl;
        public string sqyf_btqyl;

        //上期清零
        public string sqljqk_hgql;
        public string sqljqk_bzbhg;
        public string sqljqk_ljbhg;
        public string sqljqk_btqzl;
        public string sqljqk_bzbtl;
        public string sqljqk_btqyl;

        public string mark2;

        /// <summary>
        /// Three parallel blocks start here and share one set of names: the unprefixed block, the
        /// hd block and the qb block. Each begins with the eight names bqyql through lx, followed
        /// by fiq_ fields.
        /// </summary>
        public string bqyql;
        public string dj;
        public string bjsqqk;
        public string sqgqkye;
        public string bqyfgqk;
        public string bqybgqk;
        public string sqgqk;
        public string lx;
        public string fiq_onesz;
        public string fiq_onesc;
        public string fiq_onebz;
        public string fiq_onebc;
        public string fiq_twosz;
        public string fiq_twosc;
        public string fiq_twobz;
        public string fiq_twobc;
        /// <summary>
        /// Only the unprefixed block has fiq_three fields, so it holds 20 fields while hd and qb
        /// hold 16 each. Code that walks the blocks by name must not expect hdfiq_three or
        /// qbfiq_three.
        /// </summary>
        public string fiq_threesz;
        public string fiq_threesc;
        public string fiq_threebz;
        public string fiq_threebc;

        public string hdbqyql;
        public string hddj;
        public string hdbjsqqk;
        public string hdsqgqkye;
        public string hdbqyfgqk;
        public string hdbqybgqk;
        public string hdsqgqk;
        public string hdlx;
        public string hdfiq_onesz;
        public string hdfiq_onesc;
        public string hdfiq_onebz;
        public string hdfiq_onebc;
        public string hdfiq_twosz;
        public string hdfiq_twosc;
        public string hdfiq_twobz;
        public string hdfiq_twobc;

        public string qbbqyql;
        public string qbdj;
        public string qbbjsqqk;
        public string qbsqgqkye;
        public string qbbqyfgqk;
        public string qbbqybgqk;
        public string qbsqgqk;
        public string qblx;
        public string qbfiq_onesz;
        public string qbfiq_onesc;
        public string qbfiq_onebz;
        public string qbfiq_onebc;
        public string qbfiq_twosz;
        public string qbfiq_twosc;
        public string qbfiq_twobz;
        public string qbfiq_twobc;

        /// <summary>
        /// Sets each of the 110 fields to an empty string, so a new bill has no null fields. A
        /// field added above but left out here would start as null.
        /// </summary>
        public WeekGasCheckBillModel()
        {
            bh = "";
            gsmc = "";
            qsrq = "";
            zzrq = "";
            bzql_hgql = "";
            qj_hgql = "";
            bzyf_hgql = "";
            bzyif_hgql = "";
            xzyf_hgql = "";
            fx_hgql="";
            yfkze = "";
            mark = "";

            bzrq = "";
            bzql_bzbhg = "";
            qj_bzbhg = "";
            bzyf_bzbhg = "";
            bzyif_bzbhg = "";
            xzyf_bzbhg = "";
            fx_bzbhg = "";

            bzql_ljbhg = "";
            qj_ljbhg = "";
            bzyf_ljbhg = "";
            bzyif_ljbhg = "";
            xzyf_ljbhg = "";
            fx_ljbhg = "";

            bzql_btqzl = "";
            qj_btqzl = "";
            bzyf_btqzl = "";
            bzyif_btqzl = "";
            xzyf_btqzl = "";
            fx_btqzl = "";

            bzql_bzbtl = "";
            qj_bzbtl = "";
            bzyf_bzbtl = "";
            bzyif_bzbtl = "";
            xzyf_bzbtl = "";
            fx_bzbtl = "";

            bzql_btqyl = "";
            qj_btqyl = "";
            bzyf_btqyl = "";
            bzyif_btqyl = "";
            xzyf_btqyl = "";
            fx_btqyl = "";

            isDel = "";
            status = "";


            sqyf_hgql = "";
            sqyf_bzbhg = "";
            sqyf_ljbhg = "";
            sqyf_btqzl = "";
            sqyf_bzbtl = "";
            sqyf_btqyl = "";


            sqljqk_hgql = "";
            sqljqk_bzbhg = "";
            sqljqk_ljbhg = "";
            sqljqk_btqzl = "";
            sqljqk_bzbtl = "";
            sqljqk_btqyl = "";


            mark2 = "";

            bqyql = "";
            dj = "";
            bjsqqk = "";
            sqgqkye = "";
            bqyfgqk = "";
            bqybgqk = "";
            sqgqk = "";
            lx = "";
            fiq_onesz = "";
            fiq_onesc = "";
            fiq_onebz = "";
            fiq_onebc = "";
            fiq_twosz = "";
            fiq_twosc = "";
            fiq_twobz = "";
            fiq_twobc = "";
            fiq_threesz = "";
            fiq_threesc = "";
            fiq_threebz = "";
            fiq_threebc = "";


            hdbqyql = "";
            hddj = "";
            hdbjsqqk = "";
            hdsqgqkye = "";
            hdbqyfgqk = "";
            hdbqybgqk = "";
            hdsqgqk = "";
            hdlx = "";
            hdfiq_onesz = "";
            hdfiq_onesc = "";
            hdfiq_onebz = "";
            hdfiq_onebc = "";
            hdfiq_twosz = "";
            hdfiq_twosc = "";
            hdfiq_twobz = "";
            hdfiq_twobc = "";

            qbbqyql = "";
            qbdj = "";
            qbbjsqqk = "";
            qbsqgqkye = "";
            qbbqyfgqk = "";
            qbbqybgqk = "";
            qbsqgqk = "";
            qblx = "";
            qbfiq_onesz = "";
            qbfiq_onesc = "";
            qbfiq_onebz = "";
            qbfiq_onebc = "";
            qbfiq_twosz = "";
            qbfiq_twosc = "";
            qbfiq_twobz = "";
            qbfiq_twobc = "";
        }
    }

    /// <summary>
    /// 周报列表
    /// </summary>
    public class WeekGasReportModel
    {
        /// <summary>
        /// The field names are Chinese words. Any mapping by name, such as from data columns or
        /// object keys, needs them spelled exactly as written here.
        /// </summary>
        public string ID;
        public string 公司名称;
        public string 统计人名称;
        public string 统计时间;
        public string 状态;
        public string 起始日期;
        public string 结束日期;
        public string 确认人名称;
        public string 确认时间;
        public string 备注;

        /// <summary>
        /// Every field starts as an empty string, including ID and the times, so a new header has
        /// no identity until ID is assigned.
        /// </summary>
        public WeekGasReportModel()
        {
            ID = "";
            公司名称 = "";
            统计人名称 = "";
            统计时间 = "";
            状态 = "";
            起始日期 = "";
            结束日期 = "";
            确认人名称 = "";
            确认时间 = "";
        }
    }

    /// <summary>
    /// 周报具体数据
    /// </summary>
    public class WeekGasReportDataModel
    {
        public string ID;
        public string 报表ID;
        public string 站点名称;
        public string 传感器;
        /// <summary>
        /// The four PV fields and 总计 are strings. Any arithmetic between them needs parsing, and
        /// nothing here derives 总计 from the others.
        /// </summary>
        public string 本期PV;
        public string 上期PV;
        public string 上期新表PV;
        public string 本期新表PV;
        public string 总计;
        public string 备注;

        /// <summary>
        /// All ten fields start empty. The assignments list 本期新表PV before 上期新表PV, unlike the field
        /// order, but each field is still set once.
        /// </summary>
        public WeekGasReportDataModel()
        {
            ID = "";
            报表ID = "";
            站点名称 = "";
            传感器 = "";
            本期PV = "";
            上期PV = "";
            本期新表PV = "";
            上期新表PV = "";
            总计 = "";
            备注 = "";
        }
    }
    /// <summary>
    /// 周报详细
    /// </summary>
    public class WeekGasReportDetailModel
    {
        /// <summary>
        /// Pairs one report header with its rows. Both members are created non-null, so rows can be
        /// added straight away. Nothing here checks that a row's 报表ID equals reportInfo.ID.
        /// </summary>
        public WeekGasReportModel reportInfo;
        public List<WeekGasReportDataModel> dataList;
        public WeekGasReportDetailModel()
        {
            this.reportInfo = new WeekGasReportModel();
            this.dataList = new List<WeekGasReportDataModel>();
        }
    }

    /// <summary>
    /// 导出气量数据
    /// </summary>
    public class ExportGasModel
    {
        public string Company;
        public string Station;
        public string Sensor;
        /// <summary>
        /// PT and PV are parallel: PV[i] belongs to PT[i], so both lists must be appended together.
        /// For example, PT {"a","b"} with PV {1.5f} leaves "b" without a value.
        /// </summary>
        public List<string> PT;
        public List<float> PV;

        /// <summary>
        /// Company, Station and Sensor start empty and both lists start empty but non-null, so a
        /// caller can append at once.
        /// </summary>
        public ExportGasModel()
        {
            this.Company = "";
            this.Station = "";
            this.Sensor = "";
            this.PT = new List<string>();
            this.PV = new List<float>();
        }
    }

    /// <summary>
    /// 气量校正模型
    /// </summary>
    public class GasCorrectModel
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public int ID;

        /// <summary>
        /// 站点名称
        /// </summary>
        public string Staion;

        /// <summary>
        /// 传感器名称
        /// </summary>
        public string Sensor;

        /// <summary>
        /// 当天气量
        /// </summary>
        public double TodayPV;

        /// <summary>
        /// 明天气量
        /// </summary>
        public double TomPV;

        /// <summary>
        /// 计算后的气量
        /// </summary>
        public double PV;

        /// <summary>
        /// 气量日期
        /// </summary>
        public string PT;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark;

        /// <summary>
        /// TodayPV, TomPV and PV all start at 0, so a zero PV can mean either not yet set or a real
        /// zero. Nothing in this type computes PV from TodayPV and TomPV; the caller must fill it.
        /// </summary>
        public GasCorrectModel()
        {
            ID = 0;
            Staion = "";
            Sensor = "";
            TodayPV = 0;
            TomPV = 0;
            PV = 0;
            PT = "";
            Remark = "";
        }
    }

    public class GasInfoModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int ID;

        /// <summary>
        /// 申报日期
        /// </summary>
        public string SetTime;

        /// <summary>
        /// 申报日期(起始时间)
        /// </summary>
        public string SetStartTime;

        /// <summary>
        /// 申报日期(结束时间)
        /// </summary>
        public string SetEndTime;

        /// <summary>
        /// 本周申报气量
        /// </summary>
        public float ReportGas;

        /// <summary>
        /// 公司周报气量
        /// </summary>
        public float ReportChangeGas;

        /// <summary>
        /// 公司周报气量核准
        /// </summary>
        public float ReportVerifyGas;

        /// <summary>
        /// 公司下周气量
        /// </summary>
        public float WeekPredictGas;

        /// <summary>
        /// 公司下周气量核准
        /// </summary>
        public float WeekPredictVerifyGas;

        /// <summary>
        /// 公司下月气量
        /// </summary>
        public float MonthPredictGas;

        /// <summary>
        /// 公司下月气量核准
        /// </summary>
        public float MonthPredictVerifyGas;

        /// <summary>
        /// 当周申报人
        /// </summary>
        public string ReportMan;

        /// <summary>
        /// 当周申报单位
        /// </summary>
        public string ReportDeparment;

        /// <summary>
        /// 预测申报人
        /// </summary>
        public string PredictMan;

        /// <summary>
        /// 当周申报核准人
        /// </summary>
        public string VerifyReportMan;

        /// <summary>
        /// 当周申报核准单位
        /// </summary>
        public string VerifyDepartment;

        /// <summary>
        /// 预测申报核准人
        /// </summary>
        public string VerifyPredictMan;

        /// <summary>
        /// 上周结转气量
        /// </summary>
        public float UseGas;

        /// <summary>
        /// 本周申报核准状态
        /// </summary>
        public string ReportVerifyState;

        /// <summary>
        /// 预测申报核准状态
        /// </summary>
        public string PredictVerifyState;

        /// <summary>
        /// 本周申报备注
        /// </summary>
        public string ReportRemark;

        /// <summary>
        /// 集团审批意见
        /// </summary>
        public string UpDepartRemark;

        /// <summary>
        /// 预测申报时间
        /// </summary>
        public string PredictTime;

        /// <summary>
        /// 当周申报时间
        /// </summary>
        public string ReportTime;

        /// <summary>
        /// Amounts are float and start at 0, while people, states, remarks and times are strings
        /// that start empty. Each Verify amount sits beside its declared amount, but nothing here
        /// keeps the two in step.
        /// </summary>
        public GasInfoModel()
        {
            ID = 0;
            SetTime = "";
            SetStartTime = "";
            SetEndTime = "";
            ReportGas = 0;
            ReportChangeGas = 0;
            ReportVerifyGas = 0;
            WeekPredictGas = 0;
            WeekPredictVerifyGas = 0;
            MonthPredictGas = 0;
            MonthPredictVerifyGas = 0;
            ReportMan = "";
            ReportDeparment = "";
            PredictMan = "";
            VerifyReportMan = "";
            VerifyPredictMan = "";
            VerifyDepartment = "";
            UseGas = 0;
            ReportVerifyState = "";
            PredictVerifyState = "";
            ReportRemark = "";
            UpDepartRemark = "";
            PredictTime = "";
            ReportTime = "";
        }
    }

    /// <summary>
    /// A company, station and sensor triple under an integer ID that starts at 0.
    /// </summary>
    public class GasStationModel
    {
        public int ID;
        public string Company;
        public string StationName;
        public string Sensor;

        public GasStationModel()
        {
            ID = 0;
            Company = "";
            StationName = "";
            Sensor = "";
        }
    }

    /// <summary>
    /// Date and PV are matched by index, as in ExportGasModel. Unlike ExportGasModel, this type
    /// also carries an integer ID.
    /// </summary>
    public class GasVolumeModel
    {
        public int ID;

        public string Company;

        public string Station;
        public string Sensor;
        public List<string> Date;
        public List<float> PV;

        public GasVolumeModel()
        {
            ID = 0;
            Company = "";
            Station = "";
            Sensor = "";
            Date = new List<string>();
            PV = new List<float>();
        }
    }

    #endregion

    #region 公告栏

    /// <summary>
    /// ID is a string while Sort is an int starting at 0. File holds a single string per message.
    /// </summary>
    public class PublicMessageInfoModel
    {
        public string ID;
        public string Title;
        public string Reporter;
        public string ToDepartment;
        public int Sort;
        public string Content;
        public string File;
        public string ReportTime;

        public PublicMessageInfoModel()
        {
            ID = "";
            Title = "";
            Reporter = "";
            ToDepartment = "";
            Sort = 0;
            Content = "";
            File = "";
            ReportTime = "";
        }
    }

    #endregion
}
