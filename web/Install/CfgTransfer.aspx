<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelveTec.Modules.Install.CfgTransfer" %>
<!DOCTYPE html>
<html>
<head><title>系统字典配置</title></head>
<body>
<form id="form1" runat="server">
<asp:DataGrid ID="DgData" runat="server" AutoGenerateColumns="false"
    OnEditCommand="DgData_EditCommand" OnCancelCommand="DgData_CancelCommand" OnUpdateCommand="DgData_UpdateCommand">
  <Columns>
    <asp:TemplateColumn HeaderText="键">
      <ItemTemplate><asp:Label ID="LabelKey" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "key") %>' /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="value" HeaderText="值" />
    <asp:BoundColumn DataField="remark" HeaderText="说明" />
    <asp:EditCommandColumn EditText="编辑" UpdateText="保存" CancelText="取消" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
