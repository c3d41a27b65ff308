/*
 * Stores project-management records for a named server as Information elements in XML files under
 * the configured directory, and keeps each record's attachments in a folder named by its GUID. The
 * base file <server>_ProjectM.xml has a sum attribute that counts the overflow files
 * <server>_ProjectM_1.xml up to _ProjectM_N.xml. Add writes only to the newest file and rolls over
 * to a new one past about 1 MB. Modify, delete and query first validate every file against
 * ProjectManagerTemp.xsd, then scan the base file followed by files 1..N. Parse and I/O failures
 * surface as FaultException, while a missing base file or a failed attachment delete comes back as
 * Success "false".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.InfoExchange;
using Peldavia.MapGISCitySvr.Lawer.Base;
using static Peldavia.MapGISCitySvr.Lawer.Base.Tools;


namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// ProjectManagerTool
    /// </summary>
    public class ProjectManagerTool
    {
        #region 成员方法
        /// <summary>
        /// 添加工程管理信息
        /// </summary>
        /// <param name="info">信息实体</param>
        /// <returns></returns>
        public Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult AddProjectManager(Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerInfo info)
        {
            // xmlpath is used as a raw prefix, so every record file lands in that directory only
            // if it ends with a separator.
            string xmlpath = new Peldavia.MapGISCitySvr.InfoExchange.InfoExchangeService().GetConfigDic();
            List<string> upLoadList = new List<string>();
            string fileName = xmlpath + info.serverName + "_ProjectM.xml";
            // temp keeps the base file path because fileName may be redirected to a numbered
            // overflow file, while the sum counter is still read from and saved to the base file.
            string temp = fileName;
            string filesPath = EnvironmentTool.GISSchemaPath + "ProjectManagerTemp.xsd";
            string curIndex = string.Empty;
            string files = "";
            EachProjectManager eachInfoResult;
            // The first add for a server creates the base file with sum="0" and writes into it;
            // curIndex stays empty on this path, which is harmless because it is only parsed in
            // the else branch.
            if (!File.Exists(fileName))
            {
                CreatePM(fileName);
            }
            else
            {
                XmlDocument sumDoc = new XmlDocument();
                sumDoc.Load(temp);
                // sum counts overflow files, and "0" means the base file is still the current one.
                // For example, sum "2" redirects the write to <server>_ProjectM_2.xml.
                curIndex = sumDoc.DocumentElement.Attributes["sum"].Value.ToString();
                if (curIndex != "0")
                {
                    fileName = xmlpath + info.serverName + "_ProjectM_" + curIndex + ".xml";
                }
                FileInfo fileInfo = new FileInfo(fileName);
                // Once the current file exceeds 1,024,000 bytes, a new numbered file is created
                // and sum is bumped. Example: sum "2" with _ProjectM_2.xml at 1,100,000 bytes
                // gives _ProjectM_3.xml and sum "3"; with sum "0", an oversized base file rolls to
                // _ProjectM_1.xml. The size is checked before this record is added, so a file can
                // end somewhat over the limit.
                if (fileInfo.Length > 1024 * 1000) //原文件大约1兆就新建
                {
                    fileName = xmlpath + info.serverName + "_ProjectM_" + (int.Parse(curIndex) + 1) + ".xml";
                    CreatePM(fileName);
                    // Saving sum in the base file is what makes modify, delete and query include
                    // the new file in their 0..sum scan; a numbered file's own sum attribute is
                    // never read.
                    sumDoc.DocumentElement.Attributes["sum"].Value = (int.Parse(curIndex) + 1).ToString();
                    sumDoc.Save(temp);
                }
            }
            // Only the file about to be written is validated, and a schema failure aborts before
            // anything changes, including the attachment folder.
            if (!CurXsdHelpTool.IsXmlValidate(fileName, filesPath)) { throw new FaultException("工程管理记录文件加载失败"); }
            try
            {
                XElement doc = XElement.Load(fileName);
                // Null or empty optional fields become "" so the upLoadFileName comparison below
                // never meets null; sendPersonName, datetime, projectName, projectState and
                // arearings are left as given.
                info = TrantNullField(info);
                #region 处理附件
                // The folder is created even when no files are listed, so every added record has a
                // ProjectManager\<GUID> folder that query lists and delete removes.
                DirectoryInfo dir = new DirectoryInfo(EnvironmentTool.OutFilesUploadPath + "ProjectManager\\" + info.GUID);
                if (!dir.Exists) { dir.Create(); }

                //保存文件到获取处理文件的路径下
                if (info.upLoadFileName != "")
                {
                    // Names arrive pipe-separated, and each becomes a relative path. Example: GUID
                    // g with "a.doc|b.pdf" stores
                    // "UpLoadFiles/ProjectManager/g/a.doc|UpLoadFiles/ProjectManager/g/b.pdf" and
                    // puts two entries in the returned list; the Substring trims the trailing
                    // pipe.
                    foreach (string file in info.upLoadFileName.Split('|'))
                    {
                        files = files + "UpLoadFiles/ProjectManager/" + info.GUID + "/" + file + "|";
                        upLoadList.Add("UpLoadFiles/ProjectManager/" + info.GUID + "/" + file);
                    }
                    files = files.Substring(0, files.Length - 1);
                }
                else { files = ""; }
                #endregion
                // These element names define the record layout that modify and query read by name;
                // ProjectArea may be absent in older records, and both of those methods tolerate
                // that.
                doc.Element("Informations").Add(
                new XElement("Information",
                new XElement("GUID", info.GUID),
                new XElement("SendPersonName", info.sendPersonName),
                new XElement("SendPersonTel", info.sendPersonTel),
                new XElement("Datetime", info.datetime),
                new XElement("ProjectNo", info.projectNo),
                new XElement("ProjectName", info.projectName),
                new XElement("ProjectState", info.projectState),
                new XElement("ProjectInfor", info.projectInfor),
                new XElement("ProjectNote", info.projectNote),
                new XElement("UpLoadFile", files),
                new XElement("ProjectArea", info.arearings)));

                doc.Save(fileName);
            }
            catch (Exception er)
            {
                // Any load, directory or save error is wrapped, message included, into a
                // FaultException so it reaches the service caller as a fault.
                throw new FaultException("添加工程管理信息失败,可能原因是" + er.Message);
            }
            // This point is reached only after the record was saved, and the result carries the
            // relative attachment paths built above.
            Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult bcResult = new Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult();
            eachInfoResult = new EachProjectManager();
            eachInfoResult.Success = "true";
            eachInfoResult.Message = "添加工程管理信息成功";
            eachInfoResult.upLoadFile = upLoadList;
            bcResult.projectManagerResult.Add(eachInfoResult);
            return bcResult;
        }

        /// <summary>
        /// 更新工程管理信息
        /// </summary>
        /// <param name="info">信息实体</param>
        /// <returns></returns>
        public Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult ModifyProjectManager(Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerInfo info)
        {
            // The result starts as success and is downgraded only when the base file is missing or
            // attachment deletion fails; a GUID found in no file still returns success with
            // nothing changed.
            Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult bcResult = new Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult();
            Peldavia.MapGISCitySvr.InfoExchange.EachProjectManager eachInfoResult = new EachProjectManager();
            eachInfoResult.Success = "true";
            eachInfoResult.Message = "工程管理信息更新成功";
            string xmlpath = new Peldavia.MapGISCitySvr.InfoExchange.InfoExchangeService().GetConfigDic();
            string fileName = xmlpath + info.serverName + "_ProjectM.xml";
            string filesPath = EnvironmentTool.GISSchemaPath + "ProjectManagerTemp.xsd";
            // Without the base file there is no sum counter, so nothing is scanned and a failure
            // result is returned instead of a fault.
            if (!File.Exists(fileName))
            {
                eachInfoResult.Success = "false";
                eachInfoResult.Message = "工程管理记录文件不存在请先添加在进行修改操作";
                bcResult.projectManagerResult.Add(eachInfoResult);
                return bcResult;
            }

            XmlDocument sumDoc = new XmlDocument();
            sumDoc.Load(fileName);
            // sum is read outside the try block, so a missing or non-numeric attribute throws its
            // own exception rather than the wrapped update fault.
            int count = int.Parse(sumDoc.DocumentElement.Attributes["sum"].Value.ToString());
            if (!CurXsdHelpTool.IsXmlValidate(fileName, filesPath)) { throw new FaultException("工程管理记录文件加载失败"); }
            // Every numbered file 1..sum must pass the schema before anything is edited, so a
            // single bad file blocks the update even when the record lives in another file.
            if (count > 0)
            {
                for (int i = 1; i <= count; i++)
                {
                    if (!CurXsdHelpTool.IsXmlValidate(xmlpath + info.serverName + "_ProjectM_" + i + ".xml", filesPath))
                    {
                        throw new FaultException("工程管理记录文件加载失败"); 
                    }
                }
            }

            try
            {
                // count_i 0 is the base file and 1..count are the numbered files, so files are
                // searched in the order they were created.
                for (int count_i = 0; count_i <= count; count_i++)
                {
                    if (count_i > 0)
                    {
                        fileName = xmlpath + info.serverName + "_ProjectM_" + count_i + ".xml";
                    }
                    XElement doc = XElement.Load(fileName);
                    // Records are matched by GUID, and only the first match in the first file that
                    // contains one is changed.
                    IEnumerable<XElement> node = from infor in doc.Elements("Informations").Elements("Information")
                                                 where infor.Element("GUID").Value == info.GUID
                                                 select infor;
                    if (node.Count() != 0)
                    {
                        // Normalization runs only after a match, so the upload and delete name
                        // checks below never see null.
                        info = TrantNullField(info);
                        XElement singeind = node.First<XElement>();
                        // GUID, SendPersonName and Datetime keep their values from the add, while
                        // every other field is overwritten, blank input included.
                        singeind.Element("SendPersonTel").SetValue(info.sendPersonTel);
                        singeind.Element("ProjectNo").SetValue(info.projectNo);
                        singeind.Element("ProjectName").SetValue(info.projectName);
                        singeind.Element("ProjectState").SetValue(info.projectState);
                        singeind.Element("ProjectInfor").SetValue(info.projectInfor);
                        singeind.Element("ProjectNote").SetValue(info.projectNote);
                        if (info.arearings == null) { info.arearings = ""; }
                        // Older records may lack ProjectArea, so the element is added before being
                        // set, and a null arearings becomes empty text.
                        if (singeind.Element("ProjectArea") == null) { singeind.Add(new XElement("ProjectArea")); } //考虑数据的兼容性
                        singeind.Element("ProjectArea").SetValue(info.arearings);
                        // Files named in deleteUpLoadFileName are removed from disk first, and the
                        // UpLoadFile element is rewritten only when that succeeds and new names
                        // were supplied.
                        if (DeleteFiles(info.deleteUpLoadFileName)) //删除附件后才根新附件显示
                        {
                            if (info.upLoadFileName != "")
                            {
                                string files = "";
                                foreach (string file in info.upLoadFileName.Split('|'))
                                {
                                    files = files + "UpLoadFiles/ProjectManager/" + info.GUID + "/" + file + "|";
                                    eachInfoResult.upLoadFile.Add("UpLoadFiles/ProjectManager/" + info.GUID + "/" + file);
                                }
                                files = files.Substring(0, files.Length - 1);
                                //删除部分
                                if (!string.IsNullOrEmpty(info.deleteUpLoadFileName))
                                {
                                    // Each deleted entry is cut out of the stored pipe list by
                                    // plain substring replacement, which leaves empty segments
                                    // that the loop below drops. Example: stored "A|B|C" with
                                    // delete "B" becomes "A||C", is rebuilt as "A|C|", and is then
                                    // prefixed to the new paths.
                                    string upname = singeind.Element("UpLoadFile").Value;
                                    foreach (string each in info.deleteUpLoadFileName.Split('|'))
                                    {
                                        upname = upname.Replace(each, "");
                                    }
                                    if (!string.IsNullOrEmpty(upname))
                                    {
                                        string temp = "";
                                        foreach (string virupname in upname.Split('|'))
                                        {
                                            if (!string.IsNullOrEmpty(virupname))
                                                temp = temp + virupname + "|";
                                        }
                                        // If every stored entry was deleted, temp is empty and
                                        // only the new paths are kept.
                                        if (!string.IsNullOrEmpty(temp))
                                            files = temp + files;
                                    }
                                }
                                else if (!string.IsNullOrEmpty(singeind.Element("UpLoadFile").Value))
                                {
                                    // With no deletions requested, the new paths are appended
                                    // after the existing ones, joined by a pipe.
                                    files = singeind.Element("UpLoadFile").Value + "|" + files;
                                }
                                singeind.Element("UpLoadFile").SetValue(files);

                            }
                        }
                        else
                        {
                            // A failed attachment delete still lets the field edits below be
                            // saved; only the attachment list stays as it was, and the result
                            // reports the failure.
                            eachInfoResult.Success = "false";
                            eachInfoResult.Message = "工程管理信息录入完成,但删除附件不成功,可能由于有人正在下载该文件,请另个时间在删除和上传该工程项目附件";
                        }
                        // Saving and breaking here stops the scan at the first file that holds the
                        // GUID.
                        doc.Save(fileName);
                        break;
                    }
                }
            }
            catch (Exception er)
            {
                throw new FaultException("更新交互信息失败,可能原因是" + er.Message);
            }
            bcResult.projectManagerResult.Add(eachInfoResult);
            return bcResult;
        }


        /// <summary>
        /// 删除工程管理信息
        /// </summary>
        /// <param name="info">信息实体</param>
        /// <returns></returns>
        public Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult DeleteProjectManager(Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerInfo info)
        {
            // The file checks match those in modify, but here the record is removed only after its
            // attachment folder is gone.
            Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult bcResult = new Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult();
            Peldavia.MapGISCitySvr.InfoExchange.EachProjectManager eachInfoResult = new EachProjectManager();
            eachInfoResult.Success = "true";
            eachInfoResult.Message = "工程管理信息删除成功";
            string xmlpath = new Peldavia.MapGISCitySvr.InfoExchange.InfoExchangeService().GetConfigDic();
            string fileName = xmlpath + info.serverName + "_ProjectM.xml";
            string filesPath = EnvironmentTool.GISSchemaPath + "ProjectManagerTemp.xsd";
            if (!File.Exists(fileName))
            {
                eachInfoResult.Success = "false";
                eachInfoResult.Message = "工程管理记录文件不存在请先添加在进行修改操作";
                bcResult.projectManagerResult.Add(eachInfoResult);
                return bcResult;
            }

            XmlDocument sumDoc = new XmlDocument();
            sumDoc.Load(fileName);
            int count = int.Parse(sumDoc.DocumentElement.Attributes["sum"].Value.ToString());
            if (!CurXsdHelpTool.IsXmlValidate(fileName, filesPath)) { throw new FaultException("工程管理记录文件加载失败"); }
            // As in modify, the whole chain of files 0..sum is validated before any record is
            // touched.
            if (count > 0)
            {
                for (int i = 1; i <= count; i++)
                {
                    if (!CurXsdHelpTool.IsXmlValidate(xmlpath + info.serverName + "_ProjectM_" + i + ".xml", filesPath))
                    {
                        throw new FaultException("工程管理记录文件加载失败"); 
                    }
                }
            }
            try
            {
                // The scan order is the same as in modify: the base file first, then numbered
                // files in ascending order.
                for (int count_i = 0; count_i <= count; count_i++)
                {
                    if (count_i > 0)
                    {
                        fileName = xmlpath + info.serverName + "_ProjectM_" + count_i + ".xml";
                    }
                    XElement doc = XElement.Load(fileName);
                    IEnumerable<XElement> node = from infor in doc.Elements("Informations").Elements("Information")
                                                 where infor.Element("GUID").Value == info.GUID
                                                 select infor;
                    if (node.Count() != 0)
                    {
                        XElement singeind = node.First<XElement>();
                        //附件要单独删除
                        string pmDir = EnvironmentTool.OutFilesUploadPath + "ProjectManager\\";
                        // The folder path must first resolve inside ProjectManager\. A GUID that
                        // points elsewhere, such as one containing "..\", fails the check, so the
                        // record is kept and a failure is returned. DeleteDirc retries up to five
                        // times and treats a missing folder as success.
                        if (IsInsideFolder(pmDir, pmDir + info.GUID) && DeleteDirc(pmDir + info.GUID))
                        {
                            // The element is removed and saved only after the folder is deleted,
                            // so a failed folder delete leaves the record in place for a later
                            // attempt.
                            singeind.Remove();
                            doc.Save(fileName);
                            break;
                        }
                        eachInfoResult.Success = "false";
                        eachInfoResult.Message = "附件文件夹删除不成功,可能是有人正在下载该工程的附件,请换个时间再进行删除";
                        // Either way the scan stops at the first file holding the GUID, and a GUID
                        // found nowhere returns the initial success result.
                        break;
                    }
                }
            }
            catch (Exception er)
            {
                throw new FaultException("删除交互信息失败,可能原因是" + er.Message);
            }
            bcResult.projectManagerResult.Add(eachInfoResult);
            return bcResult;
        }

        /// <summary>
        /// 查询工程管理信息
        /// </summary>
        /// <param name="info">信息实体</param>
        /// <returns></returns>
        public Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult QueryProjectManager(Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerInfo info)
        {
            // Matches are gathered from every file into one result, unlike modify and delete,
            // which stop at the first hit.
            Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult bcResult = new Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerResult();
            string xmlpath = new Peldavia.MapGISCitySvr.InfoExchange.InfoExchangeService().GetConfigDic();
            string fileName = xmlpath + info.serverName + "_ProjectM.xml";
            string filesPath = EnvironmentTool.GISSchemaPath + "ProjectManagerTemp.xsd";
            if (!File.Exists(fileName))
            {
                EachProjectManager eachInfoResult = new EachProjectManager();
                eachInfoResult.Success = "false";
                eachInfoResult.Message = "工程管理记录文件不存在请先添加在进行修改操作";
                bcResult.projectManagerResult.Add(eachInfoResult);
                return bcResult;
            }

            XmlDocument sumDoc = new XmlDocument();
            sumDoc.Load(fileName);
            int count = int.Parse(sumDoc.DocumentElement.Attributes["sum"].Value.ToString());
            if (!CurXsdHelpTool.IsXmlValidate(fileName, filesPath)) { throw new FaultException("工程管理记录文件加载失败"); }
            if (count > 0)
            {
                for (int i = 1; i <= count; i++)
                {
                    if (!CurXsdHelpTool.IsXmlValidate(xmlpath + info.serverName + "_ProjectM_" + i + ".xml", filesPath))
                    {
                        throw new FaultException("工程管理记录文件加载失败"); 
                    }
                }
            }
            try
            {
                for (int count_i = 0; count_i <= count; count_i++)
                {
                    if (count_i > 0)
                    {
                        fileName = xmlpath +  info.serverName + "_ProjectM_" + count_i + ".xml";
                    }
                    XElement doc = XElement.Load(fileName);
                    // The default filter is an exact SendPersonName match. When datetime is empty,
                    // projectState is ignored, a null name matches no record, and an empty name
                    // matches only records with an empty SendPersonName.
                    IEnumerable<XElement> node = from infor in doc.Elements("Informations").Elements("Information")
                                                 where infor.Element("SendPersonName").Value == info.sendPersonName
                                                 select infor;

                    #region 多条件查询
                    if (!string.IsNullOrEmpty(info.datetime))
                    {
                        // datetime carries "start|end", and both bounds are inclusive and parsed
                        // with DateTime.Parse, as are the stored Datetime values. A value without
                        // the pipe leaves time[1] out of range, and an unparsable date on either
                        // side throws; both surface as the query fault.
                        string[] time = info.datetime.Split('|');
                        // The four branches combine the date range with whichever of
                        // sendPersonName and projectState are non-empty: neither, state only, name
                        // only, or both.
                        if (string.IsNullOrEmpty(info.sendPersonName) && string.IsNullOrEmpty(info.projectState))
                        {
                            node = (from infor in doc.Elements("Informations").Elements("Information")
                                    where DateTime.Parse(infor.Element("Datetime").Value) >= DateTime.Parse(time[0])
                                    && DateTime.Parse(infor.Element("Datetime").Value) <= DateTime.Parse(time[1])
                                    select infor);
                        }
                        else if (string.IsNullOrEmpty(info.sendPersonName))
                        {
                            node = (from infor in doc.Elements("Informations").Elements("Information")
                                    where DateTime.Parse(infor.Element("Datetime").Value) >= DateTime.Parse(time[0])
                                    && DateTime.Parse(infor.Element("Datetime").Value) <= DateTime.Parse(time[1])
                                    && infor.Element("ProjectState").Value == info.projectState
                                    select infor);
                        }
                        else if (string.IsNullOrEmpty(info.projectState))
                        {
                            node = (from infor in doc.Elements("Informations").Elements("Information")
                                    where DateTime.Parse(infor.Element("Datetime").Value) >= DateTime.Parse(time[0])
                                    && DateTime.Parse(infor.Element("Datetime").Value) <= DateTime.Parse(time[1])
                                    && infor.Element("SendPersonName").Value == info.sendPersonName
                                    select infor);
                        }
                        else
                        {
                            node = (from infor in doc.Elements("Informations").Elements("Information")
                                    where DateTime.Parse(infor.Element("Datetime").Value) >= DateTime.Parse(time[0])
                                    && DateTime.Parse(infor.Element("Datetime").Value) <= DateTime.Parse(time[1])
                                    && infor.Element("SendPersonName").Value == info.sendPersonName
                                    && infor.Element("ProjectState").Value == info.projectState
                                    select infor);
                        }
                    }
                    #endregion
                    // The LINQ query is deferred, so Count() and the foreach each run it again and
                    // parse the dates again.
                    if (node.Count() > 0) //此处查询结果放到外部进行讨论，以便进行分页
                    {
                        foreach (XElement singeind in node)
                        {
                            Peldavia.MapGISCitySvr.InfoExchange.EachProjectManager eachManager = new EachProjectManager();
                            eachManager.Success = "true";
                            eachManager.Message = "工程管理信息查询成功";
                            eachManager.GUID = singeind.Element("GUID").Value;
                            eachManager.sendPersonName = singeind.Element("SendPersonName").Value;
                            eachManager.sendPersonTel = singeind.Element("SendPersonTel").Value;
                            eachManager.datetime = singeind.Element("Datetime").Value;
                            eachManager.projectNo = singeind.Element("ProjectNo").Value;
                            eachManager.projectName = singeind.Element("ProjectName").Value;
                            eachManager.projectState = singeind.Element("ProjectState").Value;
                            eachManager.projectInfor = singeind.Element("ProjectInfor").Value;
                            eachManager.projectNote = singeind.Element("ProjectNote").Value;
                            if (singeind.Element("ProjectArea") == null)//为了兼容性
                            { eachManager.arearings = ""; }
                            else
                            { eachManager.arearings = singeind.Element("ProjectArea").Value; }
                            // The attachment list comes from the files actually present in the
                            // record's folder, not from the stored UpLoadFile text; files in
                            // subfolders are not listed.
                            string filesPath1 = EnvironmentTool.OutFilesUploadPath + "ProjectManager\\" + eachManager.GUID.ToString();
                            if (Directory.Exists(filesPath1))
                            {
                                foreach (string file in Directory.GetFiles(filesPath1))
                                {
                                    string name = Path.GetFileName(file);
                                    string filepath = "UpLoadFiles/ProjectManager/" + eachManager.GUID.ToString() + "/" + name;
                                    eachManager.upLoadFile.Add(filepath);
                                }
                            }
                            bcResult.projectManagerResult.Add(eachManager);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                throw new FaultException("查找工程管理失败,可能原因是" + er.Message);
            }
            // An empty match across all files yields a single failure entry rather than an empty
            // list, so the result always holds at least one entry.
            if (bcResult.projectManagerResult.Count > 0)
            {
                return bcResult;
            }
            else
            {
                Peldavia.MapGISCitySvr.InfoExchange.EachProjectManager eachInfoResult = new EachProjectManager();
                eachInfoResult.Success = "false";
                eachInfoResult.Message = "工程管理信息查询失败,按所选条件无法查询到信息";
                bcResult.projectManagerResult.Add(eachInfoResult);
                return bcResult;
            }

        }
        #endregion
        #region 私有方法
        /// <summary>
        /// 创建一个交互文件
        /// </summary>
        /// <param name="path">文件路径</param>
        private void CreatePM(string path)
        {
            // Writes a UTF-8 skeleton: a ProjectManagers root with namespace declarations, sum="0"
            // and an empty Informations element that add appends to. Numbered overflow files get
            // the same skeleton, but only the base file's sum is ever read or updated.
            XmlTextWriter textWriter = new XmlTextWriter(path, Encoding.UTF8);
            textWriter.Formatting = Formatting.Indented; ;
            textWriter.WriteStartDocument();
            textWriter.WriteStartElement("ProjectManagers");
            textWriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            textWriter.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            textWriter.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            textWriter.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd InfoexchangeTemp.xsd");
            textWriter.WriteAttributeString("sum", "0");//标注层数
            textWriter.WriteStartElement("Informations");
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
            textWriter.Flush();
            textWriter.Close();
        }

        /// <summary>
        /// Sets six optional fields to "" when they are null or empty and returns info; other
        /// fields can still be null afterwards.
        /// </summary>
        private Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerInfo TrantNullField(Peldavia.MapGISCitySvr.InfoExchange.ProjectManagerInfo info)
        {
            if (string.IsNullOrEmpty(info.projectNo)) { info.projectNo = ""; }
            if (string.IsNullOrEmpty(info.projectInfor)) { info.projectInfor = ""; }
            if (string.IsNullOrEmpty(info.sendPersonTel)) { info.sendPersonTel = ""; }
            if (string.IsNullOrEmpty(info.upLoadFileName)) { info.upLoadFileName = ""; }
            if (string.IsNullOrEmpty(info.projectNote)) { info.projectNote = ""; }
            if (string.IsNullOrEmpty(info.deleteUpLoadFileName)) { info.deleteUpLoadFileName = ""; }
            return info;
        }
        /// <summary>
        /// 删除指定的文件
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private bool DeleteFiles(string files)
        {
            // An empty delete list counts as success, so modify goes on to rewrite the attachment
            // list.
            if (string.IsNullOrEmpty(files)) return true;
            string[] filList = files.Split('|');
            // Makes up to five passes with no pause between them. An exception on any file
            // abandons that pass, and the next pass restarts from the first file, where files
            // already deleted are skipped by the File.Exists check. Five failed passes return
            // false.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    string outFilesDir = EnvironmentTool.BufFilePath + "OutFiles\\";
                    foreach (string file in filList)
                    {
                        // Entries use '/' separators as they appear in UpLoadFile; they are
                        // converted and resolved under BufFilePath\OutFiles\, and an entry that
                        // resolves outside that folder is skipped rather than deleted.
                        string target = outFilesDir + file.Replace("/", "\\");
                        if (IsInsideFolder(outFilesDir, target) && File.Exists(target))
                        {
                            File.Delete(target);
                        }
                    }
                    return true;
                }
                catch
                {
                    continue;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断路径是否位于指定文件夹内
        /// </summary>
        /// <param name="folder">文件夹</param>
        /// <param name="path">文件路径</param>
        /// <returns></returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                // Appending exactly one separator to the normalized folder keeps a sibling such as
                // ProjectManagerX from matching ProjectManager. The comparison ignores case, and a
                // path that makes GetFullPath throw counts as outside.
                string root = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns></returns>
        private bool DeleteDirc(string path)
        {
            // Deletes recursively with up to five immediate attempts; a folder that is already
            // absent counts as success, and false means every attempt threw.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    DirectoryInfo dir = new DirectoryInfo(path);
                    if (dir.Exists) { dir.Delete(true); }
                    return true;
                }
                catch
                {
                    continue;
                }
            }
            return false;
        }
        #endregion
    }

}
