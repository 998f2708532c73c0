<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.dept_addedit" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>部门</title></head>
<body><form id="form1" runat="server">
<table>
<tr><td>部门名称</td><td><asp:TextBox ID="txt_deptname" runat="server" /></td></tr>
<tr><td>上级部门</td><td><asp:DropDownList ID="ddl_parentname" runat="server" /></td></tr>
<tr><td>排序</td><td><asp:TextBox ID="txt_orderid" runat="server" Text="0" /></td></tr>
<tr><td></td><td><asp:Button ID="add" runat="server" Text="添加" OnClick="add_Click" />
<asp:Button ID="edit" runat="server" Text="修改" OnClick="edit_Click" />
<asp:Button ID="del" runat="server" Text="删除" OnClick="del_Click" OnClientClick="return confirm('确定删除?');" /></td></tr>
</table>
</form></body></html>
