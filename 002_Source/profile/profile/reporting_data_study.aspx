<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.reporting_data_study" MasterPageFile="~/profile/profile.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<iframe src="reportng_data.aspx" width="100%" height="30" frameborder="0"></iframe>
<h3>在职员工学历分布</h3>
<asp:GridView ID="gv_study" runat="server" DataSourceID="ds_study" AutoGenerateColumns="false"><Columns><asp:BoundField DataField="study" HeaderText="学历" /><asp:BoundField DataField="c" HeaderText="人数" /></Columns></asp:GridView>
<asp:SqlDataSource ID="ds_study" runat="server" ConnectionString="<%$ ConnectionStrings:connectionstring %>" SelectCommand="select study, count(*) as c from v_profile where status='在职' group by study order by count(*) desc" />
</asp:Content>
