<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelveTec.Modules.Message.MessageShow" %>
<%@ Register Assembly="CityInterface" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>消息</title></head>
<body>
<form id="form1" runat="server">
<asp:Table ID="Table1" runat="server">
  <asp:TableRow ID="TableRow1" runat="server">
    <asp:TableCell ID="TableCell1" runat="server"><dxe:ASPxLabel ID="lbName" runat="server" /></asp:TableCell>
    <asp:TableCell ID="TableCell2" runat="server"><asp:LinkButton ID="LinkButton_Clear" runat="server" Text="清除历史" OnClick="LinkButton_Clear_Click" /></asp:TableCell>
  </asp:TableRow>
</asp:Table>
<div id="History"><%= messageStr %></div>
<dxe:ASPxMemo ID="Send_Meno" runat="server" Rows="5" />
<asp:Label ID="lbError" runat="server" />
<dxe:ASPxButton ID="Clear" runat="server" Text="清空" OnClick="Clear_Click" />
<dxe:ASPxButton ID="Send" runat="server" Text="发送" OnClick="Send_Click" />
</form>
</body>
</html>
