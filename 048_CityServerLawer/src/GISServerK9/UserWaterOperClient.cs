/*
 * Links user records held in auxiliary tables to device features on a GIS server. Each request
 * method fills one request object with an operation name, its parameters and a map name resolved
 * from mapServerName. It sends the object through SocketOper2 to the IP and port set by the base
 * constructors and decodes the reply bytes with Encoding.Default. Query replies are either parsed
 * as XML into a DataSet through GetDSFromXML or split into IDs and strings. The bind and unbind
 * calls report only whether any reply bytes came back, and returnFieldType maps numeric field-type
 * codes to civFieldType names.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Data;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;
using CityServer.Lawer.GISServerK9.supportClasses.UserWaterOper;

namespace CityServer.Lawer.GISServerK9
{
    //客户端与管理平台通过二次开发功能接口联用客户端，进行用户关联
    public class UserWaterOperClient : BaseClient
    {
        public UserWaterOperClient(string serverIP, int port) : base(serverIP, port)
        {
        }

        public UserWaterOperClient(string serverIP, int port, string clientIP) : base(serverIP, port, clientIP)
        {
        }

        //获得包含被关联数据表的设备图层
        public DataSet GetLayerDevByUserWaterLst(string mapServerName, string userTableName)
        {
            PwGetAuxLinkLayersAOpr brefOpr = new PwGetAuxLinkLayersAOpr();//存储过程请求类
            brefOpr.opName = "GVP_AuxDataOper.GetAuxLinkLayers";
            brefOpr.strAuxName = userTableName;
            brefOpr.IP = m_clientIP;
            // mapName is found by resolving mapServerName through GISServerK9ClientUtils, not
            // taken from the argument directly; every request method in this class does the same.
            brefOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);//调用GISServerK9的函数返回结果
            if (returnByte == null)
            {
                return new DataSet();
            }

            // Encoding.Default decodes with the system's default code page, so non-ASCII table and
            // field names only come through intact if the server replies in that encoding.
            string returnstr = Encoding.Default.GetString(returnByte);
            DataSet ds = new DataSet();
            // GetDSFromXML replaces the DataSet created above and sets it to null if parsing
            // throws. As a result, callers can get null here, even though a null reply returns an
            // empty DataSet.
            GetDSFromXML(returnstr, out ds);
            return ds;
        }

        //获取未绑定用户信息IDs
        public List<long> GetNotLinkAuxDataUserInfoListByDev(string mapServerName, string layerName, string strAuxTblName, string whereStr)
        {
            PwGetNotLinkAuxDataOpr brefOpr = new PwGetNotLinkAuxDataOpr();//存储过程请求类
            brefOpr.opName = "GVP_AuxDataOper.GetNotLinkAuxData";
            brefOpr.strDevName = layerName;
            brefOpr.strAuxTblName = strAuxTblName;
            brefOpr.strAuxCon = whereStr;
            brefOpr.IP = m_clientIP;
            brefOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);//调用GISServerK9的函数返回结果

            List<long> relUserInfoLst = new List<long>();

            if (returnByte == null)
            {
                return relUserInfoLst;
            }

            string returnstr = Encoding.Default.GetString(returnByte);

            if (string.IsNullOrEmpty(returnstr))
            {
                return relUserInfoLst;
            }

            // The reply has the form 'count#oidList'. A count of zero or less means there are no
            // unbound users, and an empty list is returned.
            string[] recall = returnstr.Split('#');

            if (Convert.ToInt64(recall[0]) <= 0)
            {
                return relUserInfoLst;
            }

            // The OID list is comma separated, and each item is either a single ID or an inclusive
            // 'start-end' range. For example, '3,7-9' expands to 3, 7, 8, 9, and a range whose
            // start exceeds its end adds nothing.
            string[] strLstOIDs = recall[1].Split(',');
            for (int i = 0; i < strLstOIDs.Length; i++)
            {
                if (strLstOIDs[i].IndexOf('-') > -1)
                {
                    long iStart = Convert.ToInt64(strLstOIDs[i].Split('-')[0]);
                    long iEnd = Convert.ToInt64(strLstOIDs[i].Split('-')[1]);
                    for (long j = iStart; j <= iEnd; j++)
                    {
                        relUserInfoLst.Add(j);
                    }
                }
                else
                {
                    relUserInfoLst.Add(Convert.ToInt64(strLstOIDs[i]));
                }
            }

            return relUserInfoLst;
        }

        //根据一系列用户信息IDs获取用户信息
        public DataSet GetAuxAttByAuxIDs(string mapServerName, string strAuxTblName, string objects, string axtField)
        {
            PwGetAuxAttByAuxIDsOpr brefOpr = new PwGetAuxAttByAuxIDsOpr();//存储过程请求类
            brefOpr.opName = "GVP_AuxDataOper.GetAuxAttByAuxIDs";
            brefOpr.strAuxTblName = strAuxTblName;
            brefOpr.strAuxDataFlds = axtField;
            brefOpr.strAuxIDs = objects;
            brefOpr.IP = m_clientIP;
            brefOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);//调用GISServerK9的函数返回结果

            DataSet dsUserInfo = new DataSet();
            if (returnByte == null)
            {
                return dsUserInfo;
            }

            string returnstr = Encoding.Default.GetString(returnByte);

            if (string.IsNullOrEmpty(returnstr))
            {
                return dsUserInfo;
            }

            // Wrapping the reply in a <result> element gives the parsed text a single root
            // element, which GetDSFromXML needs however many row elements the server returns.
            returnstr = "<result>" + returnstr + "</result>";

            GetDSFromXML(returnstr, out dsUserInfo);

            return dsUserInfo;
        }

        //获取一个设备的所有绑定用户信息
        public DataSet GetOneDevAuxInfo(string mapServerName, string strDevName,string strDevOID, string strAuxTblName, string axtField)
        {
            PwGetOneDevAuxInfoOpr brefOpr = new PwGetOneDevAuxInfoOpr();//存储过程请求类
            brefOpr.opName = "GVP_AuxDataOper.GetOneDevAuxInfo";
            brefOpr.strAuxTblName = strAuxTblName;
            brefOpr.strAuxDataFlds = axtField;
            brefOpr.strDevName = strDevName;
            brefOpr.nDevOID = strDevOID;
            brefOpr.IP = m_clientIP;
            brefOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);//调用GISServerK9的函数返回结果

            DataSet dsUserInfo = new DataSet();
            if (returnByte == null || returnByte.Length == 0)
            {
                return dsUserInfo;
            }

            string returnstr = Encoding.Default.GetString(returnByte);

            if (string.IsNullOrEmpty(returnstr))
            {
                return dsUserInfo;
            }

            GetDSFromXML(returnstr, out dsUserInfo);
            return dsUserInfo;
        }

        //获取用户信息表定义结构
        public DataSet GetAuxTblStructOpr(string mapServerName,string strAuxTblName)
        {
            PwGetAuxTblStructOpr brefOpr = new PwGetAuxTblStructOpr();//存储过程请求类
            brefOpr.opName = "GVP_AuxDataOper.GetAuxTblStruct";
            brefOpr.strAuxName = strAuxTblName;
            brefOpr.IP = m_clientIP;
            brefOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);//调用GISServerK9的函数返回结果

            DataSet ds = new DataSet();
            
            string returnstr = "";
            // Null and zero-length replies both leave returnstr empty, which returns the new empty
            // DataSet.
            if (returnByte != null && returnByte.Length != 0)
            {
                returnstr = System.Text.Encoding.Default.GetString(returnByte,0, returnByte.Length);
            }

            if (string.IsNullOrEmpty(returnstr))
            {
                return ds;
            }
            GetDSFromXML(returnstr, out ds);
            return ds;
        }

        //获取一个属性字段的字典值
        public string[] GetAuxDataFldValues(string mapServerName,string strAuxTblName, string strFldName, string strCon)
        {
            // Unlike the query methods above, this request and the two link-editing requests below
            // set no client IP.
            PwGetAuxFldValuesOpr  brefOpr = new PwGetAuxFldValuesOpr(); //存储过程请求类
            brefOpr.opName = "GVP_AuxDataOper.GetAuxDataFldValues";
            brefOpr.strAuxTblName = strAuxTblName;
            brefOpr.strFldName = strFldName;
            brefOpr.strCon = strCon;
            brefOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);//调用GISServerK9的函数返回结果

            // Returns null when the reply is null or empty. Otherwise it returns the reply split
            // on '|', so 'A|B|' gives 'A', 'B' and a trailing empty string.
            string[] returnValueAry = null;
            string  returnstr = "";
            if (returnByte != null && returnByte.Length != 0)
            {
                returnstr = System.Text.Encoding.Default.GetString(returnByte, 0, returnByte.Length);
                returnValueAry = returnstr.Split('|');
            }

            if (string.IsNullOrEmpty(returnstr))
            {
                return returnValueAry;
            }
            
            return returnValueAry;
        }

        //用户绑定设备
        public int BindUserByOneDev(string mapServerName,string layerName, long devOid, string strAuxTblName, string auxOID)
        {
            // Returns 1 when any reply bytes arrive and 0 otherwise; the reply text is decoded but
            // its content does not change the result.
            int retValue=0;

            PwAddAuxLinkInfoOpr brefOpr = new PwAddAuxLinkInfoOpr();//存储过程请求类
            brefOpr.opName = "GVP_AuxDataOper.AddAuxLinkInfo";
            brefOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            brefOpr.strDevName = layerName;
            brefOpr.nDevOID = devOid;
            brefOpr.strAuxTblName = strAuxTblName;
            brefOpr.strAuxIDs = auxOID;

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);//调用GISServerK9的函数返回结果

            string returnstr = "";
            if (returnByte != null && returnByte.Length != 0)
            {
                returnstr = System.Text.Encoding.Default.GetString(returnByte, 0, returnByte.Length);
                retValue = 1;
            }

            if (string.IsNullOrEmpty(returnstr))
            {
                return retValue;
            }

            return retValue;
        }

        //取消用户绑定
        public int RemoveBindAuxFromDev(string mapServerName,string layerName, long devOid, string strAuxTblName, string auxOID)
        {
            // Uses the same result rule as BindUserByOneDev: 1 for any non-empty reply and 0 for a
            // null or empty one.
            int retValue = 0;

            PwRemoveAuxLinkOpr brefOpr = new PwRemoveAuxLinkOpr();//存储过程请求类
            brefOpr.opName = "GVP_AuxDataOper.DelAuxLinkInfo";
            brefOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            brefOpr.strDevName = layerName;
            brefOpr.nDevOID = devOid;
            brefOpr.strAuxTblName = strAuxTblName;
            brefOpr.strAuxIDs = auxOID;

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);//调用GISServerK9的函数返回结果

            string returnstr = "";
            if (returnByte != null && returnByte.Length != 0)
            {
                returnstr = System.Text.Encoding.Default.GetString(returnByte, 0, returnByte.Length);
                retValue = 1;
            }

            if (string.IsNullOrEmpty(returnstr))
            {
                return retValue;
            }

            return retValue;
        }

        #region 字符串与XML相关函数
        //XML字符串转为DataSet
        public void GetDSFromXML(string xmlstr, out DataSet ds)
        {
            // Parses a reply string into a DataSet with an inferred schema. On any exception ds is
            // set to null, so callers must handle a null out value.
            try
            {
                // '$', '&' and '!' are replaced by fixed placeholder strings before parsing, and
                // the placeholders remain in the resulting cell values. A bare '&' would otherwise
                // make the XML reader throw.
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");

                // The existing declaration is stripped before double quotes become single quotes,
                // because the search text uses double quotes. The new declaration is prepended
                // afterwards so its own quotes stay double. Double quotes inside data values also
                // end up as single quotes.
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");
                xmlstr = xmlstr.Replace("\"", "'");
                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;

                // The text is read as an element fragment with XmlResolver set to null, so no
                // external resources are fetched while parsing.
                XmlTextReader objXmlTxReader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                objXmlTxReader.XmlResolver = null;

                ds = new DataSet("xmlString");
                ds.ReadXml(objXmlTxReader, XmlReadMode.InferSchema);
                objXmlTxReader.Close(); 
            }
            catch
            {
                ds = null;
            }
        }

        //用户信息表字段类型
        public string returnFieldType(string fldType)
        {
            // Codes '0' to '2' map to string, '3' to small integer, '4' and '5' to integer, '6' to
            // '8' to double and '9' to '11' to date. Any other code, including null, falls to the
            // default civFieldTypeString.
            string returnstr = "civFieldTypeString";

            switch (fldType)
            {
                case "0":
                    returnstr = "civFieldTypeString"; return returnstr;
                case "1":
                    returnstr = "civFieldTypeString"; return returnstr;
                case "2":
                    returnstr = "civFieldTypeString"; return returnstr;
                case "3":
                    returnstr = "civFieldTypeSmallInteger"; return returnstr;
                case "4":
                    returnstr = "civFieldTypeInteger"; return returnstr;
                case "5":
                    returnstr = "civFieldTypeInteger"; return returnstr;
                case "6":
                    returnstr = "civFieldTypeDouble"; return returnstr;
                case "7":
                    returnstr = "civFieldTypeDouble"; return returnstr;
                case "8":
                    returnstr = "civFieldTypeDouble"; return returnstr;
                case "9":
                    returnstr = "civFieldTypeDate"; return returnstr;
                case "10":
                    returnstr = "civFieldTypeDate"; return returnstr;
                case "11":
                    returnstr = "civFieldTypeDate"; return returnstr;
                default:
                    returnstr = "civFieldTypeString"; return returnstr;
            }
        }
        #endregion
    }
}
