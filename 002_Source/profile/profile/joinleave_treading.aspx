<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.joinleave_treading" MasterPageFile="~/profile/joinleave.master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<h3>入职离职趋势</h3>
<asp:RadioButtonList ID="rbl_years" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="rbl_years_SelectedIndexChanged" />
<p><asp:TextBox ID="txt_year" runat="server" ReadOnly="true" Width="50" /> 年各月入职、离职人数</p>
<table border="1" cellpadding="3" style="border-collapse:collapse">
<tr><th>月份</th><th>入职</th><th>离职</th></tr>
<% for (int m = 1; m <= 12; m++) { %><tr><td><%= m %>月</td><td><%= GetJoininCount(m) %></td><td><%= GetLeaveCount(m) %></td></tr>
<% } %></table>
</asp:Content>
