/*
 * Keeps a per-server store of exchanged messages in XML files, saves and loads drawing schemes in
 * a DYNAMICPAINTING table on SQL Server or Oracle, and passes project-management requests on to
 * ProjectManagerTool. The message store is a root file, {directory}{ServerName}_infoex.xml, whose
 * "sum" attribute counts the extra page files _infoex_1.xml to _infoex_{sum}.xml. Add writes to
 * the newest page and starts a new page once that page grows past about a megabyte. Modify, delete
 * and query first check the root and every page against InfoexchangeTemp.xsd, then walk the root
 * and the pages in order. An entry is identified by its exact sender, datetime text and geometry
 * string. Problems with the message files surface as FaultException, while the database methods
 * return their errors inside the result objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Peldavia.MapGISCitySvr.InfoExchange;
using System.ServiceModel;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using static Peldavia.MapGISCitySvr.Lawer.Base.Tools;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Xml.Serialization;
namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// The class declares no instance fields, so each call depends only on its arguments and on the
    /// files or database it touches.
    /// </summary>
    public class InfoExchange : IInfoExchangeFactory,IServiceFactory, ICloneable
    {
        #region 接口方法实现
        /// <summary>
        /// 实现接口获取负载码的方法
        /// </summary>
        /// <returns></returns>
        public string _GetLoadCode()
        {
            // Returns a fixed load code, so every caller of this interface method receives the
            // same value.
            return "CityGISServerK9";
        }
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, and since the class has no fields the clone
            // behaves exactly like the original.
            return MemberwiseClone();
        }
        #endregion 

        #region 信息交互的函数
        public InfoExchangeResult Infoexchange(InfoExchangeinfo info)
        {
            // info.type is compared case-sensitively against four exact words, so "add" or "ADD"
            // falls through to the final else branch.
            if ("Add" == info.type)
            {
                return addinfoexchangeresult(info);
            }
            else if ("Modify" == info.type)
            {
                return modifyinfoexchangeresult(info);
            }
            else if ("Delete" == info.type)
            {
                return deleteinfoexchangeresult(info);
            }
            else if ("Query" == info.type)
            {
                return queryinfoexchangeresult(info);
            }
            else
            {
                // An unknown type produces one result entry instead of a fault. Its Success text
                // is "False" with a capital F, while the other failure paths in this class write
                // "false".
                InfoExchangeResult infoexchangeresult = new InfoExchangeResult();
                EveryExchange every = new EveryExchange();
                every.Success = "False";
                every.Message = "类型错误";
                infoexchangeresult.infoexchangeresult.Add(every);
                return infoexchangeresult;
            }   
        }
        #endregion

        #region 信息交互的方法，分别为添加信息交互，修改信息交互,删除信息交互,查询信息
        #region 添加信息交互
        /// <summary>
        /// 添加信息交互
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private InfoExchangeResult addinfoexchangeresult(InfoExchangeinfo info)
        {
            // All paths are built by plain string concatenation, so this directory string is used
            // exactly as returned and no separator is inserted between it and the server name.
            string path = new InfoExchangeService().GetConfigDic();//获取目录
            string pathmap = EnvironmentTool.GISSchemaPath;
            // The name is checked before any path is built from it, which keeps characters such as
            // directory separators out of the file names.
            if (!IsValidServerName(info.ServerName))
            {
                throw new FaultException("服务名称无效");
            }
            // The root file holds the "sum" attribute. path_info_root keeps the root path because
            // path_info may be redirected to a page file below.
            string path_info = path + info.ServerName + "_infoex.xml";//获取交互文件
            string path_info_root = path_info;
            string path_xsdinfo = pathmap + @"InfoexchangeTemp.xsd";//获取交互xsd文件
            // sum stays empty when the root is created in this call, because it is only read from
            // an existing root.
            string sum = string.Empty;//获取交互总数
            if (!File.Exists(path_info))//不存在
            {
                // A new root starts with sum="0" and no entries, and path_info still points at the
                // root, so the first entries go into the root file itself.
                Createinfoexchange(path_info);
            }
            else
            {
                XmlDocument docstate = new XmlDocument();
                docstate.Load(path_info_root);
                // sum is the number of page files, and new entries go to the newest one. For
                // example, sum "2" redirects to {name}_infoex_2.xml, while sum "0" keeps the root
                // as the target.
                sum = docstate.DocumentElement.Attributes["sum"].Value.ToString();
                if (sum != "0")
                {
                    path_info = path + info.ServerName + "_infoex_" + sum + ".xml";
                }
                FileInfo fi = new FileInfo(path_info);
                // The file rolls over once the target exceeds 1,024,000 bytes. With sum "2" and
                // page 2 at 1,100,000 bytes, page 3 is created, the root's sum is set to "3" and
                // saved, and the entry goes to page 3. The size is checked before the entry is
                // written, so a page can pass the limit by the size of one entry.
                if (fi.Length > 1024000)
                {
                    path_info = path + info.ServerName + "_infoex_" + (int.Parse(sum) + 1).ToString() + ".xml";//获取交互文件
                    Createinfoexchange(path_info);
                    // Only the root's sum is updated. Page files carry their own sum="0" from
                    // Createinfoexchange, and that value is never read.
                    docstate.DocumentElement.Attributes["sum"].Value = (int.Parse(sum) + 1).ToString();
                    docstate.Save(path_info_root);
                }
                
            }
            // The target file, which may have just been created, must validate against
            // InfoexchangeTemp.xsd in the schema directory before it is loaded and changed.
            if (!CurXsdHelpTool.IsXmlValidate(path_info, path_xsdinfo))
            {
                throw new FaultException("加载失败");
            }
            try
            {
                // The new Infoexchange element is appended under Informations. It has one
                // receiveperson holding receivename as given, and Read and Complete hold their
                // numbers as text. Geometry is serialised by Tools.ToJsJson with double quotes
                // turned into single quotes, or left empty when absent. Modify and delete rebuild
                // the same string to find entries, so the two conversions must stay identical.
                XElement info1 = XElement.Load(path_info);
                info1.Element("Informations").Add(
                   new XElement("Infoexchange",
                        new XElement("Sendname", info.sendname),
                        new XElement("ReceivePeople", new XElement("receiveperson", info.receivename)),
                        new XElement("Datetime", info.datetime),
                        new XElement("Text", info.text),
                        new XElement("Geometry", info.Geometry == null ? "": Tools.ToJsJson(info.Geometry).Replace("\"","'")),
                        new XElement("Read", info.read.ToString()),
                        new XElement("Complete", info.complete.ToString()),
                        new XElement("Media", info.media)
                   )
                );
                info1.Save(path_info);
            }
            catch (Exception exce)
            {
                // Any failure while loading, appending or saving becomes a fault whose text
                // carries the original exception message.
                throw new FaultException("添加交互信息失败,可能原因是" + exce.Message);
            }
            // Success is one result entry with no message fields filled in beyond Success and
            // Message.
            InfoExchangeResult exchangeresult = new InfoExchangeResult();
            EveryExchange every = new EveryExchange();
            every.Success = "true";
            every.Message = "添加新的交互信息成功";
            exchangeresult.infoexchangeresult.Add(every);
            return exchangeresult;
        }
        #endregion

        #region 修改信息交互,根据发送名、时间和地理要素确定具体的信息交互
        /// <summary>
        /// 修改信息交互
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private InfoExchangeResult modifyinfoexchangeresult(InfoExchangeinfo info)
        {
            // found records whether any file held a matching entry, and it decides the reported
            // outcome.
            InfoExchangeResult exchangeresult = new InfoExchangeResult();
            bool found = false;
            string path = new InfoExchangeService().GetConfigDic();//获取目录
            string pathmap = EnvironmentTool.GISSchemaPath;
            if (!IsValidServerName(info.ServerName))
            {
                throw new FaultException("服务名称无效");
            }
            // path_info starts at the root and is reassigned to each page in turn by the loop
            // below.
            string path_info = path + info.ServerName + "_infoex.xml";//获取交互文件
            string path_xsdinfo = pathmap + @"InfoexchangeTemp.xsd";//获取交互xsd文件
            // A missing root means the store was never created, so failure is reported without
            // touching the disk.
            if (!File.Exists(path_info))//不存在
            {
                EveryExchange every = new EveryExchange();
                every.Success = "false";
                every.Message = "交互信息不存在,请先添加交互信息，再进行修改";
                exchangeresult.infoexchangeresult.Add(every);
                return exchangeresult;
            }
            else
            {
                XmlDocument docstate = new XmlDocument();
                docstate.Load(path_info);
                // sum is read before schema validation and outside the try block. A missing or
                // non-numeric attribute therefore surfaces as its own exception and not as the
                // wrapped update fault.
                int sum = int.Parse(docstate.DocumentElement.Attributes["sum"].Value.ToString());//获取总数
                if (!CurXsdHelpTool.IsXmlValidate(path_info, path_xsdinfo))
                {
                    throw new FaultException("信息交互有文件加载失败");
                }
                // Every page from 1 to sum is validated before anything is changed, so one invalid
                // page stops the edit before any file is written.
                if (sum > 0)
                {
                    //校验分页文件
                    for (int i = 1; i <= sum; i++)
                    {
                        if (!CurXsdHelpTool.IsXmlValidate(path + info.ServerName + "_infoex_" + i + ".xml", path_xsdinfo))
                        {
                            throw new FaultException("信息交互有文件加载失败");
                        }
                    }
                }

                try
                {
                    //修改文件
                    for (int i = 0; i <= sum; i++)
                    {
                        if (i > 0)
                        {
                            path_info = path + info.ServerName + "_infoex_" + i + ".xml";
                        }
                        XElement rootinfo = XElement.Load(path_info);
                        string geo;
                        if (info.Geometry != null)
                        {
                            geo = Tools.ToJsJson(info.Geometry).Replace("\"", "'");
                        }
                        else
                        {
                            geo = "";
                        }
                        // An entry matches only when the text of Sendname, Datetime and Geometry
                        // is exactly equal. A datetime written in another format, or a geometry
                        // serialised differently, finds nothing.
                        IEnumerable<XElement> infoex = from infor in rootinfo.Elements("Informations").Elements("Infoexchange")
                                                       where infor.Element("Sendname").Value == info.sendname
                                                       && infor.Element("Datetime").Value == info.datetime
                                                       && infor.Element("Geometry").Value == geo
                                                       select infor;

                        //检索和修改
                        if (infoex.Count() >= 1)
                        {
                            XElement exchan = infoex.First();
                            exchan.Element("Text").SetValue(info.text);
                            exchan.Element("Read").SetValue(info.read.ToString());
                            exchan.Element("Complete").SetValue(info.complete.ToString());
                            // Media is only set when the element already exists, so an entry
                            // stored without it stays without it.
                            if (exchan.Element("Media") != null)
                            {
                                exchan.Element("Media").SetValue(info.media);
                            }
                            rootinfo.Save(path_info);
                            found = true;
                            break;
                        }
                    }
                }
                catch (Exception exce)
                {
                    throw new FaultException("更新交互信息失败,可能原因是" + exce.Message);
                }
                EveryExchange every = new EveryExchange();
                // The outcome depends only on whether a matching entry was found in any file.
                every.Success = found ? "true" : "false";
                every.Message = found ? "更新交互信息成功" : "未找到要修改的交互信息";
                exchangeresult.infoexchangeresult.Add(every);
                return exchangeresult;
            }

        }
        #endregion 

        #region 删除信息交互,根据发送名、时间和地理要素确定具体的信息交互
        /// <summary>
        /// 删除信息交互
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private InfoExchangeResult deleteinfoexchangeresult(InfoExchangeinfo info)
        {
            InfoExchangeResult exchangeresult = new InfoExchangeResult();
            string path = new InfoExchangeService().GetConfigDic();//获取目录
            string pathmap = EnvironmentTool.GISSchemaPath;
            if (!IsValidServerName(info.ServerName))
            {
                throw new FaultException("服务名称无效");
            }
            string path_info = path + info.ServerName + "_infoex.xml";//获取交互文件
            string path_xsdinfo = pathmap + @"InfoexchangeTemp.xsd";//获取交互xsd文件
            // Deleting from a store that was never created reports failure and leaves the disk
            // untouched.
            if (!File.Exists(path_info))//不存在
            {
                EveryExchange every = new EveryExchange();
                every.Success = "false";
                every.Message = "交互信息不存在,请先添加交互信息，再进行删除";
                exchangeresult.infoexchangeresult.Add(every);
                return exchangeresult;
            }
            else
            {
                XmlDocument docstate = new XmlDocument();
                docstate.Load(path_info);
                int sum = int.Parse(docstate.DocumentElement.Attributes["sum"].Value.ToString());//获取总数
                if (!CurXsdHelpTool.IsXmlValidate(path_info, path_xsdinfo))
                {
                    throw new FaultException("信息交互有文件加载失败");
                }
                // As in modify, the root and all pages 1 to sum must pass validation before any
                // file is rewritten.
                if (sum > 0)
                {
                    //校验分页文件
                    for (int i = 1; i <= sum; i++)
                    {
                        if (!CurXsdHelpTool.IsXmlValidate(path + info.ServerName + "_infoex_" + i + ".xml", path_xsdinfo))
                        {
                            throw new FaultException("信息交互有文件加载失败");
                        }
                    }
                }

                try
                {
                    //修改文件
                    for (int i = 0; i <= sum; i++)
                    {
                        // The root is searched first and then pages 1 to sum, using the same key
                        // as modify.
                        if (i > 0)
                        {
                            path_info = path + info.ServerName + "_infoex_" + i + ".xml";
                        }
                        XElement rootinfo = XElement.Load(path_info);
                        string geo;
                        if (info.Geometry != null)
                        {
                            geo = Tools.ToJsJson(info.Geometry).Replace("\"", "'");
                        }
                        else
                        {
                            geo = "";
                        }
                        // The key is the exact text of sender, datetime and serialised geometry,
                        // rebuilt the same way add stores it.
                        IEnumerable<XElement> infoex = from infor in rootinfo.Elements("Informations").Elements("Infoexchange")
                                                       where infor.Element("Sendname").Value == info.sendname
                                                       && infor.Element("Datetime").Value == info.datetime
                                                       && infor.Element("Geometry").Value == geo
                                                       select infor;

                        //检索和删除
                        if (infoex.Count() >= 1)
                        {
                            // Remove detaches only the first match from the loaded tree, and that
                            // one file is saved. Pages are never merged or renumbered, and sum
                            // stays the same even if a page becomes empty.
                            XElement exchan = infoex.First();
                            exchan.Remove();
                            rootinfo.Save(path_info);
                            break;
                        }
                    }
                }
                catch (Exception exce)
                {
                    throw new FaultException("删除交互信息失败,可能原因是" + exce.Message);
                }
                EveryExchange every = new EveryExchange();
                every.Success = "true";
                every.Message = "删除交互信息成功";
                exchangeresult.infoexchangeresult.Add(every);
                return exchangeresult;
            }
        }
        #endregion 

        #region 查询信息交互,根据发送名、时间和地理要素确定具体的信息交互
        /// <summary>
        ///  查询信息交互
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private InfoExchangeResult queryinfoexchangeresult(InfoExchangeinfo info)
        {
            InfoExchangeResult exchangeresult = new InfoExchangeResult();
            string path = new InfoExchangeService().GetConfigDic();//获取目录
            string pathmap = EnvironmentTool.GISSchemaPath;
            if (!IsValidServerName(info.ServerName))
            {
                throw new FaultException("服务名称无效");
            }
            string path_info = path + info.ServerName + "_infoex.xml";//获取交互文件
            string path_xsdinfo = pathmap + @"InfoexchangeTemp.xsd";//获取交互xsd文件
            if (!File.Exists(path_info))//不存在
            {
                EveryExchange every = new EveryExchange();
                every.Success = "false";
                every.Message = "交互信息不存在,请先添加交互信息，再进行查询";
                exchangeresult.infoexchangeresult.Add(every);
                return exchangeresult;
            }
            else
            {
                XmlDocument docstate = new XmlDocument();
                docstate.Load(path_info);
                int sum = int.Parse(docstate.DocumentElement.Attributes["sum"].Value.ToString());//获取总数
                // Queries share the same all-files validation, so one bad page stops every search.
                if (!CurXsdHelpTool.IsXmlValidate(path_info, path_xsdinfo))
                {
                    throw new FaultException("信息交互有文件加载失败");
                }
                if (sum > 0)
                {
                    //校验分页文件
                    for (int i = 1; i <= sum; i++)
                    {
                        if (!CurXsdHelpTool.IsXmlValidate(path + info.ServerName + "_infoex_" + i + ".xml", path_xsdinfo))
                        {
                            throw new FaultException("信息交互有文件加载失败");
                        }
                    }
                }

                try
                {
                    // For a query, info.datetime holds the range as "start,end". Both halves go
                    // through DateTime.Parse, and a missing second half or a value that cannot be
                    // parsed ends in the catch below.
                    string[] datetime = info.datetime.Split(',');
                    // A non-empty receivename selects the receiver search, which also applies
                    // info.read. Otherwise the sender search runs, and an empty sendname there
                    // returns every entry in the time range.
                    if (!string.IsNullOrEmpty(info.receivename))
                    {
                        // path + ServerName is the stem from which the helpers build page names.
                        // isdelete is always passed as true.
                        return querybyreceivename(path + info.ServerName, path_info, info.receivename, DateTime.Parse(datetime[0]), DateTime.Parse(datetime[1]), true,info.read,sum);
                    }
                    else
                    {
                        return querybysendname(path + info.ServerName, path_info, info.sendname, DateTime.Parse(datetime[0]), DateTime.Parse(datetime[1]), true,sum);
                    }
                }
                catch
                {
                    // Any exception in the try block, including a FaultException thrown by either
                    // helper, is replaced by this single failure entry.
                    EveryExchange every = new EveryExchange();
                    every.Success = "false";
                    every.Message = "查询交互信息失败,请填入查询时间";
                    exchangeresult.infoexchangeresult.Add(every);
                    return exchangeresult;
                }
            }
        }
        #region 查询信息交互为发送者
        /// <summary>
        /// 查询信息交互为发送者
        /// </summary>
        /// <param name="sendname">发送者名称,空则查询所有</param>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="isdelete">是否允许删除</param>
        /// <returns></returns>
        private InfoExchangeResult querybysendname(string rootpath,string path,string sendname, DateTime start, DateTime end, bool isdelete,int pagesum)
        {
            InfoExchangeResult exchangeresult = new InfoExchangeResult();
            try
            {
                // Results build up across all files, root first and then pages 1 to pagesum, so
                // the output follows the order in which the entries were added.
                for (int i = 0; i <= pagesum; i++)
                {
                    if (i > 0)
                    {
                        // The path parameter is reused as the current file name once the root has
                        // been read.
                        path = rootpath + "_infoex_" + i + ".xml";
                    }
                    XElement rootInfoex = XElement.Load(path);
                    IEnumerable<XElement> infoexchan = null;

                    // Both time bounds are inclusive. Each stored Datetime goes through
                    // DateTime.Parse, so one stored value that cannot be parsed throws and turns
                    // the whole query into a fault.
                    if (!string.IsNullOrEmpty(sendname))
                    {
                        infoexchan = from infor in rootInfoex.Elements("Informations").Elements("Infoexchange")
                                     where infor.Element("Sendname").Value == sendname && DateTime.Parse(infor.Element("Datetime").Value) >= start && DateTime.Parse(infor.Element("Datetime").Value) <= end
                                     select infor;
                    }
                    else
                    {
                        infoexchan = from infor in rootInfoex.Elements("Informations").Elements("Infoexchange")
                                     where DateTime.Parse(infor.Element("Datetime").Value) >= start && DateTime.Parse(infor.Element("Datetime").Value) <= end
                                     select infor;
                    }

                    // Count() runs the query once and the foreach runs it again, so the filter and
                    // its date parsing run twice on each page.
                    if (infoexchan.Count() > 0)
                    {
                        foreach (XElement infoexFirst in infoexchan)
                        {
                            // Each match is copied into its own success entry. Geometry is
                            // returned as the stored single-quoted text, not converted back.
                            EveryExchange every = new EveryExchange();
                            every.Success = "true";
                            every.Message = "交互信息查询成功";
                            every.sendname = infoexFirst.Element("Sendname").Value;
                            // Receivers are joined back into a comma-separated list by
                            // returnreceivename.
                            every.receivename = returnreceivename(infoexFirst);
                            every.datetime = infoexFirst.Element("Datetime").Value;
                            every.text = infoexFirst.Element("Text").Value;
                            every.Geometry = infoexFirst.Element("Geometry").Value;
                            // Read and Complete are parsed back to int, so non-numeric stored text
                            // throws here.
                            every.read = int.Parse(infoexFirst.Element("Read").Value);
                            every.complete = int.Parse(infoexFirst.Element("Complete").Value);
                            every.isdelete = isdelete;
                            // Media is optional in stored entries and is left unset when the
                            // element is missing.
                            if (infoexFirst.Element("Media") != null)
                            {
                                every.media = infoexFirst.Element("Media").Value;
                            }
                            exchangeresult.infoexchangeresult.Add(every);
                        }
                    }
                }
                // An empty overall result becomes one failure entry, so callers always receive at
                // least one entry.
                if (exchangeresult.infoexchangeresult.Count > 0)
                {
                    return exchangeresult;
                }
                else
                {
                    EveryExchange every = new EveryExchange();
                    every.Success = "false";
                    every.Message = "查询交互信息失败,按所选条件无法查到信息";
                    exchangeresult.infoexchangeresult.Add(every);
                    return exchangeresult;
                }
            }
            catch (Exception exce)
            {
                throw new FaultException("查询交互信息失败,可能原因是" + exce.Message);
            }
        }
        #endregion 

        #region 查询信息交互为接收者
        /// <summary>
        /// 查询信息交互为接收者
        /// </summary>
        /// <param name="receivename">收者名称</param>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="isdelete">是否允许删除</param>
        /// <param name="read">是否已读，1已读，0未读,-1为查询所有</param>
        /// <returns></returns>
        private InfoExchangeResult querybyreceivename(string rootpath, string path, string receivename, DateTime start, DateTime end, bool isdelete,int read,int pagesum)
        {
            InfoExchangeResult exchangeresult = new InfoExchangeResult();
            try
            {
                for (int i = 0; i <= pagesum; i++)
                {
                    if (i > 0)
                    {
                        path = rootpath + "_infoex_" + i + ".xml";
                    }
                    XElement rootInfoex = XElement.Load(path);
                    IEnumerable<XElement> infoexchan = null;
                    // read -1 skips the read filter. Any other value is compared as text with the
                    // stored Read, so read 1 matches only entries whose Read is "1", which is the
                    // form add writes.
                    if (read != -1)
                    {
                        // The receiver test is a substring check against the comma-joined receiver
                        // list. A search for "b" matches an entry whose list is "a,b".
                        infoexchan = from infor in rootInfoex.Elements("Informations").Elements("Infoexchange")
                                     where returnreceivename(infor).Contains(receivename)
                                     && DateTime.Parse(infor.Element("Datetime").Value) >= start && DateTime.Parse(infor.Element("Datetime").Value) <= end
                                     && infor.Element("Read").Value == read.ToString()
                                     select infor;
                    }
                    else
                    {
                        infoexchan = from infor in rootInfoex.Elements("Informations").Elements("Infoexchange")
                                     where returnreceivename(infor).Contains(receivename)
                                     && DateTime.Parse(infor.Element("Datetime").Value) >= start && DateTime.Parse(infor.Element("Datetime").Value) <= end
                                     select infor;
                    }
                    // Matches from every page are appended in file order, the same way as the
                    // sender search.
                    if (infoexchan.Count() > 0)
                    {
                        foreach (XElement infoexFirst in infoexchan)
                        {
                            EveryExchange every = new EveryExchange();
                            every.Success = "true";
                            every.Message = "交互信息查询成功";
                            every.sendname = infoexFirst.Element("Sendname").Value;
                            every.receivename = returnreceivename(infoexFirst);
                            every.datetime = infoexFirst.Element("Datetime").Value;
                            every.text = infoexFirst.Element("Text").Value;
                            every.Geometry = infoexFirst.Element("Geometry").Value;
                            every.read = int.Parse(infoexFirst.Element("Read").Value);
                            every.complete = int.Parse(infoexFirst.Element("Complete").Value);
                            every.isdelete = isdelete;
                            if (infoexFirst.Element("Media") != null)
                            {
                                every.media = infoexFirst.Element("Media").Value;
                            }
                            exchangeresult.infoexchangeresult.Add(every);
                        }
                    }
                }
                // As in the sender search, no match anywhere gives a single failure entry and not
                // an empty list.
                if (exchangeresult.infoexchangeresult.Count > 0)
                {
                    return exchangeresult;
                }
                else
                {
                    EveryExchange every = new EveryExchange();
                    every.Success = "false";
                    every.Message = "查询交互信息失败,按所选条件无法查到信息";
                    exchangeresult.infoexchangeresult.Add(every);
                    return exchangeresult;
                }
            }
            catch (Exception exce)
            {
                throw new FaultException("查询交互信息失败,可能原因是" + exce.Message);
            }
        }
        #endregion 

        /// <summary>
        /// 返回接收者的值
        /// </summary>
        /// <param name="infor"></param>
        /// <returns></returns>
        private string returnreceivename(XElement infor)
        {
            // Each receiveperson value is added followed by a comma, and the final comma is then
            // dropped. Values "a" and "b" give "a,b," and then "a,b".
            string receivename = string.Empty;
            for (int i = 0; i < infor.Element("ReceivePeople").Elements("receiveperson").Count(); i++)
            {
                receivename = receivename + infor.Element("ReceivePeople").Elements("receiveperson").ElementAt(i).Value+",";
            }
            receivename = receivename.Substring(0,receivename.Length-1);
            return receivename;
        }
#endregion

        /// <summary>
        /// 服务名称只能作为文件名的一部分，不能包含目录分隔符等字符
        /// </summary>
        private static bool IsValidServerName(string serverName)
        {
            // The name is accepted only if it contains none of the characters that
            // Path.GetInvalidFileNameChars reports, so it cannot add directory parts to a path.
            return serverName == null || serverName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        #region 创建infoexchange函数
        /// <summary>
        /// 创建infoexchange函数
        /// </summary>
        /// <param name="path_serverconfig">交互文件</param>
        private void Createinfoexchange( string path_serverconfig)
        {
            // Opening an XmlTextWriter on a path creates the file or overwrites an existing one.
            // Add therefore calls this only for a missing root or for a page numbered one past
            // sum.
            XmlTextWriter xmldoc = new XmlTextWriter(path_serverconfig, Encoding.UTF8);
            xmldoc.Formatting = Formatting.Indented;
            xmldoc.WriteStartDocument();
            xmldoc.WriteStartElement("InformationExchange");
            // The namespace declarations are written as plain attributes, and the schemaLocation
            // names InfoexchangeTemp.xsd, the file the stored data is checked against.
            xmldoc.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmldoc.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            xmldoc.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            xmldoc.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd InfoexchangeTemp.xsd");
            // Every new file starts with sum "0", which is only meaningful on the root.
            xmldoc.WriteAttributeString("sum", "0");
            // The empty Informations element is the container that add appends entries into.
            xmldoc.WriteStartElement("Informations");
            xmldoc.WriteEndElement();
            xmldoc.WriteEndElement();
            // The writer is flushed and closed before returning because add then validates and
            // loads the same file.
            xmldoc.Flush();
            xmldoc.Close();
        }
        #endregion  
        #endregion


        #region 编辑动态绘图符号实现
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
         public InsertDynamicDrawPainting InsertDynamicPainting(string ConnectionString,string dbType,string name,string graphics,string userID)
        {
            Peldavia.MapGISCitySvr.InfoExchange.InsertDynamicDrawPainting result = new Peldavia.MapGISCitySvr.InfoExchange.InsertDynamicDrawPainting();
            // Only "SQLSERVER", in any letter case, selects SQL Server here, and every other
            // dbType uses Oracle. Delete and get do the reverse: they choose Oracle only for
            // "ORACLE" and SQL Server otherwise.
            if (dbType.ToUpper() == "SQLSERVER")//SQLserver
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    try
                    {
                        conn.Open();
                        // A scheme name may appear only once per user. The count for this name and
                        // userID decides whether the insert happens.
                        SqlCommand cmd1 = new SqlCommand("select count(*) from DYNAMICPAINTING where name=@name and 用户ID=@userID", conn);
                        // A null name is bound as an empty string and a null userID as DBNull, in
                        // both the check and the insert.
                        cmd1.Parameters.AddWithValue("@name", name ?? string.Empty);
                        cmd1.Parameters.AddWithValue("@userID", (object)userID ?? DBNull.Value);
                        // A count of zero leads to the insert. Any existing row returns the "name
                        // already exists" failure without writing.
                        if (Convert.ToInt32(cmd1.ExecuteScalar()) <= 0)
                        {
                            cmd1.Dispose();
                            SqlCommand cmd = new SqlCommand("insert into DYNAMICPAINTING (name,graphics,用户ID) values(@name,@graphics,@userID)", conn);
                            cmd.Parameters.AddWithValue("@name", name ?? string.Empty);
                            cmd.Parameters.AddWithValue("@graphics", graphics ?? string.Empty);
                            cmd.Parameters.AddWithValue("@userID", (object)userID ?? DBNull.Value);
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            // After the insert the code falls through to the IsSuccess = true at
                            // the end of the method.
                            conn.Close();

                        }
                        else
                        {
                            conn.Close();
                            result.IsSuccess = false;
                            result.Msg = "该方案名已存在，请重试";
                            return result;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception from opening, counting or inserting becomes IsSuccess
                        // false with the exception message, and no fault is thrown.
                        result.IsSuccess = false;
                        result.Msg = e.Message;
                        return result;
                    }
                }
            }
            else
            {
                using (OracleConnection conn = new OracleConnection(ConnectionString))
                {
                    try
                    {
                        conn.Open();
                        // Oracle uses :name placeholders in the SQL, while the parameters are
                        // added under the bare names.
                        OracleCommand cmd1 = new OracleCommand("select count(*) from DYNAMICPAINTING where name=:name and 用户ID=:userID", conn);
                        cmd1.Parameters.AddWithValue("name", name ?? string.Empty);
                        cmd1.Parameters.AddWithValue("userID", (object)userID ?? DBNull.Value);
                        if (Convert.ToInt32(cmd1.ExecuteScalar()) <= 0)
                        {
                            cmd1.Dispose();
                        OracleCommand cmd = new OracleCommand("insert into DYNAMICPAINTING (name,graphics,用户ID) values(:name,:graphics,:userID)", conn);
                        cmd.Parameters.AddWithValue("name", name ?? string.Empty);
                        cmd.Parameters.AddWithValue("userID", (object)userID ?? DBNull.Value);
                        // graphics is bound explicitly as an Oracle CLOB so long drawing text goes
                        // in as a large object. The SQL Server branch binds it as a plain value
                        // with null turned into an empty string.
                        OracleParameter param = new OracleParameter("graphics", OracleType.Clob);
                        param.Value = graphics;
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                        conn.Close();
                        }
                        else
                        {
                            conn.Close();
                            result.IsSuccess = false;
                            result.Msg = "该方案名已存在，请重试";
                            return result;
                        }
                    }
                    catch (Exception e)
                    {
                        result.IsSuccess = false;
                        result.Msg = e.Message;
                        return result;
                    }
                }
            }
            // This point is reached only after a successful insert in either branch, because every
            // other path has already returned.
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
         /// 删除动态绘制方案
        /// </summary>
        /// <returns></returns>
         public DeleteDynamicDrawPainting DeleteDynamicPainting(string ConnectionString, string dbType, string ids)
        {
            Peldavia.MapGISCitySvr.InfoExchange.DeleteDynamicDrawPainting result = new Peldavia.MapGISCitySvr.InfoExchange.DeleteDynamicDrawPainting();
            if (dbType.ToUpper() == "ORACLE")
            {
                using (OracleConnection conn = new OracleConnection(ConnectionString))
                {
                    try
                    {
                        conn.Open();
                        // ids is a comma-separated list. "3, 7" becomes two parameters with the
                        // values "3" and "7", each trimmed.
                        string[] idArray = ids.Split(',');
                        string[] paramNames = new string[idArray.Length];
                        OracleCommand cmd = new OracleCommand();
                        cmd.Connection = conn;
                        for (int i = 0; i < idArray.Length; i++)
                        {
                            paramNames[i] = ":id" + i;
                            // The placeholder text carries the colon, while the parameter is added
                            // under the name without it.
                            cmd.Parameters.AddWithValue("id" + i, idArray[i].Trim());
                        }
                        // The SQL text contains only the generated placeholder names, such as "in
                        // (:id0,:id1)", and the id values reach the database only through
                        // parameters.
                        cmd.CommandText = "delete from DYNAMICPAINTING where id in (" + string.Join(",", paramNames) + ")";
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                    }
                    catch (Exception e)
                    {
                        result.IsSuccess = false;
                        result.Msg = e.Message;
                        return result;
                    }
                }
            }
            else//SQLServer
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    try
                    {
                        conn.Open();
                        string[] idArray = ids.Split(',');
                        string[] paramNames = new string[idArray.Length];
                        SqlCommand cmd = new SqlCommand();
                        cmd.Connection = conn;
                        for (int i = 0; i < idArray.Length; i++)
                        {
                            paramNames[i] = "@id" + i;
                            // SQL Server placeholders use @ and are added under the same name that
                            // appears in the SQL.
                            cmd.Parameters.AddWithValue(paramNames[i], idArray[i].Trim());
                        }
                        cmd.CommandText = "delete from DYNAMICPAINTING where id in (" + string.Join(",", paramNames) + ")";
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                    }
                    catch (Exception e)
                    {
                        result.IsSuccess = false;
                        result.Msg = e.Message;
                        return result;
                    }
                }
            }
            result.IsSuccess = true;
            // IdList is filled from the original split, so the parts are not trimmed: "3, 7" gives
            // "3" and " 7". The number of deleted rows is not checked, so ids that match no row
            // are still listed.
            foreach (string id in ids.Split(',')) {
                result.IdList.Add(id);
            }
            return result;
        }

        /// <summary>
         /// 获取动态绘制方案
        /// </summary>
        /// <returns></returns>
         public GetDynamicDrawPaintings GetDynamicPaintings(string ConnectionString, string dbType,string userID)
        {
            Peldavia.MapGISCitySvr.InfoExchange.GetDynamicDrawPaintings result = new Peldavia.MapGISCitySvr.InfoExchange.GetDynamicDrawPaintings();
            if (dbType.ToUpper() == "ORACLE")
            {
                using (OracleConnection conn = new OracleConnection(ConnectionString))
                { 
                    try
                    {
                        conn.Open();
                        // Returns every scheme of one user, with the highest id first.
                        OracleCommand cmd = new OracleCommand("select id,name,graphics from DYNAMICPAINTING where 用户ID=:userID order by id desc", conn);
                        cmd.Parameters.AddWithValue("userID", (object)userID ?? DBNull.Value);
                        OracleDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            DynamicDrawPainting dkp = new DynamicDrawPainting();
                            // Each column is turned into a string with ToString, so a database
                            // NULL comes back as an empty string.
                            dkp.ID = reader["id"].ToString();
                            dkp.Name = reader["name"].ToString();
                            dkp.Graphics = reader["graphics"].ToString();
                            result.GraphicsList.Add(dkp);
                        }
                        reader.Dispose();
                        cmd.Dispose();
                    }
                    catch (Exception e)
                    {
                        // On failure, GraphicsList may already hold the rows read before the
                        // exception.
                        result.IsSuccess = false;
                        result.Msg = e.Message;
                        return result;
                    }
                }
            }
            else
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    try
                    {
                        conn.Open();
                        SqlCommand cmd = new SqlCommand("select id,name,graphics from DYNAMICPAINTING where 用户ID=@userID order by id desc", conn);
                        cmd.Parameters.AddWithValue("@userID", (object)userID ?? DBNull.Value);
                        SqlDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            DynamicDrawPainting dkp = new DynamicDrawPainting();
                            dkp.ID = reader["id"].ToString();
                            dkp.Name = reader["name"].ToString();
                            dkp.Graphics = reader["graphics"].ToString();
                            result.GraphicsList.Add(dkp);
                        }
                        reader.Dispose();
                        cmd.Dispose();
                    }
                    catch (Exception e)
                    {
                        result.IsSuccess = false;
                        result.Msg = e.Message;
                        return result;
                    }
                }
            }            
           
            // Success is set only when the whole read finished without an exception.
            result.IsSuccess = true;
            return result;
        }
        #endregion

        #region 动态项目管理实现
        /// <summary>
         /// 动态项目管理
        /// </summary>
        public ProjectManagerResult ProjectManager(ProjectManagerInfo info)
        {
            ProjectManagerTool pmt = new ProjectManagerTool();
            // The same four case-sensitive type words as in Infoexchange select the matching
            // ProjectManagerTool method, and that method builds the whole result.
            switch (info.type)
            {
                case "Add":
                    return pmt.AddProjectManager(info);
                case "Modify":
                    return pmt.ModifyProjectManager(info);
                case "Delete":
                    return pmt.DeleteProjectManager(info);
                case "Query":
                    return pmt.QueryProjectManager(info);
                default:
                    // An unknown type returns one entry with Success "false" and no fault, the
                    // same way the message dispatcher handles it.
                    ProjectManagerResult pmr = new ProjectManagerResult();
                    EachProjectManager epm = new EachProjectManager();
                    epm.Success = "false";
                    epm.Message = "类型不存在";
                    pmr.projectManagerResult.Add(epm);
                    return pmr;
            }
        }
        #endregion
    }
}
