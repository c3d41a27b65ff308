<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelveTec.UI.Framework.LogonPage" %>
<%-- The web stack's sign-in (199's LogonPage): a user's 工号 and password; on success the session holds the user and the
     forms authentication cookie names the user's id. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            string error;
            Login(LoginName.Text, Password.Text, Request.UserHostAddress, out error);
            Result.Text = string.IsNullOrEmpty(error) ? "登录成功" : error;
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>登录</title></head>
<body>
<form id="form1" runat="server">
<asp:TextBox ID="LoginName" runat="server" />
<asp:TextBox ID="Password" runat="server" TextMode="Password" />
<asp:Button ID="LoginButton" runat="server" Text="登录" />
<asp:Label ID="Result" runat="server" />
</form>
</body>
</html>
