<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登录</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td>用户名</td><td><asp:TextBox ID="username" runat="server" /></td></tr>
<tr><td>密码</td><td><asp:TextBox ID="password" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:Button ID="btn_login" runat="server" Text="登录" OnClick="btn_login_Click" /></td></tr>
</table>
</form>
</body>
</html>
