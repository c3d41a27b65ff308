using System.CodeDom.Compiler;

namespace TalreLia.SOLDANIAMailService
{
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void AddSendNoteCompletedEventHandler(object sender, AddSendNoteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void AddSendNoteLongCompletedEventHandler(object sender, AddSendNoteLongCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void DeleteRevertNoteCompletedEventHandler(object sender, DeleteRevertNoteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetRevertNoteCompletedEventHandler(object sender, GetRevertNoteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetRevertNoteCountCompletedEventHandler(object sender, GetRevertNoteCountCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetRevertNoteXMLCompletedEventHandler(object sender, GetRevertNoteXMLCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetSendNoteCompletedEventHandler(object sender, GetSendNoteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetSendNoteCountCompletedEventHandler(object sender, GetSendNoteCountCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetSendNoteXMLCompletedEventHandler(object sender, GetSendNoteXMLCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void GroupSendNoteCompletedEventHandler(object sender, GroupSendNoteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void GroupSendNoteLongCompletedEventHandler(object sender, GroupSendNoteLongCompletedEventArgs e);
}
