<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelveTec.Modules.Message.MessageManage" %>
<%@ Register Assembly="CityInterface" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<%@ Register Assembly="CityInterface" Namespace="DevExpress.Web.ASPxTabControl" TagPrefix="dxtc" %>
<%@ Register Assembly="CityInterface" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>消息管理</title>
<script type="text/javascript">
function OpenSendMsg(id, name) { window.open("MessageShow.aspx?SendToID=" + id + "&SendToName=" + encodeURIComponent(name)); }
</script>
</head>
<body>
<form id="form1" runat="server">
<asp:Table ID="Table1" runat="server">
  <asp:TableRow ID="TableRow1" runat="server">
    <asp:TableCell ID="TableCell1" runat="server"><dxe:ASPxImage ID="ASPxImage1" runat="server" /></asp:TableCell>
    <asp:TableCell ID="TableCell2" runat="server"><dxe:ASPxLabel ID="ASPxLabel2" runat="server" Text="消息管理" /></asp:TableCell>
  </asp:TableRow>
</asp:Table>
<dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server">
  <h4>收到的消息</h4>
  <dxwgv:ASPxGridView ID="DataGrid1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
      OnHtmlRowCreated="Grid1_HtmlRowCreated" OnPageIndexChanged="ASPxGridView1_PageIndexChanged">
    <Columns>
      <dxwgv:GridViewDataColumn><ItemTemplate><asp:CheckBox ID="ChbSelect" runat="server" /></ItemTemplate></dxwgv:GridViewDataColumn>
      <dxwgv:GridViewDataColumn HeaderText="发送者"><ItemTemplate><asp:LinkButton ID="lbSend" runat="server" /></ItemTemplate></dxwgv:GridViewDataColumn>
      <dxwgv:GridViewDataColumn HeaderText="时间"><ItemTemplate><asp:Label ID="lbSendTime" runat="server" /></ItemTemplate></dxwgv:GridViewDataColumn>
      <dxwgv:GridViewDataColumn HeaderText="内容"><ItemTemplate><asp:Label ID="ldContent" runat="server" /></ItemTemplate></dxwgv:GridViewDataColumn>
    </Columns>
  </dxwgv:ASPxGridView>
  <dxe:ASPxButton ID="btnSelectAllRead" runat="server" Text="全选" OnClick="btnSelectAllRead_Click" />
  <dxe:ASPxButton ID="btnDeleteRead" runat="server" Text="删除" OnClick="btnDeleteRead_Click" />
  <h4>发出的消息</h4>
  <dxwgv:ASPxGridView ID="DataGrid2" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
      OnHtmlRowCreated="Grid2_HtmlRowCreated" OnPageIndexChanged="ASPxGridView2_PageIndexChanged">
    <Columns>
      <dxwgv:GridViewDataColumn><ItemTemplate><asp:CheckBox ID="chbselectrec" runat="server" /></ItemTemplate></dxwgv:GridViewDataColumn>
      <dxwgv:GridViewDataColumn HeaderText="接收者"><ItemTemplate><asp:LinkButton ID="lbReceive" runat="server" /></ItemTemplate></dxwgv:GridViewDataColumn>
      <dxwgv:GridViewDataColumn HeaderText="时间"><ItemTemplate><asp:Label ID="lbRecTime" runat="server" /></ItemTemplate></dxwgv:GridViewDataColumn>
      <dxwgv:GridViewDataColumn HeaderText="内容"><ItemTemplate><asp:Label ID="lbSendContent" runat="server" /></ItemTemplate></dxwgv:GridViewDataColumn>
    </Columns>
  </dxwgv:ASPxGridView>
  <dxe:ASPxButton ID="btnSelectSend" runat="server" Text="全选" OnClick="btnSelectSend_Click" />
  <dxe:ASPxButton ID="btnDelectSend" runat="server" Text="删除" OnClick="btnDelectSend_Click" />
</dxtc:ASPxPageControl>
</form>
</body>
</html>
