<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolPlan.PatrolPlanToDo" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>待办计划</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>待办计划</h3>
    </form>
</body>
</html>
