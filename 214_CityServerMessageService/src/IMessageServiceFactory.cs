/*
 * Contract that a pluggable sender implements to send one message.
 */
using CityServer.MessageService.supportClasses;

namespace CityServer.MessageService
{
    public interface IMessageServiceFactory
    {
        SendMessageResult SendMessage(string phoneNumber, string content);
    }
}
