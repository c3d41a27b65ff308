/*
 * Sends a work order's contract file to an external e-signature HTTP service and records what the
 * service returns on the order's database row. SendHTFile loads contact data through
 * GetInfoByCaseNo and uploads the file as multipart form data to create a document. It stores the
 * returned documentId on the order, then calls SendHTMessage, which builds a contract with both
 * signing parties and stores the returned contractId. BackFillForContract handles the status
 * callback: it writes the signing status, downloads the document by its stored documentId and
 * saves it to the file centre. All three requests share the static configuration loaded once by
 * the static constructor, and each is signed by GetMD5str with a millisecond timestamp.
 */
using CityServer.FileDownload;
using CityServer.LORROVEX.WeiXin;
using CityServer.LogManager;
using CityServer.Lawer;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace CityServer.Maintenance.LORROVEX.DAL
{
    public class SendFileOper
    {
        /// <summary>
        /// Static settings shared by every instance, filled once by the static constructor; a key
        /// missing from the dictionary yields an empty string.
        /// </summary>
        public static string AppToken = "";
        public static string AppSecret = "";
        public static string ip = "";
        public static string personCategoryId = "";
        /// <summary>
        /// These five fields have no initializer, so they stay null when the configuration
        /// dictionary itself is null, whereas the four above stay empty strings.
        /// </summary>
        public static string sealId;
        public static string companyJBCategoryId;
        public static string companyMainCategoryId;
        public static string jiaFangLocation;
        public static string yiFangLocation;


        /// <summary>
        /// A static constructor runs once, before the first use of the class, so these values are
        /// cached for the life of the process; edits to the data dictionary are not seen until the
        /// process restarts.
        /// </summary>
        static  SendFileOper()
        {
            List<CityWorkFlow.Entity.DataDict> dataList = WorkFlowSupport.getDataDict("电子签章配置");
            if (dataList != null)
            {
                // Each key is looked up with two Find calls, the first to test that the node
                // exists and the second to read its value, so a missing node gives an empty string
                // instead of a NullReferenceException.
                AppToken = dataList.Find(item => item.NODENAME == "AppToken") == null ? "" : dataList.Find(item => item.NODENAME == "AppToken").NODEVALUE;
                AppSecret = dataList.Find(item => item.NODENAME == "AppSecret") == null ? "" : dataList.Find(item => item.NODENAME == "AppSecret").NODEVALUE;
                ip = dataList.Find(item => item.NODENAME == "IP地址") == null ? "" : dataList.Find(item => item.NODENAME == "IP地址").NODEVALUE;
                personCategoryId = dataList.Find(item => item.NODENAME == "个人签章ID") == null ? "" : dataList.Find(item => item.NODENAME == "个人签章ID").NODEVALUE;
                sealId = dataList.Find(item => item.NODENAME == "SealId") == null ? "" : dataList.Find(item => item.NODENAME == "SealId").NODEVALUE;
                companyJBCategoryId = dataList.Find(item => item.NODENAME == "企业经办人签章ID") == null ? "" : dataList.Find(item => item.NODENAME == "企业经办人签章ID").NODEVALUE;
                companyMainCategoryId = dataList.Find(item => item.NODENAME == "企业法人签章ID") == null ? "" : dataList.Find(item => item.NODENAME == "企业法人签章ID").NODEVALUE;
                jiaFangLocation = dataList.Find(item => item.NODENAME == "甲方签订位置") == null ? "" : dataList.Find(item => item.NODENAME == "甲方签订位置").NODEVALUE;
                yiFangLocation = dataList.Find(item => item.NODENAME == "乙方签订位置") == null ? "" : dataList.Find(item => item.NODENAME == "乙方签订位置").NODEVALUE;
            }
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a single-quoted SQL literal,
            // for example O'Neil becomes O''Neil; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the signer's details from the event row linked to the work order; the type
        /// defaults to PERSONAL, and the sub-centre name selects a configuration value used later
        /// for the second party's personal signer.
        /// </summary>
        public InfoDataModal GetInfoByCaseNo(string caseNo)
        {
            InfoDataModal i = new InfoDataModal();
            // The subquery maps the work order number to its event number through the workflow
            // state table; DISTINCT collapses the repeated state rows an order can have into one
            // value.
            string sql = "select * from 户表报装事件表 where 事件编号 = (select distinct 事件编号 from 工单流程状态表 where 工单编号 = '"+SqlValue(caseNo)+"')";
            DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(sql);
            // Only the first matching row is used; when nothing matches, Rows[0] throws, and
            // SendHTFile's catch block turns that into its exception message.
            DataRow row = dt.Rows[0];
            i.name = Lawer.DBTool.ToString(row["联系人"]);
            i.phone = Lawer.DBTool.ToString(row["联系电话"]);
            i.company = Lawer.DBTool.ToString(row["工程名称"]);
            i.type = "PERSONAL";
            i.fzx = Lawer.DBTool.ToString(row["分中心"]);
            List<CityWorkFlow.Entity.DataDict> dataList = null;
            dataList = dataList = WorkFlowSupport.getDataDict("电子签章分中心配置");
            // fzxInfo holds the configured value for this sub-centre, which SendHTMessage splits
            // on '_' into a name and a contact; it is empty when the sub-centre has no entry, and
            // then no personal action is added for the second party.
            i.fzxInfo = dataList.Find(item => item.NODENAME == i.fzx) == null ? "" : dataList.Find(item => item.NODENAME == i.fzx).NODEVALUE;
            return i;
        }


        /// <summary>
        /// 发送合同文件
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public string SendHTFile(string filepath,string caseNo,string type)
        {

            /**
             * 获取文件名拆分
             */

            string errMsg = "";
            // Returns an empty string when both the upload and the contract creation succeed, and
            // otherwise an error text; every exception is caught and returned as text, so callers
            // only need to check the string.
            try
            {
                Logger.Append(DateTime.Now, "发送合同信息", "SendHTFile", 1, "开始", "工单编号：" + caseNo, DBTool.GetClientIP());
                InfoDataModal infoData = GetInfoByCaseNo(caseNo);
                // A non-blank type from the caller replaces the PERSONAL default; SendHTMessage
                // recognises PERSONAL, COMPANYCustom and COMPANYMainman.
                if (!string.IsNullOrWhiteSpace(type))
                {
                    infoData.type = type;
                }
                // Contact name and phone are required before any network call, because they become
                // the first signer and its operator contact.
                if (infoData.name == "" || infoData.phone=="")
                {
                    errMsg = "未获取到联系人信息，请检查！！！";
                    return errMsg;
                }
                // Without the service address, token and secret, neither the URL nor the request
                // signature can be built.
                if (ip == "" || AppToken == "" || AppSecret == "")
                {
                    errMsg = "未配置电子签章相关配置！";
                    return errMsg;
                }

                // The path is split on '/' and the last segment on '.'; for "a/b/contract.pdf",
                // fileLen is 3, source is "contract" and ext is "pdf", while "a/v.2.docx" gives
                // source "v" and ext "2". A name with no dot makes index 1 throw, which is caught
                // below.
                int fileLen = filepath.Split('/').Length;
                string source = filepath.Split('/')[fileLen- 1].Split('.')[0];
                string ext = filepath.Split('/')[fileLen- 1].Split('.')[1];

                string apiUrl = ip + "/v2/document/createbyfile";//请求接口地址
                HttpWebRequest request = WebRequest.Create(apiUrl) as HttpWebRequest;
                request.Method = "POST";

                #region 请求头封装

                //时间戳
                string time = "";
                // Milliseconds since the Unix epoch in UTC; TotalMilliseconds is a double, so the
                // text may carry fractional digits, and the same string must go into both the
                // timestamp header and the signature.
                TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                time = ts.TotalMilliseconds.ToString();
                //header: x-qys-accesstoken
                request.Headers["x-qys-accesstoken"] = AppToken;
                request.Headers["x-qys-timestamp"] = time;
                // The signature is the MD5 of token, secret and this timestamp, so a stale or
                // altered timestamp header no longer matches it.
                request.Headers["x-qys-signature"] = GetMD5str(time);

                #endregion

                #region 请求体封装

                // The boundary is derived from the current tick count in hex, which makes it
                // unlikely to occur inside the file bytes.
                string boundary = "----" + DateTime.Now.Ticks.ToString("x");
                byte[] beginBoundary = Encoding.ASCII.GetBytes("\r\n" + boundary + "\r\n");
                byte[] endBoundary = Encoding.ASCII.GetBytes("\r\n" + boundary + "--\r\n");
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                //写入字符串
                MemoryStream ms = new MemoryStream();
                // Header template for the file part, with the field name and file name filled in
                // by string.Format; stringKeyHeader begins with CRLF, so each text field also ends
                // the content of the part before it.
                string strPostHeader = "\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n";
                //发送文件formdata内容
                string stringKeyHeader = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                // The file is sent under the form field "file", with its name rebuilt from the
                // split parts.
                string file = string.Format(strPostHeader, "file", source+"."+ext);
                byte[] postHeaderBytes = null;
                postHeaderBytes = Encoding.UTF8.GetBytes(file.Substring(0, file.Length));
                ms.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                // The stored file is copied in 1 KB chunks into the memory stream, so the full
                // body length is known before ContentLength has to be set.
                Stream stream = FileCenter.FetchFile(filepath);
                byte[] buffer = new byte[1024];
                int bytesRead = 0;
                while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    ms.Write(buffer, 0, bytesRead);
                }
                // The title field carries the file name without its extension, and the fileType
                // field carries the extension.
                string fileTitle = string.Format(stringKeyHeader, "title", source);
                byte[] fileTitleBytes = null;
                fileTitleBytes = Encoding.UTF8.GetBytes(fileTitle);
                ms.Write(fileTitleBytes, 0, fileTitleBytes.Length);
                //发送文件后缀
                string fileType = string.Format(stringKeyHeader, "fileType", ext);
                byte[] fileTypeBytes = null;
                fileTypeBytes = Encoding.UTF8.GetBytes(fileType);
                ms.Write(fileTypeBytes, 0, fileTypeBytes.Length);
                // 写入字符串的Key
                byte[] boundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                ms.Write(boundaryBytes, 0, boundaryBytes.Length);
                // ContentLength must be set before GetRequestStream and must equal the number of
                // bytes then written, or the request fails.
                request.ContentLength = ms.Length;
                Stream requestStream = request.GetRequestStream();
                // Rewinding is required; otherwise Read starts at the end of the stream and the
                // buffer would be sent as zeros.
                ms.Position = 0;
                byte[] tempBuffer = new byte[ms.Length];
                ms.Read(tempBuffer, 0, tempBuffer.Length);
                ms.Close();
                requestStream.Write(tempBuffer, 0, tempBuffer.Length);
                requestStream.Close();

                #endregion

                #region 发送请求

                // GetResponse throws a WebException for an error HTTP status, and that reaches the
                // catch block below.
                WebResponse respose = request.GetResponse();
                StreamReader resposeStream = new StreamReader(respose.GetResponseStream(), Encoding.UTF8);
                string body = resposeStream.ReadToEnd();
                resposeStream.Close();
                // The response is expected to carry code, message and result.documentId.
                ResModal res = JsonConvert.DeserializeObject(body, typeof(ResModal)) as ResModal;
                #endregion

                #region 判断处理
                // Code 0 means the document was created; its id is stored first because
                // BackFillForContract later reads documentId from this row to download the signed
                // file.
                if (res.code == 0)
                {
                    #region 入库
                    //文件上传成功将documentId入库，签订合同时需要用到documentId字段
                    string updsql = string.Format("update 户表报装工单表 set documentId = '{0}' where 工单编号 = '{1}'", res.result.documentId, SqlValue(caseNo));
                    int ret = DataBaseHelper.ExecuteNonQuery(updsql);
                    #endregion
                    // The contract-creation result becomes this method's result, so an empty
                    // string means both steps succeeded.
                    errMsg = SendHTMessage(source + "." + ext, res.result.documentId, caseNo, infoData);
                }
                else
                {
                    errMsg = "上传合同失败:" + res.code + res.message;
                    Logger.Append(DateTime.Now, "发送合同信息", "SendHTFile", 1, "失败", "上传合同失败，" + res.message, DBTool.GetClientIP());
                }
                #endregion
                return errMsg;
            }
            catch (Exception ex)
            {
                // The exception is logged and returned as text rather than rethrown.
                Logger.Append(DateTime.Now, "发送合同信息", "SendHTFile", 1, "异常", "异常消息：" + ex.Message, DBTool.GetClientIP());
                errMsg = "上传合同失败，程序异常,消息为："+ex.Message;
                return errMsg;
            }
        }

        /// <summary>
        /// 短信发送合同消息
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="htId"></param>
        /// <returns></returns>
        public string SendHTMessage(string fileName,long htId,string caseNo,InfoDataModal infoData)
        {
            // Creates a contract around the uploaded document and returns an empty string on
            // success, or a message starting with "errMsg:" on failure or exception.
            string errMsg = "";
            try
            {
                Logger.Append(DateTime.Now, "发送合同信息,发送短信", "SendHTFile", 1, "开始", "工单编号：" + caseNo, DBTool.GetClientIP());
                // The type picks the category id and the first signatory's actions; any other
                // value adds no first signatory and leaves categoryId unset, so only the second
                // party is sent.
                string type = infoData.type;
                #region 调用接口
                string apiUrl = ip + "/contract/createbycategory";//请求接口地址
                HttpWebRequest request = WebRequest.Create(apiUrl) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
              
                #region 请求头封装
                //时间戳
                string time = "";
                time = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds.ToString();
                //header: x-qys-accesstoken
                request.Headers["x-qys-accesstoken"] = AppToken;
                request.Headers["x-qys-timestamp"] = time;
                request.Headers["x-qys-signature"] = GetMD5str(time);

                #endregion

                #region 请求体封装
                // The contract subject is the file name, sn is the work order number, and
                // documents holds the single document id returned by the upload.
                DataModal data = new DataModal {
                    subject = fileName,
                    sn=caseNo,
                    documents = new List < long > { htId }
                };
                List<SignModal> signatories = new List<SignModal>();
                // A private applicant signs alone with one personal signature, placed by the
                // configured party-A keyword or, by default, "甲方：".
                if (type == "PERSONAL")
                {
                    data.categoryId = personCategoryId;
                    #region 我方签名
                    SignModal me = new SignModal {
                        tenantType = "PERSONAL",
                        tenantName = infoData.name,
                        receiverName = "",
                        contact= infoData.phone,
                        actions = new List<ActionModal>
                        {
                            new ActionModal {
                                type = "PERSONAL",
                                name = "个人签字",
                                serialNo = 1,
                                actionOperators = new List<ActionOperModal>
                                {
                                    new ActionOperModal {
                                        operatorContact = infoData.phone
                                    }

                                },
                                locations = new List<LocationModal>
                                {
                                    new LocationModal {
                                        documentId = htId,
                                        rectType = "SEAL_PERSONAL",
                                        page = 1,
                                        keyword = string.IsNullOrWhiteSpace(jiaFangLocation) ? "甲方：" : jiaFangLocation,
                                        keywordIndex = -1
                                    }

                                }
                            },
                          
                        }
                    };
                    signatories.Add(me);
                    #endregion
                }
                else if (type == "COMPANYCustom")
                {
                    // A company represented by a handler: action 1 is the handler's personal
                    // signature and action 2 the company seal, both operated from the same phone,
                    // with the seal also given an ACROSS_PAGE location at offsetY 0.02.
                    data.categoryId = companyJBCategoryId;
                    #region 我方签名
                    SignModal me = new SignModal
                    {
                        tenantType = "COMPANY",
                        tenantName = infoData.company,
                        receiverName = infoData.phone,
                        serialNo = 1,
                        contact = infoData.phone,
                        actions = new List<ActionModal>
                        {
                            new ActionModal {
                                type = "PERSONAL",
                                name = infoData.name,
                                serialNo = 1,
                                actionOperators = new List<ActionOperModal>
                                {
                                    new ActionOperModal {
                                        operatorContact = infoData.phone
                                    }

                                },
                                locations = new List<LocationModal>
                                {
                                    new LocationModal {
                                        documentId = htId,
                                        rectType = "SEAL_PERSONAL",
                                        page = 1,
                                        keyword = string.IsNullOrWhiteSpace(jiaFangLocation) ? "甲方：" : jiaFangLocation,
                                        keywordIndex = -1
                                    }


                                }
                            },
                            new ActionModal {
                                type = "CORPORATE",
                                name = "企业签章",
                                serialNo = 2,
                                actionOperators = new List<ActionOperModal>
                                {
                                    new ActionOperModal {
                                        operatorContact = infoData.phone
                                    }
                                },
                                locations = new List<LocationModal>
                                {
                                    new LocationModal {
                                        documentId = htId,
                                        rectType = "SEAL_CORPORATE",
                                        keyword = string.IsNullOrWhiteSpace(jiaFangLocation) ? "甲方：" : jiaFangLocation,
                                        keywordIndex = -1,
                                        bindSeal= false,
                                    },
                                    new LocationModal {
                                        documentId = htId,
                                        rectType = "ACROSS_PAGE",
                                        offsetY=0.02f

                                    },
                                }
                            }
                        }
                    };
                    signatories.Add(me);
                    #endregion
                }
                else if (type == "COMPANYMainman")
                {
                    // The same two-step company flow as COMPANYCustom, except that the first
                    // action has type LP and the category comes from the legal-person setting.
                    data.categoryId = companyMainCategoryId;
                    #region 我方签名
                    SignModal me = new SignModal
                    {
                        tenantType = "COMPANY",
                        tenantName = infoData.company,
                        receiverName = infoData.phone,
                        serialNo = 1,
                        contact = infoData.phone,
                        actions = new List<ActionModal>
                        {
                            new ActionModal {
                                type = "LP",
                                name = infoData.name,
                                serialNo = 1,
                                actionOperators = new List<ActionOperModal>
                                {
                                    new ActionOperModal {
                                        operatorContact = infoData.phone
                                    }

                                },
                                locations = new List<LocationModal>
                                {

                                    new LocationModal {
                                        documentId = htId,
                                        rectType = "SEAL_PERSONAL",
                                        page = 1,
                                        keyword = string.IsNullOrWhiteSpace(jiaFangLocation) ? "甲方：" : jiaFangLocation,
                                        keywordIndex = -1
                                    }


                                }
                            },
                            new ActionModal {
                                type = "CORPORATE",
                                name = "企业签章",
                                serialNo = 2,
                                actionOperators = new List<ActionOperModal>
                                {
                                    new ActionOperModal {
                                        operatorContact = infoData.phone
                                    }
                                },
                                locations = new List<LocationModal>
                                {
                                    new LocationModal {
                                        documentId = htId,
                                        rectType = "SEAL_CORPORATE",
                                        keyword = string.IsNullOrWhiteSpace(jiaFangLocation) ? "甲方：" : jiaFangLocation,
                                        keywordIndex = -1,
                                        bindSeal= false,
                                    },
                                    new LocationModal {
                                        documentId = htId,
                                        rectType = "ACROSS_PAGE",
                                        offsetY=0.02f

                                    },
                                }
                            }
                        }
                    };
                    signatories.Add(me);
                    #endregion
                }
                #region 对方签名
                // The fixed second party has serialNo 2, after the applicant's serialNo 1; its
                // actions are numbered from 1 within its own list.
                SignModal other = new SignModal
                {
                    tenantType = "COMPANY",
                    tenantName = "示例市供水有限公司",
                    serialNo = 2
                };
                List<ActionModal> otherActions = new List<ActionModal>();
                int otherSerialNo = 1;
                // When the sub-centre is configured, its value is split on '_': part 0 is the
                // signer's name and part 1 the operator contact. For "A_B", the name is A and the
                // contact is B; a value with no '_' makes index 1 throw, which is caught below.
                if (!string.IsNullOrWhiteSpace(infoData.fzxInfo))
                {
                    otherActions.Add(new ActionModal {
                        type = "PERSONAL",
                        name = infoData.fzxInfo.Split('_')[0],
                        serialNo = otherSerialNo,
                        actionOperators = new List<ActionOperModal>
                        {
                            new ActionOperModal {
                                operatorContact = infoData.fzxInfo.Split('_')[1]
                            }
                        },
                        locations = new List<LocationModal>
                        {
                            new LocationModal {
                                documentId = htId,
                                rectType = "SEAL_PERSONAL",
                                page = 1,
                                keyword = string.IsNullOrWhiteSpace(yiFangLocation) ? "乙方：" : yiFangLocation,
                                keywordIndex = -1
                            }
                        }
                    });
                    // After the personal action the seal action gets serialNo 2; without a
                    // sub-centre entry the seal is action 1.
                    otherSerialNo++;
                }
                // The corporate seal uses the configured sealId with autoSign false; its default
                // keyword "乙方：示例" differs from the personal default "乙方：", and its ACROSS_PAGE
                // location uses offsetY 0.7.
                otherActions.Add(new ActionModal {
                    type = "CORPORATE",
                    name = "企业签章",
                    serialNo = otherSerialNo,
                    autoSign = false,
                    sealId = sealId,
                    locations = new List<LocationModal>
                    {
                        new LocationModal {
                            documentId = htId,
                            rectType = "SEAL_CORPORATE",
                            keyword = string.IsNullOrWhiteSpace(yiFangLocation) ? "乙方：示例" : yiFangLocation,
                            keywordIndex = -1,
                            bindSeal= false,
                        },
                        new LocationModal {
                            documentId = htId,
                            rectType = "ACROSS_PAGE",
                            offsetY=0.7f

                        },
                    }
                });
                other.actions = otherActions;
                signatories.Add(other);
                #endregion
                data.signatories = signatories;
                // The whole contract model is serialized to JSON with Newtonsoft and written as
                // UTF-8 bytes in the request body.
                string cont = JsonConvert.SerializeObject(data);
                byte[] buffer = Encoding.UTF8.GetBytes(cont);
                Stream newStream = request.GetRequestStream();
                newStream.Write(buffer, 0, buffer.Length);
                newStream.Close();
                #region 发送请求

                WebResponse respose = request.GetResponse();
                StreamReader resposeStream = new StreamReader(respose.GetResponseStream(), Encoding.UTF8);
                string body = resposeStream.ReadToEnd();
                resposeStream.Close();
                // This response type carries contractId at the top level, unlike the upload
                // response, which nests documentId under result.
                ResModal2 res = JsonConvert.DeserializeObject(body, typeof(ResModal2)) as ResModal2;
                #endregion
                #region 判断处理
                // On code 0 the contractId is stored; BackFillForContract also matches order rows
                // by this contractId when no work order number is given.
                if (res.code == 0)
                {
                    #region 入库
                    //文件上传成功将合同ID入库，短信发送页面需要合同ID
                    string updsql = string.Format("update 户表报装工单表 set contractId = '{0}' where 工单编号 = '{1}'", res.contractId, SqlValue(caseNo));
                    int ret = DataBaseHelper.ExecuteNonQuery(updsql);
                    #endregion
                    errMsg = "";
                }
                else
                {
                    errMsg = "errMsg:创建电子签章合同失败,错误信息为：" +res.code+res.message;
                    Logger.Append(DateTime.Now, "发送合同信息,发送短信", "SendHTFile", 1, "失败", "发送短信失败：" + res.message, DBTool.GetClientIP());
                }
                #endregion
                #endregion
                #endregion
                return errMsg;
            }
            catch (Exception ex)
            {
                // Exceptions, including the split and network errors above, come back as an
                // "errMsg:" text rather than being rethrown.
                errMsg = "errMsg:创建电子签章合同失败,程序异常,异常消息为："+ex.Message;
                Logger.Append(DateTime.Now, "发送合同信息,发送短信", "SendHTFile", 1, "异常", "发送短信异常：" +ex.Message, DBTool.GetClientIP());
                return errMsg;

            }
        }



        /// <summary>
        /// MD5加密字符串
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetMD5str(string time)
        {
            // Hashes token, secret and timestamp as UTF-8 with MD5 and formats each of the 16
            // bytes as two hex digits, giving a 32-character string; "x2" already produces
            // lowercase, so ToLower leaves it unchanged.
            string result = "";
            var md5 = System.Security.Cryptography.MD5.Create();
            byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(AppToken + AppSecret + time));
            for (int i = 0; i < bytes.Length; i++)
            {
                result += bytes[i].ToString("x2");
            }
            return result.ToLower();
        }

        /// <summary>
        /// 电子合同回填接口
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="contractId"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status BackFillForContract(string sn, string contractId,String status)
        {
            // Status code "0000" with an empty errMsg is the success result; "1001" marks bad
            // identifiers or an exception, and "1003" a failed file save.
            CityServer.Lawer.Status s = new Status();
            s.statusCode = "0000";
            s.errMsg = "";
            try
            {
                Logger.Append(DateTime.Now, "回填接口", "SendHTFile", 1, "开始", "工单编号：" + sn+ "，contractId=" + contractId, DBTool.GetClientIP());


                #region 判断是否大于5万，根据需求，20210602新增功能判断 
                // Rows are matched by work order number or by contractId, so either identifier is
                // enough; ExecuteScalar takes the budget amount from the first matching row.
                string sql = "select 预算工程款 from 户表报装工单表 where (工单编号 = '" + SqlValue(sn) + "' or contractId= '" +SqlValue(contractId) + "')";
                double d = DBTool.ToDouble(Lawer.DataBaseHelper.ExecuteScalar(sql));
                // Below 50000 the callback is acknowledged without any change unless the status is
                // "complete" in any case. For example, 30000 with "signing" returns at once, 30000
                // with "Complete" continues, and 60000 always continues. A null status throws here
                // only when the amount is under 50000, because of short-circuiting.
                if (d < 50000 && status.ToLower() != "complete") return s;
                #endregion 

                #region 更新状态入库
                // The status text from the callback is stored as given, including its original
                // case.
                string updsql = "update 户表报装工单表 set 合同是否签署完成 = '" +SqlValue(status) + "' where (工单编号 = '" + SqlValue(sn) + "' or contractId= '" +SqlValue(contractId) + "')";
                int count = DataBaseHelper.ExecuteNonQuery(updsql);
                // Fails with 1001 when both identifiers are blank or no row was updated; the
                // update has already run by this point.
                if (!(!string.IsNullOrWhiteSpace(sn) || !string.IsNullOrWhiteSpace(contractId)) || count < 1)
                {
                    s.statusCode = "1001";
                    s.errMsg = "回填信息失败,请检查sn=" + sn + "contractId=" + contractId;
                    Logger.Append(DateTime.Now, "回填接口", "SendHTFile", 1, "参数错误", "工单编号：" + sn + "contractId=" + contractId, DBTool.GetClientIP());
                    return s;
                }
                #endregion

                #region 下载文件并保存
                // The row is read again to get the documentId stored by SendHTFile; only the first
                // matching row is used.
                DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable("select * from 户表报装工单表 where (工单编号 = '" + SqlValue(sn) + "' or contractId= '" +SqlValue(contractId) + "')");
                DataRow row = dt.Rows[0];
                string docId = Lawer.DBTool.ToString(row["documentId"]);
                string filepath = Lawer.DBTool.ToString(row["施工合同签订上传"]);
                string fileName = "施工合同签订.pdf";
                // Each download goes into a new folder named from the local time to the second, so
                // an earlier signed copy is not overwritten unless two callbacks fall within the
                // same second.
                string flag = "flag_签署系统_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss");
                string fullPath = "/户表报装工单表/施工合同签订上传/" + flag + "/" + fileName;

                #region 下载文件

                // The signed document is fetched by the documentId saved during upload, signed
                // with a fresh timestamp like the other requests.
                string apiUrl = ip + "/document/download?documentId=" + docId;//请求接口地址
                HttpWebRequest request = WebRequest.Create(apiUrl) as HttpWebRequest;
                request.Method = "GET";
                request.ContentType = "application/json";

                #region 请求头封装
                //时间戳
                string time = "";
                time = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds.ToString();
                //header: x-qys-accesstoken
                request.Headers["x-qys-accesstoken"] = AppToken;
                request.Headers["x-qys-timestamp"] = time;
                request.Headers["x-qys-signature"] = GetMD5str(time);
                #endregion
                // The response is read one byte at a time until ReadByte returns -1, collected
                // into a list and then turned into an array, so the whole file is held in memory
                // before it is saved.
                WebResponse respose = request.GetResponse();
                Stream stream = respose.GetResponseStream();
                List<byte> lb = new List<byte>();
                int asd = stream.ReadByte();
                while (asd > -1)
                {
                    lb.Add((byte)asd);
                    asd = stream.ReadByte();
                }
                byte[] btt = lb.ToArray();
                // AddFile reports success as a bool; only success moves the order's file column to
                // the new path.
                bool isSend = FileCenter.AddFile(btt, fullPath);

                #endregion
                // The status stays "0000" even if the path update touches no row; k only decides
                // whether success is logged.
                if (isSend)
                {
                    //将施工合同签订上传字段更新
                    string path = fullPath;
                    string updfile = "update 户表报装工单表 set 施工合同签订上传= '" +path + "' where (工单编号 = '" + SqlValue(sn) + "' or contractId= '" +SqlValue(contractId) + "')";
                    int k = DataBaseHelper.ExecuteNonQuery(updfile);
                    if (k > 0)
                    {
                        Logger.Append(DateTime.Now, "回填接口", "SendHTFile", 1, "保存文件成功", "documentId：" + docId, DBTool.GetClientIP());
                    }

                }
                else
                {
                    // The status column was already updated above, so a failed save leaves the new
                    // status with the old file path.
                    s.statusCode = "1003";
                    Logger.Append(DateTime.Now, "回填接口", "SendHTFile", 1, "保存文件失败", "文件保存失败：", DBTool.GetClientIP());
                    s.errMsg = "下载文件失败！";
                }

                #endregion
                return s;
              
            }
            catch (Exception ex)
            {
                // Exceptions return the same 1001 code as invalid identifiers, with the exception
                // message appended.
                s.statusCode = "1001";
                s.errMsg = "回填接口异常；" + ex.Message;
                Logger.Append(DateTime.Now, "回填接口", "SendHTFile", 1, "异常", "异常消息为：" + ex.Message, DBTool.GetClientIP());
                return s;
            }
        }
    }
}
