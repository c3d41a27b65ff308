/*
 * Exposes a WCF REST service that keeps mail templates in an XML file and sends short messages to
 * phone numbers, either given directly or looked up by user id in a configured database. Template
 * operations load the XML file fresh on every call, match templates by title, and save the whole
 * document back after a change. Sending works in stages: it resolves connection details from
 * configuration files, queries names and phones with parameterized ids, and passes the
 * comma-joined lists to MailContext. MailContext picks a MailSuper subclass by project name and
 * dispatches on its type field. The Post variants read a UTF-8 body, unescape each field, and
 * delegate to the plain methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Web;
using System.Xml;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Data.Common;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TalreLia;
using TalreLia.Code;
using System.Xml.Linq;
using System.Data;

namespace TalreLia
{
    /// <summary>
    /// Common result carrier for every operation; the constructor defaults to failure with an empty
    /// message, so any path that returns without setting IsSuccess reports failure.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            this.IsSuccess = false;
            this.Msg = "";
        }
        [DataMember(Order = 0)]
        public bool IsSuccess { get; set; }
        [DataMember(Order = 1)]
        public string Msg { get; set; }
        [DataMember(Order = 2)]
        public string sql { get; set; }
    }

    /// <summary>
    /// Adds the template list to the base result; the list starts empty, so a failed load still
    /// returns an empty list rather than null.
    /// </summary>
    public class MailTemplatesResult : Rnt
    {
        [DataMember(Order = 0)]
        public List<MailTemplate> templates;
        public MailTemplatesResult()
        {
            templates = new List<MailTemplate>();
        }
    }
    /// <summary>
    /// Title is the key used to find a template in the add, edit and delete operations.
    /// </summary>
    public class MailTemplate
    {
        public string title;
        public string content;
    }

    /// <summary>
    /// Calls may run concurrently, but no instance fields exist and each method builds its own
    /// XmlDocument, so the only state calls share is the files on disk.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple), AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class MailREST:IMailREST
    {
        /// <summary>
        /// Reads every template element at any depth in the file and copies its title and content
        /// children into the result.
        /// </summary>
        public MailTemplatesResult GetMailTemplates()
        {
            MailTemplatesResult result = new MailTemplatesResult();
            string templateFile = EnvironmentTool.ConfCenterCityInterface + @"\conf\TalreLia\MailTemplates.xml";
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(templateFile);
                XmlNodeList nodes = doc.SelectNodes("//template");

                foreach (XmlNode item in nodes)
                {
                    MailTemplate template = new MailTemplate();
                    // A template element without a title or content child makes this indexer
                    // return null and throws NullReferenceException, which the XmlException
                    // handler below does not catch.
                    template.title = item["title"].InnerText;
                    template.content = item["content"].InnerText;

                    result.templates.Add(template);
                }
            }
            catch (XmlException err)
            {
                // Keeps only the parse error text; any templates already added before the
                // exception stay in the list.
                result.Msg = err.Message;
            }

            // Set after the try block, so it is true even when an XmlException was caught; only a
            // non-empty Msg tells the two cases apart.
            result.IsSuccess = true;

            return result;
        }

        /// <summary>
        /// Dispatches on an exact, case-sensitive OperType of add, edit or delete; any other value
        /// returns a default Rnt, meaning failure with an empty message.
        /// </summary>
        public Rnt MailTemplateOper(string Title, string Content, string OperType)
        {
            Rnt result;
            string templateFile = EnvironmentTool.ConfCenterCityInterface + @"\conf\TalreLia\MailTemplates.xml";

            switch (OperType)
            {
                case "add":
                    result = AddTemplate(templateFile, Title, Content);
                    break;
                case "edit":
                    result = EditTemplate(templateFile, Title, Content);
                    break;
                case "delete":
                    result = DeleteTemplate(templateFile, Title);
                    break;
                default:
                    result = new Rnt();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Rejects a duplicate title before writing anything, so the file never gets two templates
        /// with the same exact title.
        /// </summary>
        private Rnt AddTemplate(string xmlPath, string title, string content)
        {
            Rnt result = new Rnt();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            foreach (XmlNode node in doc.SelectNodes("//template"))
            {
                // Titles are compared with ordinal string equality, so titles that differ only in
                // case or whitespace count as different.
                if (node["title"].InnerText == title)
                {
                    result.Msg = "已有同名模板，请修改名称后重试";
                    return result;
                }
            }

            // The new template goes under the first templates element; if the file has none, root
            // is null and AppendChild throws.
            XmlNode root = doc.SelectSingleNode("//templates");
            XmlElement item = doc.CreateElement("template");
            XmlElement titleNode = doc.CreateElement("title");
            XmlElement contentNode = doc.CreateElement("content");

            // InnerText escapes markup, so content containing < or & is stored as text, not parsed
            // as XML.
            titleNode.InnerText = title;
            contentNode.InnerText = content;
            item.AppendChild(titleNode);
            item.AppendChild(contentNode);
            root.AppendChild(item);
            // Rewrites the whole file, including every existing template.
            doc.Save(xmlPath);

            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// Changes only the content of the first template whose title matches, then saves at once
        /// and stops looking.
        /// </summary>
        private Rnt EditTemplate(string xmlPath, string title, string content)
        {
            Rnt result = new Rnt();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            foreach (XmlNode node in doc.SelectNodes("//template"))
            {
                if (node["title"].InnerText == title)
                {
                    node["content"].InnerText = content;
                    doc.Save(xmlPath);
                    result.IsSuccess = true;
                    break;
                }
            }
            // IsSuccess stays false only when no title matched, which produces the not-found
            // message.
            if (!result.IsSuccess)
            {
                result.Msg = "没有对应模板，请刷新页面后重试";
            }
            return result;
        }

        /// <summary>
        /// Removes the first template with a matching title from the first templates element and
        /// saves the file.
        /// </summary>
        private Rnt DeleteTemplate(string xmlPath, string title)
        {
            Rnt result = new Rnt();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            foreach (XmlNode node in doc.SelectNodes("//template"))
            {
                if (node["title"].InnerText == title)
                {
                    // RemoveChild needs the node to be a direct child of that first templates
                    // element, otherwise it throws; the break right after keeps the loop from
                    // going on over the changed document.
                    doc.SelectSingleNode("//templates").RemoveChild(node);
                    doc.Save(xmlPath);
                    result.IsSuccess = true;
                    break;
                }
            }
            if (!result.IsSuccess)
            {
                result.Msg = "没有对应模板，请刷新页面后重试";
            }
            return result;
        }

        /// <summary>
        /// 短信发送接口
        /// 运行失败情形：手机全部欠费、没有相应短信模板(※)、
        /// </summary>
        /// <param name="UserIds"></param>
        /// <param name="MailText"></param>
        /// <returns></returns>
        public Rnt SendMailToUser(string ProjectName, string UserIds, string MailText, string AuxTableName, string LayerName)
        {
            Rnt result = new Rnt();


            //确定用户号和移动电话列
            string connString = "";

            string userTable = "";
            string dbType = "";

            // If either name is missing, the connection string, table and database type come from
            // the staging-tables config by key; otherwise they come from the layer's entry in
            // AuxDataConfig.
            if (string.IsNullOrEmpty(LayerName) || string.IsNullOrEmpty(AuxTableName))
            {
                string confFile = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_WaterAnalysis\WaterAnalysisDataSourceForStagingTables.xml";
                connString = AdditionalFunction.GetInfoItem(confFile, "userInfoConnString");
                userTable = AdditionalFunction.GetInfoItem(confFile, "userInfoTableName");
                dbType = AdditionalFunction.GetInfoItem(confFile, "DATATYPE");
            }
            else
            {
                string confFile = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_AuxData\AuxDataConfig.xml";

                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(confFile);
                // Finds the first relation whose layerName matches, then the first table element
                // in it whose inner XML equals AuxTableName, and reads dbType, connString and
                // dbTable from that element's attributes.
                foreach (XmlNode layerNode in document.SelectNodes("/config/relation"))
                {
                    if (layerNode.NodeType == XmlNodeType.Element && layerNode.HasChildNodes)
                    {
                        if (LayerName == layerNode["layerName"].InnerText)
                        {
                            foreach (XmlNode auxTable in layerNode["tables"].ChildNodes)
                            {
                                if (auxTable.NodeType == XmlNodeType.Element && AuxTableName == auxTable.InnerXml)
                                {
                                    dbType = auxTable.Attributes["dbType"].InnerText;
                                    connString = auxTable.Attributes["connString"].InnerText;
                                    userTable = auxTable.Attributes["dbTable"].InnerText;
                                    break;
                                }
                            }
                            // Leaves after the first matching layer even when none of its tables
                            // matched, so the three values stay empty and the check below returns
                            // the config error.
                            break;
                        }

                    }
                }
            }
            // Any missing value stops the call here, before UserIds is used.
            if (string.IsNullOrEmpty(dbType) || string.IsNullOrEmpty(connString) || string.IsNullOrEmpty(userTable))
            {
                result.Msg = "AuxDataConfig配置有误,请检查";
                return result;
            }

            // An empty UserIds still splits into one empty element, so one placeholder with an
            // empty value is produced.
            string[] userIdsGrp = UserIds.Split(',');
            bool isOracle = dbType.ToUpper() == "ORACLE";

            // Rebuilds UserIds as placeholders, one per id: "7,9" becomes ":uid0,:uid1" for Oracle
            // and "@uid0,@uid1" for the other types.
            UserIds = "";
            for (int i = 0; i < userIdsGrp.Length; i++)
            {
                if (i != 0)
                {
                    UserIds += ",";
                }
                UserIds += (isOracle ? ":uid" : "@uid") + i;
            }

            List<string> PhoneNumbersList = new List<string>();
            List<string> UserNameList = new List<string>();

            string SqlString = "";

            try
            {
                DbConnection conn = null;
                DbCommand command = null;
                // MSSQL and SQLSERVER both use SqlClient but query different column pairs; the
                // ORACLE branch only filters out null phones, while the two SqlClient branches
                // also drop empty strings.
                switch (dbType.ToUpper())
                {
                    case "MSSQL":
                        SqlString = string.Format("select 用户名,移动电话 FROM {0} WHERE 用户号 in ({1}) and 移动电话 is not null and 移动电话 !=''", userTable, UserIds);
                        conn = new SqlConnection(connString);
                        command = new SqlCommand(SqlString, conn as SqlConnection);
                        break;
                    case "ORACLE":
                        SqlString = string.Format("select 用户名,移动电话 FROM {0} WHERE 用户号 in ({1}) and 移动电话 is not null", userTable, UserIds);
                        conn = new OracleConnection(connString);
                        command = new OracleCommand(SqlString, conn as OracleConnection);
                        break;
                    case "SQLSERVER":
                        SqlString = string.Format("select 用户编号,电话 FROM {0} WHERE 用户编号 in ({1}) and 电话 is not null and 电话 !=''", userTable, UserIds);
                        conn = new SqlConnection(connString);
                        command = new SqlCommand(SqlString, conn as SqlConnection);
                        break;
                    default:
                        result.Msg = "AuxDataConfig配置dbType错误,请检查";
                        return result;
                }

                for (int i = 0; i < userIdsGrp.Length; i++)
                {
                    DbParameter param = command.CreateParameter();
                    // Names the parameter "uid0" for Oracle and "@uid0" for SqlClient, to match
                    // the placeholders built above; every value is passed as a string.
                    param.ParameterName = (isOracle ? "uid" : "@uid") + i;
                    param.Value = userIdsGrp[i];
                    command.Parameters.Add(param);
                }

                conn.Open();
                DbDataReader dr = command.ExecuteReader();

                while (dr.Read())
                {
                    // Columns are read by position: the first is the name or user number, and the
                    // second is the phone, so both lists stay in the same row order.
                    UserNameList.Add(dr[0].ToString());
                    PhoneNumbersList.Add(dr[1].ToString());
                }
                conn.Close();
            }
            catch (SqlException e)
            {
                // Only SqlException is handled here; exceptions from the Oracle client, or from
                // the connection string itself, propagate to the caller.
                result.IsSuccess = false;
                result.Msg = e.Message;
                return result;
            }

            // A blank MailText is checked only after the query and returns the same message as
            // finding no phone numbers.
            if (PhoneNumbersList.Count == 0 || string.IsNullOrWhiteSpace(MailText))
            {
                result.Msg = "没有查询到相应电话号码,请检查数据库";
                result.IsSuccess = false;
                return result;
            }

            // Index i in both joined strings refers to the same row; MailContext throws for an
            // unknown ProjectName, and that exception is not caught here.
            MailContext mc = new MailContext(ProjectName, MailText, string.Join(",", PhoneNumbersList.ToArray()), string.Join(",", UserNameList.ToArray()));
            result = mc.Send();

            return result;
        }
        public Rnt SendMailToUserPost(Stream stream)
        {
            // Reads the whole body as UTF-8 and looks up each field by name in the parsed
            // collection.
            string data = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            NameValueCollection nameValue = Tools.FillFromString(data);

            // A missing field becomes an empty string; a present one is URI-unescaped, so "1%2C2"
            // becomes "1,2".
            string UserIds = nameValue["UserIds"] != null ? Uri.UnescapeDataString(nameValue["UserIds"].ToString()) : "";
            string MailText = nameValue["MailText"] != null ? Uri.UnescapeDataString(nameValue["MailText"].ToString()) : "";
            string ProjectName = nameValue["ProjectName"] != null ? Uri.UnescapeDataString(nameValue["ProjectName"].ToString()) : "";
            string AuxTableName = nameValue["AuxTableName"] != null ? Uri.UnescapeDataString(nameValue["AuxTableName"].ToString()) : "";
            string LayerName = nameValue["LayerName"] != null ? Uri.UnescapeDataString(nameValue["LayerName"].ToString()) : "";

            return this.SendMailToUser(ProjectName, UserIds, MailText, AuxTableName, LayerName);
        }

        /// <summary>
        /// 短信发送接口
        /// 运行失败情形：手机全部欠费等
        /// </summary>
        /// <param name="PhoneNumbers"></param>
        /// <param name="MailText"></param>
        /// <returns></returns>
        public Rnt SendMail(string ProjectName, string PhoneNumbers, string MailText)
        {
            Rnt result = new Rnt();

            // Both values must contain something other than whitespace; the phone list is not
            // split or checked for format here.
            if (string.IsNullOrWhiteSpace(PhoneNumbers) || string.IsNullOrWhiteSpace(MailText))
            {
                result.Msg = "参数无效";
                result.IsSuccess = false;
                return result;
            }

            // No user names are supplied, so senders of type 2 receive an empty name list.
            MailContext mc = new MailContext(ProjectName, MailText, PhoneNumbers);
            result = mc.Send();

            return result;
        }
        public Rnt SendMailPost(Stream stream)
        {
            string data = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            NameValueCollection nameValue = Tools.FillFromString(data);

            // Same body handling as SendMailToUserPost: missing fields become empty, present ones
            // are URI-unescaped.
            string PhoneNumbers = nameValue["PhoneNumbers"] != null ? Uri.UnescapeDataString(nameValue["PhoneNumbers"].ToString()) : "";
            string MailText = nameValue["MailText"] != null ? Uri.UnescapeDataString(nameValue["MailText"].ToString()) : "";
            string ProjectName = nameValue["ProjectName"] != null ? Uri.UnescapeDataString(nameValue["ProjectName"].ToString()) : "";

            return this.SendMail(ProjectName, PhoneNumbers, MailText);
        }

        /// <summary>
        /// 发系统公告到《客户服务系统》内
        ///运行失败情形：数据库连接str错误
        /// </summary>
        /// <param name="PhoneNumbers"></param>
        /// <param name="MailText"></param>
        /// <returns></returns>
        public Rnt phoneNotice(Stream stream)
        {
            string data = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            NameValueCollection nameValue = Tools.FillFromString(data);

            string UserIds = nameValue["UserIds"] != null ? Uri.UnescapeDataString(nameValue["UserIds"].ToString()) : "";
            // NoticeType becomes the bulletin title in the insert below.
            string NoticeType = nameValue["NoticeType"] != null ? Uri.UnescapeDataString(nameValue["NoticeType"].ToString()) : "";

            Rnt result = new Rnt();

            string confFile = EnvironmentTool.ConfCenterCityInterface + @"\conf\Peldavia_MapGISCitySvr_WaterAnalysis\WaterAnalysisDataSourceForStagingTables.xml";
            string connString = AdditionalFunction.GetInfoItem(confFile, "userInfoConnString");
            string userTable = AdditionalFunction.GetInfoItem(confFile, "userInfoTableName");

            // Always uses "@uid" placeholders, because this path only uses SqlClient whatever
            // dbType the config names.
            string[] userIdsGrp = UserIds.Split(',');

            UserIds = "";
            for (int i = 0; i < userIdsGrp.Length; i++)
            {
                if (i != 0)
                {
                    UserIds += ",";
                }
                UserIds += "@uid" + i;
            }

            // The format arguments are reversed on purpose: {1} is the table name and {0} is the
            // placeholder list.
            string sql = string.Format("select 用户号,用户名,移动电话,用户地址 from {1} where 用户号 in ({0})", UserIds, userTable);
            // Msg carries the generated query text back to the caller, whether or not the insert
            // succeeds.
            result.Msg = sql;
            DataSet userInfoDataSet = new DataSet();
            // The adapter opens and closes its own connection during Fill, so no explicit Open is
            // needed.
            SqlDataAdapter userInfoAdapter = new SqlDataAdapter(sql, connString);
            for (int i = 0; i < userIdsGrp.Length; i++)
            {
                userInfoAdapter.SelectCommand.Parameters.AddWithValue("@uid" + i, userIdsGrp[i]);
            }
            userInfoAdapter.Fill(userInfoDataSet);
            DataTable userInfo = userInfoDataSet.Tables[0];


            // A second config file supplies the connection string for the database where the
            // bulletin is written.
            confFile = EnvironmentTool.ConfCenterCityInterface + @"\conf\TalreLia\SYGS.xml";
            connString = AdditionalFunction.GetInfoItem(confFile, "ConnectionString2");//客户服务系统的connString
            List<string> infoGrp = new List<string>();
            foreach (DataRow item in userInfo.Rows)
            {
                // Each user row becomes "id,name,phone,address"; a user id with no matching row
                // adds nothing.
                infoGrp.Add(item["用户号"].ToString() + "," + item["用户名"].ToString() + "," + item["移动电话"].ToString() + "," + item["用户地址"].ToString());
            }

            sql = "insert into bd_bulletin(TITLE,CONTENT,CREATORID,CREATEDATE,BULLETINTYPE) values(@title,@content,1,@createDate,'GIS')";
            using (SqlConnection sqlConn = new SqlConnection(connString))
            {
                sqlConn.Open();
                SqlCommand sqlCmd = new SqlCommand(sql, sqlConn);
                sqlCmd.Parameters.AddWithValue("@title", NoticeType);
                // Rows are joined with ";</br>", so two users give "1,A,p1,X;</br>2,B,p2,Y" as the
                // bulletin body.
                sqlCmd.Parameters.AddWithValue("@content", string.Join(";</br>", infoGrp.ToArray()));
                // The creation time is sent as a local-time string, not a DateTime value.
                sqlCmd.Parameters.AddWithValue("@createDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // Success needs at least one inserted row; CREATORID is fixed at 1 and
                // BULLETINTYPE at 'GIS'.
                if (sqlCmd.ExecuteNonQuery() > 0)
                {
                    result.IsSuccess = true;
                }
                sqlConn.Close();
            }
            return result;
        }
    }
    public class AdditionalFunction
    {
        /// <summary>
        /// 从配置文件读取指定字符串 （由于最老的一批工程的配置文件采用DataConfigDataS+Key的形式,无法使用通用函数来读取）
        /// </summary>
        /// <param name="FilePath">配置文件(XML)路径</param>
        /// <param name="Key">键名</param>
        /// <returns></returns>
        public static string GetInfoItem(string FilePath, string Key)
        {

            // Null or empty arguments return an empty string without touching the file.
            if (string.IsNullOrEmpty(FilePath) || string.IsNullOrEmpty(Key))
            {
                return string.Empty;
            }

            XDocument xdoc = XDocument.Load(FilePath);
            string rValue = "";
            // Looks only at direct children of the root element that have the exact name Key, and
            // returns the text of the first one, or an empty string if none exists.
            foreach (XElement i in xdoc.Root.Elements(Key))
            {
                if (i.Name.LocalName != Key) { continue; }
                rValue = i.Value;
                break;
            }

            return rValue;
        }
    }

    /// <summary>
    /// 短信发送策略类上下文
    /// </summary>
    public class MailContext
    {

        /// <summary>
        /// The sending strategy chosen by project name; Send uses its type field to decide which of
        /// its two methods to call.
        /// </summary>
        private MailSuper ms;
        private string content;
        private string phoneNumbers;
        private string userNames;
        /// <summary>
        /// 构造函数
        /// 运行失败情形：无相应的配置类；
        /// </summary>
        /// <param name="ProjectName">程序名</param>
        /// <param name="MailContent">短信内容</param>
        /// <param name="PhoneNumbers">逗号隔开的电话号码</param>
        public MailContext(string ProjectName, string MailContent, string PhoneNumbers,string UserNames="")
        {
            // Project names are matched exactly and are case-sensitive; type 1 sends phones only,
            // and type 2 also passes user names.
            switch (ProjectName)
            {
                case "SOLDANIA":
                    ms = new MailForSOLDANIA(); ms.type = 1;
                    break;
                case "NORTARIX":
                    ms = new MailForNORTARIX(); ms.type = 1;
                    break;
                case "SYGS":
                    ms = new MailForSYGS(); ms.type = 2;
                    break;
                case "SZGS":
                    ms = new MailForSZGS(); ms.type = 2;
                    break;
                case "EVLENOR":
                    ms = new MailForEVLENOR(); ms.type = 1;
                    break;
                case "YCGS":
                    ms = new MailForYCGS(); ms.type = 1;
                    break;
                case "BELLELOR":
                    ms = new MailForBELLELOR(); ms.type = 1;
                    break;
                default:
                    // Throws a plain Exception, so callers that build a context with an unknown
                    // project fail with this message.
                    throw new Exception("没有" + ProjectName + "对应的短信接口,请检查;");
            }
            content = MailContent;
            phoneNumbers = PhoneNumbers;
            this.userNames = UserNames;
        }
        /// <summary>
        /// 发送短信
        /// </summary>
        /// <returns></returns>
        public Rnt Send()
        {
            // Any type value other than 1 or 2 returns a default Rnt, meaning failure with an
            // empty message.
            switch (ms.type)
            {
                case 1:
                    return ms.SendMail(content, phoneNumbers);
                case 2:
                    return ms.SendMailWithUserName(content, phoneNumbers, userNames);
                default:
                    return new Rnt();
            }
        }
    }

    /// <summary>
    /// 发送短信类父类(抽象类)
    /// 所有发送短信继承此类
    /// </summary>
    public abstract class MailSuper
    {
        /// <summary>
        /// Set by MailContext right after construction, then read by Send to pick the sending
        /// method.
        /// </summary>
        public int type;

        /// <summary>
        /// Takes the message text and a comma-separated phone list, and reports the outcome as an
        /// Rnt.
        /// </summary>
        public abstract Rnt SendMail(string MailContent, string PhoneNumbers);
        /// <summary>
        /// Also receives comma-separated user names, in the same order as the phone numbers.
        /// </summary>
        public abstract Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames);


    }
}
