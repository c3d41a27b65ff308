<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelveTec.Modules.Install.CfgFileValidate" %>
<!DOCTYPE html>
<html>
<head><title>系统文件检测</title></head>
<body>
<form id="form1" runat="server">
<div id="CheckResultDiv" runat="server"></div>
</form>
</body>
</html>
