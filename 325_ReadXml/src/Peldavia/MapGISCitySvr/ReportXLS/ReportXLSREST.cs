/*
 * A WCF REST endpoint for reports: it lists available reports, builds report results and converts
 * HTML to Excel. Each operation passes its arguments to a helper inherited from ReportXLSService.
 * Because of ConcurrencyMode.Multiple, one service instance may handle several calls at the same
 * time, and ASP.NET compatibility mode is allowed but not required.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Data.OracleClient;
using System.IO.Compression;

using HTML2EXCEL;
using HTML2EXCEL.Meta;
using Peldavia.MapGISCitySvr.Lawer.Base;
using ReadXml;

namespace Peldavia.MapGISCitySvr.ReportXLS
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ReportXLSREST : ReportXLSService, IReportXLSREST
    {
        #region 报表配置信息（随着市局发生变化的场景展示）

        /// <summary>
        /// url路径查询：获取可用的报表列表
        /// </summary>
        /// <param name="tagName">标签搜索：具体场景</param>
        /// <param name="value">复杂查询值</param>
        /// <returns>报表列表</returns>
        public List<ReportCenterInfo> GetValidReportList(string tagName, string value)
        {
            // tagName and value are passed on unchanged; filtering is done by the inherited
            // helper.
            return _GetValidReportList(tagName, value);
        }

        /// <summary>
        /// url路径查询：生成报表结果
        /// </summary>
        /// <param name="reportIndex">报表序号</param>
        /// <param name="keys">CombineKeyValues键</param>
        /// <param name="values">CombineKeyValues值</param>
        /// <param name="forceGenXls">强制生成打印文件</param>
        /// <returns>报表结果</returns>
        public ReportResult GetExcelFile(int reportIndex, string keys, string values, bool forceGenXls)
        {
            // Same path as the form-posted variant below, with the arguments taken directly from
            // the URL.
            return _GetExcelFile(reportIndex, keys, values, forceGenXls);
        }

        /// <summary>
        /// stream参数：以表单数据提交，内容与url参数同理
        /// </summary>
        /// <param name="stream">表单数据流</param>
        /// <returns>报表结果</returns>
        public ReportResult BindUserToEquipPost(Stream stream)
        {
            // The request body is read as UTF-8 text and parsed into form fields by
            // Tools.FillFromString.
            StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
            string data = streamReader.ReadToEnd();
            var formDict = Tools.FillFromString(data);

            // Each field is URL-unescaped before conversion. A null entry falls back to −1, "", ""
            // or false. A value that is not a number or boolean makes Convert throw.
            int reportIndex = formDict["reportIndex"] != null ? Convert.ToInt32(Uri.UnescapeDataString(formDict["reportIndex"].ToString())) : -1;
            string keys = formDict["keys"] != null ? Uri.UnescapeDataString(formDict["keys"].ToString()) : "";
            string values = formDict["values"] != null ? Uri.UnescapeDataString(formDict["values"].ToString()) : "";
            bool forceGenXls = formDict["forceGenXls"] != null ? Convert.ToBoolean(Uri.UnescapeDataString(formDict["forceGenXls"].ToString())) : false;

            return _GetExcelFile(reportIndex, keys, values, forceGenXls);
        }

        /// <summary>
        /// html转化为excel服务接口
        /// </summary>
        /// <param name="stream">包含路径信息</param>
        /// <returns>excel文件路径信息</returns>
        public ExcelPath TransHTML2Excel(Stream stream)
        {
            // The whole request stream is handed to the inherited helper, which builds the
            // ExcelPath reply.
            return _TransHTML2Excel(stream);
        }
        #endregion 报表配置信息（随着市局发生变化的场景展示）
    }
}
