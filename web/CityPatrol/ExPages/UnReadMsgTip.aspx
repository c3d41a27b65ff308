<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.ExPages.UnReadMsgTip" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>未读消息提示</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>未读消息提示</h3>
    </form>
</body>
</html>
