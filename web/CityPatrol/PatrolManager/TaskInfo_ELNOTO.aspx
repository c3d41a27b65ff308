<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolManager.PatrolTaskInfo_ELNOTO" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>巡检任务信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>巡检任务信息</h3>
    </form>
</body>
</html>
