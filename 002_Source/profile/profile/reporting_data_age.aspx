<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.reporting_data_age" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<iframe src="reportng_data.aspx" width="100%" height="30" frameborder="0"></iframe>
<h3>在职员工年龄分布</h3>
<table border="1"><tr><th>20岁以下</th><th>20-29岁</th><th>30-39岁</th><th>40-49岁</th><th>50岁以上</th></tr>
<tr><td><%= GetAgeCount(0, 19) %></td><td><%= GetAgeCount(20, 29) %></td><td><%= GetAgeCount(30, 39) %></td><td><%= GetAgeCount(40, 49) %></td><td><%= GetAgeCount(50, 200) %></td></tr></table>
<h3>在职员工工龄分布</h3>
<table border="1"><tr><th>工龄(年)</th><% for (int i = 0; i < 10; i++) { %><th><%= i %></th><% } %><th>10年以上</th></tr>
<tr><td>人数</td><% for (int i = 0; i <= 10; i++) { %><td><%= GetWorkAgeCount(i) %></td><% } %></tr></table>
</asp:Content>
