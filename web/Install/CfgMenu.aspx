<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelveTec.Modules.Install.CfgMenu" %>
<!DOCTYPE html>
<html>
<head><title>配置工具</title></head>
<body>
<form id="form1" runat="server">
<ul>
<li><a href="CfgTransfer.aspx">系统字典配置</a></li>
<li><a href="CfgFileValidate.aspx">系统文件检测</a></li>
<li><asp:HyperLink ID="LinkEbpView" runat="server" Text="模块配置" /></li>
</ul>
</form>
</body>
</html>
