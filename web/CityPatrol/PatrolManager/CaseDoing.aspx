<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolManager.CaseDoing" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>在办案件</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>在办案件</h3>
        <asp:Button ID="Button1" runat="server" Text="查询" />
        <asp:Button ID="btnAccept" runat="server" Text="确定" />
        <asp:Button ID="btnCancel" runat="server" Text="取消" />
        <asp:Button ID="btnEClose" runat="server" Text="关闭" />
    </form>
</body>
</html>
