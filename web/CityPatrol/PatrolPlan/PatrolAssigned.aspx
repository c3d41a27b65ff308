<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolPlan.PatrolAssigned" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>计划分派</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>计划分派</h3>
    </form>
</body>
</html>
