<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolPlan.PatrolFeedbakSet" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>反馈项设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>反馈项设置</h3>
    </form>
</body>
</html>
