/*
 * Defines the WCF REST contract for text messaging: reading templates, changing templates, and
 * three ways of sending. The first two send styles each have a GET, which binds query-string
 * parameters, and a POST at the same path, which receives the raw request body as a Stream.
 * CityOperationInterceptor tags template reads as Read and every send as Editor. All operations
 * except the template read return Rnt.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace TalreLia
{
    [ServiceContract]
    public interface IMailREST
    {
        #region 读取邮件和短信模版

        /// <summary>
        /// Without a UriTemplate, WCF serves this operation at a path equal to the method name.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Read)]
        MailTemplatesResult GetMailTemplates();
        #endregion
        #region 邮件和短信模版操作
        /// <summary>
        /// With no UriTemplate, Title, Content and OperType are bound from query-string keys of the
        /// same names.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Read)]
        Rnt MailTemplateOper(string Title, string Content, string OperType);
        #endregion
        #region 发送方式1
        /// <summary>
        /// Each {placeholder} must match a parameter name. The values arrive as URL-decoded
        /// strings.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SendMailToUser?ProjectName={ProjectName}&UserIds={UserIds}&MailText={MailText}&AuxTableName={AuxTableName}&LayerName={LayerName}")]
        [CityOperationInterceptor(InterceptionType.Editor)]
        Rnt SendMailToUser(string ProjectName, string UserIds, string MailText,string AuxTableName, string LayerName);


        /// <summary>
        /// This shares the path "SendMailToUser" with the GET. WCF tells them apart by HTTP method,
        /// and the implementation parses the body stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "SendMailToUser")]
        [CityOperationInterceptor(InterceptionType.Editor)]
        Rnt SendMailToUserPost(Stream stream);
        #endregion
        #region 发送方式2

        /// <summary>
        /// This variant takes phone numbers directly instead of user IDs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SendMail?ProjectName={ProjectName}&PhoneNumbers={PhoneNumbers}&MailText={MailText}")]
        [CityOperationInterceptor(InterceptionType.Editor)]
        Rnt SendMail(string ProjectName, string PhoneNumbers, string MailText);


        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "SendMail")]
        [CityOperationInterceptor(InterceptionType.Editor)]
        Rnt SendMailPost(Stream stream);

        #endregion
        #region 发送方式3
        /// <summary>
        /// This operation is POST-only and has no GET counterpart.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "phoneNotice")]
        [CityOperationInterceptor(InterceptionType.Editor)]
        Rnt phoneNotice(Stream stream);
        #endregion
    }
}
