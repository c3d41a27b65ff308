/*
 * Checks and repairs the service site's environment: whether the test REST endpoint answers,
 * whether the two cross-domain policy files exist, and which service folders are deployed.
 * TestServiceName turns the Services folder into a list of names. CreateServiceList then passes
 * each name to CreateTableRow, which picks a display name and description, and
 * CreateTableRowString builds the HtmlTable row. The two CreateRestPointFile methods rewrite the
 * policy files in the application folder or under Inetpub/wwwroot, and both use the same private
 * XML builders. IISReset restarts or starts IIS depending on the state of the iisadmin service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.ServiceProcess;
using System.Diagnostics;
using System.Web.UI.HtmlControls;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 系统环境检测工具
    /// </summary>
    public class EnvironmentCheckTool
    {
        /// <summary>
        /// 测试是否可以通过WCF连接到本服务的TEST服务
        /// </summary>
        /// <param name="virtualPath">虚拟目录的访问地址</param>
        /// <returns></returns>
        public bool TestWCF(string virtualPath)
        {
            WebClient client = new WebClient();
            string returnJson = "";
            // Any failure of the request, such as an unreachable host, an HTTP error status or a
            // malformed URI, lands in the catch and is reported as false rather than thrown.
            try
            {
                returnJson = client.DownloadString(new Uri(virtualPath + "/Services/Peldavia_MapGISCitySvr_TestWCF/REST/TestWCFREST.svc/TestWCF"));

            }
            catch
            {
                return false;
            }
            // The endpoint answers with a JSON string, so the quotes are stripped before
            // comparing: a quoted "True" becomes True and passes. The comparison is
            // case-sensitive, so true or any other body gives false.
            if (returnJson.Replace("\"", "") == "True")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查跨域配置文件,在系统路径witnow-inetpub-wwnroot和虚拟路径下
        /// </summary>
        /// <param name="appPath">虚拟目录的物理路径</param>
        /// <returns>0没在虚拟目录下找到,1只在虚拟目录下找到,2虚拟目录和系统目录都找到</returns>
        public int TestRestPoint(string appPath)
        {
            // The application folder is checked first and must hold both clientaccesspolicy.xml
            // and crossdomain.xml. If either is missing the result is 0, whatever the system
            // folder holds.
            if (!File.Exists(appPath + "\\clientaccesspolicy.xml") || !File.Exists(appPath + "\\crossdomain.xml"))
            {
                return 0;
            }
            // Reached only when both files exist in the application folder. The prefix is read
            // from the environment variable named by the given string, the same lookup
            // CreateRestPointFileToSystemPath uses, so both methods look at the same place.
            if (!File.Exists(Environment.GetEnvironmentVariable("My   system   drive   is   %SystemDrive%") + "/Inetpub/wwwroot/clientaccesspolicy.xml") ||
                !File.Exists(Environment.GetEnvironmentVariable("My   system   drive   is   %SystemDrive%") + "/Inetpub/wwwroot/crossdomain.xml"))
            {
                // If either system-folder file is missing the result is 1; with both present it is
                // 2.
                return 1;
            }
            return 2;

        }

        /// <summary>
        /// 检查服务
        /// </summary>
        /// <param name="appPath">虚拟目录的物理路径</param>
        /// <returns></returns>
        public List<string> TestServiceName(string appPath)
        {
            List<string> serviceNameList = new List<string>();
            // GetDirectories throws if the Services folder does not exist, and nothing here
            // catches it.
            DirectoryInfo directroyInfo = new DirectoryInfo(appPath + "\\Services");
            // Only direct subfolders of Services whose names start with Peldavia_MapGISCitySvr_
            // are reported.
            DirectoryInfo[] array = directroyInfo.GetDirectories("Peldavia_MapGISCitySvr_*");
            foreach (DirectoryInfo di in array)
            {
                // The patrol folder is split into two entries based on the SOAP files it holds.
                // MemberService.svc adds the permission entry, and PatrolService.svc together with
                // EventService.svc adds the patrol entry. With none of these files present, the
                // folder adds nothing.
                if (di.Name == "Peldavia_MapGISCitySvr_PatrolService")
                {
                    if (File.Exists(appPath + "\\Services\\Peldavia_MapGISCitySvr_PatrolService\\SOAP\\MemberService.svc"))
                    {
                        serviceNameList.Add("权限");
                    }
                    if (File.Exists(appPath + "\\Services\\Peldavia_MapGISCitySvr_PatrolService\\SOAP\\PatrolService.svc") &&
                        File.Exists(appPath + "\\Services\\Peldavia_MapGISCitySvr_PatrolService\\SOAP\\EventService.svc"))
                    {
                        serviceNameList.Add("巡检");
                    }
                }
                else
                {
                    // Every other matching folder is listed by its raw name, which CreateTableRow
                    // later maps to a label.
                    serviceNameList.Add(di.Name);
                }
            }
            return serviceNameList;
        }


        /// <summary>
        /// 根据服务名称列表来在table控件里添加行
        /// </summary>
        /// <param name="serviceNameList">服务名称列表</param>
        /// <param name="table">要添加的table控件名称</param>
        /// <returns></returns>
        public bool CreateServiceList(List<string> serviceNameList, HtmlTable table)
        {
            // A failure while building or adding any row returns false, but rows already added to
            // the table stay there.
            try
            {
                foreach (string serviceName in serviceNameList)
                {
                    table.Rows.Add(CreateTableRow(serviceName));
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据服务名称创建一行table
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        /// <returns></returns>
        private HtmlTableRow CreateTableRow(string serviceName)
        {
            // The keys are the raw folder names plus the two patrol entries produced by
            // TestServiceName. Matching is exact and case-sensitive.
            switch (serviceName)
            {
                case "Peldavia_MapGISCitySvr_AuxData":
                    return CreateTableRowString("附属数据服务", "提供地图要素的附属数据服务");
                case "Peldavia_MapGISCitySvr_BreakSurface":
                    return CreateTableRowString("横纵断面服务", "提供根据管段生成横纵断面的服务");
                case "Peldavia_MapGISCitySvr_Geometry":
                    return CreateTableRowString("几何服务", "提供地图的量算长度,面积,坐标转换等服务");
                case "Peldavia_MapGISCitySvr_InfoExchange":
                    return CreateTableRowString("信息交互服务", "提供系统的信息交互服务");
                case "Peldavia_MapGISCitySvr_Locator":
                    return CreateTableRowString("定位服务", "提供坐标,地名,定位线,路名等的定位服务");
                case "Peldavia_MapGISCitySvr_Map":
                    return CreateTableRowString("矢量地图服务", "提供矢量地图,查询,输出等矢量服务");
                case "Peldavia_MapGISCitySvr_Media":
                    return CreateTableRowString("多媒体服务", "提供显示地图要素挂接的多媒体服务");
                case "权限":
                    return CreateTableRowString("权限服务", "提供B/S的权限服务");
                case "巡检":
                    return CreateTableRowString("巡检服务", "提供B/S的巡检服务");
                case "Peldavia_MapGISCitySvr_PipeAccident":
                    return CreateTableRowString("事故处理服务", "提供管网事故处理服务");
                case "Peldavia_MapGISCitySvr_Report":
                    return CreateTableRowString("统计服务", "提供地图管网的统计服务");
                case "Peldavia_MapGISCitySvr_PlanOpr":
                    return CreateTableRowString("规划服务", "提供地图规划的服务");
                case "Peldavia_MapGISCitySvr_TestWCF":
                    return CreateTableRowString("测试服务", "提供本服务器测试服务");
                case "Peldavia_MapGISCitySvr_Tile":
                    return CreateTableRowString("瓦片服务", "可以转接ARCGIS,IMS,GISSERVER等瓦片服务");
                case "Peldavia_MapGISCitySvr_Virtualmeter":
                    return CreateTableRowString("虚拟水表服务", "提供一块区域的虚拟水表服务");
                case "Peldavia_MapGISCitySvr_WaterAnalysis":
                    return CreateTableRowString("水(气)分析服务", "提供连接水(气)量水(气)压营业和调度数据库接口的服务");
                case "Peldavia_MapGISCitySvr_Sample":
                    return CreateTableRowString("服务范例", "提供本服务端的范例服务");
                // Any name not listed above still gets a row, labelled as an unknown service.
                default:
                    return CreateTableRowString("未知服务", "未知服务");
            }

        }

        /// <summary>
        /// 根据服务名称和服务名称描述来创建HtmlTableRow控件
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        /// <param name="serviceDec">服提名称描述</param>
        /// <returns></returns>
        private HtmlTableRow CreateTableRowString(string serviceName, string serviceDec)
        {
            // Builds one row with two cells: the service name in a 30% cell and its description in
            // a 70% cell, each wrapped in a span.
            HtmlTableRow row = new HtmlTableRow()
            {
                Align = "center"
            };
            // These are added as plain HTML attributes on the element, in addition to the Align
            // property set above.
            row.Attributes.Add("width", "100%");
            row.Attributes.Add("vertical-align", "middle");
            row.Attributes.Add("text-align", "center");

            HtmlTableCell serviceNameButtom = new HtmlTableCell();
            serviceNameButtom.ColSpan = 1;
            serviceNameButtom.Attributes.Add("width", "30%");
            serviceNameButtom.Attributes.Add("vertical-align", "middle");
            serviceNameButtom.Attributes.Add("text-align", "center");
            HtmlGenericControl serviceNameControl = new HtmlGenericControl("span");
            serviceNameControl.Attributes.Add("font-size", "13");
            serviceNameControl.Attributes.Add("color", "Black");
            serviceNameControl.InnerHtml = serviceName;
            serviceNameButtom.Controls.Add(serviceNameControl);

            HtmlTableCell serviceDecButton = new HtmlTableCell();
            serviceDecButton.ColSpan = 1;
            serviceDecButton.Attributes.Add("width", "70%");
            serviceDecButton.Attributes.Add("vertical-align", "middle");
            serviceDecButton.Attributes.Add("text-align", "center");
            HtmlGenericControl serviceDecControl = new HtmlGenericControl("span");
            serviceDecControl.Attributes.Add("font-size", "13");
            serviceDecControl.Attributes.Add("color", "Black");
            serviceDecControl.InnerHtml = serviceDec;
            serviceDecButton.Controls.Add(serviceDecControl);

            // The order in which cells are added fixes the column order: name first, description
            // second.
            row.Cells.Add(serviceNameButtom);
            row.Cells.Add(serviceDecButton);
            return row;
        }

        /// <summary>
        /// 修复WCF,直接返回成功
        /// </summary>
        /// <returns></returns>
        public bool RepairWCF()
        {
            // Returns true without checking or changing anything.
            return true;
        }

        /// <summary>
        /// 重启IIS
        /// </summary>
        public void IISReset()
        {
            // If iisadmin is running, the iisreset command is launched as a separate process and
            // not waited on, so the method returns before IIS has restarted. Otherwise the service
            // is started directly. Reading Status or calling Start throws if the service cannot be
            // found or controlled, and nothing here catches it.
            ServiceController controller = new ServiceController("iisadmin");

            //如果IIS状态为正在运行，则重新启动
            if (controller.Status == ServiceControllerStatus.Running)
            {
                //重启IIS用cmd命令
                Process proc = System.Diagnostics.Process.Start("iisreset");
            }
            else
            {
                //如果IIS状态为未启动，则直接启动
                controller.Start();
            }
        }

        /// <summary>
        /// 创建跨域配置文件到虚拟目录
        /// </summary>
        /// <param name="appPath">虚拟目录的物理路径</param>
        /// <returns></returns>
        public bool CreateRestPointFileToVirtualPath(string appPath)
        {
            #region 开始创建文件
            // Existing files are deleted first and then written fresh. Any I/O or permission error
            // returns false, and an error after the first file is written can leave the folder
            // with only one of the two.
            try
            {
                if (File.Exists(appPath + "\\clientaccesspolicy.xml"))
                {
                    File.Delete(appPath + "\\clientaccesspolicy.xml");
                }
                if (File.Exists(appPath + "\\crossdomain.xml"))
                {
                    File.Delete(appPath + "\\crossdomain.xml");
                }
                // Both files come from the fixed builders below, so the result does not depend on
                // what the deleted files contained.
                CreateClientaccesspolicyXML(appPath + "\\clientaccesspolicy.xml");
                CreateCrossdomainXML(appPath + "\\crossdomain.xml");
            }
            catch
            {
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 创建跨域配置文件到系统目录
        /// </summary>
        /// <returns></returns>
        public bool CreateRestPointFileToSystemPath()
        {
            #region 开始创建文件
            try
            {
                // Same delete-then-write sequence as CreateRestPointFileToVirtualPath, aimed at
                // Inetpub/wwwroot under the prefix TestRestPoint also checks.
                if (File.Exists(Environment.GetEnvironmentVariable("My   system   drive   is   %SystemDrive%") + "/Inetpub/wwwroot/clientaccesspolicy.xml"))
                {
                    File.Delete(Environment.GetEnvironmentVariable("My   system   drive   is   %SystemDrive%") + "/Inetpub/wwwroot/clientaccesspolicy.xml");
                }
                if (File.Exists(Environment.GetEnvironmentVariable("My   system   drive   is   %SystemDrive%") + "/Inetpub/wwwroot/crossdomain.xml"))
                {
                    File.Delete(Environment.GetEnvironmentVariable("My   system   drive   is   %SystemDrive%") + "/Inetpub/wwwroot/crossdomain.xml");
                }
                CreateClientaccesspolicyXML(Environment.GetEnvironmentVariable("My   system   drive   is   %SystemDrive%") + "/Inetpub/wwwroot/clientaccesspolicy.xml");
                CreateCrossdomainXML(Environment.GetEnvironmentVariable("My   system   drive   is   %SystemDrive%") + "/Inetpub/wwwroot/crossdomain.xml");
            }
            catch
            {
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// 创建Clientaccesspolicy.xml来避免跨越问题
        /// </summary>
        /// <param name="savePath">保存路径</param>

        private void CreateClientaccesspolicyXML(string savePath)
        {
            // Writes clientaccesspolicy.xml as indented UTF-8: an access-policy that allows every
            // domain and all request headers on the path / and its subpaths.
            XmlTextWriter writer = new XmlTextWriter(savePath, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("access-policy");
            writer.WriteStartElement("cross-domain-access");
            writer.WriteStartElement("policy");
            // allow-from carries the header wildcard and holds a single domain element whose uri
            // is *.
            writer.WriteStartElement("allow-from");
            writer.WriteAttributeString("http-request-headers", "*");
            writer.WriteStartElement("domain");
            writer.WriteAttributeString("uri", "*");
            writer.WriteEndElement();
            writer.WriteEndElement();
            // grant-to holds one resource element with path / and include-subpaths set to true.
            writer.WriteStartElement("grant-to");
            writer.WriteStartElement("resource");
            writer.WriteAttributeString("path", "/");
            writer.WriteAttributeString("include-subpaths", "true");
            writer.WriteEndElement();
            writer.WriteEndElement();
            // These three closes end policy, cross-domain-access and access-policy, so each
            // WriteStartElement above has exactly one matching WriteEndElement.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// 创建Crossdomain.xml来避免跨越问题
        /// </summary>
        /// <param name="savePath">保存路径</param>
        private void CreateCrossdomainXML(string savePath)
        {
            // Writes crossdomain.xml as a cross-domain-policy with one allow-access-from element
            // whose domain is *.
            XmlTextWriter writer = new XmlTextWriter(savePath, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("cross-domain-policy");
            writer.WriteStartElement("allow-access-from");
            writer.WriteAttributeString("domain", "*");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }
    }
}
