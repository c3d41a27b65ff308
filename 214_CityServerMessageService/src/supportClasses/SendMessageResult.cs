/*
 * Outcome of one send: whether it succeeded, plus the sender's message that is stored on the row.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using CityServer.Lawer;
using System.Data.SqlClient;

namespace CityServer.MessageService.supportClasses
{
    public class SendMessageResult
    {
        public bool success;
        public string message;
    }
}
