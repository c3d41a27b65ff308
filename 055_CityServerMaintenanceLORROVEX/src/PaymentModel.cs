/*
 * Money and meter record shapes for payment notices. PayRecordInfo gathers totals for one project
 * and owns a list of PaymentDetail entries, which starts empty. PaymentDetailInfo and
 * PaymentDetail carry many of the same fields, so values copied between them must be matched by
 * name. Every amount is a double defaulting to 0, and most strings default to empty.
 */
using System.Collections.Generic;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 付费通知
    /// </summary>
    public class PaymentDetailInfo
    {
        public int ID;
        public string 工单编号;
        public string 受理号;
        public string 建议性质;
        public string 工程类型;
        public string 工程名称;
        public string 工程地址;
        public string 付费编号;
        public double 项目工程款;
        /// <summary>
        /// 勘查设计费 and the later 勘察设计费 are two separate fields whose names differ by one character;
        /// the constructor sets both to 0 and nothing here keeps them equal.
        /// </summary>
        public double 勘查设计费;
        public double 管道建设工程款;
        /// <summary>
        /// 总计 is stored rather than summed: 项目工程款 100, 勘查设计费 20 and 管道建设工程款 30 still leave 总计 at 0
        /// until assigned.
        /// </summary>
        public double 总计;
        public string 付费截止日期;
        public string 通知日期;
        /// <summary>
        /// 付费说明 is the only string the constructor here leaves unset, so it starts as null rather
        /// than empty.
        /// </summary>
        public string 付费说明;
        public string 付费时间;
        public string 付费状态;
        public string 操作人;
        public string 操作时间;

        public double 勘察设计费;

        public string 设计人姓名;

        public PaymentDetailInfo()
        {
            ID = 0;
            工单编号 = "";
            受理号 = "";
            建议性质 = "";
            工程类型 = "";
            工程名称 = "";
            工程地址 = "";
            付费编号 = "";
            项目工程款 = 0;
            勘查设计费 = 0;
            管道建设工程款 = 0;
            总计 = 0;
            付费截止日期 = "";
            通知日期 = "";
            付费时间 = "";
            付费状态 = "";
            操作人 = "";
            操作时间 = "";

            勘察设计费 = 0.0;

            设计人姓名 = "";
        }
    }
    public class PayRecordInfo
    {
        public string 工程名称;
        public string 客户名称;
        /// <summary>
        /// The 应收, 合同, 已收, 未收 and 剩余 amounts are independent fields; for example 已收 60 with 合同 100
        /// does not set 未收 to 40 by itself.
        /// </summary>
        public double 应收工程款;
        public double 合同工程款;
        public double 已收总金额;
        public double 未收总金额;
        public double 剩余总金额;
        public double 签订合同工程款;
        public List<PaymentDetail> 付费记录;
        public PayRecordInfo()
        {
            签订合同工程款 = 0.0;
            合同工程款 = 0;
            应收工程款 = 0;
            已收总金额 = 0;
            未收总金额 = 0;
            剩余总金额 = 0;
            工程名称 = "";
            客户名称 = "";
            付费记录 = new List<PaymentDetail>();
        }
    }
    public class PaymentDetail
    {
        public int ID;
        public string 工单编号;
        public string 付费编号;
        public double 项目工程款;
        public double 勘查设计费;
        public double 管道建设工程款;
        public double 总计;
        public string 付费截止日期;
        public string 通知日期;
        public string 付费说明;
        public string 付费时间;
        public string 付费状态;
        public string 操作人;
        public string 操作时间;
        /// <summary>
        /// 操作类型 defaults to 1, not 0, so a new entry already carries that type unless the caller
        /// changes it.
        /// </summary>
        public int 操作类型;
        public PaymentDetail()
        {
            ID = 0;
            工单编号 = "";
            付费编号 = "";
            项目工程款 = 0;
            勘查设计费 = 0;
            管道建设工程款 = 0;
            总计 = 0;
            付费截止日期 = "";
            通知日期 = "";
            付费说明 = "";
            付费时间 = "";
            付费状态 = "";
            操作人 = "";
            操作时间 = "";
            操作类型 = 1;
        }
    }
    /// <summary>
    /// 用户水表流程相关信息
    /// </summary>
    public class CustomerWatermeterDetailInfo
    {
        public int ID;
        public string 工单编号;
        public string 分中心;
        public string 站点;
        public string 表务类型;
        public string 客户号;
        public string 客户地址;
        public string 开账分类;
        public string 客户名称;
        public string 手机号码;
        public string 简号;
        public string 水表类型;
        public string 表径;
        public string 水表集号;
        public string 发票号码;
        public string 付款状态;
        public string 身份证号;
        public string 开户银行;
        public string 银行户名;
        public string 银行账号;
        public int 楼层;
        public double 标准工程款;
        public double 增加其他费用;
        public double 勘察设计费;
        public double 批减;
        /// <summary>
        /// 合计 and 总金额 are separate doubles, and neither is derived here from 标准工程款, 增加其他费用, 勘察设计费
        /// or 批减.
        /// </summary>
        public double 合计;
        public string 备注;
        //新增水表相关的信息
        public string 条形码;
        public string 钢印号;
        public double 水表度数;

        public string 挂接人;
        public string 挂接时间;
        public string 原表条形码;
        public string 原表钢印号;
        public double 原表底数;

        /// <summary>
        /// These flags are strings that start empty, so an unset flag reads as empty rather than as
        /// any yes or no value.
        /// </summary>
        public string 是否立即供水;
        public string 是否挂接;
        public string 是否签字;
        public string 是否验收;
        public string 册本号;

        /// <summary>
        /// IsConfirm and IsEnsure are ints rather than bools and both start at 0.
        /// </summary>
        public int IsConfirm;
        public int IsEnsure;

        /// <summary>
        /// Map coordinates are held as strings and start empty, so numeric use requires parsing.
        /// </summary>
        public string GISX;
        public string GISY;
        //总金额
        public double 总金额;

        public CustomerWatermeterDetailInfo()
        {
            ID = 0;
            工单编号 = "";
            分中心 = "";
            站点 = "";
            表务类型 = "";
            客户号 = "";
            开账分类 = "";
            客户名称 = "";
            客户地址 = "";
            手机号码 = "";
            简号 = "";
            水表类型 = "";
            表径 = "";
            水表集号 = "";
            发票号码 = "";
            付款状态 = "";
            身份证号 = "";
            开户银行 = "";
            银行户名 = "";
            银行账号 = "";
            楼层 = 0;
            标准工程款 = 0;
            增加其他费用 = 0;
            勘察设计费 = 0;
            批减 = 0;
            合计 = 0;
            备注 = "";
            条形码 = "";
            钢印号 = "";
            水表度数 = 0;
            挂接人 = "";
            挂接时间 = "";
            原表条形码 = "";
            原表钢印号 = "";
            原表底数 = 0;

            是否立即供水 = "";
            是否挂接 = "";
            是否签字 = "";
            是否验收 = "";
            册本号 = "";
            GISX = "";
            GISY = "";

            IsConfirm = 0;
            IsEnsure = 0;
            总金额 = 0.0;
        }
    }
}
