<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolManager.ShortMessage" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>短消息</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>短消息</h3>
        <asp:Button ID="btnReport" runat="server" Text="上报" />
        <asp:Button ID="Button2" runat="server" Text="导出" />
        <asp:Button ID="Button1" runat="server" Text="查询" />
        <asp:Button ID="Button3" runat="server" Text="重置" />
    </form>
</body>
</html>
