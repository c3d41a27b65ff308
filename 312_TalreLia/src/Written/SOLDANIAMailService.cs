/*
 * Declares the completion-argument classes for the mail service's asynchronous calls and a SOAP
 * client, MailService, with three synchronous operations. Each client method packs its arguments
 * into an object array in parameter order and hands it to SoapHttpClientProtocol.Invoke under its
 * own method name. It then casts the first element of the reply to its return type. The
 * SoapDocumentMethod attribute on each method supplies the SOAPAction and the wrapped literal
 * namespaces the service expects. The caller must set Url before the first call.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace TalreLia.SOLDANIAMailService
{
    // The event arguments that the delegates of the SOLDANIA mail service reference (Reference.cs) name and no part
    // holds: the completion of each asynchronous call. No part makes the asynchronous calls; they carry what every completion carries.
    public class AddSendNoteCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Passes the error, the cancellation flag and the caller's state to the base unchanged.
        /// Like the other classes here it adds no members, so a handler reads only Error, Cancelled
        /// and UserState.
        /// </summary>
        public AddSendNoteCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class AddSendNoteLongCompletedEventArgs : AsyncCompletedEventArgs
    {
        public AddSendNoteLongCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class DeleteRevertNoteCompletedEventArgs : AsyncCompletedEventArgs
    {
        public DeleteRevertNoteCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class GetRevertNoteCompletedEventArgs : AsyncCompletedEventArgs
    {
        public GetRevertNoteCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class GetRevertNoteCountCompletedEventArgs : AsyncCompletedEventArgs
    {
        public GetRevertNoteCountCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class GetRevertNoteXMLCompletedEventArgs : AsyncCompletedEventArgs
    {
        public GetRevertNoteXMLCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class GetSendNoteCompletedEventArgs : AsyncCompletedEventArgs
    {
        public GetSendNoteCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class GetSendNoteCountCompletedEventArgs : AsyncCompletedEventArgs
    {
        public GetSendNoteCountCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class GetSendNoteXMLCompletedEventArgs : AsyncCompletedEventArgs
    {
        public GetSendNoteXMLCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class GroupSendNoteCompletedEventArgs : AsyncCompletedEventArgs
    {
        public GroupSendNoteCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }

    public class GroupSendNoteLongCompletedEventArgs : AsyncCompletedEventArgs
    {
        public GroupSendNoteLongCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
    }
}

namespace TalreLia.SOLDANIAMailService
{
    /// <summary>
    /// The client of the SOLDANIA mail (SMS) web service (SOAP), which the reference above names and no part holds, with
    /// the calls its callers make (MailForSOLDANIA, as 306's MailManage calls it): AddSendNoteLong, one message to one
    /// number, answering 0 when it is taken; GetSendNote and GetSendNoteCount, the messages sent (the reference's operations). Its address is the sender's to set (Url).
    /// </summary>
    [WebServiceBinding(Name = "MailServiceSoap", Namespace = "http://tempuri.org/")]
    public class MailService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Invoke finds this method by the name string, so the C# method name and the
        /// "AddSendNoteLong" literal must stay equal. The action URI and namespaces must match the
        /// service's description or the request is not recognised.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/AddSendNoteLong", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int AddSendNoteLong(string Mobile, string Message, int Type, string Ext)
        {
            // Arguments go in the order of the method's parameters, which is the order of the
            // wrapped request's elements.
            object[] results = Invoke("AddSendNoteLong", new object[] { Mobile, Message, Type, Ext });
            // The reply's single return value arrives as results[0]; a service fault surfaces as a
            // SoapException from Invoke before this cast.
            return (int)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetSendNote", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetSendNote(int PageSize, int PageIndex, string Mobile, string BDate, string EDate, int Status, int Type)
        {
            // The date strings are sent exactly as given, with no parsing here. The tables and
            // columns of the returned DataSet are whatever the service serialises.
            object[] results = Invoke("GetSendNote", new object[] { PageSize, PageIndex, Mobile, BDate, EDate, Status, Type });
            return (System.Data.DataSet)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetSendNoteCount", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/",
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int GetSendNoteCount(string Mobile, string BDate, string EDate, int Status, int Type)
        {
            // Takes the same filters as GetSendNote without the paging values, so the two can be
            // paired to show one page and a total.
            object[] results = Invoke("GetSendNoteCount", new object[] { Mobile, BDate, EDate, Status, Type });
            return (int)results[0];
        }
    }
}
