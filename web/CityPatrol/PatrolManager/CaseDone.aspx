<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolManager.CaseDone" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>已办案件</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>已办案件</h3>
        <asp:Button ID="btnCancel" runat="server" Text="取消" />
        <asp:Button ID="btnEClose" runat="server" Text="关闭" />
    </form>
</body>
</html>
