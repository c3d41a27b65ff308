using System;
using System.ComponentModel;

namespace TalreLia.SOLDANIAMailService
{
    // The event arguments that the delegates of the SOLDANIA mail service reference (Reference.cs) name and no part
    // holds: the completion of each asynchronous call. No part makes the calls yet; they carry what every completion carries.
    public class AddSendNoteCompletedEventArgs : AsyncCompletedEventArgs
    {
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
