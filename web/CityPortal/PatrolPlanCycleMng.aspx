<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPortal_PatrolPlanCycleMng" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>巡检周期管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>巡检周期管理</h3>
    </form>
</body>
</html>
