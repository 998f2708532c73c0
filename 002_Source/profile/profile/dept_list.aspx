<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.dept_list" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>部门管理</h3>
<table width="100%"><tr><td valign="top" width="45%">
<a href="dept_addedit.aspx" target="ifr_dept">添加部门</a>
<asp:SqlDataSource ID="ds_dept" runat="server" ConnectionString="<%$ ConnectionStrings:connectionstring %>" SelectCommand="select * from hr_dept order by path" />
<table border="1" cellpadding="3" style="border-collapse:collapse">
<tr><th>部门</th><th>部门全称</th><th>路径</th><th>排序</th></tr>
<asp:Repeater ID="rp_dept" runat="server" DataSourceID="ds_dept"><ItemTemplate>
<tr><td style="padding-left:<%# Math.Max(0, Eval("path").ToString().Split('.').Length - 3) * 16 + 3 %>px"><a href="dept_addedit.aspx?treeid=<%# Eval("id") %>" target="ifr_dept"><%# Eval("deptname") %></a></td>
<td><%# Eval("fulldeptname") %></td><td><%# Eval("path") %></td><td><%# Eval("orderid") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
</td><td valign="top"><iframe name="ifr_dept" id="ifr_dept" src="dept_addedit.aspx" width="100%" height="300" frameborder="0"></iframe></td></tr></table>
</asp:Content>
