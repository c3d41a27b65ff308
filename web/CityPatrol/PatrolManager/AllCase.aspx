<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolManager.AllCase" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>全部案件</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>全部案件</h3>
        <asp:Button ID="btnAccept" runat="server" Text="确定" />
        <asp:Button ID="btnCancel" runat="server" Text="取消" />
    </form>
</body>
</html>
