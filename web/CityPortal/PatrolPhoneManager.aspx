<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPortal_PatrolPhoneManager" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>巡检手机管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>巡检手机管理</h3>
    </form>
</body>
</html>
