<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolManager.CivPatrolTaskView" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>巡检任务查看</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>巡检任务查看</h3>
    </form>
</body>
</html>
