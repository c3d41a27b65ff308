<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolStatistic.CommonStatistic" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>巡检统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>巡检统计</h3>
    </form>
</body>
</html>
