/*
 * Client for map sheet printing on the GIS server. It lists export templates, reads a template's
 * fields as a DataSet and requests a print preview as raw bytes. Each call builds a request object
 * with an operation name, the client IP and a map name resolved from the service name. It then
 * sends the request to the address and port set by one of the constructors. Template field replies
 * are parsed through a local GetDSFromXML that rewrites the text before inferring a DataSet.
 */
using System;
using System.Text;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.PrintMapNew;
using System.Xml;
using System.Data;
using CityServer.DataTypes;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 图廓输出打印
    /// </summary>
    public class PrintMapNewClient : BaseClient
    {
        #region 继承造函数

        public PrintMapNewClient(string serverIP, int port)
            : base(serverIP, port)
        {
        }

        public PrintMapNewClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {
        }
        #endregion

        /// <summary>
        /// 图廓输出打印
        /// </summary>
        /// <param name="serverName">服务名</param>
        public PrintMapNewClient(string serverName)
        {
            // The service-name constructors look up the GIS server address and port by name and
            // throw ArgumentException when no address is found. This one does not set m_clientIP.
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
        }



        /// <summary>
        /// 图廓输出打印
        /// </summary>
        /// <param name="serverName">服务名</param>
        /// <param name="clientIP">客户端IP</param>
        public PrintMapNewClient(string serverName, string clientIP)
        {
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
          
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            m_clientIP = clientIP;
            
        }
        //模板控制部分
        #region 模板控制部分
        #region 获取对应的模板名或模板字段
        //获取对应的模板名或模板字段

        /// <summary>
        /// 获取数据库中的图幅类型clsname
        /// </summary>
        public byte[] GetExportTemplateNameList(string mapServerName)
        {
            // Returns the raw reply bytes unparsed, null included, and leaves decoding to the
            // caller.
            PwGetTemplateFldsOpr mClass = new PwGetTemplateFldsOpr();
            mClass.opName = "GVP_PrintOper.GetExportTemplateNameList";
            mClass.IP = m_clientIP;
            mClass.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            byte[] buffer =SocketOper2.Send(mClass, m_ip, m_port);
            return buffer;
        }

       
        /// <summary>
        /// 获取图纸数据据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="templateName"></param>
        /// <returns></returns>
        public DataSet GetTemplateFldsByName(string mapServerName, string templateName)
        {
            PwGetTemplateFldsOpr mClass = new PwGetTemplateFldsOpr();
            mClass.opName = "GVP_PrintOper.GetTemplateFldsByName";
            mClass.IP = m_clientIP;
            mClass.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            mClass.strTemplateName = templateName;
            byte[] buffer = SocketOper2.Send(mClass, m_ip, m_port);
            string strInfo = "";
            // A null or empty reply leaves strInfo empty, so the parse still runs on an empty
            // xmlDocument element.
            if (buffer != null && buffer.Length != 0 )
            {
                strInfo = Encoding.Default.GetString(buffer, 0, buffer.Length);
            }
            // The reply is wrapped in an xmlDocument root with a declaration; GetDSFromXML strips
            // that declaration and puts its own at the front.
            strInfo = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + strInfo + "</xmlDocument>";
            DataSet ds = new DataSet();
            GetDSFromXML(strInfo, out ds);
            return ds;
        }


        #endregion

        #region 打印输出

        public byte[] PrintPreview(string mapServerName, string paperName, string paperHigh, string paperWidth, string direction, string printQuality, string rect, string framType, string labelText, string scaleText, string unit, string caption, string subhead, string security, string authority, string source, string person, string linkTable, string manualLinkTable, string tmplName, string tmplInfo, int printView, string printLayerInfo)
        {
            PwPrintPreviewOper mClass = new PwPrintPreviewOper();
            mClass.opName = "GVP_PrintOper.PrintPreview";
            mClass.IP = m_clientIP;
            mClass.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            mClass.strPapreName = paperName;//纸张名
            // Numeric arguments arrive as strings and are converted with Convert. Non-numeric text
            // throws FormatException, values beyond the target range throw OverflowException, and
            // a null string gives 0.
            mClass.nPaperHigh = Convert.ToInt16(paperHigh);//纸张高度
            mClass.nPaperWidth = Convert.ToInt16(paperWidth);// 纸张宽度
            mClass.nDirection = Convert.ToInt16(direction);
            mClass.nPrintQuality =Convert.ToInt16(printQuality);
            mClass.bPrintView = printView;//0整图输出1范围输出
            // rect must be four comma-separated numbers in the order xmin, ymin, xmax, ymax. For
            // example, "100,200,300,400" gives xmin 100, ymin 200, xmax 300 and ymax 400, and
            // fewer than four parts throws IndexOutOfRangeException.
            mClass.rect = new D_Rect();
            //Rect
            mClass.rect.xmin = Convert.ToDouble(rect.Split(',')[0]);
            mClass.rect.ymin = Convert.ToDouble(rect.Split(',')[1]);
            mClass.rect.xmax = Convert.ToDouble(rect.Split(',')[2]);
            mClass.rect.ymax = Convert.ToDouble(rect.Split(',')[3]);//	实地范围
            mClass.framType = Convert.ToInt64(framType); //图框类型
            mClass.bLabelText =Convert.ToInt32( labelText) ;//	 0为无标注1为有标注
            mClass.bScaleText = Convert.ToInt32(scaleText); 		
            mClass.nUnit = Convert.ToInt32(unit);//比例尺单位	1米2千米3英尺	
            mClass.strCaption = caption;//	图名	
            mClass.strSubhead = subhead;//	副标题名
            mClass.strSecurity = security;//	 图纸编号
            mClass.strAuthority = authority;//	审定：	
            mClass.strSource = source;//	制图单位:	
            mClass.strPerson = person;	//制图员:
            mClass.strLinkTable = linkTable;// 	 查询id
            mClass.bManualLinkTable = Convert.ToInt32(manualLinkTable); //	 0精确查询1梯形查询 近似查询
            mClass.strTmplName = tmplName;//图框名称
            mClass.strTmplInfo = tmplInfo;//图框内容
            mClass.strPrintLayerInfo = printLayerInfo;//需打印的图层名称（红色显示的图层名）多个图层用‘，’分隔

            PwReturn ret = new PwReturn();
            // The send fills ret with the server's status, but only the buffer is returned to the
            // caller.
            byte[] buffer = SocketOper2.Send(mClass, m_ip, m_port,out ret);
            return buffer;
        }

        #endregion

        /// <summary>
        /// Same rewrite as the media client's parser. $, &amp; and ! become fixed placeholder
        /// strings that stay in the parsed values, the standard declaration is moved to the front,
        /// and double quotes turn into single quotes.
        /// </summary>
        public void GetDSFromXML(string xmlstr, out  DataSet ds)
        {
            try
            {
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");
                xmlstr = xmlstr.Replace("\"", "'");
                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;
                // Parsing uses an element-fragment reader with no XML resolver and infers the
                // schema from the data.
                XmlTextReader xmlReader = new XmlTextReader(xmlstr, System.Xml.XmlNodeType.Element, null);
                xmlReader.XmlResolver = null;
                ds = new DataSet("xmlString");
                ds.ReadXml(xmlReader, System.Data.XmlReadMode.InferSchema);
                xmlReader.Close();
            }
            catch
            {
                // Any exception yields a null DataSet, so GetTemplateFldsByName can return null.
                ds = null;
            }
        }
        #endregion
    }
}
