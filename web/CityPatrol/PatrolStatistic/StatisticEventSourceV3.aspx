<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolStatistic.StatisticEventSourceV3" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>事件来源统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>事件来源统计</h3>
    </form>
</body>
</html>
