<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolStatistic.StatisticArrive_BRARILIN" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>到位统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>到位统计</h3>
    </form>
</body>
</html>
