<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelveTec.Modules.Install.Step2" %>
<!DOCTYPE html>
<html>
<head><title>安装向导 - 系统检测</title>
<script type="text/javascript">
function CheckFinish(ok) { document.getElementById("CheckState").innerHTML = ok ? "检测通过" : "检测未通过"; }
function StartCheck() {
    var x = new XMLHttpRequest();
    x.onload = function () {
        document.getElementById("CheckResult").innerHTML = x.responseText;
        CheckFinish(x.responseText.indexOf("CheckFinish(true)") >= 0);
    };
    x.open("GET", "Step2.aspx?set=1&t=" + new Date().getTime());
    x.send();
}
</script>
</head>
<body onload="StartCheck()">
<form id="form1" runat="server">
<h3>系统检测</h3>
<div id="CheckResult"></div>
<div id="CheckState"></div>
</form>
</body>
</html>
