/*
 * Sends one text message to a comma-separated list of numbers through an HTTP web service, in
 * batches of up to 100 numbers, and reports whether any batch was accepted. Each batch is one GET
 * request carrying fixed credentials, the escaped content and the joined numbers. The response
 * text is scanned for an acknowledgement phrase, and any exception ends the whole send with its
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.MessageService;
using CityServer.MessageService.supportClasses;

namespace CityServer.MessageService.Plug
{
    public class MessageService : IMessageServiceFactory
    {
        public SendMessageResult SendMessage(string phoneNumbers, string content)
        {
            SendMessageResult result = new SendMessageResult();

            // The sender tag is appended once, before batching, so every batch sends the same
            // signed content.
            content += "【示例公司】";  //【】内为发送者

            int count = 0;
            try
            {
                string account = "YOUR_ACCOUNT";
                string password = "YOUR_PASSWORD_MD5";  //md5加密过的
                string isAccount = "true";

                string[] phones = phoneNumbers.Split(',');
                List<string> phoneList = new List<string>();
                for (int i = 0; i < phones.Length; i++)
                {
                    phoneList.Add(phones[i]);
                    // A batch is sent when it reaches 100 numbers or at the last number; for
                    // example, 250 numbers give batches of 100, 100 and 50.
                    if ((i + 1) % 100 == 0 || i == phones.Length - 1)
                    {
                        // The built-in base URL is used when the SmsWebServiceUrl app setting is
                        // absent. Only the content is escaped; the numbers are joined as given.
                        string serviceUrl = (System.Configuration.ConfigurationManager.AppSettings["SmsWebServiceUrl"] ?? "http://203.0.113.10:8010/Service.asmx/") + "SendMessge?"
                                            + "account=" + account
                                            + "&password=" + password
                                            + "&isAccount=" + isAccount
                                            + "&content=" + Uri.EscapeDataString(content)
                                            + "&phone=" + String.Join(",", phoneList.ToArray());
                        System.Net.WebClient MyWebClient = new System.Net.WebClient();
                        System.IO.Stream myStream = MyWebClient.OpenRead(serviceUrl);
                        System.IO.StreamReader mySReader = new System.IO.StreamReader(myStream);
                        string returnStr = mySReader.ReadToEnd();
                        myStream.Close();
                        mySReader.Close();

                        // A response without either phrase is not an error; that batch simply adds
                        // nothing to the count.
                        if (returnStr.IndexOf("已提交") >= 0 || returnStr.IndexOf("提交成功") >= 0)
                        {
                            count += phoneList.Count;
                        }
                        phoneList.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                // Numbers already counted from earlier batches are dropped here, so a failure
                // reports no partial success.
                result.success = false;
                result.message = e.Message;
                return result;
            }

            // This reports success only when at least one batch was acknowledged; any exception
            // returns early with its message instead.
            result.success = count > 0;
            result.message = "";
            return result;
        }
    }
}
