<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelveTec.Modules.Message.MessageGroup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>发送消息</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td>接收者：</td><td><asp:TextBox ID="txtName" runat="server" ReadOnly="true" /><input type="hidden" id="HiddenSendTo" runat="server" /></td></tr>
<tr><td>时间：</td><td><asp:Label ID="labTime" runat="server" /></td></tr>
<tr><td>内容：</td><td><asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Rows="5" /></td></tr>
<tr><td colspan="2">
<asp:Button ID="butSend" runat="server" Text="发送" OnClick="butSend_Click" />
<asp:Button ID="butArchives" runat="server" Text="历史" />
<asp:Button ID="butClear" runat="server" Text="清除历史" OnClick="butClear_Click" />
</td></tr>
<tr><td>历史：</td><td><asp:TextBox ID="txtHistory" runat="server" TextMode="MultiLine" Rows="5" ReadOnly="true" /></td></tr>
</table>
</form>
</body>
</html>
