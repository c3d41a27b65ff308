<%@ Page Language="C#" AutoEventWireup="true" Inherits="CityPatrol.PatrolManager.AllEvents" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>事件上报</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <h3>事件上报</h3>
        <asp:Button ID="Button1" runat="server" Text="查询" />
        <input type="file" id="fileupload" name="fileupload" runat="server" multiple="multiple" />
        <asp:Button ID="btnReport" runat="server" Text="上报" />
        <asp:Button ID="Button2" runat="server" Text="导出" />
        <asp:Button ID="btnAccept" runat="server" Text="确定" />
        <asp:Button ID="btnCancel" runat="server" Text="取消" />
        <input type="hidden" id="iptFilePath" runat="server" />
    </form>
</body>
</html>
