<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolEvent.PatrolEvents" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>巡检事件</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>巡检事件</h3>
        <asp:Button ID="ok" runat="server" Text="确定" />
        <asp:Button ID="cancle" runat="server" Text="取消" />
    </form>
</body>
</html>
