<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.reporting_data_sex" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<iframe src="reportng_data.aspx" width="100%" height="30" frameborder="0"></iframe>
<h3>在职员工性别分布</h3>
<asp:GridView ID="gv_sex" runat="server" DataSourceID="ds_sex" AutoGenerateColumns="false"><Columns><asp:BoundField DataField="sex" HeaderText="性别" /><asp:BoundField DataField="c" HeaderText="人数" /></Columns></asp:GridView>
<asp:SqlDataSource ID="ds_sex" runat="server" ConnectionString="<%$ ConnectionStrings:connectionstring %>" SelectCommand="select sex, count(*) as c from v_profile where status='在职' group by sex order by count(*) desc" />
</asp:Content>
