<%@ Page Language="C#" AutoEventWireup="true" %>
<%-- 174's AjaxReport: its code file (AjaxReport.aspx.cs) holds the report's models and no page class, so the page has no code of its own; the report's data come from the service (Services/LanreTra/REST/ProjectManageREST.svc). --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>AjaxReport</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
