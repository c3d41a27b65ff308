/*
 * Implements the message-service factory with a send method that does no delivery and always
 * reports success.
 */
using CityServer.MessageService.supportClasses;

namespace CityServer.MessageService.Plug {
    public class MessageService : IMessageServiceFactory {
        public SendMessageResult SendMessage(string content, string phoneNumbers) {
            // Any content or phone numbers, even null, yield success with an empty message.
            return new SendMessageResult {
                success = true,
                message = ""
            };
        }
    }
}
