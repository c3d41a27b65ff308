<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolStatistic.StatisticRealMilV2" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>有效里程统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>有效里程统计</h3>
    </form>
</body>
</html>
