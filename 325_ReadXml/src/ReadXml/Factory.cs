/*
 * Reads a report-definition XML document held in static state and turns one report entry into
 * executed queries and a merged DataSet. loadXml must run first: it fills the shared XmlDocument
 * and, in the two-argument form, the request info whose reportIndex selects the report. Inlet
 * builds databases and recordsets from DBConns and reads argument definitions from Page/Args. It
 * overlays the request's values, attaches them to recordsets through Maps, runs every database and
 * copies all result tables into one DataSet. GetJson instead lists the reports whose Condition
 * children match tag values the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Resource.CommonClass;

namespace ReadXml
{
    public class Factory
    {
        public static string filePath;
        /// <summary>
        /// Shared by every static method, so all of them read whichever document the most recent
        /// loadXml call loaded.
        /// </summary>
        public static XmlDocument xd=new XmlDocument();
        /// <summary>
        /// Request info: reportIndex selects the child of the root element used by Inlet,
        /// CreateParameter, getTemplate, getXlsName and getAdditionalContentFileName, and
        /// rcReceiveArgs supplies the values merged in CombineParameter.
        /// </summary>
        public static ReportCenterReceiveInfo  info = new ReportCenterReceiveInfo();
        /// <summary>
        /// 加载xml
        /// </summary>
        /// <param name="filePath">xml路径</param>
        public  static void loadXml(string filePath)
        {
            // A null XmlResolver keeps Load from resolving external entities or DTDs.
            xd.XmlResolver = null;
            xd.Load(filePath);
        }
        public static void loadXml(string filePath,ReportCenterReceiveInfo _info)
        {
            xd.XmlResolver = null;
            xd.Load(filePath);
            // Replaces the shared info, so later report lookups use this request's index and
            // argument values.
            info = _info;
        }
        /// <summary>
        /// 获得DsList
        /// </summary>
        /// <returns></returns>
        public static DsList GetDsList(int ReportId)
        {
            XmlNode rootNode = xd.DocumentElement;
            // ReportId is a zero-based position among the root's child nodes, and comment nodes
            // count too; it is not an id attribute. The selected child must contain a DBConns
            // element, or the cast result is null and the next line throws.
            XmlElement ele = (XmlElement)rootNode.ChildNodes[ReportId]["DBConns"];
            XmlNodeList nodelist = ele.ChildNodes;
            DsList dslist = new DsList();
            // Each DBConns child describes one connection with DBType, DBName, UserID, Password
            // and DBIP elements, plus a List of recordset definitions.
            foreach (XmlNode node in nodelist)
            {
                DataBase db = DataBaseFactory(node["DBType"].InnerText, node["DBName"].InnerText, node["UserID"].InnerText, node["Password"].InnerText, node["DBIP"].InnerText);
                // An unrecognised DBType makes DataBaseFactory return null, and the whole list is
                // abandoned rather than that one connection being skipped.
                if (db == null )
                {
                    return null;
                }
                foreach (XmlNode node1 in node["List"].ChildNodes)
                {
                    // Each List child supplies Name (the result table name), Id (matched against
                    // Maps/TransId), Type ("exp" for inline SQL, anything else for a stored
                    // procedure) and Sentence.
                    Recordset rs = new Recordset(node1["Name"].InnerText, node1["Id"].InnerText, node1["Type"].InnerText, node1["Sentence"].InnerText);
                    db.ListTable.Add(rs);
                }
                dslist.DataList.Add(db);
            }
            return dslist;
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        public static DsList GetParameter(DsList dsList,int ReportId,Dictionary<string, Parameter> paraDict)
        {
            XmlNode rootNode = xd.DocumentElement;
            // Each Maps child links a TransId (a recordset Id) to an ArgId (a parameter Id), so
            // one argument can feed several recordsets and a recordset can receive several
            // arguments.
            XmlNodeList nodelist = rootNode.ChildNodes[ReportId]["Maps"].ChildNodes;
            foreach (XmlNode node in nodelist)
            {
                foreach (DataBase db in dsList.DataList)
                {
                    foreach (Recordset rs in db.ListTable)
                    {
                        // Every recordset in every database is checked, so all recordsets that
                        // share an Id receive the argument.
                        if (rs.Id == node["TransId"].InnerText)
                        {
                            // The same Parameter object is shared by every recordset mapped to it.
                            // Add throws if one ArgId is mapped twice to the same recordset, and
                            // the indexer throws KeyNotFoundException when ArgId is not among the
                            // report's Args.
                            rs.paradict.Add(node["ArgId"].InnerText, paraDict[node["ArgId"].InnerText]);
                        }
                    }
                }
            }
            return dsList;
        }
        /// <summary>
        /// 合并参数
        /// </summary>
        /// <param name="paraDict"></param>
        /// <returns></returns>
        private static Dictionary<string, Parameter> CombineParameter(Dictionary<string ,Parameter> paraDict)
        {
            // For every received argument whose id equals a defined parameter Id, the received
            // value overwrites Value. For example, a received {id "a", value "5"} sets
            // paraDict["a"].Value to "5". Received ids with no match are ignored, and parameters
            // with no match keep a null Value, so Recordset.Query uses DefaultValue for them.
            foreach (var rec in info.rcReceiveArgs)
            {
                foreach (string key in paraDict.Keys)
                {
                    if (rec.id == key)
                    {
                        // Only the Parameter object changes, not the dictionary's keys, so
                        // enumerating Keys during this assignment stays valid.
                        paraDict[key].Value = rec.value;
                    }
                }
            }
            return paraDict;
        }
        
        /// <summary>
        /// 从xml中读取参数
        /// </summary>
        /// <returns></returns>
        private static Dictionary<String, Parameter> CreateParameter()
        {
            XmlNode rootNode = xd.DocumentElement;
            // The report comes from info.reportIndex rather than a parameter, so the two-argument
            // loadXml must have run.
            XmlNode reportNode = rootNode.ChildNodes[info.reportIndex];
            Dictionary<String, Parameter> parslist = new Dictionary<string, Parameter>();
            foreach (XmlNode node in reportNode["Page"]["Args"].ChildNodes)
            {
                Parameter pars = new Parameter();
                pars.Id = node["Id"].InnerText;
                pars.Name = node["Name"].InnerText;
                pars.DefaultValue = node["DefaultValue"].InnerText;
                // The Type text is compared case-insensitively; any other text leaves Type at the
                // enum's default value.
                switch (node["Type"].InnerText.ToLower())
                {
                    case "select":
                        pars.Type = ReportCenterArgType.Select;
                        break;
                    case "int":
                        pars.Type = ReportCenterArgType.Int;
                        break;
                    case "float":
                        pars.Type = ReportCenterArgType.Float;
                        break;
                    case "date":
                        pars.Type = ReportCenterArgType.Date;
                        break;
                    case "string":
                        pars.Type = ReportCenterArgType.String;
                        break;
                    default:
                        break;
                }
                // Add throws ArgumentException if two Args share an Id.
                parslist.Add(pars.Id, pars);
            }
            return parslist;
        }

        /// <summary>
        ///职责：对所有的存储过程执行并返回DataSet
        /// </summary>
        public static DsList GetResult(DsList dsList)
        {
            // Databases run one after another in XML order; there is no catch, so the first
            // exception propagates and stops the rest.
            foreach (DataBase db in dsList.DataList)
            {
                db.Exec();
            }
            return dsList;
        }

        /// <summary>
        /// 报表结果输出
        /// </summary>
        /// <returns></returns>
        public static string getTemplate()
        {
            XmlNode rootNode = xd.DocumentElement;
            XmlNode reportNode = rootNode.ChildNodes[info.reportIndex];
            string str = reportNode["Template"].InnerText;
            return str;
        }
        public static string getXlsName()
        {
            XmlNode rootNode = xd.DocumentElement;
            XmlNode reportNode = rootNode.ChildNodes[info.reportIndex];
            string name = reportNode["Page"]["ReportName"].InnerText;
            return name;
        }
        public static string getAdditionalContentFileName()
        {
            XmlNode rootNode = xd.DocumentElement;
            XmlNode reportNode = rootNode.ChildNodes[info.reportIndex];
            // AdditionalFile is optional, and a missing element returns null instead of throwing;
            // Page itself must exist.
            XmlElement AdditionalContentFileName = (XmlElement)reportNode["Page"]["AdditionalFile"];
            if (AdditionalContentFileName != null)
            {
                return AdditionalContentFileName.InnerText;
            }
            return null;
        }
       public static DataSet Inlet()
       {
           // The order matters: recordsets must exist before GetParameter attaches arguments, and
           // CombineParameter must fill values before GetResult runs the queries.
           DsList dsList = Factory.GetDsList(info.reportIndex);
           Dictionary<string, Parameter> dic= CreateParameter();
           Dictionary<String, Parameter> d = CombineParameter(dic);
           DsList list = GetParameter(dsList, info.reportIndex, d);
           DsList list1 = Factory.GetResult(list);
           DataSet ds = new DataSet();
            foreach(DataBase db in list1.DataList)
            {
                foreach (Recordset re in db.ListTable)
                {
                    foreach (DataTable dt in re.Ds.Tables)
                    {
                        // Copy is needed because a DataTable can belong to only one DataSet, and
                        // the recordset's own DataSet still owns the original. Tables from
                        // different recordsets need distinct names, since adding a duplicate table
                        // name throws.
                        ds.Tables.Add(dt.Copy());
                    }
                }
            }
            return ds;
       }
       /// <summary>
       /// 获得DataBase工场
       /// </summary>
       /// <returns>DataBase</returns>
       private static DataBase DataBaseFactory(string type, string DataBaseName, string UserId, string PassWord, string ip)
       {
           DataBase db = null;
           // Matching is exact and case-sensitive, so only "MSSQL" and "Oracle" produce a
           // database. The Oracle variant takes no ip because its Data Source is the DBName.
           switch (type)
           {
               case "MSSQL":
                   db = new SqlDataBase(type, DataBaseName, UserId, PassWord, ip);
                   break;
               case "Oracle":
                   db = new OracleDataBase(type, DataBaseName, UserId, PassWord);
                   break;
           }
           return db;
       }
       /// <summary>
       /// 获取json
       /// </summary>
       /// <param name="tagName"></param>
       /// <param name="value"></param>
       /// <returns></returns>
       public static List<ReportCenterInfo> GetJson(string tagName,string value)
       {
           //创建tagName与value之间的对应关系
           string[] tagNames = tagName.Split(',');
           string[] Values = value.Split(',');
           bool IsShow;
           //传入的条件
           Dictionary<string, string> DictCenter = new Dictionary<string, string>();
           // Values are paired with tag names by position. An empty tagName gives no conditions,
           // so every report that has a Condition element is listed. With fewer values than tags,
           // the remaining tags map to empty strings: tagName "a,b,c" and value "1" give a="1",
           // b="", c="". With more values than tags, no conditions are recorded.
           if (tagName.Length > 0)
           {
               if (Values.Length <= tagNames.Length)
               {
                   for (int i = 0; i < tagNames.Length; i++)
                   {
                       // Add throws if tagName repeats a name.
                       DictCenter.Add(tagNames[i], (i > Values.Length - 1) ? "" : Values[i]);
                   }
               }
               else
               {
                   IsShow = true;
               }
           }
           else
           {
               IsShow = true;
           }

           XmlNode rootNode = xd.DocumentElement;
           int i1=0;
           List<ReportCenterInfo> list = new List<ReportCenterInfo>();
           foreach (XmlNode node in rootNode.ChildNodes)
           {
               // Each report starts visible and is hidden only by a condition mismatch or a
               // missing Condition element.
               IsShow = true;
               ReportCenterInfo re = new ReportCenterInfo();
               #region 添加Condition条件
               if (node["Condition"] != null)
               {
                   foreach (XmlNode Conditionnode in node["Condition"].ChildNodes)
                   {
                       //如果条件不满足
                       foreach (string key in DictCenter.Keys)
                       {
                           // A report is hidden when a Condition child has the same element name
                           // as a supplied tag but different text. Supplied a="1" hides a report
                           // with <a>2</a> but shows one with <a>1</a> or with only <b>2</b>.
                           if ((key == Conditionnode.Name) && (DictCenter[key] != Conditionnode.InnerText))
                           {
                               IsShow = false;
                           }
                       }

                       //原则上是将条件中配置的都添加到ReportCenterInfo中，IsShow的判断只控制是否报表数据添加到list
                       re.Condition.Add(new ReportCondition(Conditionnode.Name, Conditionnode.InnerText));
                   }
               }
               else
               {
                   IsShow = false;
               }
               #endregion

               if (IsShow == true)
               {
                   // i1 counts only listed reports, so this id is the report's position in the
                   // returned list.
                   re.reportIndex = i1.ToString();
                   re.Name = node["Page"]["ReportName"].InnerText;
                   re.Desc = node["Page"]["ReportDesc"].InnerText;
                   foreach (XmlNode node1 in node["Page"]["Args"].ChildNodes)
                   {
                       ReportCenterArg reportargs = new ReportCenterArg();
                       reportargs.id = node1["Id"].InnerText;
                       reportargs.name = node1["Name"].InnerText;
                       reportargs.desc = node1["Desc"].InnerText;
                       reportargs.defaultValue = node1["DefaultValue"].InnerText;
                       // The type mapping is the same as in CreateParameter; unknown text leaves
                       // the enum's default value.
                       switch (node1["Type"].InnerText.ToLower())
                       {
                           case "select":
                               reportargs.rcArgType = ReportCenterArgType.Select;
                               break;
                           case "int":
                               reportargs.rcArgType = ReportCenterArgType.Int;
                               break;
                           case "float":
                               reportargs.rcArgType = ReportCenterArgType.Float;
                               break;
                           case "date":
                               reportargs.rcArgType = ReportCenterArgType.Date;
                               break;
                           case "string":
                               reportargs.rcArgType = ReportCenterArgType.String;
                               break;
                           default:
                               break;
                       }
                       // Only Select arguments read Options, and each Text/Value child becomes a
                       // display/value pair; a Select argument without an Options element throws
                       // NullReferenceException.
                       if (reportargs.rcArgType == ReportCenterArgType.Select)
                       {
                           foreach (XmlNode node2 in node1["Options"].ChildNodes)
                           {
                               ReportCenterArgInfoDataItem item = new ReportCenterArgInfoDataItem();
                               item.displayString = node2["Text"].InnerText;
                               item.retValue = node2["Value"].InnerText;
                               reportargs.reportCenterArgInfoData.Add(item);
                           }
                       }
                       re.SQLArgs.Add(reportargs);
                   }
                   list.Add(re);
                   i1++;
               }
           }
           return list;
       }
    }
}
