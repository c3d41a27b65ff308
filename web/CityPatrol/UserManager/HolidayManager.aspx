<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.UserManager.HolidayManager" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>节假日管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>节假日管理</h3>
        <asp:Button ID="btnAccept" runat="server" Text="确定" />
        <asp:Button ID="btnCancel" runat="server" Text="取消" />
    </form>
</body>
</html>
