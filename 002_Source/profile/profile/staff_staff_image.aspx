<%@ Page Language="C#" AutoEventWireup="true" Inherits="profile.profile.staff_staff_image" MasterPageFile="~/profile/Staff.Master" %>
<%@ Register Src="~/UserControls/staff_bottom.ascx" TagPrefix="uc" TagName="staff_bottom" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder2" runat="server">
<h4><asp:Label ID="lbl_name" runat="server" Text="员工图片" /></h4>
<asp:Repeater ID="rpt_image" runat="server"><ItemTemplate><div style="display:inline-block;margin:4px"><a href="<%# Eval("url") %>" target="_blank"><img src="<%# Eval("url") %>" alt="" width="160" /></a><br /><%# Eval("title") %> <%# Eval("adddate","{0:yyyy-MM-dd}") %></div></ItemTemplate></asp:Repeater>
<uc:staff_bottom ID="staff_bottom" runat="server" />
</asp:Content>
