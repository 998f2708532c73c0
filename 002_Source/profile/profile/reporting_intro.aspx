<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.reporting_intro" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<iframe src="reportng_data.aspx" width="100%" height="30" frameborder="0"></iframe>
<h3>人事概况</h3>
<p>在职人数 <asp:Label ID="lbl_total" runat="server" />，今年入职 <asp:Label ID="lbl_joinin" runat="server" />，今年离职 <asp:Label ID="lbl_leave" runat="server" /></p>
<table border="1"><tr><th>月份</th><th><asp:Label ID="lbl_name3" runat="server" /></th><th><asp:Label ID="lbl_name2" runat="server" /></th><th><asp:Label ID="lbl_name1" runat="server" /></th><th><asp:Label ID="lbl_name0" runat="server" /></th></tr>
<tr><td>入职人数</td><td><asp:Label ID="lbl_joinin3" runat="server" /></td><td><asp:Label ID="lbl_joinin2" runat="server" /></td><td><asp:Label ID="lbl_joinin1" runat="server" /></td><td><asp:Label ID="lbl_joinin0" runat="server" /></td></tr>
<tr><td>离职人数</td><td><asp:Label ID="lbl_leave3" runat="server" /></td><td><asp:Label ID="lbl_leave2" runat="server" /></td><td><asp:Label ID="lbl_leave1" runat="server" /></td><td><asp:Label ID="lbl_leave0" runat="server" /></td></tr></table>
<h4>部门人数</h4>
<asp:GridView ID="dl_people" runat="server" AutoGenerateColumns="false"><Columns><asp:BoundField DataField="name" HeaderText="部门" /><asp:BoundField DataField="c" HeaderText="人数" /></Columns></asp:GridView>
<h4>学历分布</h4>
<asp:GridView ID="ddl_study" runat="server" AutoGenerateColumns="false"><Columns><asp:BoundField DataField="name" HeaderText="学历" /><asp:BoundField DataField="c" HeaderText="人数" /></Columns></asp:GridView>
</asp:Content>
