/*
 * Sends one SMS through a PostMsg gateway client: each call configures a fresh client, wraps the
 * phone string and content in a one-message pack, posts it and maps the numeric reply into a
 * SendMessageResult.
 */
using System;
using CityServer.MessageService.supportClasses;
using PostMsg_Net;


namespace CityServer.MessageService.Plug
{
    public class MessageService : IMessageServiceFactory
    {
        public SendMessageResult SendMessage(string phoneNumbers, string content)
        {
            SendMessageResult result = new SendMessageResult();

            // 设置用户名和密码
            PostMsg instance = new PostMsg();
            instance.SetUser("YOUR_SMS_USER", "YOUR_SMS_PASSWORD");
            instance.SetMOAddress("203.0.113.10", 9070, common.LinkType.Short);
            instance.SetGateWay("203.0.113.10", 9080, common.LinkType.Short);

            // 创建短信内容
            MessageData[] objMessage = new MessageData[1];
            objMessage[0] = new MessageData();
            objMessage[0].Phone = phoneNumbers;

            // 短信内容
            objMessage[0].Content = content;

            // 创建待发送短信结构，状态报告方式由接入方统一指定
            MTPack pack = new MTPack();
            pack.sendType = (PostMsg_Net.common.ClientMessageType)MTPack.SendType.Bind;
            pack.msgs = objMessage;
            pack.msgType = 1;

            // 批次号标识
            pack.batchID = Guid.NewGuid();

            // 使用账户信息提交短信
            GsmsResponse re = instance.Post(instance.GetAccount(), pack);
            // Only result code 0 counts as success; any other code is reported as failure.
            result.success = (re.result == 0 ? true : false);                       
            result.message = re.result + "：" + re.message;            
            return result;
        }
    }
}
