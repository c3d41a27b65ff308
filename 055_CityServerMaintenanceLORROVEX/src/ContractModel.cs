/*
 * Plain data holder of fifteen string fields, all set to empty string by the constructor; each
 * review field such as 分中心审核 has a matching time field beside it.
 */
namespace CityServer.Maintenance.LORROVEX
{
    //申请超审
    public class ContractModel
    {
        public string 工单编号;
        public string 申请号;
        public string 受理号;
        public string 工程类型;
        public string 工程名称;
        public string 工程地址;
        /// <summary>
        /// 签订合同工程款 is kept as text here, while PayRecordInfo stores a field of the same name as a
        /// double, so copying between them needs a parse.
        /// </summary>
        public string 签订合同工程款;
        public string 分中心审核;
        public string 分中心审核时间;
        public string 客服部审核;
        public string 客服部审核时间;
        public string 中型合同审核;
        public string 中型合同审核时间;
        public string 大型合同审核;
        public string 大型合同审核时间;
        public ContractModel()
        {
            工单编号 = "";
            申请号 = "";
            受理号 = "";
            工程类型 = "";
            工程名称 = "";
            工程地址 = "";
            签订合同工程款="";
            分中心审核 = "";
            分中心审核时间 = "";
            客服部审核 = "";
            客服部审核时间 = "";
            中型合同审核 = "";
            中型合同审核时间 = "";
            大型合同审核 = "";
            大型合同审核时间 = "";
        }
    }
}
