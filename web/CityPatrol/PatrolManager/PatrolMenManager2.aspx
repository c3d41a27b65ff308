<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolManager.CityPortal_PatrolMenManager2" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>巡检员管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>巡检员管理</h3>
    </form>
</body>
</html>
